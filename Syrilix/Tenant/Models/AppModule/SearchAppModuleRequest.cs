/*
 * Paged app module search with optional name, free text, module group, active flag, and both an
 * AppCode and an AppId filter.
 */
using Syrilix.Shared.Models;

namespace Syrilix.Tenant.Models.AppModule;

public class SearchAppModuleRequest : PagedRequest
{
    public string? Name { get; set; }
    public string? SearchText { get; set; }
    public string? ModuleGroup { get; set; }
    public bool? Active { get; set; }
    public string? AppCode { get; set; }
    public Guid? AppId { get; set; }
}
