/*
 * Looks up the traceability history of one serial number and shows it in a MudBlazor dialog whose
 * markup is built by hand with a RenderTreeBuilder. On initialization the component asks the
 * serial number service for the record. If the service reports failure, the service message
 * appears as an error snackbar and the dialog is cancelled. While loading, the dialog shows a
 * spinner. If no record is present it shows a warning alert, and otherwise a grid with a summary
 * block above a timeline of events. The _isLoading and _traceability fields carry the state from
 * the load step to the render methods.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Models.Stock.SerialNumber;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Stock;

public class SerialTraceabilityDialog : ComponentBase
{
	/// <summary>
	/// Stays null until a successful load. It also stays null when the service reports success but
	/// returns null Data, which leads to the "not found" alert.
	/// </summary>
	private SerialTraceabilityDto? _traceability;
	/// <summary>
	/// Starts true because the first render happens before the awaited load completes, so that
	/// render must show the spinner instead of reading _traceability.
	/// </summary>
	private bool _isLoading = true;

	[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;

	[Parameter] public string SerialNumber { get; set; } = string.Empty;

	[Inject] private ISerialNumberService SerialNumberService { get; set; } = null!;
	[Inject] private ISnackbar Snackbar { get; set; } = null!;

	protected override async Task OnInitializedAsync()
	{
		await LoadTraceability();
	}

	private async Task LoadTraceability()
	{
		_isLoading = true;
		// The SerialNumber parameter is passed through unchanged, and an empty value is not
		// checked here.
		var result = await SerialNumberService.TraceAsync(SerialNumber);
		if (result.Status)
		{
			_traceability = result.Data;
		}
		else
		{
			Snackbar.Add(result.Message, Severity.Error);
			// The dialog is cancelled after the snackbar is queued, but the lines below still run,
			// so the loading flag is cleared and a render is still requested.
			MudDialog.Cancel();
		}
		_isLoading = false;
		// Requests a render with the final state. The framework also renders once
		// OnInitializedAsync completes.
		StateHasChanged();
	}

	/// <summary>
	/// Matches the event type exactly and case-sensitively, so a value such as "returned" in lower
	/// case falls through to Color.Default.
	/// </summary>
	private Color GetColorForEvent(string eventType) => eventType switch
	{
		"Manufactured" => Color.Info,
		"Production" => Color.Primary,
		"Sold" => Color.Success,
		"StatusChanged" => Color.Warning,
		"Returned" => Color.Error,
		_ => Color.Default
	};

	/// <summary>
	/// Chooses the severity of each event's alert. Manufactured and Production share Severity.Info,
	/// and unrecognised types get Severity.Normal.
	/// </summary>
	private Severity GetSeverityForEvent(string eventType) => eventType switch
	{
		"Manufactured" => Severity.Info,
		"Production" => Severity.Info,
		"Sold" => Severity.Success,
		"StatusChanged" => Severity.Warning,
		"Returned" => Severity.Error,
		_ => Severity.Normal
	};

	private void Cancel() => MudDialog.Cancel();

	/// <summary>
	/// Sequence numbers identify source positions so the renderer's diff can match frames between
	/// renders. They must stay constant per call site, so edits should keep them fixed instead of
	/// renumbering at runtime.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudBlazor.MudDialog>(0);
		builder.AddAttribute(1, "DialogContent", (RenderFragment)BuildDialogContent);
		builder.AddAttribute(71, "DialogActions", (RenderFragment)(actions =>
		{
			actions.OpenComponent<MudButton>(72);
			actions.AddComponentParameter(73, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
			actions.AddAttribute(74, "ChildContent", (RenderFragment)(button => button.AddContent(75, "Cerrar")));
			actions.CloseComponent();
		}));
		builder.CloseComponent();
	}

	private void BuildDialogContent(RenderTreeBuilder content)
	{
		// The order of checks matters: loading comes first, then missing data, so the summary and
		// timeline builders only ever run with _traceability set.
		if (_isLoading)
		{
			content.OpenElement(2, "div");
			content.AddAttribute(3, "class", "d-flex justify-content-center my-4");
			content.OpenComponent<MudProgressCircular>(4);
			content.AddComponentParameter(5, "Color", Color.Primary);
			content.AddComponentParameter(6, "Indeterminate", true);
			content.CloseComponent();
			content.CloseElement();
			return;
		}

		if (_traceability == null)
		{
			content.OpenComponent<MudAlert>(7);
			content.AddComponentParameter(8, "Severity", Severity.Warning);
			content.AddAttribute(9, "ChildContent", (RenderFragment)(alert =>
				alert.AddMarkupContent(10, "No se encontró información para este número de serie.")));
			content.CloseComponent();
			return;
		}

		content.OpenComponent<MudGrid>(11);
		content.AddAttribute(12, "ChildContent", (RenderFragment)(grid =>
		{
			grid.OpenComponent<MudItem>(13);
			grid.AddComponentParameter(14, "xs", 12);
			grid.AddAttribute(15, "ChildContent", (RenderFragment)BuildSummary);
			grid.CloseComponent();

			grid.OpenComponent<MudItem>(42);
			grid.AddComponentParameter(43, "xs", 12);
			grid.AddAttribute(44, "ChildContent", (RenderFragment)BuildTimeline);
			grid.CloseComponent();
		}));
		content.CloseComponent();
	}

	private void BuildSummary(RenderTreeBuilder summary)
	{
		// The null-forgiving operator depends on BuildDialogContent having returned early when
		// _traceability is null.
		var traceability = _traceability!;

		summary.OpenComponent<MudText>(16);
		summary.AddComponentParameter(17, "Typo", Typo.h5);
		summary.AddComponentParameter(18, "GutterBottom", true);
		summary.AddAttribute(19, "ChildContent", (RenderFragment)(text =>
		{
			text.AddContent(20, "Historial del Serial: ");
			text.OpenElement(21, "b");
			text.AddContent(22, traceability.Number);
			text.CloseElement();
		}));
		summary.CloseComponent();

		summary.OpenComponent<MudText>(24);
		summary.AddComponentParameter(25, "Typo", Typo.subtitle1);
		summary.AddAttribute(26, "ChildContent", (RenderFragment)(text =>
		{
			text.AddContent(27, "Producto: ");
			text.AddContent(28, traceability.ProductName);
		}));
		summary.CloseComponent();

		summary.OpenComponent<MudText>(30);
		summary.AddComponentParameter(31, "Typo", Typo.subtitle2);
		summary.AddAttribute(32, "ChildContent", (RenderFragment)(text =>
		{
			text.AddContent(33, "Estado Actual: ");
			text.OpenElement(34, "b");
			text.AddContent(35, traceability.StatusName);
			text.CloseElement();
		}));
		summary.CloseComponent();

		// The batch line is left out entirely when the batch number is null or empty.
		if (!string.IsNullOrEmpty(traceability.BatchNumber))
		{
			summary.OpenComponent<MudText>(36);
			summary.AddComponentParameter(37, "Typo", Typo.body2);
			summary.AddAttribute(38, "ChildContent", (RenderFragment)(text =>
			{
				text.AddContent(39, "Lote: ");
				text.AddContent(40, traceability.BatchNumber);
			}));
			summary.CloseComponent();
		}
	}

	private void BuildTimeline(RenderTreeBuilder timeline)
	{
		var traceability = _traceability!;

		timeline.OpenComponent<MudTimeline>(45);
		timeline.AddComponentParameter(46, "TimelinePosition", TimelinePosition.Start);
		timeline.AddAttribute(47, "ChildContent", (RenderFragment)(items =>
		{
			// Events render in the order the DTO supplies them, with no sorting here. An empty
			// list yields an empty timeline.
			foreach (var evt in traceability.Events)
			{
				items.OpenComponent<MudTimelineItem>(48);
				items.AddComponentParameter(49, "Color", GetColorForEvent(evt.EventType));
				items.AddComponentParameter(50, "Variant", Variant.Filled);
				// Each lambda captures the current loop's evt. In C# every foreach iteration gets
				// a fresh variable, so each item renders its own event.
				items.AddAttribute(51, "ItemContent", (RenderFragment)(item =>
				{
					item.OpenComponent<MudAlert>(52);
					item.AddComponentParameter(53, "Severity", GetSeverityForEvent(evt.EventType));
					item.AddAttribute(54, "ChildContent", (RenderFragment)(alert =>
					{
						alert.OpenComponent<MudText>(55);
						alert.AddComponentParameter(56, "Typo", Typo.subtitle2);
						alert.AddAttribute(57, "ChildContent", (RenderFragment)(text =>
						{
							text.AddContent(58, evt.EventType);
							text.AddContent(59, " - ");
							// The "g" format is the current culture's general short date and time
							// pattern, so the text depends on the user's culture settings.
							text.AddContent(60, evt.Timestamp.ToString("g"));
						}));
						alert.CloseComponent();

						alert.OpenComponent<MudText>(62);
						alert.AddAttribute(63, "ChildContent", (RenderFragment)(text => text.AddContent(64, evt.Description)));
						alert.CloseComponent();

						alert.OpenComponent<MudText>(66);
						alert.AddComponentParameter(67, "Typo", Typo.button);
						alert.AddAttribute(68, "ChildContent", (RenderFragment)(text =>
						{
							text.AddContent(69, "Usuario: ");
							text.AddContent(70, evt.User);
						}));
						alert.CloseComponent();
					}));
					item.CloseComponent();
				}));
				items.CloseComponent();
			}
		}));
		timeline.CloseComponent();
	}
}
