/*
 * Declares synchronous reads of the Blazor version and environment name, and an async API version
 * lookup that may return null.
 */
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http.Json;

namespace Syrilix.ERP.Client.Services;

public interface IVersionService
{
    string GetBlazorVersion();
    Task<string?> GetApiVersionAsync();
    string GetEnvironmentName();
}
