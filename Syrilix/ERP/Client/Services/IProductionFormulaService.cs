/*
 * Declares the client contract for production formulas: paged search returning summaries, fetch by
 * id, create, update and delete. Each call returns a ServiceResponse and accepts an optional
 * cancellation token.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Web;
using Syrilix.ERP.Models.Production.ProductionFormula;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services;

public interface IProductionFormulaService
{
    Task<ServiceResponse<PagedResult<ProductionFormulaSummaryDto>>> SearchProductionFormulasAsync(SearchProductionFormulaRequest request, CancellationToken ct = default);
    Task<ServiceResponse<GetProductionFormulaResponse>> GetProductionFormulaAsync(Guid id, CancellationToken ct = default);
    Task<ServiceResponse<SaveProductionFormulaResponse>> CreateAsync(SaveProductionFormulaRequest request, CancellationToken ct = default);
    /// <summary>
    /// Update takes the id separately from the request, so one SaveProductionFormulaRequest shape
    /// serves both create and update.
    /// </summary>
    Task<ServiceResponse<SaveProductionFormulaResponse>> UpdateAsync(Guid id, SaveProductionFormulaRequest request, CancellationToken ct = default);
    Task<ServiceResponse<object>> DeleteAsync(Guid id, CancellationToken ct = default);
}
