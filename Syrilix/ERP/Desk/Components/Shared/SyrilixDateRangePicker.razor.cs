/*
 * Wraps a MudDateRangePicker in a div and, when ShowPresets is set, adds a row of chips that fill
 * in common ranges. Manual picks and chip clicks both end in NotifyRangeChangedAsync, which
 * updates the bound range and raises the two callbacks. The date-only bounds of the last applied
 * range are kept in _trackedBounds. OnParametersSet and the picker's change event use them to tell
 * a parent's echo of that range from a new one, and the highlighted chip is recomputed only on a
 * real change.
 */
using Syrilix.ERP.Models.Report;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Globalization;

namespace Syrilix.ERP.Desk.Components.Shared;

public class SyrilixDateRangePicker : ComponentBase
{
	/// <summary>
	/// Shared by every instance and sent to the picker as its Culture parameter.
	/// </summary>
	private static readonly CultureInfo _culture = CultureInfo.GetCultureInfo("es-AR");
	/// <summary>
	/// Decides which chip is drawn filled. It starts as Custom, so the Manual chip shows until
	/// OnParametersSet resolves the incoming range.
	/// </summary>
	private DateRangePreset _activePreset = DateRangePreset.Custom;

	/// <summary>
	/// Order matters: chips render in this order, and ResolveMatchingPreset returns the first entry
	/// whose resolved dates match. Custom is not listed, so it never gets a clickable chip.
	/// </summary>
	private static readonly (DateRangePreset Preset, string Label)[] _presets =
	[
		(DateRangePreset.Today,    "Hoy"),
		(DateRangePreset.Last7Days, "7d"),
		(DateRangePreset.ThisMonth, "Mes"),
		(DateRangePreset.LastMonth, "Mes Ant."),
		(DateRangePreset.Last30Days, "30d"),
		(DateRangePreset.Last2Months, "2M"),
		(DateRangePreset.Last6Months, "6M"),
		(DateRangePreset.ThisYear,  "Año"),
	];

	// ── Parameters ───────────────────────────────────────────────────────────

	[Parameter] public string Label { get; set; } = "Rango de Fechas";
	/// <summary>
	/// Two-way bound value. NotifyRangeChangedAsync also writes it locally, so the picker shows the
	/// new range before the parent re-renders.
	/// </summary>
	[Parameter] public DateRange? DateRange { get; set; }
	[Parameter] public EventCallback<DateRange> DateRangeChanged { get; set; }
	/// <summary>
	/// Raised after DateRangeChanged for every accepted change, and only when a handler is
	/// attached.
	/// </summary>
	[Parameter] public EventCallback<DateRange> OnRangeSelected { get; set; }
	[Parameter] public int DisplayMonths { get; set; } = 2;
	[Parameter] public PickerVariant PickerVariant { get; set; }
	[Parameter] public Orientation Orientation { get; set; } = Orientation.Portrait;
	[Parameter] public DateTime? MaxDate { get; set; }
	[Parameter] public DateTime? MinDate { get; set; }
	[Parameter] public string PlaceholderStart { get; set; } = "Desde";
	[Parameter] public string PlaceholderEnd { get; set; } = "Hasta";
	[Parameter] public string DateFormat { get; set; } = "dd/MM/yyyy";
	[Parameter] public bool AutoClose { get; set; } = true;
	[Parameter] public bool HideHeader { get; set; } = true;
	[Parameter] public bool Clearable { get; set; } = false;
	[Parameter] public bool Disabled { get; set; } = false;
	[Parameter] public bool ReadOnly { get; set; } = false;
	[Parameter] public Variant Variant { get; set; } = Variant.Outlined;
	[Parameter] public Margin Margin { get; set; } = Margin.Dense;
	[Parameter] public bool ShowPresets { get; set; }
	[Parameter] public string? Class { get; set; }
	[Parameter] public string? Style { get; set; }
	[Parameter] public string? PopoverClass { get; set; }

	/// <summary>
	/// The base class always comes first. For example, PopoverClass " wide " gives
	/// "syrilix-date-range-popover wide", while null or blank gives the base class alone.
	/// </summary>
	private string ComputedPopoverClass =>
		string.IsNullOrWhiteSpace(PopoverClass)
			? "syrilix-date-range-popover"
			: "syrilix-date-range-popover " + PopoverClass.Trim();

	// Tracks the bounds of the last range we applied (by preset or by manual pick),
	// so a `DateRange` echo back down the line doesn't fight a user's manual edit.
	private (DateTime? Start, DateTime? End) _trackedBounds;
	/// <summary>
	/// False until the first parameters pass, so the preset is resolved at least once even when the
	/// incoming bounds equal the default (null, null).
	/// </summary>
	private bool _boundsInitialized;
	/// <summary>
	/// True only while ApplyPresetAsync awaits the callbacks; manual change events that arrive then
	/// are dropped.
	/// </summary>
	private bool _suppressEcho;

	protected override void OnParametersSet()
	{
		// Time of day is dropped, so a parent that returns the same days with different times is
		// treated as an echo.
		var bounds = (DateRange?.Start?.Date, DateRange?.End?.Date);
		if (!_boundsInitialized || bounds != _trackedBounds)
		{
			_boundsInitialized = true;
			_trackedBounds = bounds;
			_activePreset = ResolveMatchingPreset(DateRange);
		}
	}

	// ── Rendering ────────────────────────────────────────────────────────────

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "syrilix-date-range-wrapper");
		builder.AddAttribute(2, "b-1h8jvkh2gw");

		builder.OpenComponent<MudDateRangePicker>(3);
		builder.AddComponentParameter(4, "Label", Label);
		builder.AddComponentParameter(5, "DateRange", DateRange);
		// Routed through OnManualDateRangeChanged rather than straight to DateRangeChanged, so
		// tracking and chip highlighting stay in step with what the user picked.
		builder.AddComponentParameter(6, "DateRangeChanged",
			EventCallback.Factory.Create<DateRange>(this, OnManualDateRangeChanged));
		builder.AddComponentParameter(7, "DisplayMonths", DisplayMonths);
		builder.AddComponentParameter(8, "PickerVariant", PickerVariant);
		builder.AddComponentParameter(9, "Orientation", Orientation);
		builder.AddComponentParameter(10, "MaxDate", MaxDate);
		builder.AddComponentParameter(11, "MinDate", MinDate);
		builder.AddComponentParameter(12, "PlaceholderStart", PlaceholderStart);
		builder.AddComponentParameter(13, "PlaceholderEnd", PlaceholderEnd);
		builder.AddComponentParameter(14, "DateFormat", DateFormat);
		builder.AddComponentParameter(15, "Culture", _culture);
		builder.AddComponentParameter(16, "AutoClose", AutoClose);
		// Inverted: HideHeader true, the default, turns the toolbar off.
		builder.AddComponentParameter(17, "ShowToolbar", !HideHeader);
		builder.AddComponentParameter(18, "Clearable", Clearable);
		builder.AddComponentParameter(19, "Disabled", Disabled);
		builder.AddComponentParameter(20, "ReadOnly", ReadOnly);
		builder.AddComponentParameter(21, "Variant", Variant);
		builder.AddComponentParameter(22, "Margin", Margin);
		builder.AddComponentParameter(23, "Class", Class);
		builder.AddComponentParameter(24, "Style", Style);
		builder.AddComponentParameter(25, "PopoverClass", ComputedPopoverClass);
		builder.CloseComponent();

		if (ShowPresets)
		{
			builder.OpenElement(26, "div");
			builder.AddAttribute(27, "class", "syrilix-date-presets");
			builder.AddAttribute(28, "b-1h8jvkh2gw");

			foreach (var (preset, label) in _presets)
			{
				var isActive = _activePreset == preset;
				// Sequence numbers 29 to 37 repeat on every loop pass, and the renderer diffs
				// these chips by position, which holds because the preset list is fixed.
				builder.OpenComponent<MudChip<string>>(29);
				builder.AddComponentParameter(30, "Size", (Size?)Size.Small);
				builder.AddComponentParameter(31, "Variant", (Variant?)(isActive ? Variant.Filled : Variant.Outlined));
				builder.AddComponentParameter(32, "Color", (Color?)(isActive ? Color.Primary : Color.Default));
				builder.AddComponentParameter(33, "Disabled", Disabled);
				builder.AddComponentParameter(34, "OnClick",
					EventCallback.Factory.Create<MouseEventArgs>(this, () => ApplyPresetAsync(preset)));
				builder.AddComponentParameter(35, "Class", "syrilix-preset-chip");
				builder.AddAttribute(36, "ChildContent", (RenderFragment)(content => content.AddContent(37, label)));
				builder.CloseComponent();
			}

			if (_activePreset == DateRangePreset.Custom)
			{
				// A display-only chip with no OnClick, shown when no preset matches the current
				// range.
				builder.OpenComponent<MudChip<string>>(38);
				builder.AddComponentParameter(39, "Size", (Size?)Size.Small);
				builder.AddComponentParameter(40, "Variant", (Variant?)Variant.Filled);
				builder.AddComponentParameter(41, "Color", (Color?)Color.Primary);
				builder.AddComponentParameter(42, "Disabled", Disabled);
				builder.AddComponentParameter(43, "Class", "syrilix-preset-chip");
				builder.AddAttribute(44, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(45, "Manual")));
				builder.CloseComponent();
			}

			builder.CloseElement();
		}

		builder.CloseElement();
	}

	// ── Handlers ─────────────────────────────────────────────────────────────

	private async Task OnManualDateRangeChanged(DateRange newRange)
	{
		var newBounds = (newRange?.Start?.Date, newRange?.End?.Date);
		// Returning here skips the callbacks, so the parent is not notified again about a range it
		// already holds.
		if (_suppressEcho || newBounds == _trackedBounds)
			return;

		_boundsInitialized = true;
		_trackedBounds = newBounds;
		_activePreset = ResolveMatchingPreset(newRange);
		await NotifyRangeChangedAsync(newRange);
	}

	private async Task ApplyPresetAsync(DateRangePreset preset)
	{
		if (preset == DateRangePreset.Custom)
		{
			_activePreset = DateRangePreset.Custom;
			return;
		}

		// Resolve is given the current local time, so the same preset yields different dates on
		// different days.
		var (from, to) = DateRangePresetHelper.Resolve(preset, DateTime.Now);
		var newRange = new DateRange(from, to);

		_boundsInitialized = true;
		// Set before notifying. When the parent passes the range back, OnParametersSet sees equal
		// bounds and keeps this preset instead of re-resolving it.
		_trackedBounds = (from.Date, to.Date);
		_activePreset = preset;

		_suppressEcho = true;
		try
		{
			await NotifyRangeChangedAsync(newRange);
		}
		finally
		{
			// Reset in finally so that a throwing callback cannot leave manual picks ignored from
			// then on.
			_suppressEcho = false;
		}
	}

	private DateRangePreset ResolveMatchingPreset(DateRange? range)
	{
		// A missing start or end means a half-picked or cleared range, which counts as Custom.
		if (range?.Start == null || range.End == null)
			return DateRangePreset.Custom;

		var rangeStart = range.Start.Value.Date;
		var rangeEnd = range.End.Value.Date;
		// Read once so that every preset is resolved against the same instant.
		var now = DateTime.Now;

		foreach (var (preset, _) in _presets)
		{
			var (from, to) = DateRangePresetHelper.Resolve(preset, now);
			if (from.Date == rangeStart && to.Date == rangeEnd)
				return preset;
		}

		return DateRangePreset.Custom;
	}

	private async Task NotifyRangeChangedAsync(DateRange newRange)
	{
		DateRange = newRange;
		// InvokeAsync on an EventCallback with no delegate does nothing, so this call needs no
		// HasDelegate check.
		await DateRangeChanged.InvokeAsync(newRange);
		if (OnRangeSelected.HasDelegate)
			await OnRangeSelected.InvokeAsync(newRange);
	}
}
