using Syrilix.ERP.Client.Services.Manufacturing;
using Syrilix.ERP.Models.Manufacturing.Bom;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Manufacturing;

/// <summary>
/// Dialog component to visualize the flattened Bill of Materials (multi-level explosion) of a BOM.
/// </summary>
public partial class BomExplosionDialog
{
	[CascadingParameter]
	private IMudDialogInstance? MudDialog { get; set; }

	/// <summary>
	/// The ID of the root BOM to explode.
	/// </summary>
	[Parameter]
	public Guid BomId { get; set; }

	/// <summary>
	/// The code/nickname of the root BOM for display.
	/// </summary>
	[Parameter]
	public string BomName { get; set; } = string.Empty;

	[Inject]
	private IBillOfMaterialsService BomService { get; set; } = null!;

	[Inject]
	private ISnackbar Snackbar { get; set; } = null!;

	private decimal _targetQuantity = 1m;
	private bool _isLoading;
	private BomExplosionResponse? _explosion;

	/// <inheritdoc />
	protected override async Task OnInitializedAsync()
	{
		await LoadExplosionAsync();
	}

	private async Task LoadExplosionAsync()
	{
		// An empty id skips the call; _explosion stays null and no rows are shown.
		if (BomId == Guid.Empty)
		{
			return;
		}

		_isLoading = true;
		try
		{
			var response = await BomService.GetBomExplosionAsync(BomId, _targetQuantity);
			if (response is { Status: true, Data: not null })
			{
				_explosion = response.Data;
			}
			else
			{
				// The fallback covers a null response as well as one that carries no error
				// message.
				Snackbar.Add(response?.Error?.ErrorMessage ?? "No fue posible realizar la explosión de materiales.", Severity.Error);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
		}
		finally
		{
			// Runs on success, failure and exception alike, so the loading state never sticks.
			_isLoading = false;
		}
	}

	private void Close()
	{
		MudDialog?.Close(DialogResult.Ok(true));
	}

	/// <summary>
	/// Flatten recursive tree nodes into a flat enumerable for MudSimpleTable.
	/// </summary>
	private IEnumerable<FlattenedBomNode> FlattenedNodes
	{
		get
		{
			// A null explosion or an empty node list yields no rows.
			if (_explosion?.Nodes is not { Count: > 0 } nodes)
			{
				return Enumerable.Empty<FlattenedBomNode>();
			}

			return FlattenNodes(nodes);
		}
	}

	/// <summary>
	/// Depth-first, pre-order: each node is yielded before its own children, so rows read as an
	/// indented tree. A level 1 node gets 0px, level 3 gets 48px.
	/// </summary>
	private static IEnumerable<FlattenedBomNode> FlattenNodes(IEnumerable<BomExplosionNode> nodes)
	{
		foreach (var node in nodes)
		{
			// Indent by 24px per level for nice visual hierarchy
			yield return new FlattenedBomNode(node, (node.Level - 1) * 24);

			if (node.Children is { Count: > 0 })
			{
				foreach (var child in FlattenNodes(node.Children))
				{
					yield return child;
				}
			}
		}
	}

	/// <summary>
	/// Flattened node representing depth indentations.
	/// </summary>
	private sealed record FlattenedBomNode(BomExplosionNode Node, int IndentPx);
}
