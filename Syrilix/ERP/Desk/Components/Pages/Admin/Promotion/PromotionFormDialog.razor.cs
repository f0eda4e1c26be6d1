/*
 * Renders a MudBlazor dialog that creates or edits a promotion held in a single
 * SavePromotionRequest. When a non-empty PromotionId is given, OnInitializedAsync loads that
 * promotion and copies it into the request, shows a spinner meanwhile, and cancels the dialog if
 * the load fails. Every input reads from _request and writes straight back to it through
 * ValueChanged callbacks, and each change re-renders the dialog, so the conditional fields (target
 * picker, rule-specific amounts, flash duration panel) follow the current choices. SaveAsync
 * validates the captured MudForm, checks that the chosen target has an id, sends the request, and
 * closes the dialog with a true result on success.
 */
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Models.Admin.Promotion;
using Syrilix.Shared.Entities;
using Syrilix.Shared.Messages;
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Color = MudBlazor.Color;
using Size = MudBlazor.Size;


namespace Syrilix.ERP.Desk.Components.Pages.Admin.Promotion
{
	/// <summary>
	/// Dialog for creating or editing a commercial promotion.
	/// </summary>
	public class PromotionFormDialog : ComponentBase
	{
		/// <summary>
		/// Valueless attribute added to every plain HTML element this component emits, so
		/// stylesheet rules qualified by the same attribute match them. The MudBlazor components
		/// rendered here do not receive it.
		/// </summary>
		private const string CssScope = "b-7722izz5o6";

		/// <summary>
		/// SVG markup passed as the Icon parameter of the MudIcon in the title.
		/// </summary>
		private const string PromotionIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"m21.41 11.58-9-9C12.05 2.22 11.55 2 11 2H4c-1.1 0-2 .9-2 2v7c0 .55.22 1.05.59 1.42l9 9c.36.36.86.58 1.41.58.55 0 1.05-.22 1.41-.59l7-7c.37-.36.59-.86.59-1.41 0-.55-.23-1.06-.59-1.42zM5.5 7C4.67 7 4 6.33 4 5.5S4.67 4 5.5 4 7 4.67 7 5.5 6.33 7 5.5 7z\"/>";

		/// <summary>
		/// Set by the reference capture in RenderContent. It stays null while the loading spinner
		/// is shown, which is why SaveAsync checks it before validating.
		/// </summary>
		private MudForm _form;
		/// <summary>
		/// Kept in step with the form through IsValidChanged. It starts false, and the Save button
		/// stays disabled until the form reports true.
		/// </summary>
		private bool _isValid;
		/// <summary>
		/// True only while an existing promotion is being fetched. Meanwhile RenderContent shows a
		/// spinner instead of the form.
		/// </summary>
		private bool _isLoading;
		/// <summary>
		/// True for the whole save call. It disables Save and swaps its label for a spinner, so the
		/// button cannot be pressed again mid-save.
		/// </summary>
		private bool _isSaving;

		/// <summary>
		/// Supplied by the hosting MudBlazor dialog. Used to close the dialog with a result or to
		/// cancel it.
		/// </summary>
		[CascadingParameter]
		private IMudDialogInstance MudDialog { get; set; }

		[Inject]
		private IPromotionService PromotionService { get; set; }

		[Inject]
		private ISnackbar Snackbar { get; set; }

		/// <summary>
		/// Gets or sets the optional promotion ID to edit. If null, creates a new promotion.
		/// </summary>
		[Parameter]
		public Guid? PromotionId { get; set; }

		/// <summary>
		/// Defaults for a new promotion: a second-unit discount of 80%, active, starting today, and
		/// applying to both sales channels. The whole object is replaced when an existing promotion
		/// is loaded.
		/// </summary>
		private SavePromotionRequest _request = new()
		{
			PromotionType = PromotionType.SecondUnitDiscount,
			DiscountPercent = 80m,
			Active = true,
			StartDate = DateTime.Today,
			SalesChannel = "Both",
		};

		/// <summary>
		/// Adapts the start date picker's nullable value to the request. Clearing the picker stores
		/// today's date instead of null, so a start date is always present.
		/// </summary>
		private DateTime? _startDateProxy
		{
			get => _request.StartDate;
			set => _request.StartDate = value ?? DateTime.Today;
		}

		/// <summary>
		/// Passes the end date through unchanged. Clearing the picker removes the end date and
		/// leaves the promotion open-ended.
		/// </summary>
		private DateTime? _endDateProxy
		{
			get => _request.EndDate;
			set => _request.EndDate = value;
		}


		protected override async Task OnInitializedAsync()
		{
			// Guid.Empty is treated like no id: no fetch is made and the create defaults are kept.
			if (PromotionId.HasValue && PromotionId.Value != Guid.Empty)
			{
				_isLoading = true;
				try
				{
					var response = await PromotionService.GetAsync(PromotionId.Value);
					if (response.Status && response.Data != null)
					{
						var data = response.Data;
						// Builds a fresh request from the loaded data, so edits stay local until
						// SaveAsync, and carries RowVersion along for the save. A blank sales
						// channel falls back to Both. The flash flag survives only while the end
						// date has not passed. An end with a time of day is compared to the
						// current UTC moment. An end at exactly midnight counts as a whole day and
						// stays valid through that UTC date. For example, an end stamped today at
						// 00:00 keeps the flag, while one stamped today at an hour already gone
						// clears it.
						_request = new SavePromotionRequest
						{
							PromotionId = data.PromotionId,
							Name = data.Name,
							TargetType = data.TargetType,
							ProductId = data.ProductId,
							CategoryId = data.CategoryId,
							MarkId = data.MarkId,
							StartDate = data.StartDate,
							EndDate = data.EndDate,
							DiscountPercent = data.DiscountPercent,
							Active = data.Active,
							PromotionType = data.PromotionType,
							BuyQuantity = data.BuyQuantity,
							PayQuantity = data.PayQuantity,
							SalesChannel = string.IsNullOrWhiteSpace(data.SalesChannel) ? "Both" : data.SalesChannel,
							IsFlashSale = data.IsFlashSale && (!data.EndDate.HasValue || (data.EndDate.Value.TimeOfDay > TimeSpan.Zero ? data.EndDate.Value > DateTime.UtcNow : data.EndDate.Value.Date >= DateTime.UtcNow.Date)),
							RowVersion = data.RowVersion,
						};
					}
					else
					{
						// Covers both a failed status and a successful status with no data. The
						// dialog is cancelled because there is nothing to edit.
						Snackbar.Add(response.Error?.ErrorMessage ?? "Error al cargar la promoción.", Severity.Error);
						MudDialog.Cancel();
					}
				}
				catch (Exception ex)
				{
					// Any exception from the fetch ends the same way as a failed response: a
					// message is shown and the dialog is cancelled.
					Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
					MudDialog.Cancel();
				}
				finally
				{
					// Cleared in every outcome so the spinner gives way to the form. On failure
					// the dialog has already been cancelled by this point.
					_isLoading = false;
				}
			}
		}

		/// <summary>
		/// Runs form validation first, then the target checks, and only then calls the service.
		/// Each failed check returns early with the dialog still open, so the user can correct the
		/// input and press Save again.
		/// </summary>
		private async Task SaveAsync()
		{
			// _form is null if the form has not rendered yet. Validation is then skipped, and only
			// the target checks below guard the save.
			if (_form is not null)
			{
				await _form.Validate();
				if (!_form.IsValid)
				{
					return;
				}
			}

			// Only the id that matches the current TargetType is checked. A null id and an empty
			// Guid both count as not chosen.
			if (_request.TargetType == PromotionTargetType.Product && (!_request.ProductId.HasValue || _request.ProductId == Guid.Empty))
			{
				Snackbar.Add("Debe seleccionar un producto.", Severity.Warning);
				return;
			}

			if (_request.TargetType == PromotionTargetType.Category && (!_request.CategoryId.HasValue || _request.CategoryId == Guid.Empty))
			{
				Snackbar.Add("Debe seleccionar una categoría.", Severity.Warning);
				return;
			}

			if (_request.TargetType == PromotionTargetType.Brand && (!_request.MarkId.HasValue || _request.MarkId == Guid.Empty))
			{
				Snackbar.Add("Debe seleccionar una marca.", Severity.Warning);
				return;
			}

			_isSaving = true;
			try
			{
				var response = await PromotionService.SaveAsync(_request);
				if (response.Status)
				{
					Snackbar.Add("Promoción guardada exitosamente.", Severity.Success);
					// Closing with Ok(true) lets the caller tell a completed save apart from a
					// cancel.
					MudDialog.Close(DialogResult.Ok(true));
				}
				else
				{
					// On a failed status the dialog stays open with the user's input intact, so
					// the save can be retried.
					Snackbar.Add(response.Error?.ErrorMessage ?? "Error al guardar la promoción.", Severity.Error);
				}
			}
			catch (Exception ex)
			{
				// Exceptions also leave the dialog open with its input, like a failed status.
				Snackbar.Add(Err.Common.UnexpectedError, Severity.Error, ex.Message);
			}
			finally
			{
				// Re-enables Save after any outcome, including an exception.
				_isSaving = false;
			}
		}

		// ⚡ Flash Sales: configuración de relámpago y duración
		private void OnFlashSaleChanged(bool enabled)
		{
			// Turning the switch off only clears the flag and keeps the end date as it is.
			_request.IsFlashSale = enabled;
			if (enabled)
			{
				// Si no hay fecha de fin o ya venció, asignar 24hs por defecto
				if (!_request.EndDate.HasValue || _request.EndDate.Value <= DateTime.UtcNow)
				{
					// Measured from the current UTC moment, the same base the duration chips use.
					_request.EndDate = DateTime.UtcNow.AddHours(24);
				}
			}
		}

		/// <summary>
		/// Called by the duration chips. It switches flash on and sets the end to now plus the
		/// given hours, replacing any earlier end rather than extending it. For example, the
		/// 168-hour chip ends seven days after the click.
		/// </summary>
		private void SetPromoFlashSaleHours(int hours)
		{
			_request.IsFlashSale = true;
			_request.EndDate = DateTime.UtcNow.AddHours(hours);
		}


		/// <summary>
		/// Closes the dialog without a result, so nothing is sent to the service.
		/// </summary>
		private void Cancel() => MudDialog.Cancel();

		/// <summary>
		/// Passes the title, content and actions slots to MudDialog as fragments bound to instance
		/// methods, so each re-render rebuilds them from the current state.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudDialog>(0);
			builder.AddComponentParameter(1, "Class", "syrilix-dialog");
			builder.AddComponentParameter(2, "TitleContent", (RenderFragment)RenderTitle);
			builder.AddComponentParameter(3, "DialogContent", (RenderFragment)RenderContent);
			builder.AddComponentParameter(4, "DialogActions", (RenderFragment)RenderActions);
			builder.CloseComponent();
		}

		private void RenderTitle(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "d-flex align-center gap-2");
			builder.AddAttribute(2, CssScope);
			builder.OpenComponent<MudIcon>(3);
			builder.AddComponentParameter(4, "Icon", PromotionIcon);
			builder.AddComponentParameter(5, "Color", Color.Primary);
			builder.AddComponentParameter(6, "Size", Size.Large);
			builder.CloseComponent();
			builder.OpenComponent<MudText>(7);
			builder.AddComponentParameter(8, "Typo", Typo.h6);
			// The title picks create or edit wording based only on whether PromotionId was
			// supplied.
			builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(content =>
				content.AddContent(0, PromotionId.HasValue ? "Editar Promoción Comercial" : "Nueva Promoción Comercial")));
			builder.CloseComponent();
			builder.CloseElement();
		}

		private void RenderContent(RenderTreeBuilder builder)
		{
			// While loading, only the spinner is emitted and the method returns, so the form, and
			// with it the _form reference, does not exist yet.
			if (_isLoading)
			{
				builder.OpenElement(0, "div");
				builder.AddAttribute(1, "class", "d-flex justify-center my-6");
				builder.AddAttribute(2, CssScope);
				builder.OpenComponent<MudProgressCircular>(3);
				builder.AddComponentParameter(4, "Color", Color.Primary);
				builder.AddComponentParameter(5, "Indeterminate", true);
				builder.CloseComponent();
				builder.CloseElement();
				return;
			}

			builder.OpenComponent<MudForm>(6);
			// IsValid and IsValidChanged together form a two-way binding that keeps _isValid in
			// step with the form.
			builder.AddComponentParameter(7, "IsValid", _isValid);
			builder.AddComponentParameter(8, "IsValidChanged", EventCallback.Factory.Create<bool>(this, value => _isValid = value));
			builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(form =>
			{
				form.OpenComponent<MudGrid>(0);
				form.AddComponentParameter(1, "Spacing", 2);
				form.AddComponentParameter(2, "ChildContent", (RenderFragment)RenderFormItems);
				form.CloseComponent();
			}));
			// Stores the rendered MudForm so SaveAsync can call Validate on it.
			builder.AddComponentReferenceCapture(10, reference => _form = (MudForm)reference);
			builder.CloseComponent();
		}

		/// <summary>
		/// Emits the grid items in a fixed order. The target picker and the amount fields depend on
		/// the current TargetType and PromotionType, so changing either one swaps the fields on the
		/// next render. Starting sequences step by tens because AddItem uses up to four numbers
		/// from its start.
		/// </summary>
		private void RenderFormItems(RenderTreeBuilder builder)
		{
			AddItem(builder, 0, null, RenderTargetTypeSelector);

			// A TargetType outside these three cases gets no picker.
			if (_request.TargetType == PromotionTargetType.Product)
			{
				// Each picker writes its id back through a setter lambda. The named parameter and
				// its Changed counterpart must exist on the component type.
				AddItem(builder, 10, null, item => AddAutocomplete<ProductAutocomplete>(item, "SelectedProductId", _request.ProductId, id => _request.ProductId = id, "Producto a Promocionar"));
			}
			else if (_request.TargetType == PromotionTargetType.Category)
			{
				AddItem(builder, 20, null, item => AddAutocomplete<CategoryAutocomplete>(item, "SelectedCategoryId", _request.CategoryId, id => _request.CategoryId = id, "Categoría a Promocionar"));
			}
			else if (_request.TargetType == PromotionTargetType.Brand)
			{
				AddItem(builder, 30, null, item => AddAutocomplete<MarkAutocomplete>(item, "SelectedMarkId", _request.MarkId, id => _request.MarkId = id, "Marca a Promocionar"));
			}

			AddItem(builder, 40, null, item =>
			{
				item.OpenComponent<MudTextField<string>>(0);
				item.AddComponentParameter(1, "Label", "Nombre / Etiqueta de la Promoción (Opcional)");
				item.AddComponentParameter(2, "Variant", Variant.Outlined);
				item.AddComponentParameter(3, "HelperText", "Ej. 2da unidad al 80%, Promo 4x3, 15% OFF");
				item.AddComponentParameter(4, "Margin", Margin.Dense);
				item.AddComponentParameter(5, "Value", _request.Name);
				item.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _request.Name = value));
				item.CloseComponent();
			});

			AddItem(builder, 50, null, item =>
			{
				item.OpenComponent<MudSelect<string>>(0);
				item.AddComponentParameter(1, "Label", "Canal de Venta (Dónde aplica la Promoción)");
				item.AddComponentParameter(2, "Variant", Variant.Outlined);
				item.AddComponentParameter(3, "Margin", Margin.Dense);
				item.AddComponentParameter(4, "AnchorOrigin", Origin.BottomCenter);
				item.AddComponentParameter(5, "Value", _request.SalesChannel);
				item.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _request.SalesChannel = value));
				item.AddComponentParameter(7, "ChildContent", (RenderFragment)(options =>
				{
					AddSelectItem(options, 0, "Both", "Presencial y Online (Ambos canales)");
					AddSelectItem(options, 10, "InStoreOnly", "Solo Presencial (POS / Local)");
					AddSelectItem(options, 20, "OnlineOnly", "Solo Online (Tienda Web / E-Commerce)");
				}));
				item.CloseComponent();
			});

			AddItem(builder, 60, null, item =>
			{
				item.OpenComponent<MudSelect<PromotionType>>(0);
				item.AddComponentParameter(1, "Label", "Tipo de Regla Promocional");
				item.AddComponentParameter(2, "Variant", Variant.Outlined);
				item.AddComponentParameter(3, "Margin", Margin.Dense);
				item.AddComponentParameter(4, "AnchorOrigin", Origin.BottomCenter);
				item.AddComponentParameter(5, "Value", _request.PromotionType);
				item.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<PromotionType>(this, value => _request.PromotionType = value));
				item.AddComponentParameter(7, "ChildContent", (RenderFragment)(options =>
				{
					AddSelectItem(options, 0, PromotionType.SecondUnitDiscount, "2da Unidad al XX% de descuento");
					AddSelectItem(options, 10, PromotionType.BuyXPayY, "Lleve Y Pague V (NxM - ej. 4x3, 3x2, 2x1)");
					AddSelectItem(options, 20, PromotionType.Percentage, "Descuento Directo Porcentual (%)");
				}));
				item.CloseComponent();
			});

			// SecondUnitDiscount and the fallback branch both edit DiscountPercent, but with
			// different bounds: 1 to 100 in steps of 5, versus 0.01 to 100 in steps of 1.
			// Switching the rule therefore keeps the last percentage entered. The else branch
			// serves Percentage and any other type.
			if (_request.PromotionType == PromotionType.SecondUnitDiscount)
			{
				AddItem(builder, 70, null, item =>
				{
					item.OpenComponent<MudNumericField<decimal>>(0);
					item.AddComponentParameter(1, "Label", "% de Descuento en la 2da Unidad");
					item.AddComponentParameter(2, "Variant", Variant.Outlined);
					item.AddComponentParameter(3, "Margin", Margin.Dense);
					item.AddComponentParameter(4, "Min", 1m);
					item.AddComponentParameter(5, "Max", 100m);
					item.AddComponentParameter(6, "Step", 5m);
					item.AddComponentParameter(7, "Format", "N2");
					item.AddComponentParameter(8, "HelperText", "Ej. 80 para cobrar la segunda unidad con 80% de descuento (Llevando 2 de $10, paga $12)");
					item.AddComponentParameter(9, "Value", _request.DiscountPercent);
					item.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => _request.DiscountPercent = value));
					item.CloseComponent();
				});
			}
			else if (_request.PromotionType == PromotionType.BuyXPayY)
			{
				// The buy and pay fields each take half the row from medium screens up. Buy starts
				// at 2 and pay at 1; for example, a four-for-three promotion is buy 4, pay 3.
				AddItem(builder, 80, 6, item =>
				{
					item.OpenComponent<MudNumericField<int?>>(0);
					item.AddComponentParameter(1, "Label", "Cantidad a Llevar (Y)");
					item.AddComponentParameter(2, "Variant", Variant.Outlined);
					item.AddComponentParameter(3, "Margin", Margin.Dense);
					item.AddComponentParameter(4, "Min", (int?)2);
					item.AddComponentParameter(5, "Step", (int?)1);
					item.AddComponentParameter(6, "Required", true);
					item.AddComponentParameter(7, "HelperText", "Ej. 4 para promo 4x3");
					item.AddComponentParameter(8, "Value", _request.BuyQuantity);
					item.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _request.BuyQuantity = value));
					item.CloseComponent();
				});
				AddItem(builder, 90, 6, item =>
				{
					item.OpenComponent<MudNumericField<int?>>(0);
					item.AddComponentParameter(1, "Label", "Cantidad a Pagar (V)");
					item.AddComponentParameter(2, "Variant", Variant.Outlined);
					item.AddComponentParameter(3, "Margin", Margin.Dense);
					item.AddComponentParameter(4, "Min", (int?)1);
					item.AddComponentParameter(5, "Step", (int?)1);
					item.AddComponentParameter(6, "Required", true);
					item.AddComponentParameter(7, "HelperText", "Ej. 3 para promo 4x3 (1 unidad bonificada)");
					item.AddComponentParameter(8, "Value", _request.PayQuantity);
					item.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _request.PayQuantity = value));
					item.CloseComponent();
				});
			}
			else
			{
				AddItem(builder, 100, null, item =>
				{
					item.OpenComponent<MudNumericField<decimal>>(0);
					item.AddComponentParameter(1, "Label", "% de Descuento Directo");
					item.AddComponentParameter(2, "Variant", Variant.Outlined);
					item.AddComponentParameter(3, "Margin", Margin.Dense);
					item.AddComponentParameter(4, "Min", 0.01m);
					item.AddComponentParameter(5, "Max", 100m);
					item.AddComponentParameter(6, "Step", 1m);
					item.AddComponentParameter(7, "Format", "N2");
					item.AddComponentParameter(8, "HelperText", "Porcentaje de descuento aplicado sobre todas las unidades");
					item.AddComponentParameter(9, "Value", _request.DiscountPercent);
					item.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => _request.DiscountPercent = value));
					item.CloseComponent();
				});
			}

			// The start and end pickers share a row on medium screens and up. They go through the
			// proxies, so the start date can never be cleared to null.
			AddItem(builder, 110, 6, item =>
			{
				item.OpenComponent<MudDatePicker>(0);
				item.AddComponentParameter(1, "Label", "Fecha de Inicio");
				item.AddComponentParameter(2, "Variant", Variant.Outlined);
				item.AddComponentParameter(3, "Margin", Margin.Dense);
				item.AddComponentParameter(4, "Required", true);
				item.AddComponentParameter(5, "Date", _startDateProxy);
				item.AddComponentParameter(6, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => _startDateProxy = value));
				item.CloseComponent();
			});

			AddItem(builder, 120, 6, item =>
			{
				item.OpenComponent<MudDatePicker>(0);
				item.AddComponentParameter(1, "Label", "Fecha de Fin (Opcional)");
				item.AddComponentParameter(2, "Variant", Variant.Outlined);
				item.AddComponentParameter(3, "Margin", Margin.Dense);
				item.AddComponentParameter(4, "Clearable", true);
				item.AddComponentParameter(5, "Date", _endDateProxy);
				item.AddComponentParameter(6, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => _endDateProxy = value));
				item.CloseComponent();
			});

			AddItem(builder, 130, null, RenderSwitches);
		}

		/// <summary>
		/// The radio group is disabled in edit mode, like the target pickers in AddAutocomplete, so
		/// an existing promotion keeps its scope.
		/// </summary>
		private void RenderTargetTypeSelector(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudText>(0);
			builder.AddComponentParameter(1, "Typo", Typo.subtitle2);
			builder.AddComponentParameter(2, "Class", "mb-1");
			builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Alcance de la Promoción")));
			builder.CloseComponent();

			builder.OpenComponent<MudRadioGroup<PromotionTargetType>>(4);
			builder.AddComponentParameter(5, "Disabled", PromotionId.HasValue);
			builder.AddComponentParameter(6, "Value", _request.TargetType);
			builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<PromotionTargetType>(this, value => _request.TargetType = value));
			builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(radios =>
			{
				AddRadio(radios, 0, PromotionTargetType.Product, "Por Producto");
				AddRadio(radios, 10, PromotionTargetType.Category, "Por Categoría");
				AddRadio(radios, 20, PromotionTargetType.Brand, "Por Marca");
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// Each OpenSwitchCard call leaves its card div open so the switch lands inside it; the
		/// CloseElement right after the switch closes that card. The flash duration panel is
		/// rendered only while IsFlashSale is true.
		/// </summary>
		private void RenderSwitches(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "d-flex flex-column gap-3");
			builder.AddAttribute(2, CssScope);

			OpenSwitchCard(builder, 10, "⚡ Destacar como Oferta Flash", "Muestra etiqueta relámpago y cuenta regresiva en la Tienda Web");
			builder.OpenComponent<MudSwitch<bool>>(20);
			builder.AddComponentParameter(21, "Value", _request.IsFlashSale);
			// Routed through OnFlashSaleChanged rather than a plain setter, so turning the switch
			// on also supplies an end date when one is needed.
			builder.AddComponentParameter(22, "ValueChanged", EventCallback.Factory.Create<bool>(this, OnFlashSaleChanged));
			builder.AddComponentParameter(23, "Color", Color.Error);
			builder.CloseComponent();
			builder.CloseElement();

			if (_request.IsFlashSale)
			{
				builder.OpenElement(30, "div");
				builder.AddAttribute(31, "class", "promo-flash-duration-panel");
				builder.AddAttribute(32, CssScope);

				builder.OpenElement(33, "div");
				builder.AddAttribute(34, "class", "promo-flash-duration-header");
				builder.AddAttribute(35, CssScope);
				builder.OpenComponent<MudText>(36);
				builder.AddComponentParameter(37, "Typo", Typo.button);
				builder.AddComponentParameter(38, "Color", Color.Error);
				builder.AddComponentParameter(39, "Class", "fw-bold");
				builder.AddComponentParameter(40, "ChildContent", (RenderFragment)(content =>
				{
					content.AddContent(0, "⚡ Duración Flash: ");
					// The end date is converted to local time for display. Without an end date,
					// the header says there is no fixed expiry.
					content.AddContent(1, _request.EndDate.HasValue
						? $"Finaliza el {_request.EndDate.Value.ToLocalTime():dd/MM/yyyy HH:mm} hs"
						: "Sin vencimiento fijo");
				}));
				builder.CloseComponent();
				builder.CloseElement();

				builder.OpenElement(41, "div");
				builder.AddAttribute(42, "class", "promo-flash-duration-chips");
				builder.AddAttribute(43, CssScope);
				// Hours per chip: 72 is three days, 168 is one week, 336 is two weeks.
				AddFlashChip(builder, 50, 6, "⚡ +6 hs");
				AddFlashChip(builder, 60, 12, "⚡ +12 hs");
				AddFlashChip(builder, 70, 24, "📅 1 Día (24h)");
				AddFlashChip(builder, 80, 72, "📅 3 Días");
				AddFlashChip(builder, 90, 168, "🗓\uFE0F 1 Semana");
				AddFlashChip(builder, 100, 336, "🗓\uFE0F 2 Semanas");
				builder.CloseElement();

				builder.CloseElement();
			}

			OpenSwitchCard(builder, 110, "Promoción Activa", "Habilita o deshabilita la aplicación automática de esta promoción");
			builder.OpenComponent<MudSwitch<bool>>(120);
			builder.AddComponentParameter(121, "Color", Color.Success);
			builder.AddComponentParameter(122, "Value", _request.Active);
			builder.AddComponentParameter(123, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _request.Active = value));
			builder.CloseComponent();
			builder.CloseElement();

			builder.CloseElement();
		}

		private void RenderActions(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudButton>(0);
			builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
			builder.AddComponentParameter(2, "Variant", Variant.Outlined);
			builder.AddComponentParameter(3, "Color", Color.Default);
			builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Cancelar")));
			builder.CloseComponent();

			builder.OpenComponent<MudButton>(5);
			builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
			builder.AddComponentParameter(7, "Variant", Variant.Filled);
			builder.AddComponentParameter(8, "Color", Color.Primary);
			// Save stays disabled until the form reports valid, and for as long as a save is
			// running.
			builder.AddComponentParameter(9, "Disabled", !_isValid || _isSaving);
			builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(content =>
			{
				if (_isSaving)
				{
					content.OpenComponent<MudProgressCircular>(0);
					content.AddComponentParameter(1, "Class", "ms-n1");
					content.AddComponentParameter(2, "Size", Size.Small);
					content.AddComponentParameter(3, "Indeterminate", true);
					content.CloseComponent();
					content.OpenComponent<MudText>(4);
					content.AddComponentParameter(5, "Class", "ms-2");
					content.AddComponentParameter(6, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Guardando...")));
					content.CloseComponent();
					return;
				}

				content.OpenComponent<MudText>(7);
				content.AddComponentParameter(8, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Guardar")));
				content.CloseComponent();
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// Wraps content in a MudItem that spans the full 12-column width on small screens. md,
		/// when given, sets the width from medium screens up. The method uses sequence through
		/// sequence+3 and skips +2 when md is absent, so callers space their starting numbers at
		/// least four apart.
		/// </summary>
		private static void AddItem(RenderTreeBuilder builder, int sequence, int? md, RenderFragment content)
		{
			builder.OpenComponent<MudItem>(sequence);
			builder.AddComponentParameter(sequence + 1, "xs", 12);
			if (md.HasValue)
			{
				builder.AddComponentParameter(sequence + 2, "md", md.Value);
			}
			builder.AddComponentParameter(sequence + 3, "ChildContent", content);
			builder.CloseComponent();
		}

		/// <summary>
		/// Emits one of the target pickers with a two-way binding built from valueName, for example
		/// SelectedProductId paired with SelectedProductIdChanged. The picker is marked required
		/// and clearable, and is disabled in edit mode. It is an instance method because the
		/// callback targets this component and reads PromotionId.
		/// </summary>
		private void AddAutocomplete<TComponent>(RenderTreeBuilder builder, string valueName, Guid? value, Action<Guid?> setValue, string label)
			where TComponent : IComponent
		{
			builder.OpenComponent<TComponent>(0);
			builder.AddComponentParameter(1, valueName, value);
			builder.AddComponentParameter(2, valueName + "Changed", EventCallback.Factory.Create<Guid?>(this, setValue));
			builder.AddComponentParameter(3, "Label", label);
			builder.AddComponentParameter(4, "Required", true);
			builder.AddComponentParameter(5, "Variant", Variant.Outlined);
			builder.AddComponentParameter(6, "Margin", Margin.Dense);
			builder.AddComponentParameter(7, "Clearable", true);
			builder.AddComponentParameter(8, "Disabled", PromotionId.HasValue);
			builder.CloseComponent();
		}

		private static void AddRadio(RenderTreeBuilder builder, int sequence, PromotionTargetType value, string text)
		{
			builder.OpenComponent<MudRadio<PromotionTargetType>>(sequence);
			builder.AddComponentParameter(sequence + 1, "Value", value);
			builder.AddComponentParameter(sequence + 2, "Color", Color.Primary);
			builder.AddComponentParameter(sequence + 3, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
			builder.CloseComponent();
		}

		/// <summary>
		/// Generic over the value type, so the same helper serves both the string sales channels
		/// and the PromotionType rules.
		/// </summary>
		private static void AddSelectItem<T>(RenderTreeBuilder builder, int sequence, T value, string text)
		{
			builder.OpenComponent<MudSelectItem<T>>(sequence);
			builder.AddComponentParameter(sequence + 1, "Value", value);
			builder.AddComponentParameter(sequence + 2, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
			builder.CloseComponent();
		}

		/// <summary>
		/// Opens the card div and writes its title and subtitle, but leaves the card itself open.
		/// The caller must add its control and then call CloseElement exactly once.
		/// </summary>
		private static void OpenSwitchCard(RenderTreeBuilder builder, int sequence, string title, string subtitle)
		{
			builder.OpenElement(sequence, "div");
			builder.AddAttribute(sequence + 1, "class", "app-switch-card");
			builder.AddAttribute(sequence + 2, CssScope);
			builder.OpenElement(sequence + 3, "div");
			builder.AddAttribute(sequence + 4, "class", "app-switch-card-content");
			builder.AddAttribute(sequence + 5, CssScope);
			builder.OpenElement(sequence + 6, "span");
			builder.AddAttribute(sequence + 7, "class", "app-switch-card-title");
			builder.AddAttribute(sequence + 8, CssScope);
			builder.AddContent(sequence + 9, title);
			builder.CloseElement();
			builder.OpenElement(sequence + 10, "span");
			builder.AddAttribute(sequence + 11, "class", "app-switch-card-subtitle");
			builder.AddAttribute(sequence + 12, CssScope);
			builder.AddContent(sequence + 13, subtitle);
			builder.CloseElement();
			builder.CloseElement();
		}

		/// <summary>
		/// Each chip captures its own hours value in the click callback, which passes it to
		/// SetPromoFlashSaleHours.
		/// </summary>
		private void AddFlashChip(RenderTreeBuilder builder, int sequence, int hours, string text)
		{
			builder.OpenComponent<MudChip<string>>(sequence);
			builder.AddComponentParameter(sequence + 1, "Size", Size.Small);
			builder.AddComponentParameter(sequence + 2, "Color", Color.Error);
			builder.AddComponentParameter(sequence + 3, "Variant", Variant.Outlined);
			builder.AddComponentParameter(sequence + 4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetPromoFlashSaleHours(hours)));
			builder.AddComponentParameter(sequence + 5, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
			builder.CloseComponent();
		}
	}
}
