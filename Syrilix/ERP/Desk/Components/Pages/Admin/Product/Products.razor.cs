/*
 * Lists products in a server-paged MudDataGrid fed by IProductService, filtered by the Term search
 * text, with "ProductId desc" as the default sort. Create and edit share OpenFormDialog with a
 * nullable product id, and the grid reloads on any non-cancelled result. Two stock dialogs can be
 * opened. One works from a product's id and name. The other, for a variant row, first fetches the
 * product to get its StockSettings. Delete confirms first and reloads on success.
 */
using Syrilix.Authorization.Contracts;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Components.Shared.Dialogs;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Product;

/// <summary>
/// Listado de productos: búsqueda por texto, alta, edición y baja con el formulario de producto,
/// y el stock por depósito de cada producto y de sus talles.
/// </summary>
public partial class Products
{
    [Inject]
    private IProductService ProductService { get; set; } = null!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;

    [Inject]
    private IDialogService DialogService { get; set; } = null!;

    [Inject]
    private IPermissionService PermissionService { get; set; } = null!;

    private MudDataGrid<ProductItem> _dataGrid = null!;

    /// <summary>
    /// Read into Term at each ServerReload, so changes take effect on OnSearchAsync.
    /// </summary>
    private string? _searchString = null;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            await PermissionService.LoadPermissionsAsync();
        }
        catch (Exception ex)
        {
            Snackbar.Add(Err.Ui.InitializeError, Severity.Error, ex.Message);
        }
    }

    private async Task<GridData<ProductItem>> ServerReload(GridState<ProductItem> state, CancellationToken ct)
    {
        var request = new SearchProductRequest { Term = _searchString };
        // This grid's default sort key is "ProductId desc".
        request.MapState(state, defaultSort: "ProductId desc");

        var response = await ProductService.SearchProductsAsync(request, ct);
        if (response.Status)
        {
            return response.ToGridData();
        }

        // A failed search shows the error and yields an empty GridData.
        Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
        return new GridData<ProductItem>();
    }

    private Task OnSearchAsync() => _dataGrid.ReloadServerData();

    private Task OpenCreateDialog() => OpenFormDialog("Nuevo Producto", null);

    private Task OpenEditDialog(Guid productId) => OpenFormDialog("Editar Producto", productId);

    private async Task OpenFormDialog(string title, Guid? productId)
    {
        // A null ProductId, as passed by OpenCreateDialog, puts the form in create mode.
        var parameters = new DialogParameters<ProductFormDialog> { { x => x.ProductId, productId } };
        // Uses a large width, as the product form is the widest of these dialogs.
        var options = new DialogOptions { MaxWidth = MaxWidth.Large, FullWidth = true };
        var dialog = await DialogService.ShowAsync<ProductFormDialog>(title, parameters, options);
        var result = await dialog.Result;

        // A null or cancelled result skips the reload.
        if (result is not null && !result.Canceled)
        {
            await _dataGrid.ReloadServerData();
        }
    }

    private async Task OpenStockDialog(ProductItem item)
    {
        var parameters = new DialogParameters<ProductStockDetailsDialog>
        {
            { x => x.ProductId, item.ProductId },
            { x => x.ProductName, item.Name }
        };
        // The dialog result is not awaited, so closing it never reloads the grid.
        await DialogService.ShowAsync<ProductStockDetailsDialog>(null, parameters, new DialogOptions { MaxWidth = MaxWidth.Small, FullWidth = true });
    }

    private async Task OpenVariantStockDialog(ProductItem variant)
    {
        // StockSettings comes from the full product response, fetched by the variant's own
        // ProductId.
        var response = await ProductService.GetProductAsync(variant.ProductId);
        if (!response.Status)
        {
            // On a failed fetch only the error shows, and no dialog opens.
            Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
            return;
        }

        var parameters = new DialogParameters<VariantStockDialog>
        {
            { x => x.Size, variant.Size },
            { x => x.Barcode, variant.Barcode },
            { x => x.StockSettings, response.Data.StockSettings }
        };
        // The variant's Name becomes the dialog title. As with the product stock dialog, the grid
        // is not reloaded afterwards.
        await DialogService.ShowAsync<VariantStockDialog>(variant.Name, parameters, new DialogOptions { MaxWidth = MaxWidth.Small, FullWidth = true });
    }

    private async Task OpenDeleteDialog(Guid productId)
    {
        // Nothing is deleted unless the user confirms.
        if (!await DialogService.ConfirmDeleteAsync(Err.Dialog.ConfirmDeleteTitle, "¿Está seguro de que desea eliminar este producto?"))
            return;

        var response = await ProductService.DeleteProductAsync(productId);
        if (response.Status)
        {
            Snackbar.Add("Producto eliminado correctamente", Severity.Success);
            // The grid reloads only after success, so a failed delete leaves the rows on screen.
            await _dataGrid.ReloadServerData();
        }
        else
        {
            Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
        }
    }
}
