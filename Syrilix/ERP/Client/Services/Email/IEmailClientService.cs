using Syrilix.ERP.Models.Email;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Email;

/// <summary>
/// Contrato del lado cliente para operaciones de email.
/// </summary>
public interface IEmailClientService
{
    Task<ServiceResponse<bool>> SendEmailAsync(SendEmailRequest request, CancellationToken ct = default);

    /// <summary>
    /// Document emails use their own request type; both calls report only a bool result.
    /// </summary>
    Task<ServiceResponse<bool>> SendDocumentEmailAsync(SendDocumentEmailRequest request, CancellationToken ct = default);
}
