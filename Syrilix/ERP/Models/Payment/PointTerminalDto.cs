/*
 * Describes a terminal device by serial number, model and operating mode. PosId and StoreId are
 * nullable and may be absent.
 */
namespace Syrilix.ERP.Models.Payment;

public class PointTerminalDto
{
	public string Id { get; set; } = string.Empty;

	public string SerialNumber { get; set; } = string.Empty;

	public string Model { get; set; } = string.Empty;

	public string OperatingMode { get; set; } = string.Empty;

	public string? PosId { get; set; }

	public string? StoreId { get; set; }
}
