/*
 * Checks the figures the stub API derives from the records it holds. These are bulk price updates,
 * price history, aging of receivables and payables, client and provider current accounts, credit
 * notes, company data on reprints, price searches, IVA rates and scheduled run times. Each test
 * signs in, creates uniquely named records through the program's client services, and reads the
 * results back through the same services or the rendered screens. Unique names mean it sees only
 * its own data in the shared stub. DeskDesktopTests runs apart from other tests because it
 * rewrites the process's PATH and XDG_DATA_HOME to catch the file the reprint screen opens.
 */
using System.Text;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.Admin.Models.Cities;
using Syrilix.Admin.Models.Ivas;
using Syrilix.Admin.Models.Reports;
using Syrilix.Admin.Models.States;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Client.Services.Analytics;
using Syrilix.ERP.Client.Services.Finance;
using Syrilix.ERP.Desk.Components;
using Syrilix.ERP.Models;
using Syrilix.ERP.Models.Admin.ClientSpecialPrice;
using Syrilix.ERP.Models.Admin.Company;
using Syrilix.ERP.Models.Admin.Finance;
using Syrilix.ERP.Models.Admin.PriceHistory;
using Syrilix.ERP.Models.Admin.PaymentProvider;
using Syrilix.ERP.Models.Admin.PriceList;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Admin.Provider;
using Syrilix.ERP.Models.Admin.Purchase;
using Syrilix.ERP.Models.Analytics;
using Syrilix.ERP.Models.CreditNote;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Models.Admin;
using Syrilix.Tests.DeskPages;
using Syrilix.Tests.DeskShell;
using static Syrilix.Tests.DeskJobs.DeskStandInJobsTests;
using static Syrilix.Tests.DeskProduction.DeskProductionFiguresTests;

namespace Syrilix.Tests.DeskJobs;

/// <summary>What the API stand-in works out from what it holds (prices, credit notes, aging, companies, schedules), read through the
/// screens and the program's client services.</summary>
public class DeskStandInAnswersTests(ApiStandIn stub) : IClassFixture<ApiStandIn>
{
    /// <summary>
    /// Upper limit for each retried screen assertion.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    /// <summary>
    /// Creates an active product and returns the id the stub assigned; cost and IVA code default to
    /// zero.
    /// </summary>
    private static async Task<Guid> ProductAsync(BunitContext ctx, string name, decimal price, decimal cost = 0, int ivaId = 0) =>
        (await Service<IProductService>(ctx).CreateProductAsync(new SaveProductRequest { Name = name, Price = price, CostPrice = cost, IvaId = ivaId, Active = true }))
        .Data!.EntityId;

    /// <summary>
    /// Saves an electronic-invoice sale at point of sale 1 with the offline fallback turned off.
    /// The total is sent as given, not summed from the lines.
    /// </summary>
    private static async Task<Guid> SaleAsync(BunitContext ctx, Guid client, decimal total, SalePaymentInfo payment, params ProductModel[] lines)
    {
        var sale = await Service<ISaleService>(ctx).SaveSaleAsync(new SaveSaleRequest
        {
            ClientId = client, InvoiceDt = DateTime.Now, Source = SourceCode.FacturaElectronica, Total = total, PosId = 1, PosName = "Mostrador",
            SaleProducts = [.. lines], PaymentInfo = payment
        }, enableOfflineFallback: false);
        Assert.True(sale.Status, sale.Message);
        return sale.Data!.EntityId;
    }

    [Fact]
    public async Task Bulk_price_update_changes_the_selected_products_by_its_mode_value_and_rounding()
    {
        await using var ctx = await SignedInAsync(stub);
        // Unique names keep these products apart from others in the shared stub. Prices and costs
        // are 200/100, 100/80 and 600/500.
        var (first, second) = (await ProductAsync(ctx, ApiStandIn.Unique("Lata"), 200m, 100m), await ProductAsync(ctx, ApiStandIn.Unique("Lata"), 100m, 80m));
        var third = await ProductAsync(ctx, ApiStandIn.Unique("Lata"), 600m, 500m);
        var products = Service<IProductService>(ctx);

        // The cost-percentage mode raises both costs by 10% and keeps each margin on the price:
        // cost 100→110 and price 200→220; cost 80→88 and price 100→110.
        Assert.True((await products.BulkUpdatePricesAsync(new BulkPriceUpdateRequest { ProductIds = [first, second], UpdateMode = PriceUpdateMode.CostPercentage, Value = 10 })).Data);
        // Runs after the cost update, so it starts from the price of 110 that update left.
        Assert.True((await products.BulkUpdatePricesAsync(new BulkPriceUpdateRequest
        {
            ProductIds = [second], UpdateMode = PriceUpdateMode.SaleFixedAmount, Value = 7, RoundingMode = RoundingMode.Up, RoundingStep = 10
        })).Data);
        Assert.True((await products.BulkUpdatePricesAsync(new BulkPriceUpdateRequest { ProductIds = [third], UpdateMode = PriceUpdateMode.DesiredMargin, Value = 40 })).Data);

        var (a, b, c) = ((await products.GetProductAsync(first)).Data!, (await products.GetProductAsync(second)).Data!, (await products.GetProductAsync(third)).Data!);
        Assert.Equal((110m, 220m), (a.CostPrice, a.Price)); // the cost up 10 %, the price again at its 50 % margin on the price
        Assert.Equal((88m, 120m), (b.CostPrice, b.Price)); // 110 + 7, rounded up to 10
        Assert.Equal((833.33m, 40m), (c.Price, c.MargenGanancia)); // 40 % of the price is margin: 500 / 0,6
    }

    [Fact]
    public async Task Price_history_lists_each_change_from_the_form_and_the_bulk_update_with_its_pdf_and_excel()
    {
        await using var ctx = await SignedInAsync(stub);
        var name = ApiStandIn.Unique("Aceite");
        // Three price changes in order: creation at 100, the form's update to 120, then a 10% bulk
        // rise to 132.
        var product = await ProductAsync(ctx, name, 100m);
        Assert.True((await Service<IProductService>(ctx).UpdateProductAsync(product, new SaveProductRequest { Name = name, Price = 120m, Active = true })).Status);
        Assert.True((await Service<IProductService>(ctx).BulkUpdatePricesAsync(new BulkPriceUpdateRequest
        {
            ProductIds = [product], UpdateMode = PriceUpdateMode.SalePercentage, Value = 10
        })).Data);

        var reports = Service<IReportService>(ctx);
        var request = new GetPriceHistoryReportRequest { ProductId = product, StartDate = DateTime.UtcNow.AddHours(-1), EndDate = DateTime.UtcNow.AddHours(1), PageSize = 25 };
        var report = await reports.GetPriceHistoryReportAsync(request);
        // The report lists newest first. Creation counts as a change from 0 with 0% variation, so
        // only two of the three are increases, and the largest is 100→120 at 20%.
        Assert.Equal([(120m, 132m, 10m), (100m, 120m, 20m), (0m, 100m, 0m)], report.Items.Select(i => (i.OldPrice, i.NewPrice, i.VariationPercent)));
        Assert.Equal((3, 2, 0, 20m, name), (report.TotalCount, report.IncreasesCount, report.DecreasesCount, report.MaxIncreasePercent, report.MaxIncreaseProduct));
        Assert.Equal("admin", report.Items[0].UserName);
        // The PDF bytes are read as Latin-1 text to find the row as written: product, old price,
        // new price.
        Assert.Contains($"{name} | 120 | 132", Encoding.Latin1.GetString(await reports.GeneratePriceHistoryReportPdfAsync(request)));
        Assert.NotEmpty(await reports.GeneratePriceHistoryReportExcelAsync(request));

        // The form's history spans last year to this year and lists oldest first, using 0 where a
        // new price is missing.
        var form = await Service<IPriceHistoryService>(ctx).GetPriceHistoryAsync(new GetPriceHistoryRequest { ProductId = product, YearFrom = DateTime.Now.Year - 1, YearTo = DateTime.Now.Year });
        Assert.Equal([100m, 120m, 132m], form.Data!.PriceHistories.Select(h => h.NewPrice ?? 0));
    }

    [Fact]
    public async Task Aging_report_shows_what_a_client_still_owes_on_current_account_sales()
    {
        await using var ctx = await SignedInAsync(stub);
        var (client, clientName) = await DeskAnalyticsPageTests.NewClientAsync(stub.Host, "Deudor", "20-12345678-6");
        // 1000 goes on current account and the 400 cash sale adds nothing, so after the 300
        // payment the client owes 700.
        await SaleAsync(ctx, client, 1000m, new SalePaymentInfo { PaymentType = "Cuenta Corriente", PaymentProvider = "OnAccount" });
        await SaleAsync(ctx, client, 400m, new SalePaymentInfo()); // cash: nothing owed
        Assert.True((await Service<ICustomerAccountService>(ctx).RegisterPaymentAsync(new RegisterCustomerPaymentRequest { ClientId = client, TotalAmount = 300m })).Status);

        var page = Open(ctx, "/analytics/aging-report");
        page.WaitForAssertion(() =>
        {
            // Compared as N2 text in the current culture.
            Assert.Contains(700m.ToString("N2"), DeskAnalyticsPageTests.Kpi(page, "Total a Cobrar (CxC)"));
            Assert.Contains(page.FindAll("tr"), r => r.TextContent.Contains(clientName) && r.TextContent.Contains("20-12345678-6") && r.TextContent.Contains(700m.ToString("N2")));
        }, Wait);
        var pdf = await Service<IReportService>(ctx).GenerateAgingReportPdfAsync(new AgingReportRequest { SearchTerm = clientName });
        // The PDF text is matched after removing every '(' character, so the row reads as client,
        // tax number and 700.
        Assert.Contains($"{clientName} | 20-12345678-6 | 700", Encoding.Latin1.GetString(pdf).Replace("(", ""));
    }

    [Fact]
    public async Task Aging_report_shows_what_is_owed_to_a_provider_among_the_payables_and_in_the_scope_that_asks_for_them()
    {
        await using var ctx = await SignedInAsync(stub);
        var name = await OwingProviderAsync(ctx, "Acreedor", "30-71234567-9");

        var trends = Service<ITrendsAnalysisService>(ctx);
        var report = (await trends.GetAgingReportAsync(new AgingReportRequest { SearchTerm = name })).Data!; // "Consolidado"
        // Only this provider matches the unique name. A purchase of 1210 less a payment of 210
        // leaves 1000 current on one unpaid document.
        var row = Assert.Single(report.Payables);
        Assert.Equal((name, "30-71234567-9", 1000m, 1000m, 1), (row.Name, row.DocumentNumber, row.CurrentNotDue, row.TotalBalance, row.UnpaidDocumentsCount));
        // With no receivables in this search, net working capital is 0 − 1000 = −1000. Nothing is
        // over 60 days because the purchase is dated now.
        Assert.Equal((1000m, 0m, 1, -1000m), (report.Summary.TotalPayables, report.Summary.CriticalOver60Payables, report.Summary.CreditorsCount, report.Summary.NetWorkingCapitalBalance));
        Assert.Single((await trends.GetAgingReportAsync(new AgingReportRequest { SearchTerm = name, Scope = AgingAccountScope.PayablesOnly })).Data!.Payables);
        Assert.Empty((await trends.GetAgingReportAsync(new AgingReportRequest { SearchTerm = name, Scope = AgingAccountScope.ReceivablesOnly })).Data!.Payables);
    }

    /// <summary>A provider owed 1.000 today: a purchase of 1.210 less a payment of 210.</summary>
    private static async Task<string> OwingProviderAsync(BunitContext ctx, string name, string cuit)
    {
        // Made unique here, so callers can pass a fixed prefix and still get their own provider.
        name = ApiStandIn.Unique(name);
        var provider = (await Service<IProviderService>(ctx).CreateProviderAsync(new SaveProviderRequest { Name = name, Cuit = cuit, Active = true })).Data!.EntityId;
        Assert.True((await Service<IPurchaseService>(ctx).SavePurchaseAsync(new SavePurchaseRequest { ProviderId = provider, InvoiceDt = DateTime.Now, Total = 1210m })).Status);
        Assert.True((await Service<IPaymentProviderService>(ctx).SavePaymentProviderAsync(new SavePaymentProviderRequest { ProviderId = provider, Total = 210m })).Status);
        return name;
    }

    [Fact]
    public async Task Aging_report_searched_by_part_of_a_providers_cuit_lists_that_provider()
    {
        await using var ctx = await SignedInAsync(stub);
        var name = await OwingProviderAsync(ctx, "Por CUIT", "30-71111111-1");
        // Only the CUIT's first part is searched, without the last digit, so the match has to work
        // on part of the tax number.
        var report = (await Service<ITrendsAnalysisService>(ctx).GetAgingReportAsync(new AgingReportRequest { SearchTerm = "30-71111111" })).Data!;
        Assert.Contains(report.Payables, p => p.Name == name);
    }

    [Fact]
    public async Task Aging_report_pdf_holds_a_provider_that_owes_as_a_provider()
    {
        await using var ctx = await SignedInAsync(stub);
        var name = await OwingProviderAsync(ctx, "En PDF", "30-72222222-2");
        var pdf = await Service<IReportService>(ctx).GenerateAgingReportPdfAsync(new AgingReportRequest { SearchTerm = name, Scope = AgingAccountScope.PayablesOnly });
        // In the payables PDF the row starts with Proveedor, then the name, CUIT and the 1000
        // owed.
        Assert.Contains($"Proveedor | {name} | 30-72222222-2 | 1000", Encoding.Latin1.GetString(pdf).Replace("(", ""));
    }

    [Fact]
    public async Task A_reprinted_invoice_carries_the_company_saved_on_its_screen_and_a_point_of_sale_names_it()
    {
        await using var ctx = await SignedInAsync(stub);
        // Fresh province, city and IVA names, so the names the company resolves to can only come
        // from these records.
        var (name, province, city, iva) = (ApiStandIn.Unique("Empresa"), ApiStandIn.Unique("Provincia"), ApiStandIn.Unique("Ciudad"), ApiStandIn.Unique("Responsable"));
        var state = (await Service<IAdminStateClient>(ctx).CreateStateAsync(new SaveStateRequest { Name = province })).Data!.EntityId;
        var cityId = (await Service<IAdminCityClient>(ctx).CreateCityAsync(new SaveCityRequest { Name = city, StateId = state })).Data!.EntityId;
        var ivaId = (await Service<IAdminIvaClient>(ctx).CreateIvaAsync(new SaveIvaRequest { Name = iva, Client = true, Active = true })).Data!.EntityId;
        // The company is saved with ids, and the print data below must carry the names those ids
        // resolve to.
        var saved = await Service<ICompanyService>(ctx).SaveCompanyAsync(new SaveCompanyRequest
        {
            Name = name, CUIT = "20123456786", TicketPort = "/dev/pts/9", CityId = cityId, StateId = state, IvaId = ivaId
        });
        Assert.True(saved.Status);
        var (client, _) = await DeskAnalyticsPageTests.NewClientAsync(stub.Host, "Cliente");
        // Print data for a new sale made after the company was saved.
        var company = (await Service<IReportService>(ctx).GetSalePrintDataAsync(await SaleAsync(ctx, client, 500m, new SalePaymentInfo())))!.Company; // "Reimprimir"
        Assert.Equal((name, "20123456786", "/dev/pts/9"), (company.Name, company.CUIT, company.TicketPort));
        Assert.Equal((city, province, iva), (company.City, company.State, company.IvaName)); // the ticket's "(CP) Ciudad - Provincia" and IVA lines

        var points = Service<IPointOfSaleServiceClient>(ctx);
        // A point of sale linked by the saved company's id; the list must show that company's name
        // for it.
        Assert.True((await points.SavePointOfSaleAsync(new SavePointOfSaleRequest { Number = 9, Name = "Caja Nueve", CompanyId = saved.Data!.EntityId })).Status);
        Assert.Equal(name, (await points.GetPointOfSalesAsync()).Data!.Single(p => p.Name == "Caja Nueve").CompanyName); // "Empresa"
    }

    [Fact]
    public async Task A_clients_current_account_shows_what_it_owes_its_movements_and_pending_invoices_before_and_after_a_payment()
    {
        await using var ctx = await SignedInAsync(stub);
        var (client, clientName) = await DeskAnalyticsPageTests.NewClientAsync(stub.Host, "Cuenta");
        var onAccount = new SalePaymentInfo { PaymentType = "Cuenta Corriente", PaymentProvider = "OnAccount" };
        // Two sales on current account, 1000 and 600, plus a cash sale that stays off the account,
        // so the balance is 1600.
        var first = await SaleAsync(ctx, client, 1000m, onAccount);
        await SaleAsync(ctx, client, 600m, onAccount);
        await SaleAsync(ctx, client, 400m, new SalePaymentInfo()); // cash: not on the account
        var accounts = Service<ICustomerAccountService>(ctx);
        Assert.Equal(1600m, (await accounts.GetCustomerBalanceAsync(client)).Data!.TotalBalance);
        Assert.Equal([1000m, 600m], (await accounts.GetPendingInvoicesAsync(client)).Data!.Select(i => i.PendingBalance));

        Assert.True((await accounts.RegisterPaymentAsync(new RegisterCustomerPaymentRequest // "Nuevo Cobro": 1.000 against the first sale
        {
            ClientId = client, TotalAmount = 1000m, Imputations = [new InvoiceImputationDto { SaleId = first, AllocatedAmount = 1000m }]
        })).Status);
        // The payment, imputed entirely to the first sale, clears it and leaves only the 600
        // pending.
        Assert.Equal([600m], (await accounts.GetPendingInvoicesAsync(client)).Data!.Select(i => i.PendingBalance));
        var page = Open(ctx, $"/finance/customer-account/{client}");
        page.WaitForAssertion(() =>
        {
            // The first balance amount on the page is the 600 left, formatted as C2. The movements
            // are the two sales, positive, then the payment, negative.
            Assert.Equal((clientName, 600m.ToString("C2")), (page.Find(".summary-title").TextContent, page.FindAll(".balance-amount")[0].TextContent));
            Assert.Equal([("Venta", 1000m), ("Venta", 600m), ("Cobro", -1000m)], page.FindAll("tbody tr").Select(r =>
                (r.QuerySelector(".mud-chip")!.TextContent.Trim(), decimal.Parse(r.QuerySelector(".balance-amount")!.TextContent, System.Globalization.NumberStyles.Currency))));
        }, Wait);
    }

    [Fact]
    public async Task A_providers_current_account_is_its_purchases_less_its_payments_and_lists_it_among_the_debtors()
    {
        await using var ctx = await SignedInAsync(stub);
        var providers = Service<IProviderService>(ctx);
        // Two providers: one left owing 1210 − 210 = 1000, the other paid in full at 500 − 500 =
        // 0.
        var provider = (await providers.CreateProviderAsync(new SaveProviderRequest { Name = ApiStandIn.Unique("Proveedor"), Active = true })).Data!.EntityId;
        var paidUp = (await providers.CreateProviderAsync(new SaveProviderRequest { Name = ApiStandIn.Unique("Proveedor"), Active = true })).Data!.EntityId;
        foreach (var (id, total) in new[] { (provider, 1210m), (paidUp, 500m) })
            Assert.True((await Service<IPurchaseService>(ctx).SavePurchaseAsync(new SavePurchaseRequest
            {
                ProviderId = id, InvoiceNumber = "0001-00000123", InvoiceDt = DateTime.Now, Total = total
            })).Status);
        foreach (var (id, total) in new[] { (provider, 210m), (paidUp, 500m) })
            Assert.True((await Service<IPaymentProviderService>(ctx).SavePaymentProviderAsync(new SavePaymentProviderRequest { ProviderId = id, Total = total })).Status);

        var account = Service<IProviderCurrentAccountService>(ctx);
        var balance = (await account.GetProviderBalanceAsync(provider)).Data!;
        Assert.Equal((1000m, 1210m, 210m, 1), (balance.TotalBalance, balance.TotalPurchases, balance.TotalPayments, balance.PendingInvoicesCount));
        var moves = (await account.SearchProviderAccountMovementsAsync(new SearchProviderCurrentAccountRequest { ProviderId = provider, PageSize = 100 })).Data!.Items;
        // The purchase is positive, with its invoice number in the concept; the payment is
        // negative.
        Assert.Equal([("Purchase", 1210m, "Compra 0001-00000123"), ("PaymentProvider", -210m, "Pago")], moves.Select(m => (m.Type, m.Amount, m.Concept)));
        var debtors = (await providers.SearchProvidersAsync(new SearchProviderRequest { OnlyDebtors = true, PageSize = 1000 })).Data!.Items; // "Solo deudores"
        Assert.Equal(1000m, debtors.Single(p => p.ProviderId == provider).Balance);
        // The paid-up provider, with a balance of 0, is not among the debtors.
        Assert.DoesNotContain(debtors, p => p.ProviderId == paidUp);
    }

    [Fact]
    public async Task A_credit_note_is_listed_with_its_number_client_and_total_the_invoice_shows_what_was_returned_and_it_prints_as_a_credit_note()
    {
        await using var ctx = await SignedInAsync(stub);
        var (client, clientName) = await DeskAnalyticsPageTests.NewClientAsync(stub.Host, "Cliente");
        var name = ApiStandIn.Unique("Yerba");
        var product = await ProductAsync(ctx, name, 1000m);
        // Two units at 1000 each; the credit note returns one, so one unit stays available and the
        // invoice is partly credited.
        var sale = await SaleAsync(ctx, client, 2000m, new SalePaymentInfo(),
            new ProductModel { ProductId = product, Description = name, Quantity = 2, Price = 1000m, Size = "", Color = "" });
        var notes = Service<ICreditNoteService>(ctx);
        Assert.True((await notes.SaveCreditNoteAsync(new SaveCreditNoteRequest
        {
            SaleId = sale, ClientId = client, Reason = "Fallado",
            CreditNoteProducts = [new CreditNoteProductModel { ProductId = product, ProductName = name, Quantity = 1, UnitPrice = 1000m }]
        })).Status);

        var invoice = (await notes.GetAvailableItemsForCreditNoteAsync("FE", sale)).Data!;
        // DocumentDt is converted to local time before its date is taken, so a sale made today
        // matches DateTime.Today.
        Assert.Equal((clientName, 2000m, DateTime.Today, "Partial"), (invoice.ClientName, invoice.Total, invoice.DocumentDt.ToLocalTime().Date, invoice.CreditNoteStatus));
        Assert.Equal((1m, 1m), (invoice.Items.Single().ReturnedQuantity, invoice.Items.Single().AvailableQuantity));

        var page = Open(ctx, "/creditnotes");
        // The list row shows the first credit note number, the source document's name and the 1000
        // credited.
        page.WaitForAssertion(() => Assert.Contains(page.FindAll("tr"), r => r.TextContent.Contains(clientName)
            && r.TextContent.Contains("0001-00000001") && r.TextContent.Contains("Factura Electrónica") && r.TextContent.Contains(1000m.ToString("N2"))), Wait);
        var note = (await notes.SearchCreditNotesAsync(new SearchCreditNotesRequest { ClientName = clientName })).Data!.Items.Single();
        Assert.Equal("Fallado", (await notes.GetCreditNoteAsync(note.CreditNoteId)).Data!.Reason); // "Ver detalles"

        // Navigation runs through InvokeAsync so the rendered Routes rerenders on the renderer's
        // dispatcher and shows the reprint list.
        await page.InvokeAsync(() => ctx.Services.GetRequiredService<NavigationManager>().NavigateTo("/reprint"));
        page.WaitForAssertion(() => Assert.Contains(page.FindAll("tr"), r => r.TextContent.Contains(clientName) && r.TextContent.Contains("N/C Parcial")), Wait);

        var ticket = (await Service<IReportService>(ctx).GetCreditNotePrintDataAsync(note.CreditNoteId))!.Ticket; // "Reimprimir en Ticketera"
        Assert.Equal(("CreditNote", 1, "00000001", "Fallado", 1000m), (ticket.Source, ticket.PointOfSale, ticket.InvoiceNumber, ticket.DiscountComment, ticket.Total));
        Assert.Equal((name, 1m, 1000m), (ticket.SaleProducts.Single().Description, ticket.SaleProducts[0].Quantity, ticket.SaleProducts[0].Price));
    }

    [Fact]
    public async Task Price_list_items_and_client_special_prices_are_found_by_the_product_name()
    {
        await using var ctx = await SignedInAsync(stub);
        var name = ApiStandIn.Unique("Mermelada");
        var product = await ProductAsync(ctx, name, 500m);
        var lists = Service<IPriceListService>(ctx);
        var list = (await lists.SaveAsync(new SavePriceListRequest { Name = ApiStandIn.Unique("Mayorista"), Description = "", ValidFrom = DateTime.Today, Active = true })).Data!.EntityId;
        // The list price of 450 and the client's special price of 400 both differ from the
        // product's 500, so each search shows which record it found.
        Assert.True((await lists.SaveItemAsync(list, new SavePriceListItemRequest { PriceListId = list, ProductId = product, Price = 450m })).Status);
        var (client, _) = await DeskAnalyticsPageTests.NewClientAsync(stub.Host, "Cliente");
        var special = Service<IClientSpecialPriceService>(ctx);
        Assert.True((await special.CreateSpecialPriceAsync(new SaveClientSpecialPriceRequest { ClientId = client, ProductId = product, Price = 400m })).Status);

        // Both searches use only the product's unique name, so a single item each proves the
        // matching by product name.
        Assert.Equal(450m, (await lists.SearchPriceListItemsAsync(list, new SearchPriceListItemRequest { PriceListId = list, Term = name })).Data!.Items.Single().Price);
        Assert.Equal(400m, (await special.SearchSpecialPricesAsync(new SearchClientSpecialPriceRequest { SearchTerm = name })).Data!.Items.Single().Price);
    }

    [Fact]
    public async Task A_product_takes_the_iva_rate_of_its_iva_code()
    {
        await using var ctx = await SignedInAsync(stub);
        // IVA code 4 is given on creation, and the product read back must carry the rate of 10.5
        // the stub holds for that code.
        var product = await ProductAsync(ctx, ApiStandIn.Unique("Pan"), 100m, ivaId: 4);
        Assert.Equal(10.5m, (await Service<IProductService>(ctx).GetProductAsync(product)).Data!.Iva);
    }

    [Fact]
    public async Task A_new_company_keeps_its_erp_settings_and_lists_its_city_and_province()
    {
        await using var ctx = await SignedInAsync(stub);
        // A warehouse to set as the company's default; the product made alongside it is not used.
        var (_, warehouse) = await DeskStandInJobsTests.ProductAndWarehouseAsync(ctx, ApiStandIn.Unique("Sal"));
        var (province, city) = (ApiStandIn.Unique("Provincia"), ApiStandIn.Unique("Ciudad"));
        var state = (await Service<IAdminStateClient>(ctx).CreateStateAsync(new SaveStateRequest { Name = province })).Data!.EntityId;
        var cityId = (await Service<IAdminCityClient>(ctx).CreateCityAsync(new SaveCityRequest { Name = city, StateId = state })).Data!.EntityId;
        var name = ApiStandIn.Unique("Firma");
        var companies = Service<ICompanyService>(ctx);
        Assert.True((await companies.SaveCompanyAsync(new SaveCompanyRequest
        {
            Name = name, CUIT = "20123456786", CityId = cityId, StateId = state, DefaultWarehouseId = warehouse, TicketTemplate = "{{total}}", StoreSlug = "firma"
        })).Status);

        // Searching by the unique name gives one row, with the city and province names resolved
        // from the ids.
        var listed = (await companies.SearchCompaniesAsync(new SearchCompanyRequest { SearchTerm = name })).Data!.Items.Single();
        Assert.Equal((city, province), (listed.City, listed.State));
        var company = (await companies.GetCompanyAsync(listed.CompanyId)).Data!;
        // The ERP-side settings come back unchanged through GetCompanyAsync.
        Assert.Equal((warehouse, "{{total}}", "firma"), (company.DefaultWarehouseId, company.TicketTemplate, company.StoreSlug));
    }

    [Fact]
    public async Task Scheduled_reports_have_their_next_run_worked_out_from_the_schedule()
    {
        await using var ctx = await SignedInAsync(stub);
        var reports = Service<IAdminScheduledReportClient>(ctx);
        var (daily, weekly) = (ApiStandIn.Unique("Diario"), ApiStandIn.Unique("Semanal"));
        // Times are given in business time, while NextRunDate comes back in UTC.
        Assert.True((await reports.SaveScheduledReportAsync(new ScheduledReportRequest { ReportName = daily, ReportType = "sales", ScheduleType = "daily", Time = "08:00" })).Status);
        Assert.True((await reports.SaveScheduledReportAsync(new ScheduledReportRequest
        {
            ReportName = weekly, ReportType = "sales", ScheduleType = "weekly", DayOfWeek = 3, Time = "10:30"
        })).Status);

        // Read with the ERP system code; both reports are found by their unique names.
        var all = (await reports.GetScheduledReportsAsync("ERP")).Data!;
        var (next, nextWeekly) = (all.Single(r => r.ReportName == daily).NextRunDate!.Value, all.Single(r => r.ReportName == weekly).NextRunDate!.Value);
        // The daily run must fall within a day of now.
        Assert.InRange(next, DateTime.UtcNow, DateTime.UtcNow.AddHours(24));
        Assert.Equal(new TimeSpan(8, 0, 0), next.AddHours(-3).TimeOfDay); // business time, UTC-3
        // The weekly run must fall within a week. DayOfWeek 3, counting from Sunday as 0, is
        // Wednesday, checked after the same 3-hour shift.
        Assert.InRange(nextWeekly, DateTime.UtcNow, DateTime.UtcNow.AddDays(7));
        Assert.Equal((DayOfWeek.Wednesday, new TimeSpan(10, 30, 0)), (nextWeekly.AddHours(-3).DayOfWeek, nextWeekly.AddHours(-3).TimeOfDay));
    }
}

/// <summary>
/// The desktop stand-in (stubs/Maui) on a new user's machine: the local data folder not made yet, and an opener of the test's own on
/// PATH in place of the desktop's (xdg-open), so that no application opens. Run alone: it changes the process's environment.
/// </summary>
[CollectionDefinition(nameof(DeskDesktopTests), DisableParallelization = true)]
[Collection(nameof(DeskDesktopTests))]
public class DeskDesktopTests(ApiStandIn stub) : IClassFixture<ApiStandIn>
{
    [Fact]
    public async Task Reimprimir_writes_the_pdf_in_the_users_data_folder_and_opens_it_with_the_desktops_default_application()
    {
        // A fresh temporary home holds the fake opener, its log and the data folder, which does
        // not exist yet.
        var home = Directory.CreateTempSubdirectory("syrilix-desktop-").FullName;
        var (opener, opened) = (Path.Combine(home, "xdg-open"), Path.Combine(home, "opened.txt"));
        // The opener is a shell script that appends its first argument to opened.txt, so the test
        // sees which file the program asked the desktop to open.
        File.WriteAllText(opener, $"#!/bin/sh\necho \"$1\" >> '{opened}'\n");
        File.SetUnixFileMode(opener, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        var (path, data) = (Environment.GetEnvironmentVariable("PATH"), Environment.GetEnvironmentVariable("XDG_DATA_HOME"));
        // Prepended so this opener is found before the system's; the old values are kept to be
        // restored in finally.
        Environment.SetEnvironmentVariable("PATH", home + ":" + path);
        // Points the user's data folder at share under the temporary home.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, "share"));
        try
        {
            await using var ctx = DeskShellTests.NewContext(stub.Host);
            await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
            var (client, clientName) = await DeskAnalyticsPageTests.NewClientAsync(stub.Host, "Cliente");
            // A budget for a new client gives the reprint screen a row to click.
            Assert.True((await ctx.Services.GetRequiredService<Syrilix.ERP.Client.Services.IBudgetService>()
                .SaveBudgetAsync(new SaveSaleRequest { ClientId = client, InvoiceDt = DateTime.Now, Total = 800m, PosId = 1 })).Status);
            ctx.Services.GetRequiredService<NavigationManager>().NavigateTo("/reprint");
            var page = ctx.Render<Routes>();

            // Clicks the first button in this client's row, retried until the row renders.
            page.WaitForAssertion(() => page.FindAll("tr").Single(r => r.TextContent.Contains(clientName)).QuerySelector("button")!.Click(), TimeSpan.FromSeconds(15));
            page.WaitForAssertion(() =>
            {
                // Exactly one file was opened, under share/Syrilix/Cache in the temporary data
                // folder, and it begins with %PDF, so the program created that folder itself.
                var pdf = Assert.Single(File.ReadAllLines(opened));
                Assert.StartsWith(Path.Combine(home, "share", "Syrilix", "Cache"), pdf);
                Assert.StartsWith("%PDF", File.ReadAllText(pdf));
            }, TimeSpan.FromSeconds(15));
        }
        finally
        {
            // Restores the environment and removes the temporary home even when an assertion
            // fails, because other tests share the process.
            Environment.SetEnvironmentVariable("PATH", path);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            Directory.Delete(home, true);
        }
    }
}
