/*
 * Declares the client contract for customer current accounts. It covers balance, paged movement
 * search, pending invoices per client, and payment registration reported as a bool.
 */
using Syrilix.ERP.Models.Admin.Finance;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Finance;

/// <summary>
/// Interfaz para el servicio de cuentas corrientes de clientes.
/// </summary>
public interface ICustomerAccountService
{
    Task<ServiceResponse<GetCustomerAccountBalanceResponse>> GetCustomerBalanceAsync(Guid clientId, CancellationToken ct = default);

    Task<ServiceResponse<PagedResult<SearchCustomerAccountResponse>>> SearchCustomerAccountMovementsAsync(SearchCustomerAccountRequest request, CancellationToken ct = default);

    Task<ServiceResponse<List<GetPendingInvoicesResponse>>> GetPendingInvoicesAsync(Guid clientId, CancellationToken ct = default);

    Task<ServiceResponse<bool>> RegisterPaymentAsync(RegisterCustomerPaymentRequest request, CancellationToken ct = default);
}
