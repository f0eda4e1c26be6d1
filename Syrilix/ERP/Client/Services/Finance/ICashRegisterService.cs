using Syrilix.ERP.Models.Admin.Finance;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Finance;

/// <summary>
/// Interfaz para el servicio de consultas y movimientos de Caja
/// </summary>
public interface ICashRegisterService
{
    /// <summary>
    /// Busca movimientos de caja con filtros paginados desde finanzas o POS.
    /// </summary>
    Task<ServiceResponse<PagedResult<SearchCashRegisterResponse>>> SearchCashMovementsAsync(SearchCashRegisterRequest request, CancellationToken ct = default);

    /// <summary>
    /// Guarda un movimiento manual (INGRESO / EGRESO) en la caja abierta.
    /// </summary>
    Task<ServiceResponse<bool>> SaveManualCashMovementAsync(SaveManualCashMovementRequest request, CancellationToken ct = default);

    /// <summary>
    /// Obtiene formas de pago definidas en el sistema.
    /// </summary>
    Task<ServiceResponse<List<PaymentWayDto>>> GetPaymentWaysAsync(bool? allowCustomer = null, bool? allowProvider = null, CancellationToken ct = default);

    /// <summary>
    /// Obtiene el PDF de los movimientos filtrados.
    /// </summary>
    Task<byte[]> GetMovementsPdfAsync(SearchCashRegisterRequest request, CancellationToken ct = default);
}
