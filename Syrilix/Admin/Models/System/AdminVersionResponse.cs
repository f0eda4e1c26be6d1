namespace Syrilix.Admin.Models.System;

/// <summary>
/// Response model containing API version information.
/// </summary>
public class AdminVersionResponse
{
    /// <summary>
    /// Defaults to empty rather than null when no version is set.
    /// </summary>
    public string ApiVersion { get; set; } = string.Empty;
}
