namespace Syrilix.Admin.Models.Logging;

/// <summary>
/// Response model containing lookup data for log search and filtering.
/// </summary>
public class GetLogLookupsResponse
{
    /// <summary>
    /// Gets or sets the list of categories that have logs.
    /// </summary>
    public List<LogCategoryLookup> Categories { get; set; } = new();

    /// <summary>
    /// Gets or sets the list of users that have triggered logs.
    /// </summary>
    public List<LogUserLookup> Users { get; set; } = new();
}

/// <summary>
/// Lookup item for a log category.
/// </summary>
public class LogCategoryLookup
{
    /// <summary>
    /// Gets or sets the full category path (e.g., "Syrilix.Admin.Api.Controllers.UsersController").
    /// </summary>
    public string FullPath { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the short category name (e.g., "UsersController").
    /// </summary>
    public string ShortName { get; set; } = string.Empty;
}

/// <summary>
/// Lookup item for a user.
/// </summary>
public class LogUserLookup
{
    /// <summary>
    /// Gets or sets the user ID.
    /// </summary>
    public Guid Id { get; set; }

    /// <summary>
    /// Gets or sets the username.
    /// </summary>
    public string UserName { get; set; } = string.Empty;
}
