/*
 * Registers everything the desktop client needs in the host's dependency-injection container
 * through one chainable call on the host builder. It configures MudBlazor snackbars and a Spanish
 * localizer first. It then reads API settings, stores the ERP base URL in a static field, and
 * defines named HttpClients for the ERP API, the admin API and license checks. The remaining
 * registrations bind service interfaces to implementations, several through factory lambdas that
 * choose which named client a service talks to. Lambdas and handler types are resolved only when a
 * service is first requested, so registration order inside the method does not matter, but it must
 * run before the host is built.
 */
namespace Syrilix.ERP.Desk.Extensions;

using System.Net.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Hosting;
using MudBlazor;
using MudBlazor.Services;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Services;
using Syrilix.Tenant.Client.Services.Security;
using Syrilix.Authorization.Contracts;
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.ERP.Client.Services.Finance;
using Syrilix.ERP.Client.Services.LegacySync;
using Syrilix.Tenant.Client.Services.Contract;
using Syrilix.ERP.Client.Services.Security;
using Syrilix.Admin.Client.Services;
using Syrilix.ERP.Client.Services.Analytics;
using Syrilix.ERP.Client.Services.Reports;
using Syrilix.ERP.Client.Services.Notifications;
using Syrilix.ERP.Client.Services.Email;
using Syrilix.ERP.Desk.Services.File;
using Syrilix.Cloud.Extensions;
using Syrilix.Admin.Client.Services.Extensions;
using Syrilix.ERP.Client.Services.Stock;
using Syrilix.Authorization.Core.Client;
using Syrilix.Shared.Security;
using Syrilix.ERP.Desk.Services.Pos;
using Syrilix.ERP.Desk.Services.License;
using Syrilix.ERP.Desk.Services.State;
using Syrilix.Authorization.Core;
using Syrilix.Tenant.Client.Services;
using Syrilix.ERP.Client.Services.Draft;
using Syrilix.ERP.Client.Services.Manufacturing;
using Syrilix.ERP.Desk.Handlers;
using Syrilix.ERP.Desk.Core.Client.Services;
using Syrilix.ERP.Desk.Services.TicketPrinter;
using Syrilix.ERP.Desk.Services.Update;
using Syrilix.ERP.Client.Services.License;
using IAuthStateService = Syrilix.ERP.Client.Services.IAuthStateService;
using AuthStateService = Syrilix.ERP.Client.Services.AuthStateService;
using IImpersonationService = Syrilix.ERP.Client.Services.Security.IImpersonationService;
using ImpersonationService = Syrilix.ERP.Client.Services.Security.ImpersonationService;
using ISecureStorageService = Syrilix.ERP.Client.Services.ISecureStorageService;
using SecureStorageService = Syrilix.ERP.Client.Services.SecureStorageService;
using IUserService = Syrilix.ERP.Client.Services.IUserService;
using UserService = Syrilix.ERP.Client.Services.UserService;
using IVersionService = Syrilix.ERP.Client.Services.IVersionService;
using VersionService = Syrilix.ERP.Client.Services.VersionService;

/// <summary>
/// Métodos de extensión para la configuración de servicios en el contenedor de inyección de dependencias
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registra todos los servicios de la aplicación ERP desktop MAUI Hybrid
    /// </summary>
    /// <param name="builder">El builder de la aplicación MAUI</param>
    /// <returns>El builder para encadenar</returns>
    public static IHostApplicationBuilder RegisterApplicationServices(this IHostApplicationBuilder builder)
    {
        #region MudBlazor Services

        builder.Services.AddMudServices(config =>
        {
            // Snackbars appear top right and up to five show at once. Identical messages are not
            // suppressed, and with NewestOnTop false each new snackbar is added below the ones
            // already shown.
            config.SnackbarConfiguration.PositionClass = Defaults.Classes.Position.TopRight;
            config.SnackbarConfiguration.MaxDisplayedSnackbars = 5;
            config.SnackbarConfiguration.PreventDuplicates = false;
            config.SnackbarConfiguration.NewestOnTop = false;
            config.SnackbarConfiguration.ShowCloseIcon = true;
            // Durations are in milliseconds: each snackbar stays visible for 5 s and fades in and
            // out over 300 ms. With RequireInteraction false it closes by itself after that time
            // instead of waiting for a click.
            config.SnackbarConfiguration.VisibleStateDuration = 5000;
            config.SnackbarConfiguration.HideTransitionDuration = 300;
            config.SnackbarConfiguration.ShowTransitionDuration = 300;
            config.SnackbarConfiguration.SnackbarVariant = Variant.Filled;
            config.SnackbarConfiguration.RequireInteraction = false;
        });

        // Registered after AddMudServices, so this later registration is the one the container
        // returns when MudBlazor components ask for a MudLocalizer.
        builder.Services.AddTransient<MudLocalizer, SpanishMudLocalizer>();

        #endregion

        #region HTTP Clients

        // ErpApiUrl has no fallback. When the key is absent, baseAddress is null, and new
        // Uri(baseAddress) in the SyrilixAPI client setup throws ArgumentNullException the first
        // time that client is created.
        var baseAddress = builder.Configuration["ApiSettings:ErpApiUrl"];
        // GetValue returns 3 when the key is missing. For example, an absent TimeoutMinutes gives
        // a three-minute HttpClient.Timeout on both the admin and ERP clients, applied to each
        // request as a whole.
        var timeoutMinutes = builder.Configuration.GetValue<int>("ApiSettings:TimeoutMinutes", 3);
        // Falls back to a local development address when AdminApiUrl is not configured.
        var adminApiUrl = builder.Configuration["ApiSettings:AdminApiUrl"] ?? "http://localhost:5006/";
        // The ERP URL becomes process-wide state as soon as registration runs, before any service
        // is constructed. It is overwritten if this method is called again.
        ApiEndpoints.BaseApiUrl = baseAddress;

        // The admin client package receives the same admin URL. The second delegate lets this app
        // add CustomHttpHandler to the HTTP pipeline that the package builds.
        builder.Services.AddSyrilixAdminClientServices(options =>
        {
            options.BaseUrl = adminApiUrl;
        }, httpBuilder =>
        {
            // AddHttpMessageHandler resolves CustomHttpHandler from the container only when a
            // client pipeline is built, so it is enough that the handler is registered further
            // down.
            httpBuilder.AddHttpMessageHandler<CustomHttpHandler>();
        });

        // Admin API client, used below by the auth, log, audit, role, user, tenant setup and
        // account profile services. It uses the same pooled primary handler and CustomHttpHandler
        // setup as the ERP client.
        builder.Services.AddHttpClient("AdminApiClient", client =>
            {
                client.BaseAddress = new Uri(adminApiUrl.TrimEnd('/') + "/api/");
                client.Timeout = TimeSpan.FromMinutes(timeoutMinutes);
            })
            .ConfigurePrimaryHttpMessageHandler(CreatePooledHttpHandler)
            .AddHttpMessageHandler<CustomHttpHandler>();

        builder.Services.AddHttpClient("SyrilixAPI", client =>
            {
                // The ERP URL is used exactly as configured, without the normalisation applied to
                // the admin URL. Relative request paths therefore resolve differently depending on
                // whether the configured value ends with a slash.
                client.BaseAddress = new Uri(baseAddress);
                client.Timeout = TimeSpan.FromMinutes(timeoutMinutes);
            })
            .ConfigurePrimaryHttpMessageHandler(CreatePooledHttpHandler)
            .AddHttpMessageHandler<CustomHttpHandler>();

        // License client with the same admin /api/ base, but a fixed 15-second timeout, the
        // default primary handler and no CustomHttpHandler. License calls bypass that handler and
        // give up after 15 seconds rather than the configured minutes.
        builder.Services.AddHttpClient("SyrilixAPI.License", client =>
            {
                client.BaseAddress = new Uri(adminApiUrl.TrimEnd('/') + "/api/");
                client.Timeout = TimeSpan.FromSeconds(15);
            });

        // Transient: each resolution creates a new LicenseClientService over a fresh client from
        // the factory, which pools the underlying handlers.
        builder.Services.AddTransient<ILicenseClientService>(sp =>
        {
            var factory = sp.GetRequiredService<IHttpClientFactory>();
            var httpClient = factory.CreateClient("SyrilixAPI.License");
            return new LicenseClientService(httpClient);
        });

        // Any service that asks the container for a plain HttpClient receives the ERP client, one
        // instance per scope.
        builder.Services.AddScoped<HttpClient>(sp =>
        {
            var httpClientFactory = sp.GetRequiredService<IHttpClientFactory>();
            var client = httpClientFactory.CreateClient("SyrilixAPI");
            return client;
        });

        // Two IAuthStateService interfaces exist. The using aliases make the unqualified name mean
        // the ERP one, so the tenant interface is written out in full and served by an adapter.
        builder.Services.AddScoped<Syrilix.Tenant.Client.Services.Security.IAuthStateService, Services.ErpTenantAuthStateAdapter>();

        // Contract calls go to the ERP API but use the tenant-side auth state registered just
        // above.
        builder.Services.AddScoped<IContractClientService>(sp =>
        {
            var httpClient = sp.GetRequiredService<IHttpClientFactory>().CreateClient("SyrilixAPI");
            var authStateService = sp.GetRequiredService<Syrilix.Tenant.Client.Services.Security.IAuthStateService>();
            return new ContractClientService(httpClient, authStateService);
        });

        builder.Services.AddScoped<ActiveUser>();
        builder.Services.AddScoped<IActiveUserLoader, ActiveUserLoader>();

        builder.Services.AddSingleton<SettingsService>();

        // A singleton, so every scope and every singleton consumer, such as the connectivity
        // service, sees the same login state. The impersonation service below has the same
        // lifetime.
        builder.Services.AddSingleton<IAuthStateService, AuthStateService>();

        builder.Services.AddSingleton<IImpersonationService, ImpersonationService>();

        builder.Services.AddScoped<CompanyContextState>();
        builder.Services.AddScoped<HelpStateService>();

        // Dependencies are resolved with GetRequiredService, so building AuthService throws if any
        // of them, including IPermissionService, has no registration in the container.
        // ISecureStorageService comes from the singleton registered further down.
        builder.Services.AddScoped<IAuthService>(sp =>
        {
            var httpClient = sp.GetRequiredService<IHttpClientFactory>().CreateClient("AdminApiClient");
            var authStateService = sp.GetRequiredService<IAuthStateService>();
            var permissionService = sp.GetRequiredService<IPermissionService>();
            var secureStorage = sp.GetRequiredService<ISecureStorageService>();
            return new AuthService(httpClient, authStateService, permissionService, secureStorage);
        });

        // Transient, so the factory gets a new handler instance for each pipeline it builds.
        builder.Services.AddTransient<CustomHttpHandler>();

        builder.Services.AddScoped<IProductService, ProductService>();
        builder.Services.AddScoped<IPromotionService, PromotionService>();
        builder.Services.AddScoped<ICategoryService, CategoryService>();
        builder.Services.AddScoped<IClientService, ClientService>();
        builder.Services.AddScoped<IProviderService, ProviderService>();
        builder.Services.AddScoped<IMarkService, MarkService>();
        builder.Services.AddScoped<IQueryService, QueryService>();
        builder.Services.AddScoped<IPurchaseService, PurchaseService>();
        builder.Services.AddScoped<IHotkeyService, HotkeyService>();
        // Logging goes to the admin API rather than the ERP API and receives the singleton auth
        // state; the audit, role and user services below are built the same way.
        builder.Services.AddScoped<ILogService>(sp =>
        {
            var httpClient = sp.GetRequiredService<IHttpClientFactory>().CreateClient("AdminApiClient");
            var authState = sp.GetRequiredService<IAuthStateService>();
            return new LogService(httpClient, authState);
        });
        builder.Services.AddScoped<IHealthCheckService, HealthCheckService>();
        builder.Services.AddScoped<ISaleService, SaleService>();
        builder.Services.AddScoped<ITicketService, TicketService>();
        builder.Services.AddScoped<IBudgetService, BudgetService>();

        builder.Services.AddScoped<IAuditService>(sp =>
        {
            var httpClient = sp.GetRequiredService<IHttpClientFactory>().CreateClient("AdminApiClient");
            var authState = sp.GetRequiredService<IAuthStateService>();
            return new AuditService(httpClient, authState);
        });

        builder.Services.AddScoped<IReportService, ReportService>();

        builder.Services.AddScoped<IRoleManagerService>(sp =>
        {
            var httpClient = sp.GetRequiredService<IHttpClientFactory>().CreateClient("AdminApiClient");
            var authState = sp.GetRequiredService<IAuthStateService>();
            return new RoleService(httpClient, authState);
        });

        builder.Services.AddScoped<IUserService>(sp =>
        {
            var httpClient = sp.GetRequiredService<IHttpClientFactory>().CreateClient("AdminApiClient");
            var authState = sp.GetRequiredService<IAuthStateService>();
            return new UserService(httpClient, authState);
        });
        builder.Services.AddScoped<IVersionService, VersionService>();
        builder.Services.AddScoped<IAfipService, AfipService>();
        builder.Services.AddScoped<IWarehouseService, WarehouseService>();
        builder.Services.AddScoped<IFileUploadService, FileUploadService>();
        builder.Services.AddScoped<IWarehouseTransferService, WarehouseTransferService>();
        builder.Services.AddScoped<IPhysicalInventoryService, PhysicalInventoryService>();
        builder.Services.AddScoped<IProductExpirationService, ProductExpirationService>();
        builder.Services.AddScoped<IWarehouseStockService, WarehouseStockService>();
        builder.Services.AddScoped<IPosNetService, PosNetService>();
        builder.Services.AddScoped<IPaymentIntegrationClientService, PaymentIntegrationClientService>();
        builder.Services.AddScoped<IEmailAccountClientService, EmailAccountClientService>();
        builder.Services.AddScoped<ICompanyService, CompanyService>();
        builder.Services.AddScoped<Syrilix.ERP.Client.Services.Store.IStoreClientService, Syrilix.ERP.Client.Services.Store.StoreClientService>();
        builder.Services.AddScoped<IBackupApiService, BackupApiService>();

        builder.Services.AddScoped<IFileService, Services.File.FileService>();
        builder.Services.AddScoped<IMercadoPagoBlazorService, MercadoPagoBlazorService>();
        builder.Services.AddScoped<ICreditNoteService, CreditNoteService>();
        builder.Services.AddScoped<IFiscalExportServiceClient, FiscalExportServiceClient>();
        builder.Services.AddSingleton<ISecureStorageService, SecureStorageService>();
        builder.Services.AddScoped<ILocalPersistenceService, LocalPersistenceService>();
        builder.Services.AddScoped<IWhatsAppDesktopService, WhatsAppDesktopService>();
        builder.Services.AddScoped<ISyrilixCopilotService, SyrilixCopilotService>();
        builder.Services.AddScoped<ICatalogSyncService, CatalogSyncService>();
        builder.Services.AddScoped<IDraftClientService, DraftClientService>();
        builder.Services.AddScoped<IProductionFormulaService, ProductionFormulaService>();
        builder.Services.AddScoped<IProductionOrderService, ProductionOrderService>();
        builder.Services.AddScoped<IWorkCenterService, WorkCenterService>();
        builder.Services.AddScoped<IRoutingService, RoutingService>();
        builder.Services.AddScoped<IBillOfMaterialsService, BillOfMaterialsService>();
        builder.Services.AddScoped<IPastryOrderService, PastryOrderService>();
        builder.Services.AddScoped<IBatchService, BatchService>();
        builder.Services.AddScoped<ISerialNumberService, SerialNumberService>();
        builder.Services.AddScoped<IPriceListService, PriceListService>();
        builder.Services.AddScoped<IClientSpecialPriceService, ClientSpecialPriceService>();
        builder.Services.AddScoped<ILicenseValidationService, LicenseValidationService>();
        builder.Services.AddScoped<IPriceCalculatorClientService, PriceCalculatorClientService>();
        builder.Services.AddScoped<ISaleOrderService, SaleOrderService>();
        builder.Services.AddScoped<IDeliveryNoteService, DeliveryNoteService>();
        builder.Services.AddScoped<IPriceHistoryService, PriceHistoryService>();
        // Built once as a singleton, so it keeps one ERP HttpClient for the app's lifetime.
        // Connection renewal then depends on the pooled-connection lifetime set in
        // CreatePooledHttpHandler.
        builder.Services.AddSingleton<IConnectivityStatusService>(sp =>
        {
            var httpClientFactory = sp.GetRequiredService<IHttpClientFactory>();
            var httpClient = httpClientFactory.CreateClient("SyrilixAPI");
            var logger = sp.GetRequiredService<ILogger<ConnectivityStatusService>>();
            var authStateService = sp.GetRequiredService<IAuthStateService>();
            // GetService rather than GetRequiredService: if no IAdminSystemClient is registered,
            // null is passed to the constructor instead of resolution failing.
            var adminSystemClient = sp.GetService<IAdminSystemClient>();
            return new ConnectivityStatusService(httpClient, logger, authStateService, adminSystemClient);
        });
        builder.Services.AddScoped<IPointOfSaleServiceClient, PointOfSaleServiceClient>();
        builder.Services.AddScoped<PosConfigurationService>();
        builder.Services.AddScoped<PosOfflineService>();
        builder.Services.AddScoped<FormDraftManager>();
        builder.Services.AddScoped<PosStateContainer>();
        builder.Services.AddScoped<IScaleService, ScaleService>();
        // Tenant setup talks to the admin API and uses secure storage, but unlike the other
        // admin-backed services it receives no auth state.
        builder.Services.AddScoped<ITenantSetupService>(sp =>
        {
            var httpClient = sp.GetRequiredService<IHttpClientFactory>().CreateClient("AdminApiClient");
            var secureStorage = sp.GetRequiredService<ISecureStorageService>();
            return new TenantSetupService(httpClient, secureStorage);
        });
        builder.Services.AddScoped<ITrendsAnalysisService, TrendsAnalysisService>();

        builder.Services.AddScoped<IProfitReportServiceClient, ProfitReportServiceClient>();

        builder.Services.AddScoped<IScheduledReportService, ScheduledReportService>();

        builder.Services.AddScoped<IStockNotificationService, StockNotificationService>();

        builder.Services.AddScoped<IEmailClientService, EmailClientService>();
        builder.Services.AddScoped<IStockClientService, StockClientService>();

        builder.Services.AddSyrilixCloudClient("AdminApiClient");
        // Built with only the admin client and no other dependencies.
        builder.Services.AddScoped<IAccountProfileClientService>(sp =>
        {
            var factory = sp.GetRequiredService<IHttpClientFactory>();
            var httpClient = factory.CreateClient("AdminApiClient");
            return new AccountProfileClientService(httpClient);
        });

        builder.Services.AddScoped<ICashRegisterService, CashRegisterService>();
        builder.Services.AddScoped<ICashServiceClient, CashServiceClient>();

        builder.Services.AddScoped<ICustomerAccountService, CustomerAccountService>();
        builder.Services.AddScoped<IProviderCurrentAccountService, ProviderCurrentAccountService>();
        builder.Services.AddScoped<IPaymentProviderService, PaymentProviderService>();
        builder.Services.AddScoped<ILegacySyncClientService, LegacySyncClientService>();
        builder.Services.AddScoped<ILegacySyncBridgeService, LegacySyncBridgeService>();

        // The printer, tenant provider and update services are singletons shared by every scope.
        builder.Services.AddSingleton<ITicketPrinterService, TicketPrinterService>();
        builder.Services.AddSingleton<IClientTenantProvider, Services.TenantProvider>();

        builder.Services.AddSingleton<IAppUpdateService, AppUpdateService>();

        // Returned so further calls on the builder can be chained.
        return builder;
    }

    /// <summary>
    /// Primary handler factory for the admin and ERP clients. The method group runs each time the
    /// factory builds a handler chain, so every chain gets its own SocketsHttpHandler.
    /// </summary>
    private static SocketsHttpHandler CreatePooledHttpHandler()
    {
        // Connections are recycled after 2 minutes and closed after 45 idle seconds, so DNS or
        // server changes are picked up. HTTP/2 keep-alive pings are sent every 30 seconds only
        // while requests are active, and a connection whose ping gets no reply within 5 seconds is
        // dropped.
        return new SocketsHttpHandler
        {
            PooledConnectionLifetime = TimeSpan.FromMinutes(2),
            PooledConnectionIdleTimeout = TimeSpan.FromSeconds(45),
            KeepAlivePingPolicy = HttpKeepAlivePingPolicy.WithActiveRequests,
            KeepAlivePingDelay = TimeSpan.FromSeconds(30),
            KeepAlivePingTimeout = TimeSpan.FromSeconds(5)
        };
    }

    #endregion
}
