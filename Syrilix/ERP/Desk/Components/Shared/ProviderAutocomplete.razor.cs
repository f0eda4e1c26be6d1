using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Models.Admin.Provider;
using Syrilix.Shared.Messages;
using static Syrilix.Shared.Messages.Err;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Shared;

/// <summary>
/// Componente autocomplete para seleccionar proveedores con búsqueda en tiempo real.
/// Busca por CUIT y nombre usando MudAutocomplete.
/// </summary>
public partial class ProviderAutocomplete
{
    [Inject] private IProviderService ProviderService { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;

    /// <summary>
    /// El ID del proveedor seleccionado (two-way binding).
    /// </summary>
    [Parameter]
    public Guid? SelectedProviderId { get; set; }

    /// <summary>
    /// Callback cuando cambia el ID del proveedor seleccionado.
    /// </summary>
    [Parameter]
    public EventCallback<Guid?> SelectedProviderIdChanged { get; set; }

    /// <summary>
    /// Callback cuando se selecciona un proveedor (retorna el ID).
    /// </summary>
    [Parameter]
    public EventCallback<Guid?> OnProviderSelected { get; set; }

    /// <summary>
    /// Callback cuando se selecciona un proveedor (retorna el item completo).
    /// </summary>
    [Parameter]
    public EventCallback<LookupItemDTO?> OnItemChanged { get; set; }

    /// <summary>
    /// Indica si el autocomplete tiene una apariencia compacta (dense).
    /// </summary>
    [Parameter]
    public bool Dense { get; set; } = false;

    /// <summary>
    /// Indica si el campo es requerido.
    /// </summary>
    [Parameter]
    public bool Required { get; set; } = false;

    /// <summary>
    /// Indica si el campo está deshabilitado.
    /// </summary>
    [Parameter]
    public bool Disabled { get; set; } = false;

    /// <summary>
    /// Indica si el campo es de solo lectura.
    /// </summary>
    [Parameter]
    public bool ReadOnly { get; set; } = false;

    /// <summary>
    /// Indica si se puede limpiar la selección.
    /// </summary>
    [Parameter]
    public bool Clearable { get; set; } = false;

    /// <summary>
    /// Margen del componente.
    /// </summary>
    [Parameter]
    public Margin? Margin { get; set; } = null;

    /// <summary>
    /// Indica si se debe limpiar el SelectedProviderId después de seleccionar un proveedor.
    /// Útil cuando se usa para agregar proveedores a una lista, sin dejar el proveedor seleccionado.
    /// </summary>
    [Parameter]
    public bool ClearAfterSelect { get; set; } = false;

    /// <summary>
    /// IDs de proveedores a excluir de los resultados de búsqueda.
    /// Útil para evitar duplicados en listas.
    /// </summary>
    [Parameter]
    public IEnumerable<Guid>? ExcludedIds { get; set; }

    private MudAutocomplete<LookupItemDTO>? _autocomplete;
    /// <summary>
    /// Keyed by provider id and filled from search results, selections and LoadProviderAsync.
    /// Nothing here removes entries, so it keeps growing for the component's lifetime.
    /// </summary>
    private readonly Dictionary<Guid, LookupItemDTO> _providerCache = [];

    /// <summary>
    /// Gets the currently selected provider as a LookupItemDTO.
    /// </summary>
    private LookupItemDTO? SelectedProvider
    {
        get
        {
            if (!SelectedProviderId.HasValue)
            {
                return null;
            }

            // Null until the id is cached, so a preset SelectedProviderId shows no text until
            // LoadProviderAsync or a search adds its entry.
            return _providerCache.GetValueOrDefault(SelectedProviderId.Value);
        }
    }

    /// <summary>
    /// Función de búsqueda que filtra los proveedores según el texto ingresado.
    /// Busca por CUIT y nombre del proveedor.
    /// </summary>
    private async Task<IEnumerable<LookupItemDTO>> SearchProviders(string? value, CancellationToken cancellationToken)
    {
        // Si el valor está vacío o es muy corto, retornar lista vacía
        if (string.IsNullOrWhiteSpace(value) || value.Length < 2)
        {
            // Fewer than two characters makes no service call: "a" returns nothing, "ab" searches.
            // Length counts the raw text, so " a" still searches.
            return [];
        }

        try
        {
            // OnlyActive false sends null rather than false.
            LookupRequest request = new()
            {
                SearchTerm = value,
                Active = OnlyActive ? true : null
            };

            ServiceResponse<IReadOnlyList<LookupItemDTO>> response = await ProviderService.GetProviderLookupAsync(request, cancellationToken);

            // A search that was superseded while awaiting is dropped here; the exception is caught
            // below and yields an empty list.
            cancellationToken.ThrowIfCancellationRequested();

            if (response != null && response.Status && response.Data != null)
            {
                IReadOnlyList<LookupItemDTO> providers = response.Data;

                // Cache providers for SelectedProvider
                foreach (LookupItemDTO provider in providers)
                {
                    // Every returned provider is cached, excluded ones included, so an id that is
                    // both selected and excluded still resolves in SelectedProvider.
                    _providerCache[provider.AsGuid()] = provider;
                }

                // Filtrar proveedores excluidos
                if (ExcludedIds != null)
                {
                    // ExcludedIds is read again on each search, so changes to the caller's
                    // collection apply from the next search on.
                    HashSet<Guid> excludedSet = ExcludedIds.ToHashSet();
                    return [.. providers.Where(i => !excludedSet.Contains(i.AsGuid()))];
                }

                return providers;
            }

            // No message is shown for a search that was cancelled while it failed.
            if (!cancellationToken.IsCancellationRequested)
            {
                Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
            }

            return [];
        }
        catch (OperationCanceledException)
        {
            // User typed again - normal behavior
            return [];
        }
        catch (Exception ex)
        {
            if (!cancellationToken.IsCancellationRequested)
            {
                Snackbar.Add(Net.SimpleStatusError, Severity.Error, ex.Message);
            }

            return [];
        }
    }

    /// <summary>
    /// Llamado cuando cambia el valor seleccionado en el autocomplete.
    /// </summary>
    private async Task OnValueChanged(LookupItemDTO? provider)
    {
        // Always cache the provider so SelectedProvider can find it,
        // regardless of whether we clear the selection afterwards.
        if (provider != null)
        {
            _providerCache[provider.AsGuid()] = provider;

            if (ClearAfterSelect)
            {
                // Clear the binding BEFORE invoking callbacks so the consumer's handler
                // reloads the list from a clean state (SelectedProviderId = null → no inline
                // exclusion filter). MudBlazor will re-set Value after callbacks return but
                // we immediately call ClearAsync() after to wipe the display text.
                SelectedProviderId = null;
                await SelectedProviderIdChanged.InvokeAsync(null);

                if (OnProviderSelected.HasDelegate)
                {
                    // The consumer gets the picked id even though the bound value is already null.
                    await OnProviderSelected.InvokeAsync(provider.AsGuid());
                }

                if (OnItemChanged.HasDelegate)
                {
                    await OnItemChanged.InvokeAsync(provider);
                }

                // Limpiar el autocomplete después de seleccionar
                if (_autocomplete != null)
                {
                    await _autocomplete.ClearAsync();
                }

                StateHasChanged();
                // Returns here so the trailing OnItemChanged call below does not fire a second
                // time.
                return;
            }

            // Set locally before notifying so this component renders the new selection even if the
            // parent does not bind the value back.
            SelectedProviderId = provider.AsGuid();
            await SelectedProviderIdChanged.InvokeAsync(provider.AsGuid());

            if (OnProviderSelected.HasDelegate)
            {
                await OnProviderSelected.InvokeAsync(provider.AsGuid());
            }
        }
        else
        {
            SelectedProviderId = null;
            await SelectedProviderIdChanged.InvokeAsync(null);

            if (OnProviderSelected.HasDelegate)
            {
                await OnProviderSelected.InvokeAsync(null);
            }
        }

        // Runs for both a pick and a clear; on a clear the callback receives null.
        if (OnItemChanged.HasDelegate)
        {
            await OnItemChanged.InvokeAsync(provider);
        }
    }

    /// <summary>
    /// Carga un proveedor específico por ID (usado cuando ya hay un proveedor seleccionado).
    /// </summary>
    private async Task LoadProviderAsync(Guid providerId)
    {
        try
        {
            ServiceResponse<GetProviderResponse> response = await ProviderService.GetProviderAsync(providerId);

            if (response != null && response.Status && response.Data != null)
            {
                // The label is "Cuit - Name": Cuit 30111 with Name Norte gives "30111 - Norte".
                LookupItemDTO lookupItem = new()
                {
                    Id = response.Data.ProviderId,
                    Name = $"{response.Data.Cuit} - {response.Data.Name}"
                };

                // Stored under the requested id, not under response.Data.ProviderId.
                _providerCache[providerId] = lookupItem;
                // The name arrives after the first render, so a re-render is needed to show it.
                StateHasChanged();
            }
        }
        catch
        {
            // Silently fail - the component will work without pre-caching
        }
    }

    /// <summary>
    /// Override para pre-cargar el proveedor seleccionado si existe.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // Pre-cargar el proveedor si hay un SelectedProviderId pero no está en cache
        if (SelectedProviderId.HasValue && !_providerCache.ContainsKey(SelectedProviderId.Value))
        {
            // A failed load caches nothing, so it is tried again on every later parameter update
            // until it succeeds.
            await LoadProviderAsync(SelectedProviderId.Value);
        }
    }
}
