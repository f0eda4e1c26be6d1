/*
 * Shows and edits a company's integration settings in three blocks: a payment-integration table,
 * an email-account table, and two collapsible panels. The panels edit the ARCA web-service fields
 * and the ADA assistant fields directly on the bound Company object. On first render both tables
 * load their lists at the same time through the client services, each with its own loading flag.
 * Add, clone, edit and delete actions open MudBlazor dialogs or confirmation boxes, and reload the
 * matching list only after a confirmed, uncancelled result. The markup is built by hand in
 * BuildRenderTree through small static and instance helpers, each wrapped in its own render
 * region.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Syrilix.AI.Contexts;
using Syrilix.AI.Contracts;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Models.Admin.Company;
using Syrilix.ERP.Models.Email;
using Syrilix.ERP.Models.Payment;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs;

/// <summary>
/// Renders through a hand-written BuildRenderTree rather than Razor markup. Every helper below
/// opens its own region, so its internal sequence numbers start at 0 without clashing with the
/// caller's numbers.
/// </summary>
public class IntegrationsTab : ComponentBase
{
    /// <summary>
    /// Inline SVG markup strings, passed as the Icon or StartIcon parameter of MudBlazor
    /// components. The helpers read them only as opaque values.
    /// </summary>
    private const string PaymentsIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 14V6c0-1.1-.9-2-2-2H3c-1.1 0-2 .9-2 2v8c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2zm-9-1c-1.66 0-3-1.34-3-3s1.34-3 3-3 3 1.34 3 3-1.34 3-3 3zm13-6v11c0 1.1-.9 2-2 2H4v-2h17V7h2z\"/>";
    private const string AddIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>";
    private const string CheckCircleIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm-2 15-5-5 1.41-1.41L10 14.17l7.59-7.59L19 8l-9 9z\"/>";
    private const string EditIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>";
    private const string DeleteIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>";
    private const string MarkEmailReadIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\" x=\"0\"/><path d=\"M12,19c0-3.87,3.13-7,7-7c1.08,0,2.09,0.25,3,0.68V6c0-1.1-0.9-2-2-2H4C2.9,4,2,4.9,2,6v12c0,1.1,0.9,2,2,2h8.08 C12.03,19.67,12,19.34,12,19z M4,6l8,5l8-5v2l-8,5L4,8V6z M17.34,22l-3.54-3.54l1.41-1.41l2.12,2.12l4.24-4.24L23,16.34L17.34,22z\"/></g>";
    private const string MailIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 4H4c-1.1 0-1.99.9-1.99 2L2 18c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2V6c0-1.1-.9-2-2-2zm0 4l-8 5-8-5V6l8 5 8-5v2z\"/>";
    private const string BoltIcon = "<path d=\"M11 21h-1l1-7H7.5c-.58 0-.57-.32-.38-.66.19-.34.05-.08.07-.12C8.48 10.94 10.42 7.54 13 3h1l-1 7h3.5c.49 0 .56.33.47.51l-.07.15C12.96 17.55 11 21 11 21z\"/>";
    private const string DnsIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 13H4c-.55 0-1 .45-1 1v6c0 .55.45 1 1 1h16c.55 0 1-.45 1-1v-6c0-.55-.45-1-1-1zM7 19c-1.1 0-2-.9-2-2s.9-2 2-2 2 .9 2 2-.9 2-2 2zM20 3H4c-.55 0-1 .45-1 1v6c0 .55.45 1 1 1h16c.55 0 1-.45 1-1V4c0-.55-.45-1-1-1zM7 9c-1.1 0-2-.9-2-2s.9-2 2-2 2 .9 2 2-.9 2-2 2z\"/>";
    private const string ContentCopyIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16 1H4c-1.1 0-2 .9-2 2v14h2V3h12V1zm3 4H8c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h11c1.1 0 2-.9 2-2V7c0-1.1-.9-2-2-2zm0 16H8V7h11v14z\"/>";
    private const string BankIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><rect height=\"7\" width=\"3\" x=\"4\" y=\"10\"/><rect height=\"7\" width=\"3\" x=\"10.5\" y=\"10\"/><rect height=\"3\" width=\"20\" x=\"2\" y=\"19\"/><rect height=\"7\" width=\"3\" x=\"17\" y=\"10\"/><polygon points=\"12,1 2,6 2,8 22,8 22,6\"/></g></g>";
    private const string SparkleIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\" x=\"0\"/></g><g><g><path d=\"M19.46,8l0.79-1.75L22,5.46c0.39-0.18,0.39-0.73,0-0.91l-1.75-0.79L19.46,2c-0.18-0.39-0.73-0.39-0.91,0l-0.79,1.75 L16,4.54c-0.39,0.18-0.39,0.73,0,0.91l1.75,0.79L18.54,8C18.72,8.39,19.28,8.39,19.46,8z M11.5,9.5L9.91,6 C9.56,5.22,8.44,5.22,8.09,6L6.5,9.5L3,11.09c-0.78,0.36-0.78,1.47,0,1.82l3.5,1.59L8.09,18c0.36,0.78,1.47,0.78,1.82,0l1.59-3.5 l3.5-1.59c0.78-0.36,0.78-1.47,0-1.82L11.5,9.5z M18.54,16l-0.79,1.75L16,18.54c-0.39,0.18-0.39,0.73,0,0.91l1.75,0.79L18.54,22 c0.18,0.39,0.73,0.39,0.91,0l0.79-1.75L22,19.46c0.39-0.18,0.39-0.73,0-0.91l-1.75-0.79L19.46,16 C19.28,15.61,18.72,15.61,18.54,16z\"/></g></g>";

    /// <summary>
    /// Company is paired with CompanyChanged so a parent can use two-way binding. The ARCA and ADA
    /// fields below write straight into this same instance, so the parent sees the edits without a
    /// copy being made.
    /// </summary>
    [Parameter]
    public SaveCompanyRequest Company { get; set; } = null!;

    [Parameter]
    public EventCallback<SaveCompanyRequest> CompanyChanged { get; set; }

    /// <summary>
    /// The two client services supply the table data and perform deletes. DialogService and
    /// Snackbar carry all user feedback in the methods below.
    /// </summary>
    [Inject]
    protected IPaymentIntegrationClientService PaymentIntegrationClientService { get; set; } = null!;
    [Inject]
    protected IEmailAccountClientService EmailAccountClientService { get; set; } = null!;
    [Inject]
    protected IDialogService DialogService { get; set; } = null!;
    [Inject]
    protected ISnackbar Snackbar { get; set; } = null!;
    [Inject]
    protected System.Net.Http.HttpClient HttpClient { get; set; } = null!;
    [Inject]
    protected NavigationManager NavigationManager { get; set; } = null!;
    [Inject]
    protected IJSRuntime JSRuntime { get; set; } = null!;

    /// <summary>
    /// Holds the last successful integration load. A failed reload keeps the previous list instead
    /// of clearing it.
    /// </summary>
    protected List<PaymentIntegrationSummaryDto> _integrations = new();
    
    /// <summary>
    /// Decides which model list the model select offers and which base URL OnAdaProviderChanged
    /// writes. OnInitializedAsync overwrites it when the saved model belongs to a known provider;
    /// otherwise "GEMINI" stays.
    /// </summary>
    protected string SelectedAdaProvider { get; set; } = "GEMINI";
    /// <summary>
    /// The chosen preset lives only in this component's state. None of the shown code copies it
    /// onto Company.
    /// </summary>
    protected string SelectedErpPresetCode { get; set; } = "ERP_FINANCIAL_ADVISOR";
    /// <summary>
    /// Read from the registry once, when the component is constructed. It is not refreshed on
    /// re-render.
    /// </summary>
    protected IReadOnlyList<AdaContextPreset> AvailableErpPresets { get; private set; } = AdaContextRegistry.GetPresetsForApp(AdaAppTag.ERP);
    
    protected List<EmailAccountSummaryDto> _emailAccounts = new();
    /// <summary>
    /// Both flags start true, so each table shows its loading state from the first render until its
    /// load finishes, succeeds or fails.
    /// </summary>
    protected bool _loading = true;
    protected bool _loadingEmails = true;

    /// <summary>
    /// Re-queried on every call, so the model select follows SelectedAdaProvider as soon as the
    /// provider changes.
    /// </summary>
    protected IReadOnlyList<(string Code, string Name)> GetAvailableAdaModels()
    {
        return AdaProviderCode.GetModelsForProvider(SelectedAdaProvider);
    }

    /// <summary>
    /// Runs when the provider select changes. It records the new provider, then resets the model
    /// and base URL so they match that provider.
    /// </summary>
    protected void OnAdaProviderChanged(string providerCode)
    {
        SelectedAdaProvider = providerCode;
        var models = GetAvailableAdaModels();
        // When the provider has no models, or Company is null, only SelectedAdaProvider changes
        // and the old model and URL stay. For example, choosing "OPENAI" with a non-empty list
        // sets AiModel to that list's first Code and AiBaseUrl to the OpenAI chat-completions URL.
        if (models.Count > 0 && Company != null)
        {
            Company.AiModel = models[0].Code;
            // Any code without an arm here, such as "HEURISTIC_LOCAL", gets an empty base URL.
            Company.AiBaseUrl = providerCode switch
            {
                "GEMINI" => "https://generativelanguage.googleapis.com/v1beta",
                "OPENAI" => "https://api.openai.com/v1/chat/completions",
                "ANTHROPIC" => "https://api.anthropic.com/v1/messages",
                "GROQ" => "https://api.groq.com/openai/v1/chat/completions",
                "OLLAMA_CUSTOM" => "http://localhost:11434/api/chat",
                _ => string.Empty
            };
        }
    }

    /// <summary>
    /// Runs once, before the first data arrives.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Finds the provider from the stored model first, so the provider select and the model
        // select agree when the panel first opens. A null, empty or unknown model keeps the
        // default provider.
        SelectedAdaProvider = FindAdaProviderForModel(Company?.AiModel) ?? SelectedAdaProvider;
        // Both loads run at the same time. Each catches its own errors and resets its own flag, so
        // a failure in one does not block the other table.
        await Task.WhenAll(LoadIntegrations(), LoadEmailAccounts());
    }

    /// <summary>
    /// Loads the integration list. The loading flag is raised again here, so the table shows its
    /// spinner on every reload after a dialog or delete, not only the first.
    /// </summary>
    protected async Task LoadIntegrations()
    {
        _loading = true;
        try
        {
            var response = await PaymentIntegrationClientService.GetIntegrationsAsync();
            // Status must be true and Data non-null. A true status with null data falls to the
            // error branch, which may show the fallback message.
            if (response.Status && response.Data != null)
            {
                _integrations = response.Data;
            }
            else
            {
                // Uses the service's error text when one is present, otherwise a fixed Spanish
                // message.
                Snackbar.Add(response.Error?.ErrorMessage ?? "Error al cargar integraciones", MudBlazor.Severity.Error);
            }
        }
        catch (Exception ex)
        {
            // Network or serialization exceptions surface as a snackbar instead of breaking the
            // component.
            Snackbar.Add(Err.Net.SimpleStatusError, MudBlazor.Severity.Error, ex.Message);
        }
        finally
        {
            // Runs on success, failure and exception alike, so the table never stays stuck in its
            // loading state.
            _loading = false;
        }
    }

    /// <summary>
    /// Same flow as LoadIntegrations, applied to the email-account list and its own loading flag.
    /// </summary>
    protected async Task LoadEmailAccounts()
    {
        _loadingEmails = true;
        try
        {
            var response = await EmailAccountClientService.GetAccountsAsync();
            if (response.Status && response.Data != null)
            {
                _emailAccounts = response.Data;
            }
            else
            {
                Snackbar.Add(response.Error?.ErrorMessage ?? "Error al cargar cuentas de email", MudBlazor.Severity.Error);
            }
        }
        catch (Exception ex)
        {
            Snackbar.Add(Err.Net.SimpleStatusError, MudBlazor.Severity.Error, ex.Message);
        }
        finally
        {
            _loadingEmails = false;
        }
    }

    /// <summary>
    /// Opens the integration dialog with no IntegrationId, which puts it in create mode. A null or
    /// cancelled result leaves the list untouched, and any other result triggers a full reload.
    /// </summary>
    protected async Task AddIntegration()
    {
        var parameters = new DialogParameters();
        var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.Medium, FullWidth = true };
        // The dialog result is awaited before the reload decision, so the reload sees whatever the
        // dialog saved.
        var dialog = await DialogService.ShowAsync<PaymentIntegrationDialog>("Nueva Integración de Pago", parameters, options);
        var result = await dialog.Result;
        
        if (result != null && !result.Canceled)
        {
            await LoadIntegrations();
        }
    }

    protected async Task EditIntegration(Guid id)
    {
        // Passing IntegrationId is the only difference from AddIntegration. The dialog loads and
        // edits that record.
        var parameters = new DialogParameters { ["IntegrationId"] = id };
        var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.Medium, FullWidth = true };
        var dialog = await DialogService.ShowAsync<PaymentIntegrationDialog>("Editar Integración de Pago", parameters, options);
        var result = await dialog.Result;
        
        if (result != null && !result.Canceled)
        {
            await LoadIntegrations();
        }
    }

    /// <summary>
    /// Asks for confirmation, deletes on the server, then reloads the list only if the server
    /// reports success.
    /// </summary>
    protected async Task DeleteIntegration(Guid id)
    {
        var confirm = await DialogService.ShowMessageBoxAsync(
            Err.Dialog.DeleteIntegrationTitle, 
            "¿Está seguro que desea eliminar esta integración de pago?", 
            Err.Dialog.BtnDelete, 
            cancelText: Err.Dialog.BtnCancel);

        // The message box returns a nullable bool. Both false and null, for example a box closed
        // without a choice, skip the delete.
        if (confirm == true)
        {
            try
            {
                var response = await PaymentIntegrationClientService.DeleteIntegrationAsync(id);
                if (response.Status)
                {
                    Snackbar.Add(Err.Ui.IntegrationDeletedSuccess, MudBlazor.Severity.Success);
                    await LoadIntegrations();
                }
                else
                {
                    Snackbar.Add(response.Error?.ErrorMessage ?? "Error al eliminar la integración", MudBlazor.Severity.Error);
                }
            }
            catch (Exception ex)
            {
                Snackbar.Add(Err.Net.SimpleStatusError, MudBlazor.Severity.Error, ex.Message);
            }
        }
    }

    /// <summary>
    /// Opens the email dialog in create mode. It passes the current list as ExistingAccounts and a
    /// suggested sender name.
    /// </summary>
    protected async Task AddEmailAccount()
    {
        // The suggested name is BusinessName when that is not blank, else Name. With Company null
        // both sides give null.
        var parameters = new DialogParameters 
        { 
            ["ExistingAccounts"] = _emailAccounts,
            ["DefaultCompanyName"] = !string.IsNullOrWhiteSpace(Company?.BusinessName) ? Company.BusinessName : Company?.Name
        };
        var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.Small, FullWidth = true };
        var dialog = await DialogService.ShowAsync<EmailAccountDialog>("Nueva Cuenta / Remitente de Email", parameters, options);
        var result = await dialog.Result;
        
        if (result != null && !result.Canceled)
        {
            await LoadEmailAccounts();
        }
    }

    /// <summary>
    /// Differs from create mode only by CloneFromId, which names the account the dialog starts
    /// from. The rest of the flow, and the reload on a confirmed result, match AddEmailAccount.
    /// </summary>
    protected async Task CloneEmailAccount(Guid sourceId)
    {
        var parameters = new DialogParameters 
        { 
            ["CloneFromId"] = sourceId,
            ["ExistingAccounts"] = _emailAccounts,
            ["DefaultCompanyName"] = !string.IsNullOrWhiteSpace(Company?.BusinessName) ? Company.BusinessName : Company?.Name
        };
        var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.Small, FullWidth = true };
        var dialog = await DialogService.ShowAsync<EmailAccountDialog>("Clonar Servidor con Nuevo Remitente (Sender)", parameters, options);
        var result = await dialog.Result;
        
        if (result != null && !result.Canceled)
        {
            await LoadEmailAccounts();
        }
    }

    /// <summary>
    /// Edit mode passes AccountId together with the same ExistingAccounts and default-name values
    /// that create and clone use.
    /// </summary>
    protected async Task EditEmailAccount(Guid id)
    {
        var parameters = new DialogParameters 
        { 
            ["AccountId"] = id,
            ["ExistingAccounts"] = _emailAccounts,
            ["DefaultCompanyName"] = !string.IsNullOrWhiteSpace(Company?.BusinessName) ? Company.BusinessName : Company?.Name
        };
        var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.Small, FullWidth = true };
        var dialog = await DialogService.ShowAsync<EmailAccountDialog>("Editar Cuenta / Remitente de Email", parameters, options);
        var result = await dialog.Result;
        
        if (result != null && !result.Canceled)
        {
            await LoadEmailAccounts();
        }
    }

    /// <summary>
    /// Same confirm, delete and reload pattern as DeleteIntegration, against the email-account
    /// service. The button labels pass through Msg.Get here.
    /// </summary>
    protected async Task DeleteEmailAccount(Guid id)
    {
        var confirm = await DialogService.ShowMessageBoxAsync(
            "Eliminar Cuenta de Email",
            "¿Está seguro que desea eliminar esta cuenta / remitente de correo?",
            Msg.Get(Err.Dialog.BtnDelete),
            cancelText: Msg.Get(Err.Dialog.BtnCancel));

        // Only an explicit true confirmation proceeds. A null or false result leaves the account
        // in place.
        if (confirm == true)
        {
            try
            {
                var response = await EmailAccountClientService.DeleteAccountAsync(id);
                if (response.Status)
                {
                    Snackbar.Add("Cuenta de email eliminada correctamente", MudBlazor.Severity.Success);
                    await LoadEmailAccounts();
                }
                else
                {
                    Snackbar.Add(response.Error?.ErrorMessage ?? "Error al eliminar la cuenta de email", MudBlazor.Severity.Error);
                }
            }
            catch (Exception ex)
            {
                Snackbar.Add(Err.Net.SimpleStatusError, MudBlazor.Severity.Error, ex.Message);
            }
        }
    }

    /// <summary>
    /// Emits, in order, the payments card, the email card, then the expansion panels. Top-level
    /// sequence numbers 0 to 11 are fixed per position, so the renderer can diff frames across
    /// renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudCard>(0);
        builder.AddComponentParameter(1, "Outlined", true);
        builder.AddComponentParameter(2, "Class", "mb-6");
        // Each nested RenderFragment writes to its own builder frame, which is why numbering
        // restarts at 0 inside it.
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<MudCardHeader>(0);
            card.AddComponentParameter(1, "CardHeaderContent", (RenderFragment)(header =>
            {
                header.OpenElement(0, "div");
                header.AddAttribute(1, "class", "d-flex align-center justify-space-between w-100");
                AddTitle(header, 2, PaymentsIcon, "Integraciones de Pago");
                AddAddButton(header, 3, "Agregar Integración", AddIntegration);
                header.CloseElement();
            }));
            card.CloseComponent();
            card.OpenComponent<MudCardContent>(2);
            // Rows come from RenderIntegrationRow. The empty message appears only when the list is
            // empty and not loading.
            card.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
                AddTable(content, 0, _integrations, _loading,
                    head =>
                    {
                        AddTh(head, 0, "Nombre");
                        AddTh(head, 1, "Proveedor");
                        AddTh(head, 2, "Sandbox");
                        AddTh(head, 3, "Por Defecto");
                        AddTh(head, 4, "Estado");
                        AddTh(head, 5, "Acciones", "width: 120px;");
                    },
                    RenderIntegrationRow,
                    empty => AddEmptyText(empty, 0, Text("No hay integraciones de pago configuradas.")))));
            card.CloseComponent();
        }));
        builder.CloseComponent();

        // The email card continues the outer sequence at 4, after the payments card's 0 to 3.
        builder.OpenComponent<MudCard>(4);
        builder.AddComponentParameter(5, "Outlined", true);
        builder.AddComponentParameter(6, "Class", "mb-6");
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<MudCardHeader>(0);
            card.AddComponentParameter(1, "CardHeaderContent", (RenderFragment)(header =>
            {
                header.OpenElement(0, "div");
                header.AddAttribute(1, "class", "d-flex align-center justify-space-between w-100 flex-wrap gap-2");
                // This inner div stacks the title and its caption, so the add button sits apart
                // from both within the flex-wrap header.
                header.OpenElement(2, "div");
                AddTitle(header, 3, MarkEmailReadIcon, "Cuentas y Remitentes de Email (Gmail Gratis / Resend / SMTP)");
                AddText(header, 4, Typo.caption, "Configura una o varias cuentas de correo o reutiliza la misma cuenta con distintos remitentes (Sender) para Seguridad/Login y Pedidos/Facturación.", "mud-text-secondary");
                header.CloseElement();
                AddAddButton(header, 5, "Agregar Cuenta / Remitente", AddEmailAccount);
                header.CloseElement();
            }));
            card.CloseComponent();
            card.OpenComponent<MudCardContent>(2);
            card.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
                AddTable(content, 0, _emailAccounts, _loadingEmails,
                    head =>
                    {
                        AddTh(head, 0, "Nombre");
                        AddTh(head, 1, "Proveedor");
                        AddTh(head, 2, "Uso / Propósito");
                        AddTh(head, 3, "Remitente (Sender)");
                        AddTh(head, 4, "Servidor");
                        AddTh(head, 5, "Por Defecto");
                        AddTh(head, 6, "Estado");
                        AddTh(head, 7, "Acciones", "width: 150px;");
                    },
                    RenderEmailAccountRow,
                    empty => AddEmptyText(empty, 0, text =>
                    {
                        text.AddContent(0, "No hay cuentas de email configuradas. Haz clic en ");
                        text.AddMarkupContent(1, "<b>Agregar Cuenta / Remitente</b> para configurar una cuenta de Google gratis, Resend o cualquier servidor SMTP.");
                    }))));
            card.CloseComponent();
        }));
        builder.CloseComponent();

        // MultiExpansion allows the ARCA and ADA panels to be open at the same time.
        builder.OpenComponent<MudExpansionPanels>(8);
        builder.AddComponentParameter(9, "MultiExpansion", true);
        builder.AddComponentParameter(10, "Class", "mt-4");
        builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(panels =>
        {
            AddPanel(panels, 0, "ARCA", BankIcon, "ARCA (Web Services)", RenderArcaSettings);
            AddPanel(panels, 1, "Asistente ADA (IA)", SparkleIcon, "Asistente ADA (IA)", RenderAdaSettings);
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Returns a fragment per integration row. The captured context keeps each row's Id for its
    /// edit and delete buttons.
    /// </summary>
    private RenderFragment RenderIntegrationRow(PaymentIntegrationSummaryDto context) => row =>
    {
        AddTd(row, 0, "Nombre", Text(context.Name));
        AddTd(row, 1, "Proveedor", cell =>
        {
            // Matching is exact and case-sensitive. Any other provider string, including one that
            // differs only in case, falls to the plain-text branch.
            if (context.Provider == "MercadoPago")
            {
                AddText(cell, 0, Typo.body2, "Mercado Pago", "font-weight-bold", Color.Info);
            }
            else if (context.Provider == "Payway")
            {
                AddText(cell, 1, Typo.body2, "Payway / PosNet", "font-weight-bold", Color.Primary);
            }
            else
            {
                // Each branch uses its own sequence number, so switching branches is diffed as a
                // replacement rather than a patch of the same frame.
                cell.AddContent(2, context.Provider);
            }
        });
        // The chip colour and label both come from UseSandbox: true shows a warning-coloured
        // "Sandbox" chip, false a success-coloured "Producción" chip.
        AddTd(row, 2, "Sandbox", cell =>
            AddChip(cell, 0, context.UseSandbox ? Color.Warning : Color.Success, context.UseSandbox ? "Sandbox" : "Producción"));
        // Non-default rows leave this cell empty.
        AddTd(row, 3, "Por Defecto", cell =>
        {
            if (context.IsDefault)
            {
                AddDefaultIcon(cell, 0);
            }
        });
        AddTd(row, 4, "Estado", cell =>
            AddChip(cell, 0, context.Inactive ? Color.Error : Color.Success, context.Inactive ? "Inactiva" : "Activa", Variant.Outlined));
        AddTd(row, 5, "Acciones", cell =>
        {
            cell.OpenElement(0, "div");
            cell.AddAttribute(1, "class", "d-flex gap-1");
            AddIconButton(cell, 2, EditIcon, Color.Primary, () => EditIntegration(context.Id));
            AddIconButton(cell, 3, DeleteIcon, Color.Error, () => DeleteIntegration(context.Id));
            cell.CloseElement();
        });
    };

    /// <summary>
    /// Builds one email-account row. Provider and purpose use exact string matches with catch-all
    /// fallbacks.
    /// </summary>
    private RenderFragment RenderEmailAccountRow(EmailAccountSummaryDto context) => row =>
    {
        AddTd(row, 0, "Nombre", Text(context.Name));
        AddTd(row, 1, "Proveedor", cell =>
        {
            // Anything other than "Gmail" or "Resend", including null, is shown as the standard
            // SMTP chip.
            if (context.Provider == "Gmail")
            {
                AddChip(cell, 0, Color.Error, "Google / Gmail", Variant.Outlined, MailIcon);
            }
            else if (context.Provider == "Resend")
            {
                AddChip(cell, 1, Color.Dark, "Resend API", Variant.Outlined, BoltIcon);
            }
            else
            {
                AddChip(cell, 2, Color.Primary, "SMTP Estándar", Variant.Outlined, DnsIcon);
            }
        });
        AddTd(row, 2, "Uso / Propósito", cell =>
        {
            // Any purpose other than "Auth" or "Orders", including null, is shown as the
            // general-use chip.
            if (context.Purpose == "Auth")
            {
                AddChip(cell, 0, Color.Info, "Login / Seguridad 2FA");
            }
            else if (context.Purpose == "Orders")
            {
                AddChip(cell, 1, Color.Secondary, "Pedidos y Facturación");
            }
            else
            {
                AddChip(cell, 2, Color.Default, "Todos (General)");
            }
        });
        AddTd(row, 3, "Remitente (Sender)", cell =>
        {
            AddText(cell, 0, Typo.body2, context.FromName, "font-weight-bold");
            // Goes through Text and AddContent, so the angle brackets are escaped and show as
            // literal text, not as an HTML tag.
            AddText(cell, 1, Typo.caption, $"<{context.FromEmail}>", "mud-text-secondary");
        });
        // Shows host and port joined by a colon. A row with Host "smtp.example" and Port 587 shows
        // "smtp.example:587".
        AddTd(row, 4, "Servidor", cell => AddText(cell, 0, Typo.caption, $"{context.Host}:{context.Port}"));
        AddTd(row, 5, "Por Defecto", cell =>
        {
            if (context.IsDefault)
            {
                AddDefaultIcon(cell, 0);
            }
        });
        AddTd(row, 6, "Estado", cell =>
            AddChip(cell, 0, context.Inactive ? Color.Error : Color.Success, context.Inactive ? "Inactiva" : "Activa", Variant.Outlined));
        // Three icon buttons, each inside a tooltip. All capture this row's Id.
        AddTd(row, 7, "Acciones", cell =>
        {
            cell.OpenElement(0, "div");
            cell.AddAttribute(1, "class", "d-flex gap-1");
            AddTooltip(cell, 2, "Clonar servidor con otro Remitente (Sender)", tip =>
                AddIconButton(tip, 0, ContentCopyIcon, Color.Info, () => CloneEmailAccount(context.Id)));
            AddTooltip(cell, 3, "Editar Cuenta / Probar Envío", tip =>
                AddIconButton(tip, 0, EditIcon, Color.Primary, () => EditEmailAccount(context.Id)));
            AddTooltip(cell, 4, "Eliminar Cuenta", tip =>
                AddIconButton(tip, 0, DeleteIcon, Color.Error, () => DeleteEmailAccount(context.Id)));
            cell.CloseElement();
        });
    };

    /// <summary>
    /// The ARCA fields bind straight to Company properties. Every keystroke or value change writes
    /// to the shared object, with no separate save step here.
    /// </summary>
    private void RenderArcaSettings(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(grid =>
        {
            // xs 12 with no md makes these two fields full width at every breakpoint.
            AddItem(grid, 0, 12, null, item =>
                AddTextField(item, 0, "WSAA URL (Autenticación)", Company.ArcaWsaaUrl, value => Company.ArcaWsaaUrl = value,
                    helperText: "URL del servicio WSAA de AFIP"));
            AddItem(grid, 1, 12, null, item =>
                AddTextField(item, 0, "WSFE URL (Facturación)", Company.ArcaWswUrl, value => Company.ArcaWswUrl = value,
                    helperText: "URL del servicio WSFE/WSMTX de AFIP"));
            // md 8 here and md 4 on the point-of-sale field put the two on one row at medium width
            // and above.
            AddItem(grid, 2, 12, 8, item =>
                AddTextField(item, 0, "Padrón URL", Company.ArcaPadronUrl, value => Company.ArcaPadronUrl = value,
                    helperText: "URL del servicio de Padrón A4/A5 de ARCA"));
            AddItem(grid, 3, 12, 4, item =>
            {
                // A nullable int lets the point-of-sale field be cleared to null instead of being
                // forced to 0.
                item.OpenComponent<MudNumericField<int?>>(0);
                item.AddComponentParameter(1, "Label", "Punto de Venta");
                item.AddComponentParameter(2, "Variant", Variant.Outlined);
                item.AddComponentParameter(3, "HelperText", "Punto de venta configurado en AFIP (Ej: 1, 2, 0001)");
                item.AddComponentParameter(4, "Margin", Margin.Dense);
                item.AddComponentParameter(5, "Value", Company.ArcaPointOfSale);
                // The callback is created with this as receiver, so the component re-renders after
                // the value is written.
                item.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => Company.ArcaPointOfSale = value));
                item.CloseComponent();
            });
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The enable switch is always shown. The other ADA fields appear only while EnableCopilot is
    /// true.
    /// </summary>
    private void RenderAdaSettings(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddComponentParameter(1, "Spacing", 3);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(grid =>
        {
            AddItem(grid, 0, 12, 6, item =>
            {
                item.OpenElement(0, "div");
                item.AddAttribute(1, "class", "d-flex align-center justify-between pa-4 rounded-lg switch-card");
                item.AddAttribute(2, "style", "background: var(--mud-palette-background-grey); border-radius: 8px;");
                item.OpenElement(3, "div");
                AddText(item, 4, Typo.subtitle1, "Habilitar Asistente Ada Copilot", "font-weight-bold");
                AddText(item, 5, Typo.caption, "Activa las sugerencias cognitivas y análisis inteligente en el chat del ERP.", "mud-text-secondary");
                item.CloseElement();
                // Toggling the switch sets EnableCopilot, and the re-render that follows shows or
                // hides the rest of the form.
                item.OpenComponent<MudSwitch<bool>>(6);
                item.AddComponentParameter(7, "Color", Color.Primary);
                item.AddComponentParameter(8, "Value", Company.EnableCopilot);
                item.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Company.EnableCopilot = value));
                item.CloseComponent();
                item.CloseElement();
            });

            // Turning the switch off hides the fields but does not clear AiApiKey, AiModel or the
            // other stored values.
            if (Company.EnableCopilot)
            {
                // The Password input type masks the key on screen. The value is still held in
                // plain form on Company.
                AddItem(grid, 1, 12, 6, item =>
                    AddTextField(item, 0, "Clave de API de Gemini (API Key)", Company.AiApiKey, value => Company.AiApiKey = value,
                        placeholder: "Ingresa tu clave de API de Gemini...", inputType: InputType.Password));
                // The options come from the current provider's model list. If AiModel is not in
                // that list, the select shows a value that has no matching option.
                AddItem(grid, 2, 12, 6, item =>
                    AddSelect(item, 0, "Modelo Cognitivo", Company.AiModel,
                        EventCallback.Factory.Create<string>(this, value => Company.AiModel = value),
                        options =>
                        {
                            // Every select item here uses sequence 0. Repeating a sequence inside
                            // a loop is normal for render-tree loops.
                            foreach (var option in GetAvailableAdaModels())
                            {
                                AddSelectItem(options, 0, option.Code, option.Name);
                            }
                        }));
                AddItem(grid, 3, 12, 6, item =>
                {
                    item.OpenComponent<MudNumericField<int>>(0);
                    item.AddComponentParameter(1, "Label", "Tokens Máximos de Salida");
                    item.AddComponentParameter(2, "Variant", Variant.Outlined);
                    item.AddComponentParameter(3, "Margin", Margin.Dense);
                    // Min 100 and Max 8192 bound the spinner controls of the token field.
                    item.AddComponentParameter(4, "Min", 100);
                    item.AddComponentParameter(5, "Max", 8192);
                    item.AddComponentParameter(6, "Value", Company.CopilotMaxTokens);
                    item.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Company.CopilotMaxTokens = value));
                    item.CloseComponent();
                });
                // Bound to component state, not to Company. Changing it runs OnAdaProviderChanged,
                // which rewrites AiModel and AiBaseUrl.
                AddItem(grid, 4, 12, 6, item =>
                    AddSelect(item, 0, "Proveedor de IA (Ada)", SelectedAdaProvider,
                        EventCallback.Factory.Create<string>(this, OnAdaProviderChanged),
                        options =>
                        {
                            AddSelectItem(options, 0, "GEMINI", "Google Gemini (Flash / Pro)");
                            AddSelectItem(options, 1, "OPENAI", "OpenAI (GPT-4o / GPT-4o-mini)");
                            AddSelectItem(options, 2, "ANTHROPIC", "Anthropic Claude (3.7 Sonnet / 3.5 Haiku)");
                            AddSelectItem(options, 3, "GROQ", "Groq Cloud (Llama 3.3 Ultra-Low Latency)");
                            AddSelectItem(options, 4, "OLLAMA_CUSTOM", "Ollama / Endpoint Local Personalizado");
                            AddSelectItem(options, 5, "HEURISTIC_LOCAL", "Motor Heurístico Local ($0 · Sin Consumo de Tokens)");
                        }));
                // The option text joins the preset name and description with a dash.
                AddItem(grid, 5, 12, 6, item =>
                    AddSelect(item, 0, "Contexto Preconfigurado de Ada ERP (Ahorro de Tokens)", SelectedErpPresetCode,
                        EventCallback.Factory.Create<string>(this, value => SelectedErpPresetCode = value),
                        options =>
                        {
                            foreach (var preset in AvailableErpPresets)
                            {
                                AddSelectItem(options, 0, preset.Code, $"{preset.Name} — {preset.Description}");
                            }
                        }));
                // Editable after OnAdaProviderChanged sets it, so a hand-typed URL stays until the
                // provider changes again.
                AddItem(grid, 6, 12, null, item =>
                    AddTextField(item, 0, "URL Base de la API (Opcional)", Company.AiBaseUrl, value => Company.AiBaseUrl = value,
                        placeholder: "https://generativelanguage.googleapis.com/v1beta"));
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Tries each provider in a fixed order and returns the first one whose model list holds an
    /// entry matching the model. Returns null for a null or empty model, or when nothing matches.
    /// </summary>
    private static string? FindAdaProviderForModel(string? model)
    {
        if (string.IsNullOrEmpty(model)) return null;
        // The same six codes the provider select offers. A model listed under two providers
        // resolves to the one listed earlier here.
        foreach (var provider in new[] { "GEMINI", "OPENAI", "ANTHROPIC", "GROQ", "OLLAMA_CUSTOM", "HEURISTIC_LOCAL" })
        {
            foreach (var option in AdaProviderCode.GetModelsForProvider(provider))
            {
                if (option.Value == model) return provider;
            }
        }
        return null;
    }

    /// <summary>
    /// Wraps a string as a fragment through AddContent, so the text is HTML-encoded. A null string
    /// renders nothing.
    /// </summary>
    private static RenderFragment Text(string? text) => builder => builder.AddContent(0, text);

    /// <summary>
    /// Optional colour and class are emitted only when supplied, so MudText keeps its own defaults
    /// otherwise. The skipped sequence numbers stay reserved for their positions.
    /// </summary>
    private static void AddText(RenderTreeBuilder builder, int sequence, Typo typo, string? text, string? cssClass = null, Color? color = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", typo);
        if (color.HasValue)
        {
            builder.AddComponentParameter(2, "Color", color.Value);
        }
        if (cssClass != null)
        {
            builder.AddComponentParameter(3, "Class", cssClass);
        }
        builder.AddComponentParameter(4, "ChildContent", Text(text));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// An icon followed by an h6 title in one flex row. It is used for the card headers and the
    /// panel titles.
    /// </summary>
    private static void AddTitle(RenderTreeBuilder builder, int sequence, string icon, string title)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex align-center");
        builder.OpenComponent<MudIcon>(2);
        builder.AddComponentParameter(3, "Icon", icon);
        builder.AddComponentParameter(4, "Color", Color.Primary);
        builder.AddComponentParameter(5, "Class", "me-2");
        builder.CloseComponent();
        AddText(builder, 6, Typo.h6, title);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// An instance method because EventCallback.Factory.Create needs this component as receiver to
    /// re-render after the click handler completes.
    /// </summary>
    private void AddAddButton(RenderTreeBuilder builder, int sequence, string text, Func<Task> onClick)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudButton>(0);
        builder.AddComponentParameter(1, "Variant", Variant.Filled);
        builder.AddComponentParameter(2, "Color", Color.Primary);
        builder.AddComponentParameter(3, "StartIcon", AddIcon);
        builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        builder.AddComponentParameter(5, "ChildContent", Text(text));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Generic over the row type, so both tables share one builder. Items, loading state and the
    /// three templates are passed straight through to MudTable.
    /// </summary>
    private static void AddTable<T>(RenderTreeBuilder builder, int sequence, IEnumerable<T> items, bool loading,
        RenderFragment headerContent, RenderFragment<T> rowTemplate, RenderFragment noRecordsContent)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudTable<T>>(0);
        builder.AddComponentParameter(1, "Items", items);
        builder.AddComponentParameter(2, "Hover", true);
        builder.AddComponentParameter(3, "Dense", true);
        builder.AddComponentParameter(4, "Striped", true);
        builder.AddComponentParameter(5, "Bordered", true);
        // While loading is true the table shows MudTable's loading state.
        builder.AddComponentParameter(6, "Loading", loading);
        builder.AddComponentParameter(7, "Elevation", 0);
        builder.AddComponentParameter(8, "HeaderContent", headerContent);
        builder.AddComponentParameter(9, "RowTemplate", rowTemplate);
        builder.AddComponentParameter(10, "NoRecordsContent", noRecordsContent);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The inline style is set only when given. The action columns use it for a fixed width.
    /// </summary>
    private static void AddTh(RenderTreeBuilder builder, int sequence, string text, string? style = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudTh>(0);
        if (style != null)
        {
            builder.AddComponentParameter(1, "Style", style);
        }
        builder.AddComponentParameter(2, "ChildContent", Text(text));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// DataLabel gives the cell its column name, which MudTable can use when it lays rows out as
    /// stacked cards.
    /// </summary>
    private static void AddTd(RenderTreeBuilder builder, int sequence, string dataLabel, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudTd>(0);
        builder.AddComponentParameter(1, "DataLabel", dataLabel);
        builder.AddComponentParameter(2, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Centred, vertically padded text for an empty table, with content from a fragment so callers
    /// can mix text and markup.
    /// </summary>
    private static void AddEmptyText(RenderTreeBuilder builder, int sequence, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Align", Align.Center);
        builder.AddComponentParameter(2, "Class", "py-4");
        builder.AddComponentParameter(3, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Always small. Variant and icon are optional, and when omitted the chip uses MudChip's
    /// defaults.
    /// </summary>
    private static void AddChip(RenderTreeBuilder builder, int sequence, Color color, string text, Variant? variant = null, string? icon = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudChip<string>>(0);
        builder.AddComponentParameter(1, "Color", color);
        if (variant.HasValue)
        {
            builder.AddComponentParameter(2, "Variant", variant.Value);
        }
        builder.AddComponentParameter(3, "Size", Size.Small);
        if (icon != null)
        {
            builder.AddComponentParameter(4, "Icon", icon);
        }
        builder.AddComponentParameter(5, "ChildContent", Text(text));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The icon used in the default-flag column of both tables.
    /// </summary>
    private static void AddDefaultIcon(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudIcon>(0);
        builder.AddComponentParameter(1, "Icon", CheckCircleIcon);
        builder.AddComponentParameter(2, "Color", Color.Success);
        builder.AddComponentParameter(3, "Size", Size.Small);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// An instance method for the same reason as AddAddButton. Each click handler runs through a
    /// callback tied to this component.
    /// </summary>
    private void AddIconButton(RenderTreeBuilder builder, int sequence, string icon, Color color, Func<Task> onClick)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudIconButton>(0);
        builder.AddComponentParameter(1, "Icon", icon);
        builder.AddComponentParameter(2, "Size", Size.Small);
        builder.AddComponentParameter(3, "Color", color);
        builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Wraps any fragment in a tooltip showing the given text.
    /// </summary>
    private static void AddTooltip(RenderTreeBuilder builder, int sequence, string text, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudTooltip>(0);
        builder.AddComponentParameter(1, "Text", text);
        builder.AddComponentParameter(2, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Text is passed as the panel's Text parameter while TitleContent draws the icon and title.
    /// The panel starts collapsed.
    /// </summary>
    private static void AddPanel(RenderTreeBuilder builder, int sequence, string text, string icon, string title, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudExpansionPanel>(0);
        builder.AddComponentParameter(1, "Text", text);
        builder.AddComponentParameter(2, "Expanded", false);
        builder.AddComponentParameter(3, "TitleContent", (RenderFragment)(titleBuilder => AddTitle(titleBuilder, 0, icon, title)));
        builder.AddComponentParameter(4, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// xs is always set. md is added only when given, so a null md leaves the xs width for medium
    /// screens too.
    /// </summary>
    private static void AddItem(RenderTreeBuilder builder, int sequence, int xs, int? md, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", xs);
        if (md.HasValue)
        {
            builder.AddComponentParameter(2, "md", md.Value);
        }
        builder.AddComponentParameter(3, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds an outlined dense text field. It is an instance method because the change callback
    /// must re-render this component after writing the value.
    /// </summary>
    private void AddTextField(RenderTreeBuilder builder, int sequence, string label, string? value, Action<string> onChanged,
        string? helperText = null, string? placeholder = null, InputType? inputType = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudTextField<string>>(0);
        builder.AddComponentParameter(1, "Label", label);
        builder.AddComponentParameter(2, "Variant", Variant.Outlined);
        if (helperText != null)
        {
            builder.AddComponentParameter(3, "HelperText", helperText);
        }
        builder.AddComponentParameter(4, "Margin", Margin.Dense);
        if (inputType.HasValue)
        {
            builder.AddComponentParameter(5, "InputType", inputType.Value);
        }
        if (placeholder != null)
        {
            builder.AddComponentParameter(6, "Placeholder", placeholder);
        }
        builder.AddComponentParameter(7, "Value", value);
        // onChanged is a plain Action, wrapped here so the framework re-renders after it writes to
        // Company.
        builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, onChanged));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Static because the caller already supplies a finished EventCallback, so no receiver is
    /// needed here.
    /// </summary>
    private static void AddSelect(RenderTreeBuilder builder, int sequence, string label, string? value, EventCallback<string> valueChanged, RenderFragment options)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudSelect<string>>(0);
        builder.AddComponentParameter(1, "Label", label);
        builder.AddComponentParameter(2, "Variant", Variant.Outlined);
        builder.AddComponentParameter(3, "Margin", Margin.Dense);
        builder.AddComponentParameter(5, "Value", value);
        builder.AddComponentParameter(6, "ValueChanged", valueChanged);
        builder.AddComponentParameter(7, "ChildContent", options);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Text supplies the label shown in the list, while value is the string written back to the
    /// bound property.
    /// </summary>
    private static void AddSelectItem(RenderTreeBuilder builder, int sequence, string value, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudSelectItem<string>>(0);
        builder.AddComponentParameter(1, "Value", value);
        builder.AddComponentParameter(2, "ChildContent", Text(text));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
