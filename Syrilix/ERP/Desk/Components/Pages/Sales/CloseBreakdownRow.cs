namespace Syrilix.ERP.Desk.Components.Pages.Sales;

/// <summary>
/// Fila del desglose por medio de pago del cierre de caja (declarado vs. teórico).
/// </summary>
public class CloseBreakdownRow
{
	public string Name { get; set; } = string.Empty;
	public decimal Declared { get; set; }
	public decimal Calculated { get; set; }
	/// <summary>
	/// Positive when more was declared than calculated: 1000 declared against 950 calculated gives
	/// 50.
	/// </summary>
	public decimal Difference => Declared - Calculated;
	public bool IsTotal { get; set; }
}
