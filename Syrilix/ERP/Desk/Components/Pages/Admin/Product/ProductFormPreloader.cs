/*
 * Loads everything the product form needs in edit mode by starting five service calls at once and
 * waiting for all of them. Each call goes through SafeInvokeAsync, so a thrown exception becomes
 * an error string instead of a failed task. Only the product itself is required. The other results
 * fall back to empty lists or a null company.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Models.Admin.Company;
using Syrilix.ERP.Models.Admin.PriceHistory;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Product;

/// <summary>
/// Static loader that pre-fetches all data needed by the product form in
/// <b>edit</b> mode.
/// Returns a null error string on success.
/// </summary>
public static class ProductFormPreloader
{
    public static async Task<(ProductFormInitialData? data, string? error)> LoadForEditAsync(
        Guid productId,
        IProductService productService,
        ICompanyService companyService,
        IPriceHistoryService priceHistoryService,
        CancellationToken ct = default)
    {
        var now = DateTime.Now;
        var year = now.Year;
        // The history window covers the previous and the current calendar year on the local clock,
        // so a current year Y requests Y-1 through Y.
        var historyRequest = new GetPriceHistoryRequest
        {
            ProductId = productId,
            YearFrom = year - 1,
            YearTo = year
        };

        var productTask = SafeInvokeAsync(() => productService.GetProductAsync(productId, ct), ct);
        var productTypesTask = SafeInvokeAsync(() => productService.GetProductTypesAsync(ct), ct);
        var companyTask = SafeInvokeAsync(() => companyService.GetCompanyAsync(null, ct), ct);
        var imagesTask = SafeInvokeAsync(() => productService.GetProductImagesAsync(productId, ct), ct);
        var historyTask = SafeInvokeAsync(() => priceHistoryService.GetPriceHistoryAsync(historyRequest, ct), ct);
        // Only a cancellation through ct can make this throw, because the wrapper turns every
        // other exception into an error string. After it completes, the awaits below just read the
        // finished results.
        await Task.WhenAll(productTask, productTypesTask, companyTask, imagesTask, historyTask);

        var (productEnv, productWcfError) = await productTask;
        var productResp = productEnv is { Status: true, Data: { } d1 } ? d1 : null;
        if (productResp is null)
        {
            // The error is chosen in order: the envelope's error message, then a non-blank
            // envelope message, then the exception text, then a generic empty-response message.
            var err = productEnv?.Error?.ErrorMessage
                      ?? (!string.IsNullOrWhiteSpace(productEnv?.Message) ? productEnv.Message : null)
                      ?? productWcfError
                      ?? Msg.Get(Err.Net.EmptyServerResponse);
            return (null, err);
        }

        // Failures in these secondary calls are ignored, and their values fall back to defaults
        // below.
        var (productTypesEnv, _) = await productTypesTask;
        var (companyEnv, _) = await companyTask;
        var (imagesEnv, _) = await imagesTask;
        var (historyEnv, _) = await historyTask;

        var initial = new ProductFormInitialData
        {
            Product = productResp,
            ProductTypes = productTypesEnv is { Status: true, Data: { } d2 } ? d2 : new List<ProductTypeDto>(),
            Company = companyEnv is { Status: true, Data: { } d3 } ? d3 : null,
            Images = imagesEnv is { Status: true, Data: { } d4 } ? d4 : new List<ProductImageDto>(),
            PriceHistories = historyEnv is { Status: true, Data: { PriceHistories: { } p1 } } ? p1 : new List<PriceHistoryModel>()
        };
        return (initial, null);
    }

    private static async Task<(ServiceResponse<T>? response, string? wcfError)>
        SafeInvokeAsync<T>(Func<Task<ServiceResponse<T>>> action, CancellationToken ct)
    {
        try
        {
            var response = await action();
            return (response, null);
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            // A cancellation through the caller's token propagates unchanged. An
            // OperationCanceledException raised while ct is not cancelled falls through to the
            // general catch.
            throw;
        }
        catch (Exception ex)
        {
            return (null, ex.Message);
        }
    }
}
