namespace Syrilix.ERP.Client.Services;

/// <summary>
/// Utility class for building query strings for API requests
/// </summary>
public static class QueryStringBuilder
{
    /// <summary>
    /// Builds a query string from a list of parameters
    /// </summary>
    /// <param name="parameters">List of parameter name-value pairs. Null or empty values are ignored.</param>
    /// <returns>Query string without a leading "?" or empty string if no valid parameters</returns>
    /// <example>
    /// BuildQueryString(
    ///     ("page", 1),
    ///     ("pageSize", 10),
    ///     ("searchTerm", "pizza"),
    ///     ("customerId", null), // ignored
    ///     ("orderType", "Delivery")
    /// ) 
    /// returns "page=1&amp;pageSize=10&amp;searchTerm=pizza&amp;orderType=Delivery"
    /// </example>
    public static string BuildQueryString(params (string Key, object? Value)[] parameters)
    {
        var queryParts = new List<string>();

        foreach (var (key, value) in parameters)
        {
            // Skip null or empty values
            if (value == null)
                continue;

            string? stringValue = null;

            // Handle different types
            if (value is string str)
            {
                // Whitespace-only strings are dropped like null, so ("q", "  ") emits nothing.
                stringValue = string.IsNullOrWhiteSpace(str) ? null : str;
            }

            else if (value is bool b)
            {
                // bool.ToString() gives "True", which is lowered to "true".
                stringValue = b.ToString().ToLower();
            }
            else if (value is int i)
            {
                stringValue = i.ToString();
            }
            else
            {
                // Other types use their own ToString(), e.g. an enum as its name and decimals in
                // the current culture.
                stringValue = value?.ToString();
            }

            if (stringValue != null)
            {
                // Only the value is escaped, so "a b" becomes "a%20b". Keys are inserted as given.
                queryParts.Add($"{key}={Uri.EscapeDataString(stringValue)}");
            }
        }

        return queryParts.Any() ? string.Join("&", queryParts) : string.Empty;
    }

    /// <summary>
    /// Builds a query string with pagination parameters included
    /// </summary>
    public static string BuildQueryStringWithPagination(
        int page = 1, 
        int pageSize = 50, 
        params (string Key, object? Value)[] parameters)
    {
        // page and pageSize are appended after the caller's parameters. A caller-supplied "page"
        // is not removed, so both appear in the query.
        var allParams = new List<(string, object?)>(parameters)
        {
            ("page", page),
            ("pageSize", pageSize)
        };
        
        return BuildQueryString(allParams.ToArray());
    }
}
