using Syrilix.ERP.Models.Sale;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Entities;

namespace Syrilix.ERP.Desk.Components.Pages.Sales;

/// <summary>
/// One POS sale tab. All state lives on the instance, so several sessions can hold separate sales
/// side by side.
/// </summary>
public class PosSession
{
	/// <summary>
	/// A new GUID string per instance keeps tabs distinct even when their TabName values repeat.
	/// </summary>
	public string Id { get; set; } = Guid.NewGuid().ToString();
	public string TabName { get; set; } = "Nueva Venta"; // e.g., "Mostrador 1" or a client's name
	
	// State
	public Guid? SaleOrderId { get; set; } // Backing SaleOrder
	public Guid? DeliveryNoteId { get; set; } // Backing DeliveryNote
	public Guid? TicketId { get; set; } // Backing Ticket
	public Guid? PastryOrderId { get; set; } // Backing PastryOrder (if loaded from one)
	public decimal PrepaidAmount { get; set; } = 0; // Advance payment info
	public PosClient CurrentClient { get; set; } = new();
	public List<ProductModel> SaleItems { get; set; } = new();
	public PosTotals Totals { get; set; } = new();
	public string DiscountComment { get; set; } = "";
	
	// Input State
	public Guid InputProductId { get; set; } = Guid.Empty;
	public string InputProductCode { get; set; } = "";
	public string InputProductDesc { get; set; } = "";
	public decimal InputQuantity { get; set; } = 1;
	public decimal InputPrice { get; set; } = 0;
	public string InputUnitAbbreviation { get; set; } = "UN";
	public decimal InputIvaRate { get; set; } = 21;
	public bool IsPriceEditable { get; set; } = false;
	public bool IsPromo { get; set; } = false;
	
	// Input Promotion State
	public PromotionType? InputPromotionType { get; set; }
	public decimal? InputPromotionDiscountPercent { get; set; }
	public int? InputPromotionBuyQuantity { get; set; }
	public int? InputPromotionPayQuantity { get; set; }
	public string? InputPromotionName { get; set; }
	public bool InputIsService { get; set; } = false;
	public DateTime? ServiceDateFrom { get; set; }
	public DateTime? ServiceDateTo { get; set; }
	public DateTime? PaymentDueDate { get; set; }
	
	/// <summary>
	/// -1 means no row is selected. Check for it before using the value as an index.
	/// </summary>
	public int SelectedRowIndex { get; set; } = -1;
	public bool IsGridFocused { get; set; } = false;

	// Payment State
	public Models.PaymentMethodCode SelectedPaymentMethod { get; set; } = Models.PaymentMethodCode.Cash;
	// Store the last transaction ID from external device (like POSNET) to pass to backend
	public string? LastExternalPaymentId { get; set; }
}
