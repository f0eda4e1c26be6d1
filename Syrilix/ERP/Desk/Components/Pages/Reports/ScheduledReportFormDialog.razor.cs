/*
 * A Blazor dialog that builds a form for creating or editing a scheduled report and submits it
 * through the injected scheduled-report client. OnInitialized fills `_request` either from
 * `ExistingReport` or from defaults, and seeds two side fields, `_recipientsText` and
 * `_selectedTime`. The inputs edit those side fields directly, and SaveAsync validates them and
 * folds them back into `_request` just before sending. The markup is built in code:
 * BuildRenderTree wraps a MudDialog whose content and actions come from BuildDialogContent and
 * BuildDialogActions, with AddItem and AddSelectItem producing grid cells and select options. A
 * successful save closes the dialog with the returned data; a failure keeps it open and shows the
 * error.
 */
using System;
using System.Linq;
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.Admin.Models.Reports;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Threading.Tasks;

namespace Syrilix.ERP.Desk.Components.Pages.Reports;

/// <summary>
/// Diálogo de formulario para crear o editar programaciones de reportes automáticos.
/// </summary>
public class ScheduledReportFormDialog : ComponentBase
{
	/// <summary>
	/// Cascaded dialog instance; Cancel and a successful SaveAsync end the dialog through it.
	/// </summary>
	[CascadingParameter]
	private IMudDialogInstance MudDialog { get; set; } = default!;

	/// <summary>Programación existente a editar (null para nueva creación).</summary>
	[Parameter]
	public ScheduledReportDto? ExistingReport { get; set; }

	[Inject]
	private IAdminScheduledReportClient AdminScheduledReportClient { get; set; } = default!;

	[Inject]
	private ISnackbar Snackbar { get; set; } = default!;

	/// <summary>
	/// The object sent on save. OnInitialized replaces it once, and after that the field callbacks
	/// and SaveAsync change it in place.
	/// </summary>
	private ScheduledReportRequest _request = new();
	/// <summary>
	/// The time picker works with a TimeSpan. It is turned into the "HH:mm" string only in
	/// SaveAsync, and its 08:00 default matches the default `Time` string.
	/// </summary>
	private TimeSpan? _selectedTime = new TimeSpan(8, 0, 0);
	/// <summary>
	/// Recipients exactly as typed; they are split and checked only when saving.
	/// </summary>
	private string _recipientsText = string.Empty;
	/// <summary>
	/// Set by the component reference capture in BuildDialogContent.
	/// </summary>
	private MudForm _form = default!;
	/// <summary>
	/// True while a save request is in flight. It blocks re-entry into SaveAsync, disables both
	/// buttons and changes the save button label.
	/// </summary>
	private bool _saving;


	// =========================================================================
	// Lifecycle
	// =========================================================================

	protected override void OnInitialized()
	{
		if (ExistingReport != null)
		{
			// Modo edición: poblar el request con los valores existentes
			var recipientsList = (ExistingReport.Recipients ?? string.Empty)
				.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(r => r.Trim())
				.Where(r => !string.IsNullOrWhiteSpace(r))
				.Distinct(StringComparer.OrdinalIgnoreCase)
				.ToList();

			// Blank string fields fall back to the same defaults as creation mode so each select
			// has a value. Null day fields become 1 even when the frequency does not use them,
			// since SaveAsync clears those before sending.
			_request = new ScheduledReportRequest
			{
				Id = ExistingReport.Id,
				AppCode = "ERP",
				ReportName = ExistingReport.ReportName,
				ReportType = string.IsNullOrWhiteSpace(ExistingReport.ReportType) ? "sales" : ExistingReport.ReportType,
				ExportFormat = string.IsNullOrWhiteSpace(ExistingReport.ExportFormat) ? "pdf" : ExistingReport.ExportFormat,
				ScheduleType = string.IsNullOrWhiteSpace(ExistingReport.ScheduleType) ? "daily" : ExistingReport.ScheduleType,
				DayOfWeek = ExistingReport.DayOfWeek ?? 1,
				DayOfMonth = ExistingReport.DayOfMonth ?? 1,
				Time = ExistingReport.Time ?? "08:00",
				CompanyId = ExistingReport.CompanyId,
				Inactive = ExistingReport.Inactive,
				Recipients = string.Join(";", recipientsList)
			};

			// The text box shows "; " with a space, while `Recipients` is stored joined by a bare
			// ";".
			_recipientsText = string.Join("; ", recipientsList);
			// The picker is seeded from the stored string through ParseTimeOrDefault, so a null or
			// unparsable time shows as 08:00.
			_selectedTime = ParseTimeOrDefault(ExistingReport.Time);
		}
		else
		{
			// Modo creación: inicializar valores por defecto sensatos
			_request = new ScheduledReportRequest
			{
				AppCode = "ERP",
				ReportType = "sales",
				ExportFormat = "pdf",
				ScheduleType = "daily",
				DayOfWeek = 1,
				DayOfMonth = 1,
				Time = "08:00",
				Inactive = false
			};
			// Creation mode leaves Id, CompanyId and ReportName unset.
			_selectedTime = new TimeSpan(8, 0, 0);
		}
	}


	// =========================================================================
	// Actions
	// =========================================================================

	private Task Cancel()
	{
		// Returns a Task so the same method fits both the hotkey's Func<Task> and the button's
		// EventCallback.
		MudDialog.Cancel();
		return Task.CompletedTask;
	}

	private async Task SaveAsync()
	{
		// Both the save button and the hotkey handler reach this method, so this check keeps a
		// second trigger from sending a duplicate request while the first is still awaited.
		if (_saving)
		{
			return;
		}

		// Validaciones básicas del formulario
		if (string.IsNullOrWhiteSpace(_request.ReportName))
		{
			// The name is checked first, so a missing name is reported before any recipient
			// problem.
			Snackbar.Add("El nombre de la programación es obligatorio.", Severity.Warning);
			return;
		}

		// Same parsing as in OnInitialized, applied to the text as it is now.
		var recipientsList = _recipientsText
			.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
			.Select(r => r.Trim())
			.Where(r => !string.IsNullOrWhiteSpace(r))
			.Distinct(StringComparer.OrdinalIgnoreCase)
			.ToList();

		// An empty list, or any single address that fails IsBasicValidEmail, rejects the whole
		// save. The typed text is left as it is so the user can correct it.
		if (recipientsList.Count == 0 || recipientsList.Any(r => !IsBasicValidEmail(r)))
		{
			Snackbar.Add("Ingresá destinatarios válidos separados por punto y coma o coma.", Severity.Warning);
			return;
		}

		// The picker can be cleared to null, in which case 08:00 is used.
		var selectedTime = _selectedTime ?? new TimeSpan(8, 0, 0);

		_request.AppCode = "ERP";
		// Zero-padded hours and minutes with seconds dropped, so 9:05:30 becomes "09:05".
		_request.Time = $"{selectedTime.Hours:D2}:{selectedTime.Minutes:D2}";

		// Normalizar destinatarios con ';'
		_request.Recipients = string.Join(";", recipientsList);

		// Si no aplica, limpiar campos fuera del tipo de frecuencia
		_request.DayOfWeek = _request.ScheduleType == "weekly" ? (_request.DayOfWeek ?? 1) : null;
		// Only the field that matches the frequency survives and the other is set to null. The
		// monthly day is clamped, so 0 becomes 1 and 40 becomes 31, while the weekly day is passed
		// through unclamped. These changes are made in place, so they stay on `_request` if the
		// save then fails.
		_request.DayOfMonth = _request.ScheduleType == "monthly" ? Math.Clamp(_request.DayOfMonth ?? 1, 1, 31) : null;
		// Start and end dates are always sent as null.
		_request.StartDate = null;
		_request.EndDate = null;

		// Set before the await, and reset in finally so that an exception from the client still
		// re-enables the buttons; that exception is not caught here.
		_saving = true;
		try
		{
			// The component can re-render while this is awaited, and the buttons then show as
			// disabled because `_saving` is true.
			var response = await AdminScheduledReportClient.SaveScheduledReportAsync(_request);

			if (response.Status)
			{
				// The success wording depends only on whether an existing report was passed in.
				var msg = ExistingReport != null
					? "Programación actualizada correctamente."
					: "Programación creada correctamente.";

				Snackbar.Add(msg, Severity.Success);
				// Closes with an OK result that carries `response.Data` back to whoever opened the
				// dialog.
				MudDialog.Close(DialogResult.Ok(response.Data));
			}
			else
			{
				// Falls back to a generic message when the response carries no error text.
				Snackbar.Add(response.Error?.ErrorMessage ?? "No se pudo guardar la programación.", Severity.Error);
			}
		}
		finally
		{
			_saving = false;
		}
	}

	// =========================================================================
	// Helpers
	// =========================================================================

	private static TimeSpan ParseTimeOrDefault(string? rawTime)
	{
		// Only hours and minutes are kept, so "8:30:45" becomes 08:30 and any days or seconds are
		// dropped. Null or unparsable input gives 08:00.
		if (TimeSpan.TryParse(rawTime, out var parsed))
		{
			return new TimeSpan(parsed.Hours, parsed.Minutes, 0);
		}
		return new TimeSpan(8, 0, 0);
	}

	private static bool IsBasicValidEmail(string email)
	{
		var atIndex = email.IndexOf('@');
		var dotIndex = email.LastIndexOf('.');
		return atIndex > 0 && dotIndex > atIndex + 1 && dotIndex < email.Length - 1 && !email.Contains(' ');
	}

	// =========================================================================
	// Layout
	// =========================================================================

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Sequence numbers only need to be unique and stable within each builder's own scope.
		builder.OpenComponent<MudDialog>(0);
		builder.AddComponentParameter(1, "Class", "scheduled-report-dialog");
		// The methods are passed as delegates and run again on every render, so the fields always
		// read the current `_request`.
		builder.AddAttribute(2, "DialogContent", (RenderFragment)BuildDialogContent);
		builder.AddAttribute(3, "DialogActions", (RenderFragment)BuildDialogActions);
		builder.CloseComponent();
	}

	private void BuildDialogContent(RenderTreeBuilder builder)
	{
		// The hotkeys call the same methods as the buttons, so the `_saving` guard covers both.
		builder.OpenComponent<HotkeyHandler>(0);
		builder.AddComponentParameter(1, "OnSave", new Func<Task>(SaveAsync));
		builder.AddComponentParameter(2, "OnCancel", new Func<Task>(Cancel));
		builder.CloseComponent();

		builder.OpenComponent<MudForm>(3);
		builder.AddAttribute(4, "ChildContent", (RenderFragment)(formBuilder =>
		{
			// The grid holds every field row built by BuildFormFields.
			formBuilder.OpenComponent<MudGrid>(0);
			formBuilder.AddComponentParameter(1, "Spacing", 3);
			formBuilder.AddAttribute(2, "ChildContent", (RenderFragment)BuildFormFields);
			formBuilder.CloseComponent();
		}));
		builder.AddComponentReferenceCapture(5, value => _form = (MudForm)value);
		builder.CloseComponent();
	}

	/// <summary>
	/// Row bases are spaced by 10 because AddItem uses base through base+3. The weekly and monthly
	/// rows appear or disappear on re-render whenever the frequency select changes `ScheduleType`.
	/// </summary>
	private void BuildFormFields(RenderTreeBuilder builder)
	{
		// Nombre de la programación
		AddItem(builder, 0, null, field =>
		{
			field.OpenComponent<MudTextField<string>>(0);
			field.AddComponentParameter(1, "Label", "Nombre de la Programación");
			field.AddComponentParameter(2, "Variant", Variant.Outlined);
			field.AddComponentParameter(3, "Required", true);
			field.AddComponentParameter(4, "RequiredError", Msg.Get(Err.Validation.ReportNameRequired));
			field.AddComponentParameter(5, "Placeholder", "Ej: Cierre Diario de Ventas PDF + Excel");
			field.AddComponentParameter(6, "Margin", Margin.Dense);
			field.AddComponentParameter(7, "Value", _request.ReportName);
			// Passing `this` to the factory makes the component re-render after each change, which
			// keeps the conditional rows in step.
			field.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _request.ReportName = value));
			field.CloseComponent();
		});

		// Tipo de reporte
		AddItem(builder, 10, 8, field =>
		{
			field.OpenComponent<MudSelect<string>>(0);
			field.AddComponentParameter(1, "Label", "Reporte Enterprise");
			field.AddComponentParameter(2, "Variant", Variant.Outlined);
			field.AddComponentParameter(3, "Required", true);
			field.AddComponentParameter(4, "MaxHeight", 420);
			field.AddComponentParameter(5, "Margin", Margin.Dense);
			field.AddComponentParameter(6, "Value", _request.ReportType);
			field.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _request.ReportType = value));
			field.AddAttribute(8, "ChildContent", (RenderFragment)(items =>
			{
				// Options come from the shared catalog. Reusing sequence 0 inside the loop is
				// allowed because each iteration emits the same structure.
				foreach (var option in ScheduledReportCatalog.AllReportTypes)
				{
					AddSelectItem(items, 0, option.Code, option.Label);
				}
			}));
			field.CloseComponent();
		});

		// Formato de envío
		AddItem(builder, 20, 4, field =>
		{
			field.OpenComponent<MudSelect<string>>(0);
			field.AddComponentParameter(1, "Label", "Formato de Envío");
			field.AddComponentParameter(2, "Variant", Variant.Outlined);
			field.AddComponentParameter(3, "Required", true);
			field.AddComponentParameter(4, "Margin", Margin.Dense);
			field.AddComponentParameter(5, "Value", _request.ExportFormat);
			field.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _request.ExportFormat = value));
			field.AddAttribute(7, "ChildContent", (RenderFragment)(items =>
			{
				AddSelectItem(items, 0, "pdf", "PDF Ejecutivo");
				AddSelectItem(items, 10, "excel", "Excel (.xlsx)");
				AddSelectItem(items, 20, "both", "Ambos (PDF + Excel)");
			}));
			field.CloseComponent();
		});

		// Frecuencia
		AddItem(builder, 30, 4, field =>
		{
			field.OpenComponent<MudSelect<string>>(0);
			field.AddComponentParameter(1, "Label", "Frecuencia");
			field.AddComponentParameter(2, "Variant", Variant.Outlined);
			field.AddComponentParameter(3, "Required", true);
			field.AddComponentParameter(4, "Margin", Margin.Dense);
			field.AddComponentParameter(5, "Value", _request.ScheduleType);
			field.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _request.ScheduleType = value));
			field.AddAttribute(7, "ChildContent", (RenderFragment)(items =>
			{
				AddSelectItem(items, 0, "daily", "Diario");
				AddSelectItem(items, 10, "weekly", "Semanal");
				AddSelectItem(items, 20, "monthly", "Mensual");
			}));
			field.CloseComponent();
		});

		// Only one day field is rendered at a time, so a day left over from the other frequency
		// stays on `_request` until SaveAsync nulls it.
		if (_request.ScheduleType == "weekly")
		{
			AddItem(builder, 40, 4, field =>
			{
				field.OpenComponent<MudSelect<int?>>(0);
				field.AddComponentParameter(1, "Label", "Día de la Semana");
				field.AddComponentParameter(2, "Variant", Variant.Outlined);
				field.AddComponentParameter(3, "Margin", Margin.Dense);
				field.AddComponentParameter(4, "Value", _request.DayOfWeek);
				field.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _request.DayOfWeek = value));
				field.AddAttribute(6, "ChildContent", (RenderFragment)(items =>
				{
					// Monday through Saturday are 1 to 6 and Sunday is 0, following
					// System.DayOfWeek numbering, even though Sunday is listed last.
					AddSelectItem<int?>(items, 0, 1, "Lunes");
					AddSelectItem<int?>(items, 10, 2, "Martes");
					AddSelectItem<int?>(items, 20, 3, "Miércoles");
					AddSelectItem<int?>(items, 30, 4, "Jueves");
					AddSelectItem<int?>(items, 40, 5, "Viernes");
					AddSelectItem<int?>(items, 50, 6, "Sábado");
					AddSelectItem<int?>(items, 60, 0, "Domingo");
				}));
				field.CloseComponent();
			});
		}
		else if (_request.ScheduleType == "monthly")
		{
			AddItem(builder, 50, 4, field =>
			{
				field.OpenComponent<MudNumericField<int?>>(0);
				field.AddComponentParameter(1, "Label", "Día del Mes (1-31)");
				field.AddComponentParameter(2, "Variant", Variant.Outlined);
				// Min and Max limit the input here, and SaveAsync clamps the value to 1–31 again.
				field.AddComponentParameter(3, "Min", 1);
				field.AddComponentParameter(4, "Max", 31);
				field.AddComponentParameter(5, "Margin", Margin.Dense);
				field.AddComponentParameter(6, "Value", _request.DayOfMonth);
				field.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _request.DayOfMonth = value));
				field.CloseComponent();
			});
		}

		// Hora de envío
		AddItem(builder, 60, 4, field =>
		{
			// Edits `_selectedTime`, not `_request.Time`.
			field.OpenComponent<MudTimePicker>(0);
			field.AddComponentParameter(1, "Label", "Hora de Envío (UTC-3)");
			field.AddComponentParameter(2, "Required", true);
			field.AddComponentParameter(3, "Variant", Variant.Outlined);
			field.AddComponentParameter(4, "Margin", Margin.Dense);
			field.AddComponentParameter(5, "Time", _selectedTime);
			field.AddComponentParameter(6, "TimeChanged", EventCallback.Factory.Create<TimeSpan?>(this, value => _selectedTime = value));
			field.CloseComponent();
		});

		// Destinatarios
		AddItem(builder, 70, null, field =>
		{
			field.OpenComponent<MudTextField<string>>(0);
			field.AddComponentParameter(1, "Label", "Destinatarios");
			field.AddComponentParameter(2, "Variant", Variant.Outlined);
			field.AddComponentParameter(3, "Lines", 2);
			field.AddComponentParameter(4, "Required", true);
			field.AddComponentParameter(5, "RequiredError", Msg.Get(Err.Validation.RecipientRequired));
			field.AddComponentParameter(6, "Placeholder", "gerencia@empresa.example; administracion@empresa.example");
			field.AddComponentParameter(7, "HelperText", "Separa múltiples direcciones con punto y coma (;) o coma (,). Se incluirá la ventana móvil del período según la frecuencia.");
			field.AddComponentParameter(8, "Margin", Margin.Dense);
			field.AddComponentParameter(9, "Value", _recipientsText);
			field.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _recipientsText = value));
			field.CloseComponent();
		});

		// Estado de la programación
		AddItem(builder, 80, null, field =>
		{
			field.OpenElement(0, "div");
			field.AddAttribute(1, "class", "scheduled-status-box");

			field.OpenElement(2, "div");
			field.OpenComponent<MudText>(3);
			field.AddComponentParameter(4, "Typo", Typo.body2);
			field.AddComponentParameter(5, "Class", "fw-bold");
			field.AddAttribute(6, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Programación Activa")));
			field.CloseComponent();
			field.OpenComponent<MudText>(7);
			field.AddComponentParameter(8, "Typo", Typo.caption);
			field.AddComponentParameter(9, "Class", "mud-text-secondary");
			field.AddAttribute(10, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Cuando está activa, se ejecuta automáticamente al llegar el horario programado.")));
			field.CloseComponent();
			field.CloseElement();

			field.OpenComponent<MudSwitch<bool>>(11);
			// The switch shows "active", which is the inverse of the stored `Inactive` flag, and
			// the callback inverts it back.
			field.AddComponentParameter(12, "Value", !_request.Inactive);
			field.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<bool>(this, active => _request.Inactive = !active));
			field.AddComponentParameter(14, "Color", Color.Success);
			field.CloseComponent();

			field.CloseElement();
		});
	}

	private void BuildDialogActions(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudButton>(0);
		builder.AddComponentParameter(1, "Variant", Variant.Text);
		builder.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
		// Disabled while saving, so the dialog cannot be cancelled mid-request from this button.
		builder.AddComponentParameter(3, "Disabled", _saving);
		builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Cancelar")));
		builder.CloseComponent();

		builder.OpenComponent<MudButton>(5);
		builder.AddComponentParameter(6, "Variant", Variant.Filled);
		builder.AddComponentParameter(7, "Color", Color.Primary);
		builder.AddComponentParameter(8, "StartIcon", Icons.Material.Filled.Save);
		builder.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
		builder.AddComponentParameter(10, "Disabled", _saving);
		// Shows "Guardando..." during a save, otherwise edit or create wording depending on
		// `ExistingReport`.
		builder.AddAttribute(11, "ChildContent", (RenderFragment)(content => content.AddContent(0,
			_saving ? "Guardando..." : ExistingReport != null ? "Guardar Cambios" : "Crear Programación")));
		builder.CloseComponent();
	}

	/// <summary>
	/// Uses sequence numbers sequence through sequence+3, so callers must space their bases by at
	/// least 4. Leaving out sequence+2 when sm is null is fine because each number stays tied to a
	/// fixed position.
	/// </summary>
	private static void AddItem(RenderTreeBuilder builder, int sequence, int? sm, RenderFragment content)
	{
		builder.OpenComponent<MudItem>(sequence);
		builder.AddComponentParameter(sequence + 1, "xs", 12);
		if (sm.HasValue)
		{
			builder.AddComponentParameter(sequence + 2, "sm", sm.Value);
		}
		builder.AddAttribute(sequence + 3, "ChildContent", content);
		builder.CloseComponent();
	}

	/// <summary>
	/// Uses sequence through sequence+2. The generic T lets the day-of-week select bind int? values
	/// while the others bind strings.
	/// </summary>
	private static void AddSelectItem<T>(RenderTreeBuilder builder, int sequence, T value, string label)
	{
		builder.OpenComponent<MudSelectItem<T>>(sequence);
		builder.AddComponentParameter(sequence + 1, "Value", value);
		builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(content => content.AddContent(0, label)));
		builder.CloseComponent();
	}
}
