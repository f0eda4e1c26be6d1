/*
 * A request to save a ticket for a client and warehouse, with its dates, discount, surcharge,
 * total and product lines. The response returns the saved entity ID and a row version.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.ERP.Models.Ticket;

public class SaveTicketRequest
{
    public Guid ClientId { get; set; }
    
    public Guid WarehouseId { get; set; }
    
    public DateTime ValidityDate { get; set; }
    
    public decimal Discount { get; set; }
    
    public decimal Surcharge { get; set; }
    
    public decimal Total { get; set; }
    
    public int Post { get; set; }
    
    public DateTime? ServiceDateFrom { get; set; }
    
    public DateTime? ServiceDateTo { get; set; }
    
    public DateTime? PaymentDueDate { get; set; }
    
    /// <summary>
    /// Starts as null! rather than an empty list, so callers must assign it before reading it.
    /// </summary>
    public List<TicketProductModel> ProductModels { get; set; } = null!;
}

public class SaveTicketResponse
{
    public Guid EntityId { get; set; }
    
    public uint RowVersion { get; set; }
}
