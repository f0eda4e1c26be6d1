/*
 * Creates or edits a product. In create mode, init only fetches the product types. In edit mode,
 * ProductFormPreloader returns the product and the types together. The product is then copied
 * field by field into a SaveProductRequest, while the category, mark, unit and VAT selections go
 * into separate fields. Save copies those selections back and saves the product. For a kit it then
 * saves the component list from the editor. The dialog closes with the product id only when Status
 * is true after those steps.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Models;
using Syrilix.ERP.Models.Admin.Product;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Product;

/// <summary>Alta y edición de un producto con sus datos básicos; al guardar devuelve el id del producto.</summary>
public partial class ProductFormDialog : ComponentBase
{
	[Inject] private IProductService ProductService { get; set; } = default!;
	[Inject] private ICompanyService CompanyService { get; set; } = default!;
	[Inject] private IPriceHistoryService PriceHistoryService { get; set; } = default!;
	[Inject] private ISnackbar Snackbar { get; set; } = default!;

	[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = default!;

	[Parameter] public Guid? ProductId { get; set; }

	private MudForm _form = default!;
	private bool _isValid = true;
	private bool _isSaving;

	private SaveProductRequest _product = new() { Active = true };
	/// <summary>
	/// The selections are kept apart from _product and written back only in Save. The name fields
	/// keep the current choice's label for display.
	/// </summary>
	private Guid? _categoryId;
	private Guid? _markId;
	private Guid? _unitId;
	private int? _ivaId;
	private string? _categoryName;
	private string? _markName;
	private string? _unitName;
	private List<ProductTypeDto> _productTypes = [];
	/// <summary>
	/// Used only when the product is a kit. Save skips the component update when this is null.
	/// </summary>
	private ProductComponentsEditor? _componentsEditor;

	/// <summary>
	/// Compares the request's type code, so changing the type on the form switches kit handling
	/// immediately.
	/// </summary>
	private bool IsKit => _product.ProductTypeCode == ProductTypeCode.Kit;

	protected override async Task OnInitializedAsync()
	{
		if (!ProductId.HasValue)
		{
			var types = await ProductService.GetProductTypesAsync();
			// Keeps the list only when Status is true and Data is non-null, and otherwise leaves
			// it empty.
			_productTypes = types is { Status: true, Data: { } list } ? list : [];
			return;
		}

		// A null initial result means the load failed. The tuple's error text is shown, with a
		// fixed message when it is null, and the dialog is cancelled.
		var (initial, error) = await ProductFormPreloader.LoadForEditAsync(ProductId.Value, ProductService, CompanyService, PriceHistoryService);
		if (initial is null)
		{
			Snackbar.Add(error ?? "No se pudo cargar el producto.", Severity.Error);
			MudDialog.Cancel();
			return;
		}

		var p = initial.Product;
		_productTypes = initial.ProductTypes;

		// Null values are replaced for the form: a null Barcode becomes empty and a null
		// ProductTypeCode becomes "FinishedProduct". In the variants, a null Size becomes an empty
		// string.
		_product = new SaveProductRequest
		{
			ProductId = p.ProductId,
			Name = p.Name,
			Barcode = p.Barcode ?? string.Empty,
			ProductTypeCode = p.ProductTypeCode ?? "FinishedProduct",
			Price = p.Price,
			CostPrice = p.CostPrice,
			Iva = p.Iva,
			Active = p.Active,
			SubCategories = p.SubCategories,
			Tags = p.Tags,
			CheckStock = p.CheckStock,
			Promotion = p.Promotion,
			MargenGanancia = p.MargenGanancia,
			IibbTreatment = p.IibbTreatment,
			RequiresBatch = p.RequiresBatch,
			RequiresSerial = p.RequiresSerial,
			ShelfLifeDays = p.ShelfLifeDays,
			Size = p.Size,
			Color = p.Color,
			ParentProductId = p.ParentProductId,
			Variants = p.Variants.Select(v => new ProductVariantInputDto { ProductId = v.ProductId, Size = v.Size ?? "", Color = v.Color, Barcode = v.Barcode, Price = v.Price, CostPrice = v.CostPrice, StockSettings = v.StockSettings }).ToList(),
			Providers = p.Providers,
			StockSettings = p.StockSettings,
			WebPrice = p.WebPrice,
			SalesChannel = p.SalesChannel,
			WebDescription = p.WebDescription,
			IsFeatured = p.IsFeatured,
			IsFlashSale = p.IsFlashSale,
			FlashSaleEndAt = p.FlashSaleEndAt,
			WeightGrams = p.WeightGrams,
			HeightCm = p.HeightCm,
			WidthCm = p.WidthCm,
			LengthCm = p.LengthCm,
			Slug = p.Slug,
			NutritionalWarnings = p.NutritionalWarnings
		};
		(_categoryId, _categoryName) = (p.CategoryId, p.CategoryName);
		(_markId, _markName) = (p.MarkId, p.MarkName);
		(_unitId, _unitName) = (p.UnitId, p.UnitName);
		_ivaId = p.IvaId;
	}

	private async Task Save()
	{
		await _form.ValidateAsync();
		if (!_form.IsValid)
			return;

		// Missing selections are sent as Guid.Empty, or 0 for the VAT id. For example, with no VAT
		// chosen, IvaId goes out as 0.
		_product.CategoryId = _categoryId ?? Guid.Empty;
		_product.MarkId = _markId ?? Guid.Empty;
		_product.UnitId = _unitId ?? Guid.Empty;
		_product.IvaId = _ivaId ?? 0;

		_isSaving = true;
		try
		{
			// ProductId alone decides between update and create.
			var response = ProductId.HasValue
				? await ProductService.UpdateProductAsync(ProductId.Value, _product)
				: await ProductService.CreateProductAsync(_product);

			// For a create this is the new EntityId, or Guid.Empty when the response has none. It
			// is worked out before the Status check, but it is only used after a successful save.
			var productId = ProductId ?? response.Data?.EntityId ?? Guid.Empty;
			if (response.Status && IsKit && _componentsEditor is not null)
			{
				// Components are saved only after the product save succeeds, using productId, so a
				// new kit gets its components under the id just created. The result is attached to
				// response before the Status check below.
				response.Attach(await ProductService.UpdateProductComponentsAsync(productId, _componentsEditor.GetComponents()));
			}

			if (response.Status)
			{
				Snackbar.Add(ProductId.HasValue ? "Producto actualizado correctamente" : "Producto creado correctamente", Severity.Success);
				// The caller receives the product id as the dialog result.
				MudDialog.Close(DialogResult.Ok(productId));
			}
			else
			{
				// The ?? chain moves past a null Message but not an empty one.
				Snackbar.Add(response.Error?.ErrorMessage ?? response.Message ?? "No se pudo guardar el producto.", Severity.Error);
			}
		}
		finally
		{
			// There is no catch, so a service exception propagates after _isSaving is reset.
			_isSaving = false;
		}
	}

	private void Cancel() => MudDialog.Cancel();
}
