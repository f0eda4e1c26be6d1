/*
 * Shows its child content only when the injected permission service grants the requested action,
 * and otherwise shows the not-authorized fragment or a warning box. The check runs in
 * OnParametersSet and is cached in _isAuthorized, which BuildRenderTree reads. OnInitialized
 * subscribes to PermissionsChanged so that a permission change re-runs the check and re-renders.
 * Dispose removes that handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Authorization.Contracts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syrilix.Authorization.Core;

public class PermissionGuard : ComponentBase, IDisposable
{
	/// <summary>
	/// Result of the last permission check, read by BuildRenderTree; the framework runs
	/// OnParametersSet before the first render, so it is set by then.
	/// </summary>
	private bool _isAuthorized;

	[Inject] protected IPermissionService PermissionService { get; set; } = null!;

	[Parameter]
	public string Permission
	{
		get;
		set;
	} = string.Empty;

	/// <summary>
	/// When this list is non-null and non-empty it replaces Permission entirely, and a grant for
	/// any one entry is enough.
	/// </summary>
	[Parameter] public IReadOnlyList<string>? AnyOfPermissions { get; set; }

	[Parameter]
	public bool ShowMessage 
	{ 
		get; 
		set; 
	} = true;

	[Parameter]
	public PermissionAction Action 
	{ 
		get; 
		set; 
	}

	// Optional alias for Action
	[Parameter]
	public PermissionAction Access 
	{ 
		get => Action; 
		set => Action = value; 
	}

	[Parameter]
	public RenderFragment? ChildContent { get; set; }

	[Parameter]
	public RenderFragment? NotAuthorizedContent { get; set; }

	// Optional alias for friendly syntax: <NotAuthorized>...</NotAuthorized>
	[Parameter]
	public RenderFragment? NotAuthorized 
	{ 
		get => NotAuthorizedContent; 
		set => NotAuthorizedContent = value; 
	}

	protected override void OnInitialized()
	{
		PermissionService.PermissionsChanged += OnPermissionsChanged;
	}

	/// <summary>
	/// A permission change sets no new parameters, so the check is re-run directly and a render is
	/// requested by hand.
	/// </summary>
	private void OnPermissionsChanged()
	{
		// Re-evaluate and re-render
		OnParametersSet();
		StateHasChanged();
	}

	public void Dispose()
	{
		PermissionService.PermissionsChanged -= OnPermissionsChanged;
	}

	protected override void OnParametersSet()
	{
		// AnyOfPermissions has priority if provided
		if (AnyOfPermissions is not null && AnyOfPermissions.Count > 0)
		{
			// Blank entries are skipped, so ["", "Users"] authorizes only if the service grants
			// "Users" for Action.
			_isAuthorized = AnyOfPermissions.Any(p => 
				!string.IsNullOrWhiteSpace(p) && PermissionService.HasPermission(p, Action));
			return;
		}

		// If no permission is specified, assume authorized
		if (string.IsNullOrEmpty(Permission))
		{
			_isAuthorized = true;
			return;
		}

		_isAuthorized = PermissionService.HasPermission(Permission, Action);
	}

	protected override void BuildRenderTree(RenderTreeBuilder __builder)
	{
		if (_isAuthorized)
		{
			__builder.AddContent(0, ChildContent);
		}
		else
		{
			__builder.AddContent(1, NotAuthorizedContent);

			// The warning box appears only when no fallback fragment was supplied and ShowMessage
			// is true.
			if (ShowMessage && NotAuthorizedContent == null && NotAuthorized == null && !_isAuthorized)
			{
				__builder.OpenElement(2, "div");

				__builder.AddAttribute(3, "class", "alert alert-warning pa-4 ma-4");

				__builder.AddMarkupContent(4, "<i class=\"fas fa-exclamation-triangle me-2\"></i>\r\n\t\tNo tiene permisos para ver este contenido (");

				__builder.AddContent(5, Permission);

				__builder.AddMarkupContent(6, ").\r\n\t");

				__builder.CloseElement();
			}
		}
	}
}
