/*
 * Checks the sales client services: saving a ticket and a budget and reading each back, and moving
 * a sale order between statuses. Services come from Get in SignedInErpTests, and client and sale
 * ids are fresh Guids with no matching records behind them.
 */
using Microsoft.Extensions.DependencyInjection;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Models.Sales.Order;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Models;

namespace Syrilix.Tests.ErpClientA;

public class ErpClientASalesTests(ApiStandIn stub) : SignedInErpTests(stub)
{

    [Fact]
    public async Task Ticket_is_saved_and_read_back()
    {
        var sale = Guid.NewGuid();
        // The save succeeds even though the client and sale order ids refer to no stored records.
        var saved = Ok(await Get<ITicketService>().SaveTicketAsync(new SaveSaleRequest { ClientId = Guid.NewGuid(), SaleOrderId = sale, Total = 1234.5m }));
        Assert.NotEqual(Guid.Empty, saved.EntityId);
        Assert.True((await Get<ISaleService>().GetTicketAsync(saved.EntityId)).Status);
    }

    [Fact]
    public async Task Budget_posts_the_sale_request_and_reads_the_answer()
    {
        var saved = Ok(await Get<IBudgetService>().SaveBudgetAsync(new SaveSaleRequest { ClientId = Guid.NewGuid(), Total = 800m }));
        Assert.NotEqual(Guid.Empty, saved.EntityId);
        // A saved budget carries a RowVersion of at least 1.
        Assert.True(saved.RowVersion >= 1);
        Assert.True((await Get<ISaleService>().GetBudgetAsync(saved.EntityId)).Status);
        // Reading a budget by an unknown id returns a false status.
        Assert.False((await Get<ISaleService>().GetBudgetAsync(Guid.NewGuid())).Status);
    }

    [Fact]
    public async Task Sale_order_confirm_and_back_to_draft_set_the_status()
    {
        var svc = Get<ISaleOrderService>();
        var created = Ok(await svc.CreateAsync(new SaveSaleOrderRequest { ClientId = Guid.NewGuid(), OrderDate = DateTime.Today, Total = 500m }));
        Assert.NotEqual(Guid.Empty, created.SaleOrderId);
        // A new sale order starts as "Draft". Confirming it makes it "Confirmed", and
        // BackToDraftAsync returns it to "Draft", each checked through GetAsync.
        Assert.Equal("Draft", Ok(await svc.GetAsync(created.SaleOrderId)).StatusCode);

        Assert.True(Ok(await svc.ConfirmSaleOrderAsync(created.SaleOrderId)));
        Assert.Equal("Confirmed", Ok(await svc.GetAsync(created.SaleOrderId)).StatusCode);
        Assert.True(Ok(await svc.BackToDraftAsync(created.SaleOrderId)));
        Assert.Equal("Draft", Ok(await svc.GetAsync(created.SaleOrderId)).StatusCode);

        Assert.Equal(created.SaleOrderId, Ok(await svc.DeleteAsync(created.SaleOrderId)).EntityId);
        // Once the order is deleted, confirming it fails.
        Assert.False((await svc.ConfirmSaleOrderAsync(created.SaleOrderId)).Status);
    }
}
