/*
 * Forgot-password input: email, optional tenant id or slug, client URL, a delivery mode that
 * defaults to "Link", and an optional app code.
 */
using System.Text.Json.Serialization;

namespace Syrilix.Admin.Models.Auth;

public class AdminForgotPasswordRequest
{
    public string Email { get; set; } = string.Empty;
    public Guid? TenantId { get; set; }
    public string? TenantSlug { get; set; }
    public string ClientUrl { get; set; } = string.Empty;

    public string DeliveryMode { get; set; } = "Link";

    public string? AppCode { get; set; }

    /// <summary>
    /// JsonIgnore keeps this flag out of JSON, so a request body cannot set it; only code can.
    /// </summary>
    [JsonIgnore]
    public bool TrustExplicitClientUrl { get; set; }
}
