/*
 * Shows one user's profile, resolved role names and effective permissions inside a right-anchored
 * temporary drawer that is built by hand in BuildRenderTree. A parent calls OpenAsync with a user
 * id. That call resets state, reports the open state through IsOpenChanged, then fetches the user,
 * the module's roles (to turn RoleIds into names) and the combined role permissions, which are
 * merged into the module's permission catalog. Rendering shows a spinner while _isLoading is set
 * and the detail sections once _user is loaded. _isOpen is shared by the IsOpen parameter,
 * OpenAsync, CloseAsync and the drawer's own OpenChanged callback, and any failed load shows a
 * snackbar and closes the drawer.
 */
#nullable disable
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Contracts.Models;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Models.Security.Users;
using Syrilix.Shared.Models;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Security.User
{
	public class UserDetailsDrawer : ComponentBase
	{
		/// <summary>
		/// Two-way bindable with IsOpenChanged; the incoming value is copied into _isOpen by
		/// OnParametersSet.
		/// </summary>
		[Parameter]
		public bool IsOpen { get; set; }

		[Parameter]
		public EventCallback<bool> IsOpenChanged { get; set; }

		[Inject]
		private IUserService UserService { get; set; } = default!;

		[Inject]
		private IRoleManagerService RoleService { get; set; } = default!;

		[Inject]
		private ISnackbar Snackbar { get; set; } = default!;

		/// <summary>
		/// Names of the module roles whose RoleId is in the user's RoleIds; replaced as a whole on
		/// each successful load and emptied at the start of OpenAsync.
		/// </summary>
		private List<string> _roleNames = new();
		/// <summary>
		/// Rows handed to RolePermissionsTable: one per catalog permission plus any assigned
		/// permission missing from the catalog.
		/// </summary>
		private List<RolePermissionResponse> _effectivePermissions = new();
		/// <summary>
		/// Value bound to the drawer's Open parameter; OpenAsync and CloseAsync set it directly, so
		/// it can lead IsOpen until the parent re-renders.
		/// </summary>
		private bool _isOpen;
		private bool _isLoading;
		private bool _isLoadingPermissions;
		/// <summary>
		/// While null, the drawer body stays empty below the header.
		/// </summary>
		private GetUserResponse? _user;

		/// <summary>
		/// Passed to both GetRolesAsync and GetAvailablePermissionsAsync, so role names and the
		/// permission catalog come from the same module.
		/// </summary>
		private const string AppModuleCode = "ERP";

		/// <summary>
		/// SVG markup strings handed as Icon values to MudIconButton and MudIcon.
		/// </summary>
		private const string CloseIconSvg = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M18.3 5.71c-.39-.39-1.02-.39-1.41 0L12 10.59 7.11 5.7c-.39-.39-1.02-.39-1.41 0-.39.39-.39 1.02 0 1.41L10.59 12 5.7 16.89c-.39.39-.39 1.02 0 1.41.39.39 1.02.39 1.41 0L12 13.41l4.89 4.89c.39.39 1.02.39 1.41 0 .39-.39.39-1.02 0-1.41L13.41 12l4.89-4.89c.38-.38.38-1.02 0-1.4z\"/>";
		private const string EmailIconSvg = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M20 4H4c-1.1 0-1.99.9-1.99 2L2 18c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2V6c0-1.1-.9-2-2-2zm-.4 4.25l-7.07 4.42c-.32.2-.74.2-1.06 0L4.4 8.25c-.25-.16-.4-.43-.4-.72 0-.67.73-1.07 1.3-.72L12 11l6.7-4.19c.57-.35 1.3.05 1.3.72 0 .29-.15.56-.4.72z\"/>";
		private const string PhoneIconSvg = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M19.23 15.26l-2.54-.29c-.61-.07-1.21.14-1.64.57l-1.84 1.84c-2.83-1.44-5.15-3.75-6.59-6.59l1.85-1.85c.43-.43.64-1.030.57-1.64l-.29-2.52c-.12-1.01-.97-1.77-1.99-1.77H5.03c-1.13 0-2.07.94-2 2.07.53 8.54 7.36 15.36 15.89 15.89 1.13.07 2.07-.87 2.07-2v-1.73c.01-1.01-.75-1.86-1.76-1.98z\"/>";
		private const string CellIconSvg = "<path d=\"M17 1.01L7 1c-1.1 0-2 .9-2 2v18c0 1.1.9 2 2 2h10c1.1 0 2-.9 2-2V3c0-1.1-.9-1.99-2-1.99zM17 19H7V5h10v14z\"/>";

		/// <summary>
		/// Whenever the parent supplies parameters, its IsOpen value overrides the local _isOpen.
		/// </summary>
		protected override void OnParametersSet()
		{
			if (IsOpen != _isOpen)
			{
				_isOpen = IsOpen;
			}
		}

		public async Task OpenAsync(Guid userId)
		{
			// Clearing before the first render keeps a previously shown user's data from appearing
			// while the new one loads.
			_user = null;
			_roleNames.Clear();
			_effectivePermissions.Clear();
			
			_isOpen = true;
			_isLoading = true;
			// The parent is told the drawer is open before any fetch, and StateHasChanged renders
			// the spinner before the first await.
			await IsOpenChanged.InvokeAsync(true);
			StateHasChanged();

			try
			{
				var response = await UserService.GetUserAsync(userId);
				// A false Status or null Data goes to the else branch, which reports the error and
				// closes the drawer.
				if (response.Status && response.Data != null)
				{
					_user = response.Data;

					// Load user roles
					var rolesRes = await RoleService.GetRolesAsync(AppModuleCode);
					// If the role lookup fails or RoleIds is null, _roleNames stays empty and the
					// roles section shows its empty message.
					if (rolesRes.Status && rolesRes.Data != null && _user.RoleIds != null)
					{
						_roleNames = rolesRes.Data
							.Where(r => _user.RoleIds.Contains(r.RoleId))
							.Select(r => r.RoleName)
							.ToList();
					}

					// Load effective permissions of combined roles
					if (_user.RoleIds != null && _user.RoleIds.Any())
					{
						// Only reached when the user has at least one role; with zero roles the
						// permissions table receives an empty list.
						_isLoadingPermissions = true;
						StateHasChanged();

						// The two permission calls run one after the other, not in parallel.
						var permsRes = await RoleService.GetRolesPermissionsAsync(_user.RoleIds.ToList());
						var availableRes = await RoleService.GetAvailablePermissionsAsync(AppModuleCode);

						// When the catalog loads, every catalog entry becomes a row. Flags come
						// from the matching assigned entry, or are all false if there is none,
						// which is also the case for every row when the permissions call failed.
						// Example: catalog A and B, assigned A (read) and C gives rows A(read),
						// B(no flags), then C appended below.
						if (availableRes.Status && availableRes.Data != null)
						{
							var assignedList = permsRes.Status && permsRes.Data != null ? permsRes.Data : new List<RolePermissionResponse>();
							var displayed = availableRes.Data.Select(a => {
								// If the assigned list holds the same key more than once, only the
								// first entry's flags are shown.
								var p = assignedList.FirstOrDefault(ap => ap.PermissionKey == a.PermissionKey);
								return new RolePermissionResponse
								{
									PermissionKey = a.PermissionKey,
									Module = a.Module,
									Action = a.Action,
									AllowRead = p?.AllowRead ?? false,
									AllowCreate = p?.AllowCreate ?? false,
									AllowEdit = p?.AllowEdit ?? false,
									AllowDelete = p?.AllowDelete ?? false,
									AllowExport = p?.AllowExport ?? false
								};
							}).ToList();

							// Agregar asignados que no estén en el catálogo estático de modulos
							foreach (var assigned in assignedList.Where(p => !displayed.Any(d => d.PermissionKey == p.PermissionKey)))
							{
								// The with-expression keeps the assigned flags and fills a blank
								// Module from the key's category and a blank Action from the text
								// after the last underscore. For example, "Sales_Orders_Export"
								// gives "Export", and a key with no underscore gives the whole
								// key.
								displayed.Add(assigned with
								{
									Module = !string.IsNullOrEmpty(assigned.Module) 
										? assigned.Module 
										: Syrilix.Authorization.Contracts.Permissions.GetCategoryForPermissionKey(assigned.PermissionKey),
									Action = !string.IsNullOrEmpty(assigned.Action) 
										? assigned.Action 
										: assigned.PermissionKey.Split('_').Last()
								});
							}

							// Replaces the list instead of appending, so rows from earlier opens
							// never mix in.
							_effectivePermissions = displayed;
						}
						else if (permsRes.Status && permsRes.Data != null)
						{
							// Without a catalog, only the assigned permissions are shown, with the
							// same Module and Action fallbacks; if both calls fail the list stays
							// empty.
							_effectivePermissions = permsRes.Data.Select(p => p with
							{
								Module = !string.IsNullOrEmpty(p.Module) 
									? p.Module 
									: Syrilix.Authorization.Contracts.Permissions.GetCategoryForPermissionKey(p.PermissionKey),
								Action = !string.IsNullOrEmpty(p.Action) 
									? p.Action 
									: p.PermissionKey.Split('_').Last()
							}).ToList();
						}
					}
				}
				else
				{
					// Prefers the server's error message and falls back to a fixed text.
					Snackbar.Add(response.Error?.ErrorMessage ?? "Error al obtener detalles del usuario", Severity.Error);
					await CloseAsync();
				}
			}
			catch (Exception ex)
			{
				// Any exception from the three services lands here; the exception message is
				// passed as the snackbar's third argument.
				Snackbar.Add(Err.Ui.LoadUserInfoError, Severity.Error, ex.Message);
				await CloseAsync();
			}
			finally
			{
				// Runs after the CloseAsync calls as well, so both loading flags are always
				// cleared and a final render happens.
				_isLoading = false;
				_isLoadingPermissions = false;
				StateHasChanged();
			}
		}

		/// <summary>
		/// Used by the header close button, the drawer's OpenChanged and the failure paths. _user
		/// is not cleared here, so the data stays until the next OpenAsync.
		/// </summary>
		public async Task CloseAsync()
		{
			_isOpen = false;
			await IsOpenChanged.InvokeAsync(false);
			StateHasChanged();
		}

		/// <summary>
		/// Takes the first character of each name and upper-cases the pair: "ana" and "lopez" give
		/// "AL". A missing last name gives just "A", and both missing give an empty string.
		/// </summary>
		private string GetInitials()
		{
			if (_user == null) return string.Empty;
			var f = string.IsNullOrEmpty(_user.FirstName) ? "" : _user.FirstName.Substring(0, 1);
			var l = string.IsNullOrEmpty(_user.LastName) ? "" : _user.LastName.Substring(0, 1);
			return (f + l).ToUpper();
		}

		[Inject]
		private IHttpClientFactory HttpClientFactory { get; set; } = default!;

		[Inject]
		private IAuthStateService AuthStateService { get; set; } = default!;

		/// <summary>
		/// Combines the named "AdminApiClient" base address with the current user's tenant id,
		/// which is null when there is no current user. Called only when AvatarUrl is non-empty.
		/// </summary>
		private string GetAvatarPreviewUrl(string? avatarUrl)
		{
			var baseAddress = HttpClientFactory.CreateClient("AdminApiClient").BaseAddress;
			var tenantId = AuthStateService.CurrentUser?.TenantId;
			return Syrilix.Admin.Client.Services.Helpers.AdminMediaUrlHelper.ResolvePreviewUrl(avatarUrl, baseAddress, tenantId);
		}

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudDrawer>(0);
			builder.AddComponentParameter(1, "Anchor", Anchor.End);
			builder.AddComponentParameter(2, "Variant", DrawerVariant.Temporary);
			builder.AddComponentParameter(3, "Width", "450px");
			builder.AddComponentParameter(4, "Class", "crm-premium-drawer shadow-lg");
			builder.AddComponentParameter(5, "Elevation", 10);
			builder.AddComponentParameter(7, "Open", _isOpen);
			// A true value just sets _isOpen. A false value goes through CloseAsync so the
			// parent's binding is updated too when the drawer closes itself.
			builder.AddComponentParameter(8, "OpenChanged", EventCallback.Factory.Create<bool>(this, async value => { if (value) _isOpen = true; else await CloseAsync(); }));
			builder.AddComponentParameter(9, "ChildContent", (RenderFragment)BuildDrawerContent);
			builder.CloseComponent();
		}

		/// <summary>
		/// Builds a header with the title and close button, then a body holding either the spinner,
		/// the user details, or nothing.
		/// </summary>
		private void BuildDrawerContent(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "drawer-header-glass d-flex align-center justify-between px-6 py-4");
			builder.OpenComponent<MudText>(2);
			builder.AddComponentParameter(3, "Typo", Typo.h6);
			builder.AddComponentParameter(4, "Class", "fw-semibold text-white");
			builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Detalle de Usuario")));
			builder.CloseComponent();
			builder.OpenComponent<MudIconButton>(6);
			builder.AddComponentParameter(7, "Icon", CloseIconSvg);
			builder.AddComponentParameter(8, "Color", Color.Inherit);
			builder.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseAsync));
			builder.AddComponentParameter(10, "Class", "text-white opacity-80 hover-opacity-100");
			builder.CloseComponent();
			builder.CloseElement();

			builder.OpenElement(11, "div");
			builder.AddAttribute(12, "class", "drawer-content px-6 py-4");
			if (_isLoading)
			{
				builder.OpenElement(13, "div");
				builder.AddAttribute(14, "class", "d-flex justify-center align-center my-8");
				builder.OpenComponent<MudProgressCircular>(15);
				builder.AddComponentParameter(16, "Color", Color.Primary);
				builder.AddComponentParameter(17, "Indeterminate", true);
				builder.CloseComponent();
				builder.CloseElement();
			}
			else if (_user != null)
			{
				// The region gives BuildUserDetails its own sequence space, since its numbering
				// restarts at 0.
				builder.OpenRegion(18);
				BuildUserDetails(builder);
				builder.CloseRegion();
			}
			builder.CloseElement();
		}

		/// <summary>
		/// Assumes _user is non-null; it is only called from the branch that checks this. It
		/// renders the profile card, contact info, roles and permissions in that order.
		/// </summary>
		private void BuildUserDetails(RenderTreeBuilder builder)
		{
			// Profile card
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "profile-card d-flex flex-column align-center text-center mb-6");
			builder.OpenComponent<MudAvatar>(2);
			builder.AddComponentParameter(3, "Color", Color.Primary);
			builder.AddComponentParameter(4, "Style", "height:80px; width:80px;");
			builder.AddComponentParameter(5, "Class", "mb-3");
			// Shows the resolved avatar image when AvatarUrl is set, otherwise the initials from
			// GetInitials.
			builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(b =>
			{
				if (!string.IsNullOrEmpty(_user.AvatarUrl))
				{
					b.OpenComponent<MudImage>(0);
					b.AddComponentParameter(1, "Src", GetAvatarPreviewUrl(_user.AvatarUrl));
					b.AddComponentParameter(2, "Alt", "Avatar");
					b.AddComponentParameter(3, "Style", "width: 100%; height: 100%; object-fit: cover;");
					b.CloseComponent();
				}
				else
				{
					b.AddContent(4, GetInitials());
				}
			}));
			builder.CloseComponent();

			builder.OpenComponent<MudText>(7);
			builder.AddComponentParameter(8, "Typo", Typo.h5);
			builder.AddComponentParameter(9, "Class", "profile-name");
			builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(b =>
			{
				b.AddContent(0, _user.FirstName);
				b.AddContent(1, " ");
				b.AddContent(2, _user.LastName);
			}));
			builder.CloseComponent();

			builder.OpenComponent<MudText>(11);
			builder.AddComponentParameter(12, "Typo", Typo.body2);
			builder.AddComponentParameter(13, "Class", "profile-title mb-1");
			builder.AddComponentParameter(14, "ChildContent", (RenderFragment)(b =>
			{
				b.AddContent(0, "@");
				b.AddContent(1, _user.UserName);
			}));
			builder.CloseComponent();

			builder.OpenElement(15, "div");
			builder.AddAttribute(16, "class", "d-flex align-center justify-center mt-2");
			builder.OpenComponent<MudChip<string>>(17);
			builder.AddComponentParameter(18, "Size", Size.Small);
			// The status chip is green when Active and red otherwise; a second chip is added only
			// for IsSystems users.
			builder.AddComponentParameter(19, "Color", _user.Active ? Color.Success : Color.Error);
			builder.AddComponentParameter(20, "Variant", Variant.Filled);
			builder.AddComponentParameter(21, "ChildContent", (RenderFragment)(b => b.AddContent(0, _user.Active ? "Activo" : "Inactivo")));
			builder.CloseComponent();
			if (_user.IsSystems)
			{
				builder.OpenComponent<MudChip<string>>(22);
				builder.AddComponentParameter(23, "Size", Size.Small);
				builder.AddComponentParameter(24, "Color", Color.Warning);
				builder.AddComponentParameter(25, "Variant", Variant.Filled);
				builder.AddComponentParameter(26, "Class", "ms-2");
				builder.AddComponentParameter(27, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Sistema")));
				builder.CloseComponent();
			}
			builder.CloseElement();
			builder.CloseElement();

			// User information
			builder.OpenElement(28, "div");
			builder.AddAttribute(29, "class", "section-container mb-6");
			BuildSectionTitle(builder, 30, "Información del Usuario");
			builder.OpenElement(31, "div");
			builder.AddAttribute(32, "class", "info-list");
			// Each BuildInfoItem call uses fixed sequence numbers 0–13, so each one is wrapped in
			// its own region to keep the three calls from sharing sequences in one frame list.
			builder.OpenRegion(33);
			BuildInfoItem(builder, EmailIconSvg, "Correo Electrónico", _user.Email, "info-value text-break");
			builder.CloseRegion();
			builder.OpenRegion(34);
			BuildInfoItem(builder, PhoneIconSvg, "Teléfono", _user.PhoneNumber, "info-value");
			builder.CloseRegion();
			builder.OpenRegion(35);
			BuildInfoItem(builder, CellIconSvg, "Celular", _user.CellNumber, "info-value");
			builder.CloseRegion();
			builder.CloseElement();
			builder.CloseElement();

			builder.OpenComponent<MudDivider>(36);
			builder.AddComponentParameter(37, "Class", "my-4");
			builder.CloseComponent();

			// Assigned roles
			builder.OpenElement(38, "div");
			builder.AddAttribute(39, "class", "section-container mb-6");
			BuildSectionTitle(builder, 40, "Roles Asignados");
			builder.OpenElement(41, "div");
			builder.AddAttribute(42, "class", "d-flex flex-wrap gap-2 mt-2");
			if (_roleNames.Any())
			{
				// Every chip reuses sequence 43, and each lambda captures its own foreach
				// variable, so each chip shows its own role name.
				foreach (var role in _roleNames)
				{
					builder.OpenComponent<MudChip<string>>(43);
					builder.AddComponentParameter(44, "Size", Size.Small);
					builder.AddComponentParameter(45, "Color", Color.Primary);
					builder.AddComponentParameter(46, "Variant", Variant.Text);
					builder.AddComponentParameter(47, "Class", "crm-tag");
					builder.AddComponentParameter(48, "ChildContent", (RenderFragment)(b => b.AddContent(0, role)));
					builder.CloseComponent();
				}
			}
			else
			{
				// Also shown when the role lookup failed or RoleIds was null, not only for users
				// with no roles.
				builder.AddMarkupContent(49, "<span class=\"text-white opacity-60 text-sm\">Sin roles asignados.</span>");
			}
			builder.CloseElement();
			builder.CloseElement();

			builder.OpenComponent<MudDivider>(50);
			builder.AddComponentParameter(51, "Class", "my-4");
			builder.CloseComponent();

			// Effective permissions
			builder.OpenElement(52, "div");
			builder.AddAttribute(53, "class", "section-container mb-6");
			BuildSectionTitle(builder, 54, "Permisos Efectivos");
			builder.OpenElement(55, "div");
			builder.AddAttribute(56, "class", "mt-2");
			builder.AddAttribute(57, "style", "background: var(--mud-palette-background-grey); border-radius: 8px; padding: 4px;");
			// Read-only with header actions hidden, so the drawer only displays the merged
			// permissions and cannot change them.
			builder.OpenComponent<RolePermissionsTable>(58);
			builder.AddComponentParameter(59, "ReadOnly", true);
			builder.AddComponentParameter(60, "Permissions", _effectivePermissions);
			builder.AddComponentParameter(61, "IsLoading", _isLoadingPermissions);
			builder.AddComponentParameter(62, "ShowHeaderActions", false);
			builder.CloseComponent();
			builder.CloseElement();
			builder.CloseElement();
		}

		/// <summary>
		/// The region at the caller's sequence lets the title's internal numbers start at 0 without
		/// colliding with the caller's.
		/// </summary>
		private static void BuildSectionTitle(RenderTreeBuilder builder, int sequence, string title)
		{
			builder.OpenRegion(sequence);
			builder.OpenComponent<MudText>(0);
			builder.AddComponentParameter(1, "Typo", Typo.subtitle2);
			builder.AddComponentParameter(2, "Class", "section-title");
			builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b => b.AddContent(0, title)));
			builder.CloseComponent();
			builder.CloseRegion();
		}

		private static void BuildInfoItem(RenderTreeBuilder builder, string icon, string label, string value, string valueClass)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "info-item");
			builder.OpenComponent<MudIcon>(2);
			builder.AddComponentParameter(3, "Icon", icon);
			builder.AddComponentParameter(4, "Size", Size.Small);
			builder.AddComponentParameter(5, "Class", "info-icon");
			builder.CloseComponent();
			builder.OpenElement(6, "div");
			builder.AddAttribute(7, "class", "info-details");
			builder.OpenElement(8, "span");
			builder.AddAttribute(9, "class", "info-label");
			builder.AddContent(10, label);
			builder.CloseElement();
			builder.OpenElement(11, "span");
			builder.AddAttribute(12, "class", valueClass);
			// A null or empty value is shown as "-" so the row keeps its layout.
			builder.AddContent(13, string.IsNullOrEmpty(value) ? "-" : value);
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
		}
	}
}
