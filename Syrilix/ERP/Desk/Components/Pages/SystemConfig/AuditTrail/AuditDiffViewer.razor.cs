using Microsoft.AspNetCore.Components;
using System.Text.Json;
using Syrilix.Shared.Serialization;

namespace Syrilix.ERP.Desk.Components.Pages.SystemConfig.AuditTrail;

/// <summary>
/// Display component for showing diffs between OldValues and NewValues.
/// </summary>
public partial class AuditDiffViewer: ComponentBase {
	/// <summary>
	/// The operation type (Create, Update, Delete).
	/// </summary>
	[Parameter]
	public string Action { get; set; }

	/// <summary>
	/// The old values (JSON).
	/// </summary>
	[Parameter]
	public string OldValues { get; set; }

	/// <summary>
	/// The new values (JSON).
	/// </summary>
	[Parameter]
	public string NewValues { get; set; }

	/// <summary>
	/// Substring match ignoring case, so names like "EntityUpdated" or "MODIFIED" both count. A
	/// null Action makes all three flags false.
	/// </summary>
	private bool IsUpdate => Action?.Contains("Update", StringComparison.OrdinalIgnoreCase) == true || Action?.Contains("MODIFIED", StringComparison.OrdinalIgnoreCase) == true;
	private bool IsCreate => Action?.Contains("Create", StringComparison.OrdinalIgnoreCase) == true || Action?.Contains("Insert", StringComparison.OrdinalIgnoreCase) == true || Action?.Contains("ADDED", StringComparison.OrdinalIgnoreCase) == true;
	private bool IsDelete => Action?.Contains("Delete", StringComparison.OrdinalIgnoreCase) == true || Action?.Contains("DELETED", StringComparison.OrdinalIgnoreCase) == true;

	/// <summary>
	/// Whitespace or null yields "-" so an empty side still shows a placeholder.
	/// </summary>
	private static string FormatJson(string raw) {
		if (string.IsNullOrWhiteSpace(raw))
			return "-";
		// Re-serializes the parsed document with indented options. Text that isn't valid JSON is
		// shown unchanged.
		try {
			using var doc = JsonDocument.Parse(raw);
			return JsonSerializer.Serialize(doc.RootElement, JsonHelper.RelaxedIndentedOptions);
		} catch {
			return raw;
		}
	}
}
