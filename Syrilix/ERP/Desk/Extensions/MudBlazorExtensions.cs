using Syrilix.Shared.Models;
using MudBlazor;
using System;
using System.Linq;

namespace Syrilix.ERP.Desk.Extensions;

/// <summary>
/// Extensions to bridge MudBlazor GridState with standardized Syrilix models.
/// </summary>
public static class MudBlazorExtensions
{
    /// <summary>
    /// Maps GridState to PagedRequest.
    /// </summary>
    /// <typeparam name="T">The type of items in the grid.</typeparam>
    /// <param name="request">The request to map to.</param>
    /// <param name="state">The grid state.</param>
    /// <param name="defaultSort">The default sort order.</param>
    public static void MapState<T>(
        this PagedRequest request,
        GridState<T> state,
        string defaultSort = "Id desc")
    {
        // The grid's page number and size are copied as they are, with no offset applied.
        request.PageIndex = state.Page;
        request.PageSize = state.PageSize;

        if (state.SortDefinitions.Any())
        {
            // Only the first sort definition is used. Any secondary sort the grid holds is
            // dropped.
            var first = state.SortDefinitions.First();
            var sortBy = first.SortBy?.Trim();

            // If sortBy is a lambda expression (production code), extract the last property member name.
            if (!string.IsNullOrEmpty(sortBy) && sortBy.Contains("=>"))
            {
                // Example: "x => x.Customer.Name" splits on '.' to "Name", so only the last member
                // reaches the server, not the full path.
                sortBy = sortBy.Split('.').LastOrDefault()?.Trim();
            }

            // Avoid converting Guid-like text (common in MudTable typed sort definitions) to invalid OData orderby expressions.
            // Additionally, validate that the sortBy is a valid property on T to prevent OData errors
            //  (e.g., when a typed GridState<T> is created with a string SortBy from production code).
            if (!string.IsNullOrWhiteSpace(sortBy)
                && !Guid.TryParse(sortBy, out _)
                && IsValidProperty<T>(sortBy))
            {
                var direction = first.Descending ? "desc" : "asc";
                request.OrderBy = $"{sortBy} {direction}";
            }
            else
            {
                // Reached for empty, Guid-like or unknown names, so the server never receives a
                // column that T lacks.
                request.OrderBy = defaultSort;
            }
        }
        else
        {
            request.OrderBy = defaultSort;
        }
    }

    /// <summary>
    /// Walks a dotted path through public instance properties, ignoring case. "customer.name"
    /// passes if T has Customer and that property's type has Name. Any missing segment fails the
    /// whole path.
    /// </summary>
    private static bool IsValidProperty<T>(string propertyName)
    {
        if (string.IsNullOrWhiteSpace(propertyName))
        {
            return false;
        }

        var type = typeof(T);
        var properties = propertyName.Split('.');

        foreach (var prop in properties)
        {
            var propertyInfo = type.GetProperty(prop, System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            if (propertyInfo == null)
            {
                return false;
            }
            type = propertyInfo.PropertyType;
        }

        return true;
    }

    /// <summary>
    /// Maps PagedResult to GridData.
    /// </summary>
    /// <typeparam name="T">The type of items in the grid.</typeparam>
    /// <param name="result">The result to map.</param>
    /// <returns>A <see cref="GridData{T}"/> instance.</returns>
    private static GridData<T> ToGridData<T>(this PagedResult<T>? result)
    {
        if (result == null)
        {
            return new GridData<T>
            {
                TotalItems = 0,
                Items = Array.Empty<T>()
            };
        }

        return new GridData<T>
        {
            TotalItems = result.TotalCount,
            Items = result.Items
        };
    }

    /// <summary>
    /// Maps a ServiceResponse containing a PagedResult to GridData.
    /// </summary>
    /// <typeparam name="T">The type of items in the grid.</typeparam>
    /// <param name="response">The response to map from.</param>
    /// <returns>A <see cref="GridData{T}"/> instance.</returns>
    public static GridData<T> ToGridData<T>(this ServiceResponse<PagedResult<T>>? response)
    {
        // A null response, a failed status or missing data all give an empty page with a total of
        // zero, so the grid shows no rows instead of throwing.
        if (response == null || response.Status != true || response.Data == null)
        {
            return new GridData<T>
            {
                TotalItems = 0,
                Items = Array.Empty<T>()
            };
        }

        return response.Data.ToGridData();
    }

    /// <summary>
    /// Every row of a server-paged grid in its current sort, read page by page through its ServerData
    /// (FilteredItems holds only the page on screen).
    /// </summary>
    /// <typeparam name="T">The type of items in the grid.</typeparam>
    /// <param name="grid">The grid to read.</param>
    /// <returns>All the rows its server answers.</returns>
    public static async Task<List<T>> AllServerItemsAsync<T>(this MudDataGrid<T> grid)
    {
        var items = new List<T>();
        // Reuses the grid's page size and sort, so rows come back in the order shown on screen.
        var state = new GridState<T>
        {
            Page = 0,
            PageSize = grid.RowsPerPage,
            SortDefinitions = grid.SortDefinitions.Values.ToList()
        };
        while (true)
        {
            // Precondition: ServerData must be set, meaning the grid is server-paged.
            var page = await grid.ServerData!(state, CancellationToken.None);
            var pageItems = page.Items?.ToList() ?? new List<T>();
            items.AddRange(pageItems);
            // Stops on an empty page as well as on reaching the total, so an overstated total
            // cannot loop forever. Example: 45 rows at 20 per page take three calls of 20, 20 and
            // 5.
            if (pageItems.Count == 0 || items.Count >= page.TotalItems)
            {
                break;
            }
            state.Page++;
        }
        return items;
    }
}
