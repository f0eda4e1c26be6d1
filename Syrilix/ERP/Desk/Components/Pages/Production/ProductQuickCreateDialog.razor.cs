/*
 * A MudBlazor dialog for quickly creating a production input (raw material or semi-finished
 * product) from a name, a unit and, for raw material, an initial cost. It builds its markup by
 * hand in BuildRenderTree. Every field callback writes straight into the single _model request.
 * Save validates the form, fills an empty category or mark with the first active one the services
 * return, then creates the product and closes the dialog with the new id. Save depends on _form,
 * which the render tree captures, so the dialog must have rendered before Save can run.
 */
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Admin.Mark;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Production;

public class ProductQuickCreateDialog : ComponentBase
{
	/// <summary>
	/// Assigned by the reference capture in BuildRenderTree on each render; it is null until the
	/// first render.
	/// </summary>
	private MudForm _form = null!;
	/// <summary>
	/// Kept in sync through the form's IsValidChanged callback and used only to enable or disable
	/// the save button.
	/// </summary>
	private bool _isValid;
	/// <summary>
	/// True only while Save is in progress; it keeps the save button disabled.
	/// </summary>
	private bool _isSaving;
	private string[] _errors = Array.Empty<string>();
	
	/// <summary>
	/// CategoryId, MarkId and UnitId are not set here; Save fills the first two when they are
	/// Guid.Empty, and the unit comes from the autocomplete.
	/// </summary>
	private SaveProductRequest _model = new()
	{
		ProductCode = "aut",
		Name = "",
		ProductTypeCode = "RawMaterial",
		CheckStock = false,
		CostPrice = 0m
	};

	[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;
	
	/// <summary>
	/// When null or empty, the model keeps "RawMaterial" as its type.
	/// </summary>
	[Parameter] public string? DefaultProductTypeCode { get; set; }

	[Inject] private IProductService ProductService { get; set; } = null!;
	[Inject] private Client.Services.Admin.ICategoryService CategoryService { get; set; } = null!;
	[Inject] private Client.Services.Admin.IMarkService MarkService { get; set; } = null!;
	[Inject] private ISnackbar Snackbar { get; set; } = null!;

	protected override void OnInitialized()
	{
		// Applied only once at initialization, so a later change to the parameter does not
		// override a type the user already picked.
		if (!string.IsNullOrEmpty(DefaultProductTypeCode))
		{
			_model.ProductTypeCode = DefaultProductTypeCode;
		}
	}

	/// <summary>
	/// Switching to SemiFinished resets the cost because the cost field is hidden for that type and
	/// would otherwise send a stale value. For example, if the user typed 12.50 and then picked
	/// SemiFinished, 0 is sent; switching back to RawMaterial shows 0.
	/// </summary>
	private void OnProductTypeChanged(string code)
	{
		_model.ProductTypeCode = code;
		if (code == "SemiFinished")
		{
			_model.CostPrice = 0m;
		}
	}

	private async Task Save()
	{
		// Re-runs the required checks on name and unit, even though the button is already gated by
		// _isValid.
		await _form.ValidateAsync();
		if (!_form.IsValid) return;

		_isSaving = true;
		try
		{
			// Fetch default category if empty
			if (_model.CategoryId == Guid.Empty)
			{
				// PageSize 1 at PageIndex 0 returns a single active category, so whichever one the
				// search lists first becomes the default.
				var catRes = await CategoryService.SearchCategoriesAsync(new() { PageSize = 1, PageIndex = 0, Active = true });
				if (catRes.Status && catRes.Data.Items.Any())
				{
					_model.CategoryId = catRes.Data.Items.First().CategoryId;
				}
				else
				{
					// Returning here leaves the dialog open. Any id already filled, such as the
					// category when only the mark lookup fails, stays in the model for the next
					// attempt.
					Snackbar.Add("No se encontró ninguna categoría activa disponible.", Severity.Error);
					_isSaving = false;
					return;
				}
			}

			// Fetch default mark if empty
			if (_model.MarkId == Guid.Empty)
			{
				var markRes = await MarkService.SearchMarksAsync(new() { PageSize = 1, PageIndex = 0, Active = true });
				if (markRes.Status && markRes.Data.Items.Any())
				{
					_model.MarkId = markRes.Data.Items.First().MarkId;
				}
				else
				{
					Snackbar.Add("No se encontró ninguna marca activa disponible.", Severity.Error);
					_isSaving = false;
					return;
				}
			}

			// This runs only after both the category and the mark hold non-empty ids.
			var response = await ProductService.CreateProductAsync(_model);
			if (response.Status)
			{
				Snackbar.Add("Insumo creado correctamente", Severity.Success);
				// The caller receives the new entity id as the dialog's Ok result.
				MudDialog.Close(DialogResult.Ok(response.Data.EntityId));
			}
			else
			{
				// A failed response leaves the dialog open with the model unchanged, so the user
				// can edit and retry.
				Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
			}
		}
		catch (Exception ex)
		{
			// Exceptions from any of the three service calls land here, and the dialog stays open.
			Snackbar.Add(Err.Ui.SaveError, Severity.Error, ex.Message);
		}
		finally
		{
			// Runs on every exit path, including after Close and after the early returns.
			_isSaving = false;
		}
	}

	private void Cancel() => MudDialog.Cancel();

	/// <summary>
	/// The sequence numbers are fixed per call site so Blazor's diff can match frames between
	/// renders; gaps such as 31 to 33 carry no meaning.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudDialog>(0);
		builder.AddComponentParameter(1, "Style", "max-width: 500px; width: 100%;");
		builder.AddAttribute(2, "TitleContent", (RenderFragment)(title =>
		{
			title.OpenComponent<MudText>(3);
			title.AddComponentParameter(4, "Typo", Typo.h6);
			title.AddComponentParameter(5, "Class", "fw-bold");
			title.AddAttribute(6, "ChildContent", (RenderFragment)(text =>
			{
				text.AddMarkupContent(7, "Alta Rápida de Insumo (Producción)");
			}));
			title.CloseComponent();
		}));
		builder.AddAttribute(8, "DialogContent", (RenderFragment)(content =>
		{
			content.OpenComponent<MudForm>(9);
			// IsValid and Errors are bound two-way, so the form pushes its validation state back
			// into _isValid and _errors.
			content.AddComponentParameter(10, "IsValid", _isValid);
			content.AddComponentParameter(11, "IsValidChanged", EventCallback.Factory.Create<bool>(this, value => _isValid = value));
			content.AddComponentParameter(12, "Errors", _errors);
			content.AddComponentParameter(13, "ErrorsChanged", EventCallback.Factory.Create<string[]>(this, value => _errors = value));
			content.AddAttribute(14, "ChildContent", (RenderFragment)(form =>
			{
				form.OpenComponent<MudGrid>(15);
				form.AddComponentParameter(16, "Spacing", 2);
				form.AddAttribute(17, "ChildContent", (RenderFragment)(grid =>
				{
					grid.OpenComponent<MudItem>(18);
					grid.AddComponentParameter(19, "xs", 12);
					grid.AddAttribute(20, "ChildContent", (RenderFragment)(item =>
					{
						item.OpenComponent<MudSelect<string>>(21);
						item.AddComponentParameter(22, "Label", "Tipo de Insumo");
						item.AddComponentParameter(23, "Value", _model.ProductTypeCode);
						// This routes through OnProductTypeChanged rather than a plain assignment,
						// so the cost reset also happens on user selection.
						item.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<string>(this, OnProductTypeChanged));
						item.AddComponentParameter(25, "Variant", Variant.Outlined);
						item.AddComponentParameter(26, "Margin", Margin.Dense);
						item.AddAttribute(27, "ChildContent", (RenderFragment)(select =>
						{
							select.OpenComponent<MudSelectItem<string>>(28);
							select.AddComponentParameter(29, "Value", "RawMaterial");
							select.AddAttribute(30, "ChildContent", (RenderFragment)(label => label.AddContent(31, "Materia Prima")));
							select.CloseComponent();
							select.OpenComponent<MudSelectItem<string>>(33);
							select.AddComponentParameter(34, "Value", "SemiFinished");
							select.AddAttribute(35, "ChildContent", (RenderFragment)(label => label.AddContent(36, "Semielaborado")));
							select.CloseComponent();
						}));
						item.CloseComponent();
					}));
					grid.CloseComponent();

					grid.OpenComponent<MudItem>(38);
					grid.AddComponentParameter(39, "xs", 12);
					grid.AddAttribute(40, "ChildContent", (RenderFragment)(item =>
					{
						item.OpenComponent<MudTextField<string>>(41);
						item.AddComponentParameter(42, "Label", "Nombre del Insumo");
						item.AddComponentParameter(43, "Variant", Variant.Outlined);
						item.AddComponentParameter(44, "Required", true);
						item.AddComponentParameter(45, "RequiredError", Msg.Get(Err.Validation.NameRequired));
						item.AddComponentParameter(46, "Margin", Margin.Dense);
						item.AddComponentParameter(47, "Value", _model.Name);
						item.AddComponentParameter(48, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model.Name = value));
						item.CloseComponent();
					}));
					grid.CloseComponent();

					grid.OpenComponent<MudItem>(50);
					grid.AddComponentParameter(51, "xs", 12);
					grid.AddComponentParameter(52, "sm", 6);
					grid.AddAttribute(53, "ChildContent", (RenderFragment)(item =>
					{
						item.OpenComponent<UnitAutocomplete>(54);
						item.AddComponentParameter(55, "SelectedUnitId", (Guid?)_model.UnitId);
						// Clearing the autocomplete stores Guid.Empty in the model.
						item.AddComponentParameter(56, "SelectedUnitIdChanged", EventCallback.Factory.Create<Guid?>(this, id => _model.UnitId = id ?? Guid.Empty));
						item.AddComponentParameter(57, "Label", "Unidad de Medida");
						item.AddComponentParameter(58, "Variant", Variant.Outlined);
						item.AddComponentParameter(59, "Required", true);
						item.AddComponentParameter(60, "RequiredError", Msg.Get(Err.Validation.FieldRequiredFem, "La unidad"));
						item.AddComponentParameter(61, "Margin", (Margin?)Margin.Dense);
						item.CloseComponent();
					}));
					grid.CloseComponent();

					// Evaluated on each render, so the cost field appears or disappears right
					// after the type changes.
					if (_model.ProductTypeCode == "RawMaterial")
					{
						grid.OpenComponent<MudItem>(62);
						grid.AddComponentParameter(63, "xs", 12);
						grid.AddComponentParameter(64, "sm", 6);
						grid.AddAttribute(65, "ChildContent", (RenderFragment)(item =>
						{
							item.OpenComponent<MudNumericField<decimal>>(66);
							item.AddComponentParameter(67, "Label", "Costo Inicial");
							item.AddComponentParameter(68, "Format", "C");
							item.AddComponentParameter(69, "Variant", Variant.Outlined);
							item.AddComponentParameter(70, "Margin", Margin.Dense);
							item.AddComponentParameter(71, "Min", 0m);
							item.AddComponentParameter(72, "Value", _model.CostPrice);
							item.AddComponentParameter(73, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => _model.CostPrice = value));
							item.CloseComponent();
						}));
						grid.CloseComponent();
					}
				}));
				form.CloseComponent();
			}));
			// This is attached to the MudForm frame after its child content, so _form points at
			// the rendered form instance.
			content.AddComponentReferenceCapture(74, reference => _form = (MudForm)reference);
			content.CloseComponent();
		}));
		builder.AddAttribute(75, "DialogActions", (RenderFragment)(actions =>
		{
			actions.OpenComponent<MudButton>(76);
			actions.AddComponentParameter(77, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
			actions.AddAttribute(78, "ChildContent", (RenderFragment)(label => label.AddContent(79, "Cancelar")));
			actions.CloseComponent();
			actions.OpenComponent<MudButton>(81);
			actions.AddComponentParameter(82, "Color", Color.Primary);
			actions.AddComponentParameter(83, "Variant", Variant.Filled);
			actions.AddComponentParameter(84, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
			// The button stays disabled until the form reports itself valid, and again while a
			// save is running.
			actions.AddComponentParameter(85, "Disabled", !_isValid || _isSaving);
			actions.AddAttribute(86, "ChildContent", (RenderFragment)(label => label.AddContent(87, "Guardar")));
			actions.CloseComponent();
		}));
		builder.CloseComponent();
	}
}
