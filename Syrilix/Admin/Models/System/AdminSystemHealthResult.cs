namespace Syrilix.Admin.Models.System;

/// <summary>
/// Represents the result of checking if the system is online.
/// </summary>
public sealed class AdminSystemHealthResult
{
    public bool IsOnline { get; set; }
    /// <summary>
    /// Nullable, so callers must handle a result without a version.
    /// </summary>
    public string? ApiVersion { get; set; }
    public long LatencyMs { get; set; }
    public string? Message { get; set; }
}
