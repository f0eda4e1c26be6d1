/*
 * Tests the finance, report and analytics client services. Rather than using a shared base, the
 * class builds its own container in InitializeAsync through ErpBRegistration.Build, registers each
 * service under test as scoped, opens one scope and signs in through it. xUnit creates a new class
 * instance for each test, so every test gets its own container and scope, and DisposeAsync tears
 * them down. Tests isolate their data with random POS ids, names from ApiStandIn.Unique or fresh
 * Guids, then assert on the records that data produces.
 */
using Microsoft.Extensions.DependencyInjection;
using System.Text;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Client.Services.Analytics;
using Syrilix.ERP.Client.Services.Finance;
using Syrilix.ERP.Client.Services.Reports;
using Syrilix.ERP.Models.Admin.Finance;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Admin.Purchase;
using Syrilix.ERP.Models.Analytics;
using Syrilix.ERP.Models.Finance;

namespace Syrilix.Tests.ErpClientB;

/// <summary>
/// IClassFixture makes xUnit share one ApiStandIn across all tests in this class, while
/// IAsyncLifetime adds the per-test setup and teardown below.
/// </summary>
public class ErpClientBFinanceTests(ApiStandIn stub) : IClassFixture<ApiStandIn>, IAsyncLifetime
{
    /// <summary>
    /// Marked null! because InitializeAsync assigns both fields before any test runs.
    /// </summary>
    private ServiceProvider _root = null!;
    private IServiceScope _scope = null!;

    public async Task InitializeAsync()
    {
        // Build gets the ERP API url and the admin url from the fixture, and the lambda adds the
        // scoped client services these tests resolve.
        _root = ErpBRegistration.Build(stub.ErpApiUrl, stub.Host.AdminUrl, s => s
            .AddScoped<ICashServiceClient, CashServiceClient>()
            .AddScoped<ICashRegisterService, CashRegisterService>()
            .AddScoped<ICustomerAccountService, CustomerAccountService>()
            .AddScoped<IProviderCurrentAccountService, ProviderCurrentAccountService>()
            .AddScoped<IPurchaseService, PurchaseService>()
            .AddScoped<IReportService, ReportService>()
            .AddScoped<IQueryService, QueryService>()
            .AddScoped<ITrendsAnalysisService, TrendsAnalysisService>()
            .AddScoped<IProfitReportServiceClient, ProfitReportServiceClient>()
            .AddScoped<IScheduledReportService, ScheduledReportService>()
            .AddScoped<IFiscalExportServiceClient, FiscalExportServiceClient>());
        // Scoped services are resolved from this one scope, so a single test sees the same
        // instance on every Get call.
        _scope = _root.CreateScope();
        // Sign-in runs against the same scope's provider that Get later resolves from.
        await ErpBRegistration.LoginAsync(_scope.ServiceProvider);
    }

    public async Task DisposeAsync()
    {
        // The scope is disposed before the root provider that created it.
        _scope.Dispose();
        await _root.DisposeAsync();
    }

    /// <summary>
    /// GetRequiredService throws if T was not registered in InitializeAsync, so each new service
    /// under test needs a matching AddScoped line.
    /// </summary>
    private T Get<T>() where T : notnull => _scope.ServiceProvider.GetRequiredService<T>();

    [Fact]
    public async Task Cash_session_opens_is_the_active_one_of_its_pos_and_closes()
    {
        var cash = Get<ICashServiceClient>();
        // Next has an exclusive upper bound, giving a POS id from 100000 to 899999. A random id
        // makes it unlikely that an active session left by another test shares it.
        var posId = Random.Shared.Next(100_000, 900_000);
        var opened = await cash.OpenSessionAsync(new OpenCashSessionRequest { PosId = posId, PosName = "Caja 1", OpeningBalance = 1500 });
        Assert.True(opened.Status, opened.Message);
        var sessionId = opened.Data!.SessionId;
        Assert.NotEqual(Guid.Empty, sessionId);

        // The active session of the POS must be the one just opened, with its opening balance of
        // 1500 carried over.
        var active = await cash.GetActiveSessionAsync(posId);
        Assert.True(active.Status, active.Message);
        Assert.Equal(sessionId, active.Data!.SessionId);
        Assert.Equal(1500, active.Data.OpeningBalance);

        var closed = await cash.CloseSessionAsync(new CloseCashSessionRequest { SessionId = sessionId, DeclaredBalance = 1500, DeclaredCash = 1500 });
        Assert.True(closed.Status, closed.Message);

        // After closing, the POS has no active session, which the client reports with the
        // NOT_FOUND error code.
        var none = await cash.GetActiveSessionAsync(posId);
        Assert.False(none.Status);
        Assert.Equal("NOT_FOUND", none.Error.ErrorCode);
    }
    [Fact]
    public async Task Cash_movement_is_recorded_on_the_session_and_the_session_is_found_by_pos_name()
    {
        var cash = Get<ICashServiceClient>();
        var posName = ApiStandIn.Unique("Caja");
        // The session is opened under a unique POS name, so the later search by that name must
        // return only this session.
        var sessionId = (await cash.OpenSessionAsync(new OpenCashSessionRequest { PosId = Random.Shared.Next(100_000, 900_000), PosName = posName, OpeningBalance = 100 })).Data!.SessionId;

        // The movement is attached to the session through SessionId, and the response echoes that
        // session and the amount of 40.
        var movement = await cash.CreateMovementAsync(new CreateCashMovementRequest { SessionId = sessionId, Type = "Expense", Amount = 40, Concept = "Insumos" });
        Assert.True(movement.Status, movement.Message);
        Assert.Equal(sessionId, movement.Data!.SessionId);
        Assert.Equal(40, movement.Data.Amount);

        var sessions = await cash.SearchSessionsAsync(new SearchCashSessionsRequest { SearchTerm = posName });
        Assert.True(sessions.Status, sessions.Message);
        Assert.Equal(sessionId, Assert.Single(sessions.Data!.Items).SessionId);
    }

    [Fact]
    public async Task Manual_cash_register_movement_is_found_by_its_description()
    {
        var register = Get<ICashRegisterService>();
        var description = ApiStandIn.Unique("Retiro");
        // PosId is fixed at 1, so the unique description is what lets the search find exactly this
        // movement.
        var saved = await register.SaveManualCashMovementAsync(new SaveManualCashMovementRequest { Type = "Expense", Description = description, Amount = 250, PosId = 1 });
        Assert.True(saved.Status, saved.Message);
        Assert.True(saved.Data);

        var found = await register.SearchCashMovementsAsync(new SearchCashRegisterRequest { SearchTerm = description });
        Assert.True(found.Status, found.Message);
        Assert.Equal(250, Assert.Single(found.Data!.Items).Amount);
    }

    [Fact]
    public async Task Customer_payment_shows_in_the_client_account_movements()
    {
        var accounts = Get<ICustomerAccountService>();
        var clientId = Guid.NewGuid();
        // A fresh client id means the payment is the client's only movement: the search for it
        // returns one item, while another fresh id returns none.
        var paid = await accounts.RegisterPaymentAsync(new RegisterCustomerPaymentRequest { ClientId = clientId, TotalAmount = 1200 });
        Assert.True(paid.Status, paid.Message);
        Assert.True(paid.Data);

        var movements = await accounts.SearchCustomerAccountMovementsAsync(new SearchCustomerAccountRequest { ClientId = clientId });
        Assert.True(movements.Status, movements.Message);
        Assert.Single(movements.Data!.Items);
        Assert.Empty((await accounts.SearchCustomerAccountMovementsAsync(new SearchCustomerAccountRequest { ClientId = Guid.NewGuid() })).Data!.Items);
        Assert.True((await accounts.GetCustomerBalanceAsync(clientId)).Status);
    }

    [Fact]
    public async Task Provider_account_reads_answer_for_a_provider_without_movements()
    {
        var accounts = Get<IProviderCurrentAccountService>();
        var providerId = Guid.NewGuid();
        // A provider with no movements still gets a successful answer, with a zero balance and an
        // empty movement list rather than not found.
        var balance = await accounts.GetProviderBalanceAsync(providerId);
        Assert.True(balance.Status, balance.Message);
        Assert.Equal(0, balance.Data!.TotalBalance);
        var movements = await accounts.SearchProviderAccountMovementsAsync(new SearchProviderCurrentAccountRequest { ProviderId = providerId });
        Assert.True(movements.Status, movements.Message);
        Assert.Empty(movements.Data!.Items);
    }

    [Fact]
    public async Task Purchase_is_pending_for_its_provider_has_print_data_and_the_summary_answers()
    {
        var purchases = Get<IPurchaseService>();
        var providerId = Guid.NewGuid();
        var number = ApiStandIn.Unique("0001");
        // The purchase is saved with status "Confirmed" for a fresh provider. The pending lookup
        // for that provider must then return exactly this purchase with total 5000.
        var saved = await purchases.SavePurchaseAsync(new SavePurchaseRequest
        {
            ProviderId = providerId, WarehouseId = Guid.NewGuid(), IvaId = 5, Type = "FA", InvoiceNumber = number, PointOfSale = "1", StatusCode = "Confirmed", Total = 5000
        });
        Assert.True(saved.Status, saved.Message);
        var id = saved.Data!.EntityId;

        var pending = await purchases.GetPendingPurchasesAsync(providerId);
        Assert.True(pending.Status, pending.Message);
        Assert.Equal(5000, Assert.Single(pending.Data!).Total);

        // For the summary, only a successful answer is checked; its figures are not.
        var summary = await purchases.GetPurchasesSummaryAsync(new SearchPurchaseRequest { ProviderId = providerId });
        Assert.True(summary.Status, summary.Message);

        // Print data comes back directly rather than wrapped in a status, and an unknown purchase
        // id yields null.
        var print = await Get<IReportService>().GetPurchasePrintDataAsync(id);
        Assert.NotNull(print);
        Assert.Equal(number, print.Purchase.InvoiceNumber);
        Assert.Null(await Get<IReportService>().GetPurchasePrintDataAsync(Guid.NewGuid()));
    }

    [Fact]
    public async Task Stock_report_pdf_holds_the_stored_products()
    {
        var name = ApiStandIn.Unique("Azucar");
        Assert.True((await Get<IProductService>().CreateProductAsync(new SaveProductRequest { Name = name })).Status);
        var pdf = await Get<IReportService>().GenerateStockProductsReportPdfAsync(new SearchProductRequest());
        Assert.NotNull(pdf);
        // Latin1 maps every byte to one character, so any PDF bytes decode. The Contains check
        // passes only if the product name appears in the file as plain bytes.
        var text = Encoding.Latin1.GetString(pdf);
        Assert.StartsWith("%PDF", text);
        Assert.Contains(name, text);
    }

    [Fact]
    public async Task Dashboard_trends_and_profit_reports_answer()
    {
        var dashboard = await Get<IQueryService>().GetDashboardDataAsync(-180);
        Assert.True(dashboard.Status, dashboard.Message);
        Assert.NotNull(dashboard.Data);
        // Trend and profit reports are both requested for the 30 days ending today, and only a
        // successful answer and non-null profit data are asserted.
        var trends = await Get<ITrendsAnalysisService>().AnalyzeSalesTrendsAsync(new SalesTrendsRequest { StartDate = DateTime.Today.AddDays(-30), EndDate = DateTime.Today });
        Assert.True(trends.Status, trends.Message);
        var profit = await Get<IProfitReportServiceClient>().GetProfitReportAsync(new ProfitReportRequest { StartDate = DateTime.Today.AddDays(-30), EndDate = DateTime.Today });
        Assert.True(profit.Status, profit.Message);
        Assert.NotNull(profit.Data);
    }

    [Fact]
    public async Task Running_an_unknown_scheduled_report_reports_not_found()
    {
        // A random id matches no scheduled report, so running it fails with the NOT_FOUND error
        // code.
        var run = await Get<IScheduledReportService>().RunScheduledReportNowAsync(Guid.NewGuid());
        Assert.False(run.Status);
        Assert.Equal("NOT_FOUND", run.Error.ErrorCode);
    }

    [Fact]
    public async Task Fiscal_export_gives_the_sifere_summary_and_a_file_of_the_month_without_sales()
    {
        var fiscal = Get<IFiscalExportServiceClient>();
        // The summary and the Excel download request the same year and month. For a month without
        // sales, the download succeeds with empty data rather than failing.
        var summary = await fiscal.GetSifereReportAsync(2026, 11);
        Assert.True(summary.Status, summary.Message);
        var file = await fiscal.DownloadSifereExcelAsync(2026, 11);
        Assert.True(file.Status, file.Message);
        Assert.Empty(file.Data!);
    }
}
