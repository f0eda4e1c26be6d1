/*
 * A dialog that loads the movements of one cash session and shows them in a MudBlazor table, built
 * in code rather than markup. On initialization it asks the cash register service for up to 1000
 * movements of SessionId and keeps only those dated at or before CloseDt. Load failures are
 * reported by snackbar. BuildRenderTree gives MudDialog three fragments for the title, the content
 * and the actions. The content shows a spinner while _isLoading is true and otherwise the table,
 * with one RenderRow call per movement. Cell helpers add small offsets to a base sequence number,
 * and the callers space those bases ten apart.
 */
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syrilix.ERP.Client.Services.Finance;
using Syrilix.ERP.Models.Admin.Finance;
using Syrilix.Shared.Messages;

namespace Syrilix.ERP.Desk.Components.Pages.Finance;

public class CashSessionMovementsDialog : ComponentBase
{
	/// <summary>
	/// Shared by the three money headers and their cells so that header and values line up.
	/// </summary>
	private const string RightAlign = "text-align: right;";

	/// <summary>
	/// Cascaded by the MudBlazor dialog host; Close uses it to dismiss this dialog.
	/// </summary>
	[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = default!;
	[Inject] private ICashRegisterService CashRegisterService { get; set; } = default!;
	[Inject] private ISnackbar Snackbar { get; set; } = default!;

	[Parameter] public Guid SessionId { get; set; }
	/// <summary>
	/// Inclusive upper bound on movement dates; later movements are dropped when loading.
	/// </summary>
	[Parameter] public DateTime CloseDt { get; set; }

	/// <summary>
	/// Starts true so the first render, before the service answers, shows the spinner instead of an
	/// empty table.
	/// </summary>
	private bool _isLoading = true;
	/// <summary>
	/// Replaced only on a successful response; on failure it keeps its earlier value, initially
	/// empty, so the table shows the no-records text.
	/// </summary>
	private List<Syrilix.ERP.Models.Admin.Finance.SearchCashRegisterResponse> _movements = new();

	protected override async Task OnInitializedAsync()
	{
		await LoadMovementsAsync();
	}

	private async Task LoadMovementsAsync()
	{
		_isLoading = true;
		try
		{
			// Asks for a single page of at most 1000 movements; movements beyond that are not
			// fetched.
			var filter = new Syrilix.ERP.Models.Admin.Finance.SearchCashRegisterRequest
			{
				CashSessionId = SessionId,
				PageIndex = 0,
				PageSize = 1000
			};
			var resp = await CashRegisterService.SearchCashMovementsAsync(filter);
			if (resp.Status && resp.Data != null)
			{
				// The comparison is inclusive, so a movement dated exactly at CloseDt is kept.
				_movements = resp.Data.Items
					.Where(x => x.Date <= CloseDt)
					.ToList();
			}
			else
			{
				// The server's error message takes precedence; the fixed text is used only when
				// none comes back.
				Snackbar.Add(resp.Error?.ErrorMessage ?? "No se pudieron cargar los movimientos de la sesión.", Severity.Error);
			}
		}
		catch (Exception ex)
		{
			// Exceptions from the call are caught here and shown in a snackbar instead of escaping
			// OnInitializedAsync.
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "cargar movimientos", ex.Message);
		}
		finally
		{
			// Runs after success, failure or exception, so the spinner always gives way to the
			// table or the no-records text on the next render.
			_isLoading = false;
		}
	}

	private void Close()
	{
		MudDialog.Close();
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudBlazor.MudDialog>(0);
		// Method groups are cast to RenderFragment so MudDialog calls back into this component
		// whenever it renders each slot.
		builder.AddAttribute(1, "TitleContent", (RenderFragment)RenderTitle);
		builder.AddAttribute(2, "DialogContent", (RenderFragment)RenderContent);
		builder.AddAttribute(3, "DialogActions", (RenderFragment)RenderActions);
		builder.CloseComponent();
	}

	/// <summary>
	/// Wraps a plain string as a ChildContent fragment; sequence 0 is enough because each fragment
	/// gets its own builder scope.
	/// </summary>
	private static RenderFragment TextContent(string text) => b => b.AddContent(0, text);

	private void RenderTitle(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "d-flex align-center gap-2");
		builder.OpenComponent<MudIcon>(2);
		builder.AddAttribute(3, "Icon", Icons.Material.Filled.Visibility);
		builder.AddAttribute(4, "Color", Color.Primary);
		builder.CloseComponent();
		builder.OpenComponent<MudText>(5);
		builder.AddAttribute(6, "Typo", Typo.h6);
		builder.AddAttribute(7, "ChildContent", TextContent("Movimientos de la Sesión de Caja"));
		builder.CloseComponent();
		builder.CloseElement();
	}

	private void RenderContent(RenderTreeBuilder builder)
	{
		// The early return means the table is not built at all while loading.
		if (_isLoading)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "d-flex justify-center py-10");
			builder.OpenComponent<MudProgressCircular>(2);
			builder.AddAttribute(3, "Color", Color.Primary);
			builder.AddAttribute(4, "Indeterminate", true);
			builder.AddAttribute(5, "Size", Size.Large);
			builder.CloseComponent();
			builder.OpenComponent<MudText>(6);
			builder.AddAttribute(7, "Typo", Typo.h6);
			builder.AddAttribute(8, "Class", "ms-4");
			builder.AddAttribute(9, "ChildContent", TextContent("Cargando movimientos..."));
			builder.CloseComponent();
			builder.CloseElement();
			return;
		}

		// The table uses sequence numbers from 10 up, apart from the spinner branch's 0 to 9, so
		// the two alternatives never share frame numbers.
		builder.OpenComponent<MudTable<SearchCashRegisterResponse>>(10);
		builder.AddAttribute(11, "Items", _movements);
		builder.AddAttribute(12, "Dense", true);
		builder.AddAttribute(13, "Hover", true);
		builder.AddAttribute(14, "Striped", true);
		builder.AddAttribute(15, "Bordered", true);
		builder.AddAttribute(16, "Elevation", 1);
		builder.AddAttribute(17, "Height", "400px");
		builder.AddAttribute(18, "FixedHeader", true);
		builder.AddAttribute(19, "HeaderContent", (RenderFragment)RenderHeader);
		builder.AddAttribute(20, "RowTemplate", (RenderFragment<SearchCashRegisterResponse>)RenderRow);
		builder.AddAttribute(21, "NoRecordsContent", (RenderFragment)RenderNoRecords);
		builder.CloseComponent();
	}

	private void RenderHeader(RenderTreeBuilder builder)
	{
		// Bases are spaced ten apart because AddHeaderCell adds 1 and 2 to them; for example
		// "Ingreso" at 40 uses 41 for Style and 42 for content.
		AddHeaderCell(builder, 0, "Fecha", null);
		AddHeaderCell(builder, 10, "Concepto", null);
		AddHeaderCell(builder, 20, "Medio de Pago", null);
		AddHeaderCell(builder, 30, "Tipo", null);
		AddHeaderCell(builder, 40, "Ingreso", RightAlign);
		AddHeaderCell(builder, 50, "Egreso", RightAlign);
		AddHeaderCell(builder, 60, "Saldo Acum.", RightAlign);
	}

	private static void AddHeaderCell(RenderTreeBuilder builder, int sequence, string title, string? style)
	{
		// Style is added only when given, so the left-aligned text columns pass null and get no
		// style attribute.
		builder.OpenComponent<MudTh>(sequence);
		if (style != null)
		{
			builder.AddAttribute(sequence + 1, "Style", style);
		}
		builder.AddAttribute(sequence + 2, "ChildContent", TextContent(title));
		builder.CloseComponent();
	}

	/// <summary>
	/// MudTable calls this once per item in _movements and renders the fragment it returns as that
	/// row.
	/// </summary>
	private RenderFragment RenderRow(SearchCashRegisterResponse item) => builder =>
	{
		// Only the exact string "Income" counts as income; every other type gets the red "Egreso"
		// chip.
		var isIncome = item.Type == "Income";

		AddCell(builder, 0, "Fecha", null, null,
			TextContent(item.Date.ToLocalTime().ToString("dd/MM/yyyy HH:mm")));
		AddCell(builder, 10, "Concepto", null, null,
			b => b.AddContent(0, item.Concept));
		AddCell(builder, 20, "Medio de Pago", null, null,
			TextContent(string.IsNullOrEmpty(item.PaymentWayName) ? "-" : item.PaymentWayName));
		AddCell(builder, 30, "Tipo", null, null, b =>
		{
			b.OpenComponent<MudChip<string>>(0);
			b.AddAttribute(1, "Color", (Color?)(isIncome ? Color.Success : Color.Error));
			b.AddAttribute(2, "Size", (Size?)Size.Small);
			b.AddAttribute(3, "Variant", (Variant?)Variant.Text);
			b.AddAttribute(4, "ChildContent", TextContent(isIncome ? "Ingreso" : "Egreso"));
			b.CloseComponent();
		});
		AddCell(builder, 40, "Ingreso", RightAlign, null,
			ColoredText(Color.Success, isIncome ? item.Amount.ToString("C2") : ""));
		AddCell(builder, 50, "Egreso", RightAlign, null,
			ColoredText(Color.Error, item.Type == "Expense" ? item.Amount.ToString("C2") : ""));
		AddCell(builder, 60, "Saldo Acum.", RightAlign, "font-bold",
			TextContent(item.RunningBalance.ToString("C2")));
	};

	/// <summary>
	/// Uses offsets 1 to 4 from the base and skips the optional ones when null; "Saldo Acum." at 60
	/// uses 61 for DataLabel, 62 for Style, 63 for Class and 64 for content.
	/// </summary>
	private static void AddCell(RenderTreeBuilder builder, int sequence, string label, string? style, string? cssClass, RenderFragment content)
	{
		builder.OpenComponent<MudTd>(sequence);
		builder.AddAttribute(sequence + 1, "DataLabel", label);
		if (style != null)
		{
			builder.AddAttribute(sequence + 2, "Style", style);
		}
		if (cssClass != null)
		{
			builder.AddAttribute(sequence + 3, "Class", cssClass);
		}
		builder.AddAttribute(sequence + 4, "ChildContent", content);
		builder.CloseComponent();
	}

	/// <summary>
	/// Renders the text inside a colored MudText; an empty string still produces the MudText
	/// element.
	/// </summary>
	private static RenderFragment ColoredText(Color color, string text) => b =>
	{
		b.OpenComponent<MudText>(0);
		b.AddAttribute(1, "Color", color);
		b.AddAttribute(2, "ChildContent", TextContent(text));
		b.CloseComponent();
	};

	private void RenderNoRecords(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudText>(0);
		builder.AddAttribute(1, "Typo", Typo.body1);
		builder.AddAttribute(2, "Class", "pa-4 text-center");
		builder.AddAttribute(3, "ChildContent", TextContent("No se encontraron movimientos para esta sesión."));
		builder.CloseComponent();
	}

	private void RenderActions(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudButton>(0);
		builder.AddAttribute(1, "Color", Color.Primary);
		builder.AddAttribute(2, "Variant", Variant.Filled);
		// The only action; EventCallback.Factory binds Close to this component so the click is
		// dispatched through it.
		builder.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
		builder.AddAttribute(4, "ChildContent", TextContent("Cerrar"));
		builder.CloseComponent();
	}
}
