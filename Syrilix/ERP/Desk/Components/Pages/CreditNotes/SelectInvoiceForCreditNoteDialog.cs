/*
 * Implements a MudBlazor dialog, built in code rather than markup, that picks a sold document (an
 * electronic invoice or an internal ticket) and the quantities of its lines to credit back. It
 * opens either directly on one document's lines, when a preselected id is passed in, or on a
 * search list filled through ISaleService. Choosing a row asks ICreditNoteService for the lines
 * still available to return and turns them into editable InvoiceItemSelection rows. The render
 * methods read the shared fields on every render, so a null or non-null _availableDoc alone
 * switches between the search view and the items view. ConfirmSelection computes the amounts of
 * each chosen line and closes the dialog with an InvoiceSelectionResult.
 */
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Models.Sale;
using Syrilix.ERP.Models.CreditNote;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Messages;

namespace Syrilix.ERP.Desk.Components.Pages.CreditNotes;

public class SelectInvoiceForCreditNoteDialog : ComponentBase
{
	/// <summary>
	/// SVG markup handed to MudIcon as the icon content of the dialog title.
	/// </summary>
	private const string ReceiptIcon = "<path d=\"M0,0h24v24H0V0z\" fill=\"none\"/><g><path d=\"M19.5,3.5L18,2l-1.5,1.5L15,2l-1.5,1.5L12,2l-1.5,1.5L9,2L7.5,3.5L6,2v14H3v3c0,1.66,1.34,3,3,3h12c1.66,0,3-1.34,3-3V2 L19.5,3.5z M19,19c0,0.55-0.45,1-1,1s-1-0.45-1-1v-3H8V5h11V19z\"/><rect height=\"2\" width=\"6\" x=\"9\" y=\"7\"/><rect height=\"2\" width=\"2\" x=\"16\" y=\"7\"/><rect height=\"2\" width=\"6\" x=\"9\" y=\"10\"/><rect height=\"2\" width=\"2\" x=\"16\" y=\"10\"/></g>";
	/// <summary>
	/// SVG markup handed to the search field as its end adornment icon.
	/// </summary>
	private const string SearchIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";

	/// <summary>
	/// Supplied by the enclosing MudBlazor dialog host. Cancel and ConfirmSelection use it to close
	/// the dialog, and ConfirmSelection also passes the result back to the caller.
	/// </summary>
	[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = default!;
	[Inject] private ISaleService SaleService { get; set; } = default!;
	[Inject] private ICreditNoteService CreditNoteService { get; set; } = default!;
	[Inject] private ISnackbar Snackbar { get; set; } = default!;

	/// <summary>Si se establece, el diálogo carga directamente los artículos de esta factura sin mostrar búsqueda.</summary>
	[Parameter] public Guid? PreselectedInvoiceId { get; set; }

	/// <summary>Si se establece, el diálogo carga directamente los artículos de este ticket sin mostrar búsqueda.</summary>
	[Parameter] public Guid? PreselectedTicketId { get; set; }

	/// <summary>Tipo de comprobante inicial para la búsqueda (0 = Factura Electrónica/ARCA, 1 = Tickets). Por defecto 0.</summary>
	[Parameter] public int InitialDocType { get; set; } = 0;

	/// <summary>
	/// Bound to the search text field. It is sent as the client filter only when it holds
	/// non-whitespace text.
	/// </summary>
	private string _searchTerm = string.Empty;
	/// <summary>
	/// While true, BuildContent shows only a spinner in place of either view. Both loaders set it
	/// and clear it again in their finally blocks.
	/// </summary>
	private bool _isLoading;
	/// <summary>
	/// Rows of the search table. BackToSearch keeps them, so the last results reappear when the
	/// user goes back.
	/// </summary>
	private List<SaleSummaryDto> _invoices = new();
	/// <summary>
	/// 0 searches invoices and 1 searches tickets. OnSelectDocumentAsync also reads it to decide
	/// which id and document type to load.
	/// </summary>
	private int _selectedDocType = 0;

	/// <summary>
	/// Set only after a successful load. It picks the ticket wording, the "X" invoice type and
	/// which id ends up in the result.
	/// </summary>
	private bool _isTicketSelected = false;
	/// <summary>
	/// Null means the search view is shown, and non-null means the items view is shown.
	/// ConfirmSelection returns early while it is null.
	/// </summary>
	private GetDocumentAvailableItemsResponse? _availableDoc = null;
	/// <summary>
	/// Holds the loaded invoice id. It stays Guid.Empty while a ticket is loaded.
	/// </summary>
	private Guid _selectedSaleId = Guid.Empty;
	/// <summary>
	/// Holds the loaded ticket id. It stays null while an invoice is loaded.
	/// </summary>
	private Guid? _selectedTicketId = null;
	/// <summary>
	/// One editable row per line of the loaded document, rebuilt on each load and cleared by
	/// BackToSearch.
	/// </summary>
	private List<InvoiceItemSelection> _itemSelections = new();
	/// <summary>
	/// State of the header checkbox. After a load it is true only if at least one row started
	/// selected.
	/// </summary>
	private bool _selectAll = true;

	/// <summary>
	/// One returnable document line as edited in the items table. The checkbox and the numeric
	/// field write straight into IsSelected and QuantityToReturn through ValueChanged lambdas.
	/// AvailableQuantity decides whether the row can be chosen at all and is the Max of its
	/// quantity field.
	/// </summary>
	public class InvoiceItemSelection
	{
		public Guid ProductId { get; set; }
		public string ProductName { get; set; } = string.Empty;
		public decimal OriginalQuantity { get; set; }
		public decimal ReturnedQuantity { get; set; }
		public decimal AvailableQuantity { get; set; }
		public decimal QuantityToReturn { get; set; }
		public decimal UnitPrice { get; set; }
		public decimal Iva { get; set; }
		public bool IsExempt { get; set; }
		public string UnitAbbreviation { get; set; }
		public bool IsSelected { get; set; }
	}

	/// <summary>
	/// Payload returned through DialogResult.Ok. Exactly one of SaleId and TicketId is set,
	/// according to IsTicket. SelectedProducts carries amounts already computed for the totals
	/// panel.
	/// </summary>
	public class InvoiceSelectionResult
	{
		public bool IsTicket { get; set; }
		public Guid? SaleId { get; set; }
		public Guid? TicketId { get; set; }
		public string DocumentType { get; set; } = "FE";
		public string InvoiceNumber { get; set; } = string.Empty;
		public string InvoiceType { get; set; } = "B";
		public Guid ClientId { get; set; }
		public string ClientName { get; set; } = string.Empty;
		public string? DocNumber { get; set; }
		public int PointOfSale { get; set; }
		public List<CreditNoteProductModel> SelectedProducts { get; set; } = new();
	}

	/// <summary>
	/// A preselected invoice id is checked before a ticket id, and either one overrides
	/// InitialDocType. An id equal to Guid.Empty counts as absent, so that case falls through to a
	/// normal search.
	/// </summary>
	protected override async Task OnInitializedAsync()
	{
		_selectedDocType = InitialDocType;
		if (PreselectedInvoiceId.HasValue && PreselectedInvoiceId.Value != Guid.Empty)
		{
			_selectedDocType = 0;
			await LoadDocumentAvailableItemsAsync("FE", PreselectedInvoiceId.Value);
		}
		else if (PreselectedTicketId.HasValue && PreselectedTicketId.Value != Guid.Empty)
		{
			_selectedDocType = 1;
			await LoadDocumentAvailableItemsAsync("Ticket", PreselectedTicketId.Value);
		}
		else
		{
			await SearchDocumentsAsync();
		}
	}

	/// <summary>
	/// Typing only updates _searchTerm. A search runs only when Enter is released or the search
	/// button is clicked.
	/// </summary>
	private async Task HandleSearchKeyUp(KeyboardEventArgs e)
	{
		if (e.Key == "Enter")
		{
			await SearchDocumentsAsync();
		}
	}

	/// <summary>
	/// Changing the document type in the select runs a new search right away with the current
	/// search term.
	/// </summary>
	private async Task OnDocTypeChangedAsync(int docType)
	{
		_selectedDocType = docType;
		await SearchDocumentsAsync();
	}

	/// <summary>
	/// Always asks for the first page of 25 results. A response that fails or has no data clears
	/// the list. An exception leaves the previous list in place and shows an error snackbar.
	/// </summary>
	private async Task SearchDocumentsAsync()
	{
		_isLoading = true;
		try
		{
			// A blank search term is sent as a null ClientName.
			var request = new SearchSalesReport
			{
				DocType = _selectedDocType,
				ClientName = string.IsNullOrWhiteSpace(_searchTerm) ? null : _searchTerm,
				PageIndex = 0,
				PageSize = 25
			};

			var response = await SaleService.SearchSalesAsync(request, default);
			if (response != null && response.Status && response.Data != null)
			{
				_invoices = response.Data.Items?.ToList() ?? new List<SaleSummaryDto>();
			}
			else
			{
				_invoices = new List<SaleSummaryDto>();
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "buscar comprobantes", ex.Message);
		}
		finally
		{
			_isLoading = false;
			// The call happens outside the normal event cycle when this method runs from
			// OnInitializedAsync, so the component re-renders explicitly once the spinner flag is
			// cleared.
			StateHasChanged();
		}
	}

	/// <summary>
	/// The same "Total" check disables the button in the row template. It is repeated here so this
	/// method also refuses a fully credited document when it is reached another way.
	/// </summary>
	private async Task OnSelectDocumentAsync(SaleSummaryDto item)
	{
		// Bloquear selección si la factura ya fue devuelta completamente
		if (item.CreditNoteStatus == "Total")
		{
			Snackbar.Add("El comprobante seleccionado ya posee una Nota de Crédito Total.", Severity.Warning);
			return;
		}

		// A row counts as a ticket when its Source is 3 or when tickets are being searched.
		// Tickets are loaded by InvoiceId. Invoices use SaleId when it is present and fall back to
		// InvoiceId otherwise.
		var docType = (item.Source == 3 || _selectedDocType == 1) ? "Ticket" : "FE";
		var docId = docType == "Ticket" ? item.InvoiceId : (item.SaleId ?? item.InvoiceId);

		await LoadDocumentAvailableItemsAsync(docType, docId);
	}

	/// <summary>
	/// All view state changes together, and only on a successful response. After a failed call the
	/// dialog stays on the view it was already showing.
	/// </summary>
	private async Task LoadDocumentAvailableItemsAsync(string docType, Guid docId)
	{
		_isLoading = true;
		try
		{
			var response = await CreditNoteService.GetAvailableItemsForCreditNoteAsync(docType, docId, default);
			if (response != null && response.Status && response.Data != null)
			{
				_availableDoc = response.Data;
				_isTicketSelected = docType == "Ticket";
				_selectedSaleId = _isTicketSelected ? Guid.Empty : docId;
				_selectedTicketId = _isTicketSelected ? docId : null;

				// Each row starts with its whole available balance to return. Lines with no
				// balance left start unselected.
				_itemSelections = response.Data.Items.Select(x => {
					var hasAvailable = x.AvailableQuantity > 0;
					// Units that are not fractional get their starting quantity rounded to a whole
					// number. Math.Round on a decimal rounds half to even by default, so 2.5
					// becomes 2 and 3.5 becomes 4.
					var initialQty = UnitHelper.IsFractional(x.UnitAbbreviation)
						? x.AvailableQuantity
						: Math.Round(x.AvailableQuantity, 0);
					return new InvoiceItemSelection
					{
						ProductId = x.ProductId,
						ProductName = x.ProductName,
						OriginalQuantity = x.OriginalQuantity,
						ReturnedQuantity = x.ReturnedQuantity,
						AvailableQuantity = x.AvailableQuantity,
						QuantityToReturn = initialQty,
						UnitPrice = x.UnitPrice,
						Iva = x.Iva,
						IsExempt = x.IsExempt,
						UnitAbbreviation = x.UnitAbbreviation,
						IsSelected = hasAvailable
					};
				}).ToList();

				_selectAll = _itemSelections.Any(x => x.IsSelected);
			}
			else
			{
				Snackbar.Add("No se pudo obtener el detalle de los artículos del comprobante.", Severity.Warning);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "cargar los artículos", ex.Message);
		}
		finally
		{
			_isLoading = false;
			StateHasChanged();
		}
	}

	/// <summary>
	/// Rows with no available quantity are never switched on. They keep the IsSelected value they
	/// already had, which is false after a load.
	/// </summary>
	private void OnSelectAllChanged(bool val)
	{
		_selectAll = val;
		foreach (var item in _itemSelections)
		{
			if (item.AvailableQuantity > 0)
				item.IsSelected = val;
		}
	}

	/// <summary>
	/// Clearing _availableDoc is enough to switch BuildContent back to the search view. The search
	/// term, document type and results are kept as they were.
	/// </summary>
	private void BackToSearch()
	{
		_availableDoc = null;
		_selectedTicketId = null;
		_selectedSaleId = Guid.Empty;
		_isTicketSelected = false;
		_itemSelections = new List<InvoiceItemSelection>();
	}

	private void Cancel() => MudDialog.Cancel();

	/// <summary>
	/// Rows are used only if they are selected, have a quantity above zero and still have a
	/// balance. The confirm button checks only the first and third of these, so a selected row set
	/// to zero is caught here.
	/// </summary>
	private void ConfirmSelection()
	{
		if (_availableDoc == null) return;

		var selectedRows = _itemSelections.Where(x => x.IsSelected && x.QuantityToReturn > 0 && x.AvailableQuantity > 0).ToList();

		if (!selectedRows.Any())
		{
			Snackbar.Add("Debe seleccionar al menos un producto con saldo disponible a devolver.", Severity.Warning);
			return;
		}

		var mappedProducts = new List<CreditNoteProductModel>();
		// Seq numbers the chosen lines consecutively from 0, in table order.
		int seq = 0;
		foreach (var row in selectedRows)
		{
			var model = new CreditNoteProductModel
			{
				ProductId = row.ProductId,
				ProductName = row.ProductName,
				Quantity = row.QuantityToReturn,
				UnitPrice = row.UnitPrice,
				Iva = row.Iva,
				IsExempt = row.IsExempt,
				UnitAbbreviation = row.UnitAbbreviation,
				Seq = seq++
			};

			// Recalcular montos para que el panel de totales muestre valores correctos
			var gross = Math.Round(model.UnitPrice * model.Quantity, 2, MidpointRounding.AwayFromZero);
			// Exempt lines and lines with a zero rate carry their whole gross as net, with no tax.
			if (model.IsExempt || model.Iva == 0)
			{
				model.NetAmount = gross;
				model.TaxAmount = 0m;
				model.SubTotal = gross;
				model.Total = gross;
			}
			else
			{
				var taxRate = model.Iva / 100m;
				model.NetAmount = Math.Round(gross / (1m + taxRate), 2, MidpointRounding.AwayFromZero);
				// Tax is the remainder after the net amount, so net plus tax always equals the
				// gross exactly.
				model.TaxAmount = Math.Round(gross - model.NetAmount, 2, MidpointRounding.AwayFromZero);
				model.SubTotal = gross;
				model.Total = gross;
			}

			mappedProducts.Add(model);
		}

		// Tickets always report invoice type "X". An invoice with no type falls back to "B", and a
		// missing client name falls back to "Consumidor Final".
		var result = new InvoiceSelectionResult
		{
			IsTicket = _isTicketSelected,
			SaleId = _isTicketSelected ? null : _selectedSaleId,
			TicketId = _isTicketSelected ? _selectedTicketId : null,
			DocumentType = _isTicketSelected ? "Ticket" : "FE",
			InvoiceNumber = _availableDoc.DocumentNumber,
			InvoiceType = _isTicketSelected ? "X" : _availableDoc.InvoiceType ?? "B",
			ClientId = _availableDoc.ClientId,
			ClientName = _availableDoc.ClientName ?? "Consumidor Final",
			DocNumber = _availableDoc.DocNumber,
			PointOfSale = _availableDoc.PointOfSale,
			SelectedProducts = mappedProducts
		};

		MudDialog.Close(DialogResult.Ok(result));
	}

	/// <summary>
	/// Any status other than "Total" or "Partial", null included, falls to the default color. The
	/// label method below uses the same rule.
	/// </summary>
	private static Color GetCreditNoteStatusColor(string status) => status switch
	{
		"Total" => Color.Error,
		"Partial" => Color.Warning,
		_ => Color.Default
	};

	private static string GetCreditNoteStatusLabel(string status) => status switch
	{
		"Total" => "N/C Total",
		"Partial" => "N/C Parcial",
		_ => "Sin N/C"
	};

	/// <summary>
	/// The title follows the view. The search view uses the wording of the chosen document type,
	/// and the items view appends the loaded document number.
	/// </summary>
	private string GetDialogTitle()
	{
		if (_availableDoc == null)
		{
			return _selectedDocType == 1
				? "Seleccionar Ticket para Devolución / Anulación"
				: "Seleccionar Factura para Nota de Crédito";
		}

		return _isTicketSelected
			? "Seleccionar Artículos a Devolver - Ticket " + _availableDoc.DocumentNumber
			: "Seleccionar Artículos a Devolver - " + _availableDoc.DocumentNumber;
	}

	/// <summary>
	/// The three slots are passed as method groups. Each render therefore rebuilds the title, body
	/// and actions from the current field values.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudBlazor.MudDialog>(0);
		builder.AddAttribute(1, "TitleContent", (RenderFragment)BuildTitle);
		builder.AddAttribute(2, "DialogContent", (RenderFragment)BuildContent);
		builder.AddAttribute(3, "DialogActions", (RenderFragment)BuildActions);
		builder.CloseComponent();
	}

	private void BuildTitle(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "d-flex align-center gap-2");
		builder.OpenComponent<MudIcon>(2);
		builder.AddAttribute(3, "Icon", ReceiptIcon);
		builder.AddAttribute(4, "Color", Color.Primary);
		builder.CloseComponent();
		builder.OpenComponent<MudText>(5);
		builder.AddAttribute(6, "Typo", Typo.h6);
		builder.AddAttribute(7, "ChildContent", (RenderFragment)(title => title.AddContent(0, GetDialogTitle())));
		builder.CloseComponent();
		builder.CloseElement();
	}

	/// <summary>
	/// The spinner takes priority over both views. The two views use separate region sequence
	/// numbers, so Blazor's diff treats switching between them as replacing one subtree with
	/// another.
	/// </summary>
	private void BuildContent(RenderTreeBuilder builder)
	{
		if (_isLoading)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "d-flex justify-center align-center pa-8");
			builder.OpenComponent<MudProgressCircular>(2);
			builder.AddAttribute(3, "Indeterminate", true);
			builder.AddAttribute(4, "Color", Color.Primary);
			builder.CloseComponent();
			builder.CloseElement();
		}
		else if (_availableDoc == null)
		{
			builder.OpenRegion(5);
			BuildSearchView(builder);
			builder.CloseRegion();
		}
		else
		{
			builder.OpenRegion(6);
			BuildItemsView(builder);
			builder.CloseRegion();
		}
	}

	/// <summary>
	/// The grid has four items: a type select, a search field, a search button and the results
	/// table. Their xs/sm widths of 4, 5 and 3 fill one 12-column row on wider screens.
	/// </summary>
	private void BuildSearchView(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudGrid>(0);
		builder.AddAttribute(1, "Spacing", 1);
		builder.AddAttribute(2, "ChildContent", (RenderFragment)(grid =>
		{
			grid.OpenComponent<MudItem>(0);
			grid.AddAttribute(1, "xs", 12);
			grid.AddAttribute(2, "sm", 4);
			grid.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudSelect<int>>(0);
				item.AddAttribute(1, "Value", _selectedDocType);
				// A new document type first updates _selectedDocType and then searches again
				// through OnDocTypeChangedAsync.
				item.AddAttribute(2, "ValueChanged", EventCallback.Factory.Create<int>(this, OnDocTypeChangedAsync));
				item.AddAttribute(3, "Label", "Tipo de Comprobante");
				item.AddAttribute(4, "Variant", Variant.Outlined);
				item.AddAttribute(5, "Dense", true);
				item.AddAttribute(6, "Margin", Margin.Dense);
				item.AddAttribute(7, "ChildContent", (RenderFragment)(select =>
				{
					AddSelectItem(select, 0, 0, "Factura Electrónica (ARCA)");
					AddSelectItem(select, 1, 1, "Ticket (Comprobante Interno)");
				}));
				item.CloseComponent();
			}));
			grid.CloseComponent();

			grid.OpenComponent<MudItem>(4);
			grid.AddAttribute(5, "xs", 12);
			grid.AddAttribute(6, "sm", 5);
			grid.AddAttribute(7, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudTextField<string>>(0);
				item.AddAttribute(1, "Label", "Buscar por Cliente o N° Comprobante");
				item.AddAttribute(2, "Variant", Variant.Outlined);
				item.AddAttribute(3, "Dense", "true");
				item.AddAttribute(4, "Margin", Margin.Dense);
				item.AddAttribute(5, "Adornment", Adornment.End);
				item.AddAttribute(6, "AdornmentIcon", SearchIcon);
				item.AddAttribute(7, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleSearchKeyUp));
				item.AddAttribute(8, "Placeholder", "Escriba y presione Enter para buscar...");
				item.AddAttribute(9, "Value", _searchTerm);
				// Only stores the text. The search itself is started by HandleSearchKeyUp or by
				// the button.
				item.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _searchTerm = value));
				item.CloseComponent();
			}));
			grid.CloseComponent();

			grid.OpenComponent<MudItem>(8);
			grid.AddAttribute(9, "xs", 12);
			grid.AddAttribute(10, "sm", 3);
			grid.AddAttribute(11, "Class", "d-flex align-center");
			grid.AddAttribute(12, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudButton>(0);
				item.AddAttribute(1, "Variant", Variant.Filled);
				item.AddAttribute(2, "Color", Color.Primary);
				item.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SearchDocumentsAsync));
				item.AddAttribute(4, "FullWidth", true);
				item.AddAttribute(5, "Dense", "true");
				item.AddAttribute(6, "Style", "height: 38px;");
				item.AddAttribute(7, "ChildContent", (RenderFragment)(button => button.AddContent(0, "Buscar")));
				item.CloseComponent();
			}));
			grid.CloseComponent();

			grid.OpenComponent<MudItem>(13);
			grid.AddAttribute(14, "xs", 12);
			grid.AddAttribute(15, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudTable<SaleSummaryDto>>(0);
				item.AddAttribute(1, "Items", _invoices);
				item.AddAttribute(2, "Hover", true);
				item.AddAttribute(3, "Dense", true);
				item.AddAttribute(4, "Striped", true);
				item.AddAttribute(5, "FixedHeader", true);
				item.AddAttribute(6, "Height", "330px");
				item.AddAttribute(7, "HeaderContent", (RenderFragment)(header =>
				{
					AddHeaderCell(header, 0, "Fecha");
					AddHeaderCell(header, 1, "Comprobante");
					AddHeaderCell(header, 2, "Cliente");
					AddHeaderCell(header, 3, "Total", "text-align: right;");
					AddHeaderCell(header, 4, "Estado N/C", "text-align: center; width: 120px;");
					AddHeaderCell(header, 5, "Acción", "width: 110px; text-align: center;");
				}));
				// Each cell is wrapped in its own region by AddCell. Every cell body can therefore
				// start its sequence numbers at 0.
				item.AddAttribute(8, "RowTemplate", (RenderFragment<SaleSummaryDto>)(sale => row =>
				{
					AddCell(row, 0, null, cell => cell.AddContent(0, sale.InvoiceDt.ToString("dd/MM/yyyy HH:mm")));
					AddCell(row, 1, null, cell =>
					{
						cell.OpenElement(0, "b");
						cell.AddContent(1, sale.InvoiceInfo);
						cell.CloseElement();
					});
					AddCell(row, 2, null, cell => cell.AddContent(0, sale.ClientName ?? "Consumidor Final"));
					AddCell(row, 3, "text-align: right; font-weight: bold;", cell => cell.AddContent(0, sale.Total.ToString("C2")));
					AddCell(row, 4, "text-align: center;", cell => AddStatusChip(cell, 0, sale.CreditNoteStatus));
					AddCell(row, 5, "text-align: center;", cell =>
					{
						// Fully credited rows get a disabled button inside a tooltip in place of
						// the select button, so they can't be chosen from the table.
						if (sale.CreditNoteStatus == "Total")
						{
							cell.OpenComponent<MudTooltip>(0);
							cell.AddAttribute(1, "Text", "El comprobante ya fue devuelto en su totalidad (N/C Total)");
							cell.AddAttribute(2, "ChildContent", (RenderFragment)(tooltip =>
							{
								tooltip.OpenComponent<MudButton>(0);
								tooltip.AddAttribute(1, "Variant", Variant.Outlined);
								tooltip.AddAttribute(2, "Color", Color.Default);
								tooltip.AddAttribute(3, "Size", Size.Small);
								tooltip.AddAttribute(4, "Disabled", true);
								tooltip.AddAttribute(5, "ChildContent", (RenderFragment)(button => button.AddContent(0, "Completado")));
								tooltip.CloseComponent();
							}));
							cell.CloseComponent();
						}
						else
						{
							cell.OpenComponent<MudButton>(3);
							cell.AddAttribute(4, "Variant", Variant.Outlined);
							cell.AddAttribute(5, "Color", Color.Primary);
							cell.AddAttribute(6, "Size", Size.Small);
							// The lambda captures this row's sale, so each button loads its own
							// document.
							cell.AddAttribute(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSelectDocumentAsync(sale)));
							cell.AddAttribute(8, "ChildContent", (RenderFragment)(button => button.AddContent(0, "Seleccionar")));
							cell.CloseComponent();
						}
					});
				}));
				item.AddAttribute(9, "NoRecordsContent", (RenderFragment)(empty =>
				{
					empty.OpenElement(0, "div");
					empty.AddAttribute(1, "class", "d-flex justify-center pa-4");
					empty.OpenComponent<MudText>(2);
					empty.AddAttribute(3, "Typo", Typo.body2);
					empty.AddAttribute(4, "Color", Color.Secondary);
					empty.AddAttribute(5, "ChildContent", (RenderFragment)(text => text.AddContent(0, "No se encontraron comprobantes emitidos.")));
					empty.CloseComponent();
					empty.CloseElement();
				}));
				item.CloseComponent();
			}));
			grid.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Called only from BuildContent when _availableDoc is not null, which is why the
	/// null-forgiving operator holds here.
	/// </summary>
	private void BuildItemsView(RenderTreeBuilder builder)
	{
		var doc = _availableDoc!;

		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "mb-3 pa-2 ynex-card");
		builder.AddAttribute(2, "style", "background-color: var(--mud-palette-background-grey);");
		builder.OpenComponent<MudGrid>(3);
		builder.AddAttribute(4, "Spacing", 1);
		builder.AddAttribute(5, "ChildContent", (RenderFragment)(grid =>
		{
			// Four info items of width 3 fill one row of the 12-column grid on wider screens.
			AddInfoItem(grid, 0, "Cliente:", value =>
			{
				value.OpenComponent<MudText>(0);
				value.AddAttribute(1, "Typo", Typo.body2);
				value.AddAttribute(2, "Class", "font-bold");
				value.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, doc.ClientName ?? "Consumidor Final")));
				value.CloseComponent();
			});
			AddInfoItem(grid, 1, _isTicketSelected ? "Fecha de Ticket:" : "Fecha de Factura:", value =>
			{
				value.OpenComponent<MudText>(0);
				value.AddAttribute(1, "Typo", Typo.body2);
				value.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, doc.DocumentDt.ToString("dd/MM/yyyy HH:mm"))));
				value.CloseComponent();
			});
			AddInfoItem(grid, 2, "Total:", value =>
			{
				value.OpenComponent<MudText>(0);
				value.AddAttribute(1, "Typo", Typo.body2);
				value.AddAttribute(2, "Class", "font-bold");
				value.AddAttribute(3, "Color", Color.Primary);
				value.AddAttribute(4, "ChildContent", (RenderFragment)(text => text.AddContent(0, doc.Total.ToString("C2"))));
				value.CloseComponent();
			});
			AddInfoItem(grid, 3, "Estado N/C:", value =>
			{
				value.OpenElement(0, "div");
				AddStatusChip(value, 1, doc.CreditNoteStatus);
				value.CloseElement();
			});
		}));
		builder.CloseComponent();
		builder.CloseElement();

		builder.OpenComponent<MudTable<InvoiceItemSelection>>(6);
		builder.AddAttribute(7, "Items", _itemSelections);
		builder.AddAttribute(8, "Hover", true);
		builder.AddAttribute(9, "Dense", true);
		builder.AddAttribute(10, "Striped", true);
		builder.AddAttribute(11, "FixedHeader", true);
		builder.AddAttribute(12, "Height", "300px");
		builder.AddAttribute(13, "HeaderContent", (RenderFragment)(header =>
		{
			header.OpenComponent<MudTh>(0);
			header.AddAttribute(1, "Style", "width: 48px; text-align: center; padding: 0 8px;");
			header.AddAttribute(2, "ChildContent", (RenderFragment)(cell =>
			{
				cell.OpenElement(0, "div");
				cell.AddAttribute(1, "class", "d-flex justify-center align-center");
				cell.OpenComponent<MudCheckBox<bool>>(2);
				cell.AddAttribute(3, "Value", _selectAll);
				cell.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<bool>(this, OnSelectAllChanged));
				cell.AddAttribute(5, "Dense", true);
				cell.AddAttribute(6, "Color", Color.Primary);
				cell.AddAttribute(7, "Class", "pa-0 ma-0");
				cell.CloseComponent();
				cell.CloseElement();
			}));
			header.CloseComponent();

			AddHeaderCell(header, 3, "Producto");
			AddHeaderCell(header, 4, "Facturado", "width: 90px; text-align: right;");
			AddHeaderCell(header, 5, "Devuelto", "width: 90px; text-align: right;");
			AddHeaderCell(header, 6, "Disponible", "width: 90px; text-align: right;");
			AddHeaderCell(header, 7, "A Devolver", "width: 120px; text-align: right;");
			AddHeaderCell(header, 8, "Precio", "width: 100px; text-align: right;");
			AddHeaderCell(header, 9, "IVA", "width: 75px; text-align: right;");
			AddHeaderCell(header, 10, "Subtotal Devolución", "width: 120px; text-align: right;");
		}));
		// Rows with no balance left get a disabled checkbox, a "Completado" chip and a greyed
		// balance. Rows with a balance show it in the success color.
		builder.AddAttribute(14, "RowTemplate", (RenderFragment<InvoiceItemSelection>)(line => row =>
		{
			AddCell(row, 0, "width: 48px; text-align: center; padding: 0 8px;", cell =>
			{
				cell.OpenElement(0, "div");
				cell.AddAttribute(1, "class", "d-flex justify-center align-center");
				cell.OpenComponent<MudCheckBox<bool>>(2);
				cell.AddAttribute(3, "Disabled", line.AvailableQuantity <= 0);
				cell.AddAttribute(4, "Dense", true);
				cell.AddAttribute(5, "Color", Color.Primary);
				cell.AddAttribute(6, "Class", "pa-0 ma-0");
				cell.AddAttribute(7, "Value", line.IsSelected);
				cell.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => line.IsSelected = value));
				cell.CloseComponent();
				cell.CloseElement();
			});
			AddCell(row, 1, "padding: 2px 8px;", cell =>
			{
				cell.AddContent(0, line.ProductName);
				if (line.AvailableQuantity <= 0)
				{
					cell.OpenComponent<MudChip<string>>(1);
					cell.AddAttribute(2, "Size", Size.Small);
					cell.AddAttribute(3, "Color", Color.Default);
					cell.AddAttribute(4, "Variant", Variant.Text);
					cell.AddAttribute(5, "Class", "ml-2");
					cell.AddAttribute(6, "ChildContent", (RenderFragment)(chip => chip.AddContent(0, "Completado")));
					cell.CloseComponent();
				}
			});
			AddCell(row, 2, "text-align: right; padding: 2px 8px;", cell => cell.AddContent(0, UnitHelper.FormatQuantity(line.OriginalQuantity, line.UnitAbbreviation)));
			AddCell(row, 3, "text-align: right; padding: 2px 8px; color: var(--mud-palette-warning);", cell => cell.AddContent(0, UnitHelper.FormatQuantity(line.ReturnedQuantity, line.UnitAbbreviation)));
			AddCell(row, 4,
				"text-align: right; padding: 2px 8px; font-weight: bold; color: " + (line.AvailableQuantity > 0 ? "var(--mud-palette-success)" : "var(--mud-palette-text-disabled)") + ";",
				cell => cell.AddContent(0, UnitHelper.FormatQuantity(line.AvailableQuantity, line.UnitAbbreviation)));
			// Fractional units accept steps of 0.1 from a minimum of 0.001. Other units accept
			// whole steps from 1. Max is always the line's available quantity, and the field stays
			// disabled until the row is selected.
			AddCell(row, 5, "padding: 2px 8px;", cell =>
			{
				var fractional = UnitHelper.IsFractional(line.UnitAbbreviation);
				cell.OpenComponent<MudNumericField<decimal>>(0);
				cell.AddAttribute(1, "Min", fractional ? 0.001m : 1m);
				cell.AddAttribute(2, "Max", line.AvailableQuantity);
				cell.AddAttribute(3, "Step", fractional ? 0.1m : 1m);
				cell.AddAttribute(4, "Format", fractional ? "0.###" : "N0");
				cell.AddAttribute(5, "Dense", "true");
				cell.AddAttribute(6, "Margin", Margin.Dense);
				cell.AddAttribute(7, "Disabled", !line.IsSelected || line.AvailableQuantity <= 0);
				cell.AddAttribute(8, "Immediate", true);
				cell.AddAttribute(9, "Value", line.QuantityToReturn);
				cell.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => line.QuantityToReturn = value));
				cell.CloseComponent();
			});
			AddCell(row, 6, "text-align: right; padding: 2px 8px;", cell => cell.AddContent(0, line.UnitPrice.ToString("C2")));
			AddCell(row, 7, "text-align: right; padding: 2px 8px;", cell =>
			{
				cell.AddContent(0, line.Iva.ToString("N2"));
				cell.AddContent(1, "%");
			});
			// Display only: quantity times unit price, without any tax split. The amounts actually
			// returned are computed again in ConfirmSelection.
			AddCell(row, 8, "text-align: right; font-weight: bold; padding: 2px 8px;", cell => cell.AddContent(0, (line.QuantityToReturn * line.UnitPrice).ToString("C2")));
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Both preselected parameters are checked with HasValue alone. The back button is therefore
	/// hidden whenever either one is passed, even as Guid.Empty.
	/// </summary>
	private void BuildActions(RenderTreeBuilder builder)
	{
		if (_availableDoc != null && !PreselectedInvoiceId.HasValue && !PreselectedTicketId.HasValue)
		{
			builder.OpenComponent<MudButton>(0);
			builder.AddAttribute(1, "Variant", Variant.Text);
			builder.AddAttribute(2, "Color", Color.Default);
			builder.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BackToSearch));
			builder.AddAttribute(4, "ChildContent", (RenderFragment)(button => button.AddContent(0, "Volver a la Búsqueda")));
			builder.CloseComponent();
		}

		builder.OpenComponent<MudSpacer>(5);
		builder.CloseComponent();

		builder.OpenComponent<MudButton>(6);
		builder.AddAttribute(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
		builder.AddAttribute(8, "ChildContent", (RenderFragment)(button => button.AddContent(0, "Cancelar")));
		builder.CloseComponent();

		if (_availableDoc != null)
		{
			builder.OpenComponent<MudButton>(9);
			builder.AddAttribute(10, "Color", Color.Primary);
			builder.AddAttribute(11, "Variant", Variant.Filled);
			builder.AddAttribute(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ConfirmSelection));
			// Enabled as soon as any selected row still has a balance. The check for a quantity
			// above zero is left to ConfirmSelection.
			builder.AddAttribute(13, "Disabled", !_itemSelections.Any(x => x.IsSelected && x.AvailableQuantity > 0));
			builder.AddAttribute(14, "ChildContent", (RenderFragment)(button => button.AddContent(0, _isTicketSelected ? "Cargar en Anulación de Ticket" : "Cargar en Nota de Crédito")));
			builder.CloseComponent();
		}
	}

	/// <summary>
	/// Like the helpers below, this one wraps its output in a region at the caller's sequence slot.
	/// The inner sequence numbers then restart at 0 and never clash with the caller's.
	/// </summary>
	private static void AddSelectItem(RenderTreeBuilder builder, int sequence, int value, string text)
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<MudSelectItem<int>>(0);
		builder.AddAttribute(1, "Value", value);
		builder.AddAttribute(2, "ChildContent", (RenderFragment)(item => item.AddContent(0, text)));
		builder.CloseComponent();
		builder.CloseRegion();
	}

	/// <summary>
	/// The Style attribute is added only when a style is given, so cells without one keep MudTh's
	/// default styling.
	/// </summary>
	private static void AddHeaderCell(RenderTreeBuilder builder, int sequence, string text, string? style = null)
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<MudTh>(0);
		if (style != null)
			builder.AddAttribute(1, "Style", style);
		builder.AddAttribute(2, "ChildContent", (RenderFragment)(cell => cell.AddContent(0, text)));
		builder.CloseComponent();
		builder.CloseRegion();
	}

	/// <summary>
	/// The caller supplies the cell body as a RenderFragment, which is placed as the MudTd's
	/// ChildContent.
	/// </summary>
	private static void AddCell(RenderTreeBuilder builder, int sequence, string? style, RenderFragment content)
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<MudTd>(0);
		if (style != null)
			builder.AddAttribute(1, "Style", style);
		builder.AddAttribute(2, "ChildContent", content);
		builder.CloseComponent();
		builder.CloseRegion();
	}

	/// <summary>
	/// Color and label both come from the same status value, through the two switch methods above.
	/// </summary>
	private static void AddStatusChip(RenderTreeBuilder builder, int sequence, string status)
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<MudChip<string>>(0);
		builder.AddAttribute(1, "Size", Size.Small);
		builder.AddAttribute(2, "Color", GetCreditNoteStatusColor(status));
		builder.AddAttribute(3, "Variant", Variant.Filled);
		builder.AddAttribute(4, "ChildContent", (RenderFragment)(chip => chip.AddContent(0, GetCreditNoteStatusLabel(status))));
		builder.CloseComponent();
		builder.CloseRegion();
	}

	/// <summary>
	/// Renders a grey caption label followed by the caller's value fragment, in a MudItem that is
	/// full width on small screens and a quarter row on wider ones.
	/// </summary>
	private static void AddInfoItem(RenderTreeBuilder builder, int sequence, string label, RenderFragment value)
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<MudItem>(0);
		builder.AddAttribute(1, "xs", 12);
		builder.AddAttribute(2, "sm", 3);
		builder.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenComponent<MudText>(0);
			item.AddAttribute(1, "Typo", Typo.caption);
			item.AddAttribute(2, "Color", Color.Secondary);
			item.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, label)));
			item.CloseComponent();
			item.AddContent(4, value);
		}));
		builder.CloseComponent();
		builder.CloseRegion();
	}
}
