/*
 * Declares the storefront client contract: store configuration and media uploads, catalogue
 * search, coupons and shipping quotes, customer sign-in with two-factor and activation flows,
 * profile and addresses, checkout and orders, wishlist and admin figures. Every call except the
 * invoice download wraps its payload in ServiceResponse; that download returns raw bytes instead.
 */
namespace Syrilix.ERP.Client.Services.Store;

using Syrilix.ERP.Models.Store;
using Microsoft.AspNetCore.Components.Forms;
using Shared.Models;

/// <summary>
/// Provides the contract for storefront operations targeting the backend endpoints.
/// </summary>
public interface IStoreClientService
{
   Task<ServiceResponse<StoreConfig>> GetStoreConfigAsync(CancellationToken ct = default);
   Task<ServiceResponse<StoreConfig>> UpdateStoreConfigAsync(StoreConfig request, CancellationToken ct = default);
   /// <summary>
   /// There are two logo upload paths: this one takes an IBrowserFile chosen in a Blazor form,
   /// while UploadLogoBytesAsync takes bytes already in memory plus a file name. Both return a
   /// string payload.
   /// </summary>
   Task<ServiceResponse<string>> UploadLogoAsync(IBrowserFile file, CancellationToken ct = default);
   /// <summary>
   /// contentType defaults to "image/png", so callers uploading other image formats must pass it
   /// explicitly.
   /// </summary>
   Task<ServiceResponse<string>> UploadLogoBytesAsync(byte[] fileBytes, string fileName, string contentType = "image/png", CancellationToken ct = default);
   /// <summary>
   /// mediaType defaults to "media" when the caller does not name a kind.
   /// </summary>
   Task<ServiceResponse<string>> UploadStoreMediaAsync(IBrowserFile file, string mediaType = "media", CancellationToken ct = default);
   Task<ServiceResponse<List<StoreLogoItem>>> GetAvailableLogosAsync(CancellationToken ct = default);

   Task<ServiceResponse<PagedResult<StoreProductItem>>> SearchCatalogAsync(StoreCatalogFilterRequest request, CancellationToken ct = default);
   /// <summary>
   /// The product is identified by a single string, unlike most lookups here, which take a Guid.
   /// </summary>
   Task<ServiceResponse<StoreProductDetail>> GetProductDetailAsync(string slugOrId, CancellationToken ct = default);
   Task<ServiceResponse<List<StoreSearchAutocompleteItem>>> SearchAutocompleteAsync(string query, CancellationToken ct = default);

   Task<ServiceResponse<StoreValidateCouponResponse>> ValidateCouponAsync(StoreValidateCouponRequest request, CancellationToken ct = default);
   Task<ServiceResponse<StoreShippingQuoteResponse>> QuoteShippingAsync(StoreShippingQuoteRequest request, CancellationToken ct = default);
   Task<ServiceResponse<StoreZipnovaTestResponse>> TestZipnovaConnectionAsync(StoreZipnovaTestRequest request, CancellationToken ct = default);

   /// <summary>
   /// LoginAsync, VerifyTwoFactorAsync, RegisterAsync and CompleteActivationAsync all return
   /// StoreAuthResponse, so their results can be handled by one code path.
   /// </summary>
   Task<ServiceResponse<StoreAuthResponse>> LoginAsync(StoreLoginRequest request, CancellationToken ct = default);
   Task<ServiceResponse<StoreAuthResponse>> VerifyTwoFactorAsync(StoreVerifyTwoFactorRequest request, CancellationToken ct = default);
   Task<ServiceResponse<bool>> ResendTwoFactorCodeAsync(StoreResendTwoFactorRequest request, CancellationToken ct = default);
   /// <summary>
   /// The setup call takes no request, while ConfigureTwoFactorAsync returns a StoreCustomerProfile
   /// rather than a bool.
   /// </summary>
   Task<ServiceResponse<StoreTwoFactorSetupResponse>> GetTwoFactorSetupAsync(CancellationToken ct = default);
   Task<ServiceResponse<StoreCustomerProfile>> ConfigureTwoFactorAsync(StoreConfigureTwoFactorRequest request, CancellationToken ct = default);
   Task<ServiceResponse<StoreAuthResponse>> RegisterAsync(StoreRegisterRequest request, CancellationToken ct = default);
   Task<ServiceResponse<bool>> RequestActivationAsync(StoreRequestActivationRequest request, CancellationToken ct = default);
   Task<ServiceResponse<StoreAuthResponse>> CompleteActivationAsync(StoreCompleteActivationRequest request, CancellationToken ct = default);
   Task<ServiceResponse<StoreForgotPasswordResponse>> ForgotPasswordAsync(StoreForgotPasswordRequest request, CancellationToken ct = default);
   Task<ServiceResponse<bool>> ResetPasswordAsync(StoreResetPasswordRequest request, CancellationToken ct = default);

   Task<ServiceResponse<StoreCustomerProfile>> GetProfileAsync(CancellationToken ct = default);
   Task<ServiceResponse<StoreCustomerProfile>> UpdateProfileAsync(StoreUpdateProfileRequest request, CancellationToken ct = default);
   Task<ServiceResponse<bool>> ChangePasswordAsync(StoreChangePasswordRequest request, CancellationToken ct = default);

   Task<ServiceResponse<List<StoreCustomerAddress>>> GetAddressesAsync(CancellationToken ct = default);
   Task<ServiceResponse<Guid>> SaveAddressAsync(SaveCustomerAddressRequest request, CancellationToken ct = default);
   Task<ServiceResponse<bool>> DeleteAddressAsync(Guid addressId, CancellationToken ct = default);

   Task<ServiceResponse<StoreCheckoutResponse>> CheckoutAsync(StoreCheckoutRequest request, CancellationToken ct = default);
   Task<ServiceResponse<StoreSimulateOrderStepResponse>> SimulateOrderStepAsync(Guid orderId, StoreSimulateOrderStepRequest request, CancellationToken ct = default);
   /// <summary>
   /// This is the only call here that returns a bare byte array with no ServiceResponse, so
   /// failures cannot be reported through the status wrapper.
   /// </summary>
   Task<byte[]> DownloadOrderInvoicePdfAsync(Guid orderId, CancellationToken ct = default);
   Task<ServiceResponse<List<StoreOrderSummary>>> GetCustomerOrdersAsync(CancellationToken ct = default);
   Task<ServiceResponse<StoreOrderDetail>> GetCustomerOrderDetailAsync(Guid orderId, CancellationToken ct = default);
   Task<ServiceResponse<StoreOrderDetail>> SubmitPaymentReceiptAsync(Guid orderId, StoreSubmitPaymentReceiptRequest request, CancellationToken ct = default);

   Task<ServiceResponse<List<StoreProductItem>>> GetWishlistAsync(CancellationToken ct = default);
   /// <summary>
   /// The toggle takes only a product id and returns a bool payload.
   /// </summary>
   Task<ServiceResponse<bool>> ToggleWishlistItemAsync(Guid productId, CancellationToken ct = default);

   Task<ServiceResponse<StoreAdminKpiSummary>> GetStoreAdminKpisAsync(CancellationToken ct = default);
}
