/*
 * Saves a budget by posting the request to GetApiPrefix() + "/budgets" and letting the inherited
 * HandleResponse build the result. Any exception becomes a failed response with
 * SystemErrorCodes.InternalServerError.
 */
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Models.Constants;
using Syrilix.Shared.Models.System;
using Syrilix.Shared.Models;
using Microsoft.Extensions.Configuration;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http.Json;

namespace Syrilix.ERP.Client.Services
{
    public class BudgetService : ServiceBase, IBudgetService
    {
        public BudgetService(HttpClient http, IConfiguration config) : base(http, config)
        {
        }

        /// <summary>
        /// Budgets reuse the sale contract: the payload is a SaveSaleRequest and the reply is read
        /// as SaveSaleResponse.
        /// </summary>
        public async Task<ServiceResponse<SaveSaleResponse>> SaveBudgetAsync(SaveSaleRequest request, CancellationToken ct = default)
        {
            try
            {
                var response = await _http.PostAsJsonAsync($"{GetApiPrefix()}/budgets", request, ct);
                return await HandleResponse<SaveSaleResponse>(response, ct);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<SaveSaleResponse>(success: false, title: "Error de Conexión", message: ex.Message, code: SystemErrorCodes.InternalServerError);
            }
        }
    }
}
