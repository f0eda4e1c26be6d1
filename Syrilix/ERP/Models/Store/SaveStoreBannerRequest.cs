/*
 * Carries the fields of a store banner to be saved. Data annotations cap Title at 150 and Subtitle
 * at 255 characters, and they require ImageUrl, whose error text comes from the shared Messages
 * resource.
 */
using Syrilix.Shared.Messages;
using System.ComponentModel.DataAnnotations;

namespace Syrilix.ERP.Models.Store;

public class SaveStoreBannerRequest
{
    public Guid Id { get; set; }

    [MaxLength(150)]
    public string? Title { get; set; }

    [MaxLength(255)]
    public string? Subtitle { get; set; }

    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_BannerImageUrlRequired))]
    public string ImageUrl { get; set; } = string.Empty;

    public string? MobileImageUrl { get; set; }

    public string? LinkUrl { get; set; }

    /// <summary>
    /// Starts at 1 rather than 0 when the caller leaves it out.
    /// </summary>
    public int DisplayOrder { get; set; } = 1;

    public bool Inactive { get; set; }
}
