/*
 * Input model for creating or updating an outgoing email account, validated with data annotations
 * whose error texts come by name from the shared Messages resource. The defaults describe a Gmail
 * SMTP account on smtp.gmail.com port 587 with SSL. A request that fills only the name, the sender
 * fields and the password therefore still carries a complete server setup.
 */
using System.ComponentModel.DataAnnotations;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Serialization;

namespace Syrilix.ERP.Models.Email;

public class SaveEmailAccountRequest
{
    /// <summary>
    /// Identificador de la cuenta a editar. Si se envia, modifica la cuenta ya existente
    /// (UPDATE) en lugar de insertar una nueva. Si se omite (o es null), crea una nueva cuenta.
    /// </summary>
    public Guid? Id { get; set; }

    /// <summary>
    /// Name is the only field whose length limit also has a localized message; the other MaxLength
    /// checks here fall back to the default message.
    /// </summary>
    [MaxLength(100, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_NameMaxLength))]
    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_DescriptiveNameRequired))]
    public string Name { get; set; } = string.Empty;

    [MaxLength(255)]
    public string? Username { get; set; }

    [MaxLength(30)]
    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_ProviderRequired))]
    public string Provider { get; set; } = "Gmail";

    [MaxLength(30)]
    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_PurposeRequired))]
    public string Purpose { get; set; } = "All";

    [MaxLength(255)]
    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_SmtpServerRequired))]
    public string Host { get; set; } = "smtp.gmail.com";

    /// <summary>
    /// Port has no range check, and its 587 default pairs with EnableSsl being true.
    /// </summary>
    public int Port { get; set; } = 587;

    /// <summary>
    /// Required rejects an empty or whitespace-only string, so the empty default must be replaced
    /// before validation passes.
    /// </summary>
    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_PasswordOrApiKeyRequired))]
    [Sensitive]
    public string Password { get; set; } = string.Empty;

    public bool EnableSsl { get; set; } = true;

    [MaxLength(255)]
    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_SenderEmailRequired))]
    public string FromEmail { get; set; } = string.Empty;

    [MaxLength(255)]
    public string? ReplyToEmail { get; set; }

    [MaxLength(150)]
    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_SenderNameRequired))]
    public string FromName { get; set; } = string.Empty;

    /// <summary>
    /// A new request is marked as default and active unless the caller says otherwise.
    /// </summary>
    public bool IsDefault { get; set; } = true;

    public bool Inactive { get; set; } = false;
}
