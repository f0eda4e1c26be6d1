/*
 * Declares async set, get and remove of string values by key; get may return null.
 */
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Maui.Storage;

namespace Syrilix.ERP.Client.Services;

public interface ISecureStorageService
{
    Task SetAsync(string key, string value);
    Task<string?> GetAsync(string key);
    Task RemoveAsync(string key);
}
