/*
 * Drives the admin master-data client services (products, categories, marks, clients, providers,
 * promotions and price lists) against the ApiStandIn server through the signed-in SignedInErpTests
 * base. Most tests hand RoundTrip six lambdas that adapt one service's create, search count, name
 * read, update, delete and existence check, so different services run through the same create,
 * search, update, delete sequence. The other assertions cover what RoundTrip cannot: product
 * components and bulk prices, mark lookup, client and provider records with no name, AFIP
 * creation, total debt and price list items. Names come from ApiStandIn.Unique, and the exact
 * search counts depend on those names matching no other stored record.
 */
using Microsoft.Extensions.DependencyInjection;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Models.Admin.Category;
using Syrilix.ERP.Models.Admin.Client;
using Syrilix.ERP.Models.Admin.Mark;
using Syrilix.ERP.Models.Admin.PriceList;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Admin.Promotion;
using Syrilix.ERP.Models.Admin.Provider;
using Syrilix.Shared.Models;

namespace Syrilix.Tests.ErpClientA;

/// <summary>
/// The primary constructor passes the shared ApiStandIn to SignedInErpTests, which supplies Get and
/// Ok used throughout.
/// </summary>
public class ErpClientAMastersTests(ApiStandIn stub) : SignedInErpTests(stub)
{

    /// <summary>Create, search finds it, get, update, get shows the change, delete, get finds nothing.</summary>
    private static async Task RoundTrip(string prefix, Func<string, Task<Guid>> create, Func<string, Task<int>> count,
        Func<Guid, Task<string?>> name, Func<Guid, string, Task<bool>> update, Func<Guid, Task<bool>> delete, Func<Guid, Task<bool>> exists)
    {
        // The exact count of 1 below holds only if this generated name matches no record other
        // than the one created next.
        var first = ApiStandIn.Unique(prefix);
        var id = await create(first);
        // An empty id would mean create reported success without assigning an identity.
        Assert.NotEqual(Guid.Empty, id);
        Assert.Equal(1, await count(first));
        Assert.Equal(first, await name(id));
        // A second distinct name lets the test prove the update replaced the stored name: after
        // it, searching for the first name must find 0 records.
        var second = ApiStandIn.Unique(prefix);
        Assert.True(await update(id, second));
        Assert.Equal(second, await name(id));
        Assert.Equal(0, await count(first));
        Assert.True(await delete(id));
        // The exists lambda returns the Status of a get, so false here means reading the deleted
        // id fails.
        Assert.False(await exists(id));
    }

    [Fact]
    public async Task Products_round_trip()
    {
        var svc = Get<IProductService>();
        // The product is created active at 1500 and updated to 1600, but RoundTrip only checks
        // names, so the price change itself is never asserted.
        await RoundTrip("Producto",
            async n => Ok(await svc.CreateProductAsync(new SaveProductRequest { Name = n, Price = 1500m, Active = true })).EntityId,
            async n => Ok(await svc.SearchProductsAsync(new SearchProductRequest { SearchTerm = n })).TotalCount,
            async id => Ok(await svc.GetProductAsync(id)).Name,
            async (id, n) => (await svc.UpdateProductAsync(id, new SaveProductRequest { ProductId = id, Name = n, Price = 1600m })).Status,
            async id => (await svc.DeleteProductAsync(id)).Status,
            async id => (await svc.GetProductAsync(id)).Status);
    }

    [Fact]
    public async Task Product_components_images_and_bulk_price_update()
    {
        var svc = Get<IProductService>();
        var parent = Ok(await svc.CreateProductAsync(new SaveProductRequest { Name = ApiStandIn.Unique("Combo"), Price = 100m })).EntityId;
        var child = Ok(await svc.CreateProductAsync(new SaveProductRequest { Name = ApiStandIn.Unique("Parte"), Price = 10m })).EntityId;

        // Sets the parent's component list to one entry with quantity 3; the read that follows
        // must return exactly that entry, pointing at the child product.
        Assert.True(Ok(await svc.UpdateProductComponentsAsync(parent,
            [new ProductComponentDto { ParentProductId = parent, ComponentProductId = child, ChildProductName = "Parte", Quantity = 3m }])));
        var components = Ok(await svc.GetProductComponentsAsync(parent));
        var component = Assert.Single(components);
        Assert.Equal(child, component.ComponentProductId);
        Assert.Equal(3m, component.Quantity);

        // A freshly created product is expected to have no images.
        Assert.Empty(Ok(await svc.GetProductImagesAsync(parent)));
        // Only the success flag of the bulk update with Value 10 is checked; neither product's
        // resulting price is read back.
        Assert.True(Ok(await svc.BulkUpdatePricesAsync(new BulkPriceUpdateRequest { ProductIds = [parent, child], Value = 10m })));
    }

    [Fact]
    public async Task Categories_round_trip()
    {
        var svc = Get<ICategoryService>();
        // The name lambda uses GetCategoryAsync only for its Status, then reads the name by
        // searching with the id's string form as SearchTerm and expecting exactly one item; when
        // the get fails it yields null. Delete takes a DeleteCategoryRequest rather than a bare
        // id.
        await RoundTrip("Rubro",
            async n => Ok(await svc.CreateCategoryAsync(new SaveCategoryRequest { Name = n, Active = true })).EntityId,
            async n => Ok(await svc.SearchCategoriesAsync(new SearchCategoryRequest { Name = n })).TotalCount,
            async id => (await svc.GetCategoryAsync(id)).Status ? Ok(await svc.SearchCategoriesAsync(new SearchCategoryRequest { SearchTerm = id.ToString() })).Items.Single().Name : null,
            async (id, n) => (await svc.UpdateCategoryAsync(id, new SaveCategoryRequest { CategoryId = id, Name = n })).Status,
            async id => (await svc.DeleteCategoryAsync(new DeleteCategoryRequest { CategoryId = id })).Status,
            async id => (await svc.GetCategoryAsync(id)).Status);
    }

    [Fact]
    public async Task Marks_round_trip_and_lookup()
    {
        var svc = Get<IMarkService>();
        var name = ApiStandIn.Unique("Marca");
        // This mark is kept, not deleted, so the lookup by its unique name must return it as the
        // only entry, its key compared through AsGuid.
        var kept = Ok(await svc.CreateMarkAsync(new SaveMarkRequest { Name = name, Active = true })).EntityId;
        var lookup = Ok(await svc.GetMarkLookupAsync(new LookupRequest { SearchTerm = name }));
        Assert.Equal(kept, Assert.Single(lookup).AsGuid());

        // RoundTrip reuses the "Marca" prefix, but its own unique names keep the kept mark out of
        // its counts.
        await RoundTrip("Marca",
            async n => Ok(await svc.CreateMarkAsync(new SaveMarkRequest { Name = n, Active = true })).EntityId,
            async n => Ok(await svc.SearchMarksAsync(new SearchMarkRequest { Name = n })).TotalCount,
            async id => Ok(await svc.GetMarkAsync(id)).Name,
            async (id, n) => (await svc.UpdateMarkAsync(id, new SaveMarkRequest { MarkId = id, Name = n })).Status,
            async id => (await svc.DeleteMarkAsync(id)).Status,
            async id => (await svc.GetMarkAsync(id)).Status);
    }

    [Fact]
    public async Task Clients_create_get_delete_and_afip_creation_reports_the_service_is_unavailable()
    {
        var svc = Get<IClientService>();
        // Records built from empty requests have no unique name to search for, so the test
        // compares total counts instead. The +1 holds only if no other client is created or
        // deleted between the two searches.
        var before = Ok(await svc.SearchClientsAsync(new SearchClientRequest())).TotalCount;
        var id = Ok(await svc.CreateClientAsync(new SaveClientRequest())).EntityId;
        Assert.NotEqual(Guid.Empty, id);
        Assert.Equal(before + 1, Ok(await svc.SearchClientsAsync(new SearchClientRequest())).TotalCount);
        Assert.True((await svc.GetClientAsync(new GetClientRequest { ClientId = id })).Status);
        Assert.True((await svc.UpdateClientAsync(id, new SaveClientRequest())).Status);
        Assert.True((await svc.DeleteClientAsync(id)).Status);
        var gone = await svc.GetClientAsync(new GetClientRequest { ClientId = id });
        Assert.False(gone.Status);
        // A deleted client is reported through the NOT_FOUND error code, not just a false status.
        Assert.Equal("NOT_FOUND", gone.ErrorCode);

        // Creating a client from AFIP is expected to fail with EXTERNAL_SERVICE_UNAVAILABLE and a
        // Spanish message containing "no está disponible".
        var afip = await svc.CreateClientFromAfipAsync("20123456789");
        Assert.False(afip.Status);
        Assert.Equal("EXTERNAL_SERVICE_UNAVAILABLE", afip.ErrorCode);
        Assert.Contains("no está disponible", afip.Error!.ErrorMessage);
    }

    [Fact]
    public async Task Providers_create_get_delete_and_total_debt()
    {
        var svc = Get<IProviderService>();
        var id = Ok(await svc.CreateProviderAsync(new SaveProviderRequest())).EntityId;
        Assert.True((await svc.GetProviderAsync(id)).Status);
        // Only at least one is asserted, since providers created elsewhere are counted too.
        Assert.True(Ok(await svc.SearchProvidersAsync(new SearchProviderRequest())).TotalCount >= 1);
        Assert.True((await svc.UpdateProviderAsync(id, new SaveProviderRequest())).Status);
        // The test expects a total debt of exactly zero, which holds only while no stored provider
        // carries debt.
        Assert.Equal(0m, Ok(await svc.GetTotalDebtAsync()));
        // Deleting a provider returns the deleted id in EntityId.
        Assert.Equal(id, Ok(await svc.DeleteProviderAsync(id)).EntityId);
        Assert.False((await svc.GetProviderAsync(id)).Status);
    }

    [Fact]
    public async Task Promotions_round_trip()
    {
        var svc = Get<IPromotionService>();
        // Promotions use SaveAsync for both create and update, and the update call differs only by
        // carrying PromotionId. The delete lambda passes the unwrapped result through Ok instead
        // of reading Status.
        await RoundTrip("Promo",
            async n => Ok(await svc.SaveAsync(new SavePromotionRequest { Name = n, DiscountPercent = 15m })).EntityId,
            async n => Ok(await svc.SearchPromotionsAsync(new SearchPromotionRequest { Term = n })).TotalCount,
            async id => Ok(await svc.GetAsync(id)).Name,
            async (id, n) => (await svc.SaveAsync(new SavePromotionRequest { PromotionId = id, Name = n, DiscountPercent = 20m })).Status,
            async id => Ok(await svc.DeleteAsync(id)),
            async id => (await svc.GetAsync(id)).Status);
    }

    [Fact]
    public async Task Price_lists_and_their_items()
    {
        var svc = Get<IPriceListService>();
        // Price lists follow the promotion pattern: one SaveAsync for create and update, with
        // PriceListId set on update.
        await RoundTrip("Lista",
            async n => Ok(await svc.SaveAsync(new SavePriceListRequest { Name = n, Active = true, ValidFrom = DateTime.Today })).EntityId,
            async n => Ok(await svc.SearchPriceListsAsync(new SearchPriceListRequest { Term = n })).TotalCount,
            async id => Ok(await svc.GetAsync(id)).Name,
            async (id, n) => (await svc.SaveAsync(new SavePriceListRequest { PriceListId = id, Name = n, ValidFrom = DateTime.Today })).Status,
            async id => (await svc.DeleteAsync(id)).Status,
            async id => (await svc.GetAsync(id)).Status);

        // A separate list is made for the item checks because RoundTrip has already deleted its
        // own list.
        var list = Ok(await svc.SaveAsync(new SavePriceListRequest { Name = ApiStandIn.Unique("Lista"), ValidFrom = DateTime.Today })).EntityId;
        // The product id is a fresh Guid with no product record behind it, and the item save still
        // has to succeed.
        var product = Guid.NewGuid();
        var item = Ok(await svc.SaveItemAsync(list, new SavePriceListItemRequest { PriceListId = list, ProductId = product, Price = 990m })).EntityId;
        // Passing the item's Id makes this save an update from 990 to 950; the single item found
        // afterwards, priced 950, shows no second item was inserted.
        Assert.True((await svc.SaveItemAsync(list, new SavePriceListItemRequest { Id = item, PriceListId = list, ProductId = product, Price = 950m })).Status);
        var items = Ok(await svc.SearchPriceListItemsAsync(list, new SearchPriceListItemRequest { PriceListId = list }));
        Assert.Equal(950m, Assert.Single(items.Items).Price);
        // Deleting an item returns its id, and the list's item search then comes back empty.
        Assert.Equal(item, Ok(await svc.DeleteItemAsync(list, item)).EntityId);
        Assert.Empty(Ok(await svc.SearchPriceListItemsAsync(list, new SearchPriceListItemRequest { PriceListId = list })).Items);
    }
}
