/*
 * Client-side gateway to the store API, covering admin configuration and media uploads, the public
 * catalog, pricing and shipping calls, and the customer portal for login, two-factor, profile,
 * addresses, orders and wishlist. Each method builds a route under store, escaping any caller text
 * placed in it, and hands it to an inherited BaseApiService helper whose ServiceResponse it
 * returns. Two methods do more: byte uploads are wrapped in a private in-memory IBrowserFile, and
 * checkout can attach an idempotency header. Invoice download returns raw bytes and turns any
 * exception into null.
 */
using Syrilix.ERP.Models.Store;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components.Forms;
using System.Net.Http.Json;
using System.Text.Json;

namespace Syrilix.ERP.Client.Services.Store;

public class StoreClientService : BaseApiService, IStoreClientService
{
    public StoreClientService(HttpClient httpClient, IAuthStateService authStateService)
        : base(httpClient, authStateService)
    {
    }

    // --- ADMIN OPERATIONS ---

    public async Task<ServiceResponse<StoreConfig>> GetStoreConfigAsync(CancellationToken ct = default)
    {
        return await GetAsync<StoreConfig>("store/config", ct);
    }

    public async Task<ServiceResponse<StoreConfig>> UpdateStoreConfigAsync(StoreConfig request, CancellationToken ct = default)
    {
        return await PutAsync<StoreConfig>("store/config", request, ct);
    }

    public async Task<ServiceResponse<string>> UploadLogoAsync(IBrowserFile file, CancellationToken ct = default)
    {
        // Logo uploads from a browser file and from a byte array both end at the same store/logo
        // route through UploadFileAsync.
        return await UploadFileAsync<string>("store/logo", file, ct);
    }

    /// <summary>
    /// Adapts a byte array to IBrowserFile so in-memory content can take the same UploadFileAsync
    /// path as a file picked in the browser.
    /// </summary>
    private sealed class MemoryBrowserFile : IBrowserFile
    {
        private readonly byte[] _bytes;
        private readonly string _name;
        private readonly string _contentType;

        public MemoryBrowserFile(byte[] bytes, string name, string contentType)
        {
            _bytes = bytes;
            _name = name;
            _contentType = contentType;
        }

        public string Name => _name;
        /// <summary>
        /// In-memory bytes carry no real timestamp, so this reports the current UTC time on every
        /// read.
        /// </summary>
        public DateTimeOffset LastModified => DateTimeOffset.UtcNow;
        public long Size => _bytes.Length;
        public string ContentType => _contentType;
        public Stream OpenReadStream(long maxAllowedSize = 512000, CancellationToken cancellationToken = default)
        {
            // Each call returns a new read-only stream over the whole array from position zero, so
            // the content can be read more than once and cannot be changed through the stream.
            return new MemoryStream(_bytes, false);
        }
    }

    public async Task<ServiceResponse<string>> UploadLogoBytesAsync(byte[] fileBytes, string fileName, string contentType = "image/png", CancellationToken ct = default)
    {
        // The content type defaults to image/png, so callers uploading another format must pass it
        // explicitly.
        var browserFile = new MemoryBrowserFile(fileBytes, fileName, contentType);
        return await UploadFileAsync<string>("store/logo", browserFile, ct);
    }

    public async Task<ServiceResponse<string>> UploadStoreMediaAsync(IBrowserFile file, string mediaType = "media", CancellationToken ct = default)
    {
        // The media type is escaped into the query string: with the default it is sent as
        // mediaType=media, and a value such as a b&c becomes a%20b%26c.
        return await UploadFileAsync<string>($"store/media?mediaType={Uri.EscapeDataString(mediaType)}", file, ct);
    }

    public async Task<ServiceResponse<List<StoreLogoItem>>> GetAvailableLogosAsync(CancellationToken ct = default)
    {
        return await GetAsync<List<StoreLogoItem>>("store/logos", ct);
    }

    // --- PUBLIC STOREFRONT ---

    public async Task<ServiceResponse<PagedResult<StoreProductItem>>> SearchCatalogAsync(StoreCatalogFilterRequest request, CancellationToken ct = default)
    {
        return await QueryAsync<PagedResult<StoreProductItem>>("store/catalog", request, ct);
    }

    public async Task<ServiceResponse<StoreProductDetail>> GetProductDetailAsync(string slugOrId, CancellationToken ct = default)
    {
        // Escaping keeps a slug or id as one path segment, so red/shoe becomes red%2Fshoe instead
        // of adding a level to the route.
        return await GetAsync<StoreProductDetail>($"store/product/{Uri.EscapeDataString(slugOrId)}", ct);
    }

    public async Task<ServiceResponse<List<StoreSearchAutocompleteItem>>> SearchAutocompleteAsync(string query, CancellationToken ct = default)
    {
        // A null query is sent as an empty q value, because Uri.EscapeDataString throws on null.
        return await GetAsync<List<StoreSearchAutocompleteItem>>($"store/autocomplete?q={Uri.EscapeDataString(query ?? string.Empty)}", ct);
    }

    public async Task<ServiceResponse<StoreValidateCouponResponse>> ValidateCouponAsync(StoreValidateCouponRequest request, CancellationToken ct = default)
    {
        return await PostAsync<StoreValidateCouponResponse>("store/coupon/validate", request, ct);
    }

    public async Task<ServiceResponse<StoreShippingQuoteResponse>> QuoteShippingAsync(StoreShippingQuoteRequest request, CancellationToken ct = default)
    {
        return await PostAsync<StoreShippingQuoteResponse>("store/shipping/quote", request, ct);
    }

    public async Task<ServiceResponse<StoreZipnovaTestResponse>> TestZipnovaConnectionAsync(StoreZipnovaTestRequest request, CancellationToken ct = default)
    {
        // This sits with the storefront shipping calls but posts to its own test route under
        // store/shipping.
        return await PostAsync<StoreZipnovaTestResponse>("store/shipping/zipnova-test", request, ct);
    }

    // --- CUSTOMER PORTAL (AUTH, PROFILE, ORDERS) ---

    public async Task<ServiceResponse<StoreAuthResponse>> LoginAsync(StoreLoginRequest request, CancellationToken ct = default)
    {
        // Login, two-factor verification, registration and activation return StoreAuthResponse,
        // while resending a code, requesting activation and resetting a password only return a
        // bool.
        return await PostAsync<StoreAuthResponse>("store/auth/login", request, ct);
    }

    public async Task<ServiceResponse<StoreAuthResponse>> VerifyTwoFactorAsync(StoreVerifyTwoFactorRequest request, CancellationToken ct = default)
    {
        return await PostAsync<StoreAuthResponse>("store/auth/verify-2fa", request, ct);
    }

    public async Task<ServiceResponse<bool>> ResendTwoFactorCodeAsync(StoreResendTwoFactorRequest request, CancellationToken ct = default)
    {
        return await PostAsync<bool>("store/auth/resend-2fa", request, ct);
    }

    public async Task<ServiceResponse<StoreTwoFactorSetupResponse>> GetTwoFactorSetupAsync(CancellationToken ct = default)
    {
        return await GetAsync<StoreTwoFactorSetupResponse>("store/auth/2fa/setup", ct);
    }

    public async Task<ServiceResponse<StoreCustomerProfile>> ConfigureTwoFactorAsync(StoreConfigureTwoFactorRequest request, CancellationToken ct = default)
    {
        // Configuring two-factor returns the customer profile rather than an auth response.
        return await PostAsync<StoreCustomerProfile>("store/auth/2fa/configure", request, ct);
    }

    public async Task<ServiceResponse<StoreAuthResponse>> RegisterAsync(StoreRegisterRequest request, CancellationToken ct = default)
    {
        return await PostAsync<StoreAuthResponse>("store/auth/register", request, ct);
    }

    public async Task<ServiceResponse<bool>> RequestActivationAsync(StoreRequestActivationRequest request, CancellationToken ct = default)
    {
        return await PostAsync<bool>("store/auth/request-activation", request, ct);
    }

    public async Task<ServiceResponse<StoreAuthResponse>> CompleteActivationAsync(StoreCompleteActivationRequest request, CancellationToken ct = default)
    {
        return await PostAsync<StoreAuthResponse>("store/auth/activate", request, ct);
    }

    public async Task<ServiceResponse<StoreForgotPasswordResponse>> ForgotPasswordAsync(StoreForgotPasswordRequest request, CancellationToken ct = default)
    {
        return await PostAsync<StoreForgotPasswordResponse>("store/auth/forgot-password", request, ct);
    }

    public async Task<ServiceResponse<bool>> ResetPasswordAsync(StoreResetPasswordRequest request, CancellationToken ct = default)
    {
        return await PostAsync<bool>("store/auth/reset-password", request, ct);
    }

    public async Task<ServiceResponse<StoreCustomerProfile>> GetProfileAsync(CancellationToken ct = default)
    {
        return await GetAsync<StoreCustomerProfile>("store/auth/profile", ct);
    }

    public async Task<ServiceResponse<StoreCustomerProfile>> UpdateProfileAsync(StoreUpdateProfileRequest request, CancellationToken ct = default)
    {
        return await PutAsync<StoreCustomerProfile>("store/auth/profile", request, ct);
    }

    public async Task<ServiceResponse<bool>> ChangePasswordAsync(StoreChangePasswordRequest request, CancellationToken ct = default)
    {
        return await PostAsync<bool>("store/auth/change-password", request, ct);
    }

    public async Task<ServiceResponse<List<StoreCustomerAddress>>> GetAddressesAsync(CancellationToken ct = default)
    {
        return await GetAsync<List<StoreCustomerAddress>>("store/auth/addresses", ct);
    }

    public async Task<ServiceResponse<Guid>> SaveAddressAsync(SaveCustomerAddressRequest request, CancellationToken ct = default)
    {
        // Saving posts the address and receives a Guid from the server, while deletion puts the id
        // in the route and uses DELETE.
        return await PostAsync<Guid>("store/auth/addresses", request, ct);
    }

    public async Task<ServiceResponse<bool>> DeleteAddressAsync(Guid addressId, CancellationToken ct = default)
    {
        return await DeleteAsync<bool>($"store/auth/addresses/{addressId}", ct);
    }

    public async Task<ServiceResponse<StoreCheckoutResponse>> CheckoutAsync(StoreCheckoutRequest request, CancellationToken ct = default)
    {
        // The header is sent only for a non-blank key, and the key is trimmed first, so ' ab12 '
        // goes out as ab12. A null, empty or whitespace key sends no extra header and passes null
        // to PostAsync.
        var headers = string.IsNullOrWhiteSpace(request.IdempotencyKey)
            ? null
            : new Dictionary<string, string> { ["X-Idempotency-Key"] = request.IdempotencyKey.Trim() };
        // This is the only call here that uses the PostAsync overload taking extra headers, and
        // the untrimmed key still travels inside the request body.
        return await PostAsync<StoreCheckoutResponse>("store/checkout", request, headers, ct);
    }

    public async Task<ServiceResponse<StoreSimulateOrderStepResponse>> SimulateOrderStepAsync(Guid orderId, StoreSimulateOrderStepRequest request, CancellationToken ct = default)
    {
        return await PostAsync<StoreSimulateOrderStepResponse>($"store/orders/{orderId}/simulate", request, ct);
    }

    public async Task<byte[]?> DownloadOrderInvoicePdfAsync(Guid orderId, CancellationToken ct = default)
    {
        try
        {
            // Returns the raw PDF bytes, or null when GetBytesAsync throws for any reason,
            // cancellation included. Callers therefore cannot tell a missing invoice from a
            // network failure, and they get no ServiceResponse message.
            return await GetBytesAsync($"store/orders/{orderId}/invoice-pdf", ct);
        }
        catch
        {
            return null;
        }
    }

    public async Task<ServiceResponse<List<StoreOrderSummary>>> GetCustomerOrdersAsync(CancellationToken ct = default)
    {
        return await GetAsync<List<StoreOrderSummary>>("store/orders", ct);
    }

    public async Task<ServiceResponse<StoreOrderDetail>> SubmitPaymentReceiptAsync(Guid orderId, StoreSubmitPaymentReceiptRequest request, CancellationToken ct = default)
    {
        return await PostAsync<StoreOrderDetail>($"store/orders/{orderId}/payment-receipt", request, ct);
    }

    public async Task<ServiceResponse<StoreOrderDetail>> GetCustomerOrderDetailAsync(Guid orderId, CancellationToken ct = default)
    {
        return await GetAsync<StoreOrderDetail>($"store/orders/{orderId}", ct);
    }

    public async Task<ServiceResponse<List<StoreProductItem>>> GetWishlistAsync(CancellationToken ct = default)
    {
        return await GetAsync<List<StoreProductItem>>("store/wishlist", ct);
    }
    public async Task<ServiceResponse<StoreAdminKpiSummary>> GetStoreAdminKpisAsync(CancellationToken ct = default)
    {
        // The admin KPI summary reads from store/admin/kpis even though it sits among the customer
        // wishlist calls.
        return await GetAsync<StoreAdminKpiSummary>("store/admin/kpis", ct);
    }

    public async Task<ServiceResponse<bool>> ToggleWishlistItemAsync(Guid productId, CancellationToken ct = default)
    {
        // The product id travels only in the route, and the body is an empty anonymous object.
        return await PostAsync<bool>($"store/wishlist/{productId}", new { }, ct);
    }
}
