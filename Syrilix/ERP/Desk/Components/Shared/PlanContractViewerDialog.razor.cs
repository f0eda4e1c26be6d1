/*
 * A MudBlazor dialog, built in code through BuildRenderTree, that shows a plan's contract HTML and
 * records the user's acceptance. On initialization it uses a preloaded contract if one is given.
 * Otherwise it fetches one by PlanId or, failing that, by AppCode and the current tenant, and
 * stores it in _contract. The title, body and action builders all read _contract on each render.
 * The accept button becomes active only after the checkbox is ticked. In gatekeeper mode,
 * acceptance is posted to the contract service with tenant, user and hardware identifiers before
 * the dialog closes with the contract as its result; otherwise the dialog simply closes with it.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Services.License;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Security;
using Syrilix.Tenant.Client.Services.Contract;
using Syrilix.Tenant.Models.Contract;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Shared;

/// <summary>
/// Diálogo nativo que despliega el contrato jurídico HTML de un plan suscrito en el visor embebido.
/// El HTML del contrato se sanitiza en cliente antes de mostrarse para impedir inyecciones XSS.
/// </summary>
public class PlanContractViewerDialog : ComponentBase
{
	#region Parameters

	/// <summary>
	/// Instancia administrada inyectada programáticamente por el contenedor padre de diálogos.
	/// </summary>
	[CascadingParameter]
	private IMudDialogInstance MudDialog { get; set; } = default!;

	/// <summary>
	/// Identificador universal del catálogo comercial suscrito a visualizar.
	/// </summary>
	[Parameter]
	public Guid PlanId { get; set; }

	/// <summary>
	/// Nombre comercial descriptivo del plan suscrito que se desplegará en áreas contractuales.
	/// </summary>
	[Parameter]
	public string PlanName { get; set; } = string.Empty;

	/// <summary>
	/// Código de aplicación para resolver el contrato cuando no se indica un plan.
	/// </summary>
	[Parameter]
	public string AppCode { get; set; } = "ERP";

	/// <summary>
	/// Indica si el diálogo actúa como barrera de bloqueo operacional (ej. cambio de versión forzosa).
	/// </summary>
	[Parameter]
	public bool IsGatekeeper { get; set; }

	/// <summary>
	/// Indica si se permite cerrar el diálogo sin aceptar el contrato.
	/// </summary>
	[Parameter]
	public bool CanCancel { get; set; } = true;

	/// <summary>
	/// Contrato ya resuelto que, si se indica, se muestra sin consultarlo al servicio.
	/// </summary>
	[Parameter]
	public GetPlanContractResponse? PreloadedContract { get; set; }

	#endregion

	#region Injected Services

	[Inject]
	private IContractClientService ContractClientService { get; set; } = default!;

	[Inject]
	private IAuthStateService AuthStateService { get; set; } = default!;

	[Inject]
	private IAuthService AuthService { get; set; } = default!;

	[Inject]
	private ILicenseValidationService LicenseValidationService { get; set; } = default!;

	[Inject]
	private NavigationManager NavigationManager { get; set; } = default!;

	[Inject]
	private ISnackbar Snackbar { get; set; } = default!;

	#endregion

	#region State

	/// <summary>
	/// Stays null when no contract could be resolved, which makes the body show the "not
	/// configured" alert instead of the viewer.
	/// </summary>
	private GetPlanContractResponse? _contract;
	/// <summary>
	/// Starts true because Blazor renders once when OnInitializedAsync first awaits. Without it,
	/// that first render would briefly show the "not configured" alert instead of the spinner.
	/// </summary>
	private bool _isLoading = true;
	/// <summary>
	/// Bound to the acceptance checkbox; it gates both the button's Disabled state and the guard in
	/// AcceptAndContinue.
	/// </summary>
	private bool _termsAccepted;
	/// <summary>
	/// Blocks a second submission while the accept call is pending, and switches the button label
	/// to a progress indicator.
	/// </summary>
	private bool _isSubmitting;

	#endregion

	#region Initialization

	protected override async Task OnInitializedAsync()
	{
		await LoadContractAsync();
	}

	#endregion

	#region Contract Loading

	private async Task LoadContractAsync()
	{
		// A preloaded contract overrides both PlanId and AppCode, so no service call is made.
		if (PreloadedContract is not null)
		{
			_contract = PreloadedContract;
			_isLoading = false;
			return;
		}

		_isLoading = true;
		try
		{
			// A non-empty PlanId takes precedence; Guid.Empty means no plan was given, and the
			// lookup falls back to AppCode.
			if (PlanId != Guid.Empty)
			{
				var response = await ContractClientService.GetContractForPlanAsync(PlanId);
				// A failed status or missing data leaves _contract null, so the user sees the
				// informational alert rather than an error.
				if (response.Status && response.Data is not null)
				{
					_contract = response.Data;
				}
				else
				{
					_contract = null;
				}
			}
			else if (!string.IsNullOrWhiteSpace(AppCode))
			{
				// Resolución por inferencia local: cargar contrato vía código de aplicación.
				var tenantId = AuthStateService.CurrentUser?.TenantId;
				// tenantId is null when there is no current user, and it is passed on as it is.
				var res = await ContractClientService.GetAppContractStatusAsync(AppCode, tenantId);
				// A contract is built only when the body HTML is non-blank; otherwise _contract
				// keeps its earlier value, which is null on first load.
				if (res.Status && res.Data is not null && !string.IsNullOrWhiteSpace(res.Data.ContractBodyHtml))
				{
					// Maps the app status into the plan-contract shape the renderer expects. A
					// missing PlanId becomes Guid.Empty, which AcceptAndContinue turns back into
					// null. CreatedAt is the current UTC time, so the "last updated" line shows
					// today for contracts resolved this way.
					_contract = new GetPlanContractResponse
					{
						PlanId = res.Data.PlanId ?? Guid.Empty,
						PlanName = res.Data.PlanName ?? string.Empty,
						AppCode = res.Data.AppCode,
						TermsVersion = res.Data.CurrentRequiredVersion,
						ContractTitle = res.Data.ContractTitle ?? "Términos y Condiciones del Servicio",
						ContractBodyHtml = res.Data.ContractBodyHtml,
						CreatedAt = DateTime.UtcNow,
						IsActive = true
					};
				}
			}
		}
		catch (Exception ex)
		{
			// The error is reported through the snackbar with the action name and exception
			// message; the exception is not rethrown, so the dialog stays open.
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "cargar el contrato", ex.Message);
		}
		finally
		{
			// Runs on both success and failure, so the spinner never stays up after a thrown
			// exception.
			_isLoading = false;
		}
	}

	#endregion

	#region Actions

	private async Task AcceptAndContinue()
	{
		// Repeats the accept button's Disabled condition, so a second click that arrives before
		// the re-render returns without effect.
		if (!_termsAccepted || _contract is null || _isSubmitting)
		{
			return;
		}

		if (IsGatekeeper)
		{
			// The flag is set and a render forced before any await, so the button shows
			// "Registrando aceptación..." and is disabled while the request runs.
			_isSubmitting = true;
			StateHasChanged();
			try
			{
				// HardwareId: primero el del usuario actual y, si falta, el del servicio de licencias.
				var tenantId = AuthStateService.CurrentUser?.TenantId;
				var userId = AuthStateService.CurrentUser?.UserId;
				var hardwareId = AuthStateService.CurrentUser?.HardwareId;

				if (string.IsNullOrWhiteSpace(hardwareId))
				{
					try
					{
						// Any exception is swallowed, and the request is then sent with whatever
						// hardwareId held, possibly null or blank.
						hardwareId = await LicenseValidationService.GetHardwareIdAsync();
					}
					catch
					{
						// Fallback silencioso interno
					}
				}

				// PlanId Guid.Empty becomes null, and a blank AppCode becomes "ERP". TermsVersion
				// and ContractText come from the contract being displayed, so the recorded
				// acceptance matches the text the user saw.
				var request = new AcceptContractRequest
				{
					TenantId = tenantId,
					UserId = userId,
					PlanId = _contract.PlanId != Guid.Empty ? _contract.PlanId : null,
					AppCode = !string.IsNullOrWhiteSpace(AppCode) ? AppCode : "ERP",
					TermsVersion = _contract.TermsVersion,
					ContractText = _contract.ContractBodyHtml,
					HardwareId = hardwareId
				};

				var response = await ContractClientService.AcceptContractAsync(request);
				// On failure the dialog stays open with the checkbox still ticked, so the user can
				// retry directly.
				if (response.Status)
				{
					Snackbar.Add("Contrato de servicio aceptado con éxito.", Severity.Success);
					MudDialog.Close(DialogResult.Ok(_contract));
				}
				else
				{
					Snackbar.Add(response.Message ?? "Error al registrar la aceptación del contrato.", Severity.Error);
				}
			}
			catch (Exception ex)
			{
				Snackbar.Add(Err.Ui.ActionError, Severity.Error, "asentar la aceptación", ex.Message);
			}
			finally
			{
				// Cleared in finally, so the button re-enables after a failed or thrown
				// submission.
				_isSubmitting = false;
				StateHasChanged();
			}
		}
		else
		{
			// Outside gatekeeper mode nothing is sent to the server; the caller receives the
			// contract through the dialog result.
			MudDialog.Close(DialogResult.Ok(_contract));
		}
	}

	/// <summary>
	/// Logs out first, then cancels the dialog, then navigates with replace: true, so the back
	/// button does not return to the page behind the dialog.
	/// </summary>
	private async Task LogoutAsync()
	{
		await AuthService.LogoutAsync();
		MudDialog.Cancel();
		NavigationManager.NavigateTo("/login", replace: true);
	}

	/// <summary>
	/// Cancela la visualización del contrato cerrando el diálogo.
	/// </summary>
	private void Cancel()
	{
		// Closes with a canceled result, which callers can tell apart from the Ok result carrying
		// the contract.
		MudDialog.Cancel();
	}

	#endregion

	#region Rendering

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// The three RenderFragments are method groups, so each dialog slot re-reads the current
		// state on every render.
		builder.OpenComponent<MudBlazor.MudDialog>(0);
		builder.AddComponentParameter(1, "Class", "contract-viewer-dialog");
		builder.AddAttribute(2, "TitleContent", (RenderFragment)BuildTitleContent);
		builder.AddAttribute(3, "DialogContent", (RenderFragment)BuildDialogContent);
		builder.AddAttribute(4, "DialogActions", (RenderFragment)BuildDialogActions);
		builder.CloseComponent();
	}

	private void BuildTitleContent(RenderTreeBuilder title)
	{
		title.OpenElement(0, "div");
		title.AddAttribute(1, "class", "d-flex justify-between align-center w-100");

		title.OpenComponent<MudStack>(2);
		title.AddComponentParameter(3, "Row", true);
		title.AddComponentParameter(4, "AlignItems", (AlignItems?)AlignItems.Center);
		title.AddAttribute(5, "ChildContent", (RenderFragment)(stack =>
		{
			stack.OpenComponent<MudIcon>(0);
			stack.AddComponentParameter(1, "Icon", Icons.Material.Filled.Gavel);
			stack.AddComponentParameter(2, "Color", Color.Primary);
			stack.CloseComponent();

			stack.OpenComponent<MudText>(3);
			stack.AddComponentParameter(4, "Typo", Typo.h6);
			stack.AddAttribute(5, "ChildContent", (RenderFragment)(text =>
			{
				text.AddContent(0, "Contrato de Licencia y Servicio");
			}));
			stack.CloseComponent();
		}));
		title.CloseComponent();

		// The version chip appears only for a non-blank TermsVersion. For example, AppCode "ERP"
		// with version "2.1" renders "ERP - v2.1".
		if (!string.IsNullOrWhiteSpace(_contract?.TermsVersion))
		{
			title.OpenComponent<MudChip<string>>(6);
			title.AddComponentParameter(7, "Color", (Color?)Color.Primary);
			title.AddComponentParameter(8, "Size", (Size?)Size.Small);
			title.AddComponentParameter(9, "Variant", (Variant?)Variant.Outlined);
			title.AddAttribute(10, "ChildContent", (RenderFragment)(chip =>
			{
				chip.AddContent(0, string.IsNullOrWhiteSpace(AppCode) ? "" : AppCode + " - ");
				chip.AddContent(1, "v");
				chip.AddContent(2, _contract.TermsVersion);
			}));
			title.CloseComponent();
		}

		title.CloseElement();
	}

	private void BuildDialogContent(RenderTreeBuilder content)
	{
		// The content has three mutually exclusive states: loading spinner, missing-contract
		// alert, and the full viewer. Each early return keeps them apart.
		if (_isLoading)
		{
			content.OpenElement(0, "div");
			content.AddAttribute(1, "class", "d-flex flex-column align-center justify-center pa-8");

			content.OpenComponent<MudProgressCircular>(2);
			content.AddComponentParameter(3, "Color", Color.Primary);
			content.AddComponentParameter(4, "Indeterminate", true);
			content.CloseComponent();

			content.OpenComponent<MudText>(5);
			content.AddComponentParameter(6, "Typo", Typo.body2);
			content.AddComponentParameter(7, "Class", "mud-text-secondary mt-3");
			content.AddAttribute(8, "ChildContent", (RenderFragment)(text =>
			{
				text.AddMarkupContent(0, "Cargando términos del contrato...");
			}));
			content.CloseComponent();

			content.CloseElement();
			return;
		}

		// A contract with a blank body is treated the same as no contract.
		if (_contract is null || string.IsNullOrWhiteSpace(_contract.ContractBodyHtml))
		{
			content.OpenComponent<MudAlert>(9);
			content.AddComponentParameter(10, "Severity", Severity.Info);
			content.AddComponentParameter(11, "Variant", Variant.Outlined);
			content.AddComponentParameter(12, "Class", "my-4");
			content.AddAttribute(13, "ChildContent", (RenderFragment)(alert =>
			{
				// Uses the PlanName parameter rather than the contract's name; AddContent
				// HTML-encodes it, unlike the surrounding markup calls.
				alert.AddMarkupContent(0, "No se ha configurado un contrato específico para el plan ");
				alert.OpenElement(1, "strong");
				alert.AddContent(2, PlanName);
				alert.CloseElement();
				alert.AddMarkupContent(3, ".");
			}));
			content.CloseComponent();
			return;
		}

		content.OpenElement(14, "div");
		content.AddAttribute(15, "class", "contract-viewer-container");

		// The warning banner appears only in gatekeeper mode and names AppCode as the application
		// requiring acceptance.
		if (IsGatekeeper)
		{
			content.OpenComponent<MudAlert>(16);
			content.AddComponentParameter(17, "Severity", Severity.Warning);
			content.AddComponentParameter(18, "Variant", Variant.Outlined);
			content.AddComponentParameter(19, "Class", "mb-3");
			content.AddAttribute(20, "ChildContent", (RenderFragment)(alert =>
			{
				alert.AddMarkupContent(0, "Para continuar utilizando ");
				alert.OpenElement(1, "strong");
				alert.AddContent(2, AppCode);
				alert.CloseElement();
				alert.AddMarkupContent(3, ", es obligatorio leer y aceptar los términos y condiciones actualizados del servicio.");
			}));
			content.CloseComponent();
		}

		content.OpenComponent<MudText>(21);
		content.AddComponentParameter(22, "Typo", Typo.h6);
		content.AddComponentParameter(23, "Class", "contract-title mb-1");
		content.AddAttribute(24, "ChildContent", (RenderFragment)(text =>
		{
			text.AddContent(0, _contract.ContractTitle);
		}));
		content.CloseComponent();

		content.OpenComponent<MudText>(25);
		content.AddComponentParameter(26, "Typo", Typo.button);
		content.AddComponentParameter(27, "Class", "mud-text-secondary mb-3");
		content.AddAttribute(28, "ChildContent", (RenderFragment)(text =>
		{
			text.AddMarkupContent(0, "Plan: ");
			// The PlanName parameter wins when non-blank; otherwise the name returned with the
			// contract is shown.
			text.AddContent(1, string.IsNullOrWhiteSpace(PlanName) ? _contract.PlanName : PlanName);
			text.AddContent(2, " ");
			text.AddContent(3, string.IsNullOrWhiteSpace(AppCode) ? "" : "(" + AppCode + ")");
			text.AddMarkupContent(4, " | Última actualización: ");
			// The "dd/MM/yyyy" pattern puts the day first, with a two-digit day and month.
			text.AddContent(5, _contract.CreatedAt.ToString("dd/MM/yyyy"));
		}));
		content.CloseComponent();

		content.OpenElement(29, "div");
		content.AddAttribute(30, "class", "contract-body-viewport mb-4 pa-4 rounded");
		content.AddAttribute(31, "style", "max-height: 400px; overflow-y: auto; background: var(--mud-palette-surface); border: 1px solid var(--mud-palette-divider);");
		// The body is sanitized and then cast to MarkupString so it renders as HTML rather than
		// encoded text; the cast alone would insert the server's HTML unchanged.
		content.AddContent(32, (MarkupString)HtmlContentSanitizer.Sanitize(_contract.ContractBodyHtml));
		content.CloseElement();

		content.OpenElement(33, "div");
		content.AddAttribute(34, "class", "contract-acceptance-box pa-3 rounded");
		content.AddAttribute(35, "style", "background: var(--mud-palette-background); border: 1px solid var(--mud-palette-divider);");

		content.OpenComponent<MudCheckBox<bool>>(36);
		content.AddComponentParameter(37, "Color", Color.Primary);
		content.AddComponentParameter(38, "Dense", true);
		content.AddComponentParameter(39, "Label", "He leído y acepto los términos y condiciones del Contrato de Licencia y Servicio para este plan.");
		content.AddComponentParameter(40, "Value", _termsAccepted);
		// The callback is created with this as receiver, so ticking the box re-renders the
		// component and the accept button's Disabled value is recomputed.
		content.AddComponentParameter(41, "ValueChanged", EventCallback.Factory.Create<bool>(this, value =>
		{
			_termsAccepted = value;
		}));
		content.CloseComponent();

		content.CloseElement();
		content.CloseElement();
	}

	private void BuildDialogActions(RenderTreeBuilder actions)
	{
		// CanCancel is checked first, so a gatekeeper dialog that allows cancelling shows
		// "Cancelar" and no logout. When neither is set, only the accept button appears.
		if (CanCancel)
		{
			actions.OpenComponent<MudButton>(0);
			actions.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
			actions.AddComponentParameter(2, "Variant", Variant.Text);
			actions.AddAttribute(3, "ChildContent", (RenderFragment)(button =>
			{
				button.AddContent(0, "Cancelar");
			}));
			actions.CloseComponent();
		}
		else if (IsGatekeeper)
		{
			actions.OpenComponent<MudButton>(4);
			actions.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, LogoutAsync));
			actions.AddComponentParameter(6, "Color", Color.Error);
			actions.AddComponentParameter(7, "Variant", Variant.Text);
			actions.AddComponentParameter(8, "StartIcon", Icons.Material.Filled.Logout);
			actions.AddAttribute(9, "ChildContent", (RenderFragment)(button =>
			{
				button.AddMarkupContent(0, "Cerrar Sesión");
			}));
			actions.CloseComponent();
		}

		actions.OpenComponent<MudButton>(10);
		actions.AddComponentParameter(11, "Color", Color.Primary);
		actions.AddComponentParameter(12, "Variant", Variant.Filled);
		actions.AddComponentParameter(13, "StartIcon", Icons.Material.Filled.Check);
		// Must stay in step with the guard at the top of AcceptAndContinue.
		actions.AddComponentParameter(14, "Disabled", !_termsAccepted || _contract is null || _isSubmitting);
		actions.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AcceptAndContinue));
		actions.AddAttribute(16, "ChildContent", (RenderFragment)(button =>
		{
			// While submitting, the label is replaced by a small spinner and progress text, and
			// the early return skips the normal label.
			if (_isSubmitting)
			{
				button.OpenComponent<MudProgressCircular>(0);
				button.AddComponentParameter(1, "Size", Size.Small);
				button.AddComponentParameter(2, "Indeterminate", true);
				button.AddComponentParameter(3, "Class", "mr-2");
				button.CloseComponent();
				button.AddMarkupContent(4, "<span>Registrando aceptación...</span>");
				return;
			}

			button.AddMarkupContent(5, "<span>Aceptar y Continuar</span>");
		}));
		actions.CloseComponent();
	}

	#endregion
}
