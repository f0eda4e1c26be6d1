/*
 * Code-behind for a company admin tab that edits the online store settings held in the bound
 * Company request. It also manages store banners and shipping zones through the company service,
 * uploads store images, and runs a Zipnova connection test. On start it loads the warehouse
 * lookup, the banners and the shipping zones one after another. Images go through one shared
 * upload helper; the returned URL goes either into Company, which is then raised through
 * CompanyChanged, or into the banner draft. Banners and zones are edited as detached drafts shown
 * while an editing flag is set. A successful save or delete reloads the list from the service.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Store;
using Syrilix.ERP.Models.Admin.Company;
using Syrilix.ERP.Models.Store;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs;

public partial class EcommerceStoreTab : ComponentBase
{
    [Inject] private IWarehouseService WarehouseService { get; set; } = null!;
    [Inject] private ICompanyService CompanyService { get; set; } = null!;
    [Inject] private IStoreClientService StoreClientService { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;

    /// <summary>
    /// Two-way bound model; upload handlers change this same instance in place and then raise
    /// CompanyChanged so the parent sees the new value.
    /// </summary>
    [Parameter] public SaveCompanyRequest Company { get; set; } = null!;
    [Parameter] public EventCallback<SaveCompanyRequest> CompanyChanged { get; set; }

    private MudForm? _form;
    private bool _isEditingBanner;
    private bool _isUploadingMedia;
    private bool _isEditingZone;
    /// <summary>
    /// These three fields hold the Zipnova test state: the busy flag, and the outcome and text of
    /// the last test.
    /// </summary>
    private bool _isTestingZipnova;
    private bool _zipnovaTestSuccess;
    private string? _zipnovaTestMessage;
    private List<LookupItemDTO> _warehouses = [];
    private List<StoreBannerItem> _banners = new();
    /// <summary>
    /// Working copy for the banner editor, kept apart from the _banners entries so cancelling
    /// discards edits without touching the list.
    /// </summary>
    private SaveStoreBannerRequest _editingBanner = new();
    private List<StoreShippingZoneItem> _shippingZones = new();
    private StoreShippingZoneItem _editingZone = new();
    /// <summary>
    /// Destination zip used only by the Zipnova test; if it is blank at test time, TestZipnovaAsync
    /// falls back to the same value.
    /// </summary>
    private string _testDestinationZip = "1425";

    /// <summary>
    /// The three loads run in sequence. Each catches its own exceptions, so a failing warehouse
    /// lookup still lets banners and zones load.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await LoadWarehousesAsync();
        await LoadBannersAsync();
        await LoadShippingZonesAsync();
    }

    private async Task LoadWarehousesAsync()
    {
        try
        {
            var resp = await WarehouseService.GetWarehouseLookupAsync(new LookupRequest());
            // A response with Status false or null Data leaves the previous list unchanged and
            // shows no message; only an exception produces the warning below.
            if (resp.Status && resp.Data != null) _warehouses = resp.Data.ToList();
        }
        catch (Exception ex)
        {
            Snackbar.Add(Err.Ui.ActionError, Severity.Warning, "cargar depósitos", ex.Message);
        }
    }

    private async Task LoadBannersAsync()
    {
        try
        {
            var resp = await CompanyService.GetStoreBannersAsync();
            if (resp.Status && resp.Data != null) _banners = resp.Data;
        }
        catch (Exception ex)
        {
            Snackbar.Add(Err.Ui.ActionError, Severity.Warning, "cargar banners", ex.Message);
        }
    }

    private async Task LoadShippingZonesAsync()
    {
        try
        {
            var resp = await CompanyService.GetStoreShippingZonesAsync();
            if (resp.Status && resp.Data != null) _shippingZones = resp.Data;
        }
        catch (Exception ex)
        {
            Snackbar.Add(Err.Ui.ActionError, Severity.Warning, "cargar zonas de envío", ex.Message);
        }
    }

    /// <summary>
    /// Returns the stored media URL, or null if there is no file, the file is too large, the
    /// service reports failure, or an exception occurs. Every null case except a missing file shows
    /// its own snackbar. The 5 MB limit is 5 * 1024 * 1024 = 5,242,880 bytes.
    /// </summary>
    private async Task<string?> UploadMediaFileAsync(IBrowserFile? file, string mediaType)
    {
        if (file == null) return null;
        if (file.Size > 5 * 1024 * 1024)
        {
            Snackbar.Add(Err.Ui.FileMaxSize5MbExceeded, Severity.Warning);
            return null;
        }

        // The flag is set and a render forced before the first await so the busy state shows
        // during the upload; the finally block clears it on every path.
        _isUploadingMedia = true;
        StateHasChanged();

        try
        {
            // The read limit must match the size check above, because OpenReadStream without an
            // argument allows only 500 KB and would throw for larger files that passed the check.
            using var stream = file.OpenReadStream(5 * 1024 * 1024);
            using var ms = new MemoryStream();
            // The whole file is buffered in memory and copied once more by ToArray, so at most
            // about twice the 5 MB limit is held at once.
            await stream.CopyToAsync(ms);

            using var content = new MultipartFormDataContent();
            var byteContent = new ByteArrayContent(ms.ToArray());
            // Browsers can report an empty content type, so the generic binary type is used in
            // that case.
            byteContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(string.IsNullOrWhiteSpace(file.ContentType) ? "application/octet-stream" : file.ContentType);
            // The request carries three parts: companyId, mediaType and the file under the
            // browser's original file name.
            content.Add(new StringContent(Company.CompanyId.ToString()), "companyId");
            content.Add(new StringContent(mediaType), "mediaType");
            content.Add(byteContent, "file", file.Name);

            var resp = await CompanyService.UploadStoreMediaAsync(content);
            // Success needs both a true Status and a non-empty URL. A true Status with an empty
            // URL goes to the error path, and the message reads "Desconocido" when the response
            // carries no error text.
            if (resp.Status && !string.IsNullOrEmpty(resp.Data))
            {
                Snackbar.Add("Imagen subida con éxito.", Severity.Success);
                return resp.Data;
            }
            Snackbar.Add(Err.Ui.ActionError, Severity.Error, "subir imagen", resp.Error?.ErrorMessage ?? "Desconocido");
            return null;
        }
        catch (Exception ex)
        {
            Snackbar.Add("Excepción al subir imagen: " + ex.Message, Severity.Error);
            return null;
        }
        finally
        {
            _isUploadingMedia = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// The cursor, hero and about handlers only update the bound model and notify the parent.
    /// Nothing in them saves the company.
    /// </summary>
    private async Task UploadCursorImageAsync(InputFileChangeEventArgs e)
    {
        var url = await UploadMediaFileAsync(e.File, "cursor");
        if (!string.IsNullOrEmpty(url))
        {
            Company.StoreCustomCursorUrl = url;
            await CompanyChanged.InvokeAsync(Company);
        }
    }

    private async Task UploadHeroImageAsync(InputFileChangeEventArgs e)
    {
        var url = await UploadMediaFileAsync(e.File, "hero");
        if (!string.IsNullOrEmpty(url))
        {
            Company.StoreHeroImageUrl = url;
            await CompanyChanged.InvokeAsync(Company);
        }
    }

    private async Task UploadAboutImageAsync(InputFileChangeEventArgs e)
    {
        var url = await UploadMediaFileAsync(e.File, "about");
        if (!string.IsNullOrEmpty(url))
        {
            Company.StoreAboutImageUrl = url;
            await CompanyChanged.InvokeAsync(Company);
        }
    }

    // ── Banners ──────────────────────────────────────────────────

    private async Task UploadBannerImageAsync(InputFileChangeEventArgs e)
    {
        // A banner image goes only into the draft; it is stored when SaveBannerAsync sends the
        // draft.
        var url = await UploadMediaFileAsync(e.File, "banner");
        if (!string.IsNullOrEmpty(url))
        {
            _editingBanner.ImageUrl = url;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Guid.Empty marks a banner that has not been saved yet. The order goes after the loaded
    /// banners, so with 3 banners the new one gets DisplayOrder 4.
    /// </summary>
    private void StartNewBanner()
    {
        _editingBanner = new SaveStoreBannerRequest
        {
            Id = Guid.Empty,
            DisplayOrder = _banners.Count + 1,
            Inactive = false
        };
        _isEditingBanner = true;
    }

    private void EditBanner(StoreBannerItem banner)
    {
        // Copies each field into a new request so that edits in the form do not change the
        // displayed list item before a save and reload.
        _editingBanner = new SaveStoreBannerRequest
        {
            Id = banner.Id,
            Title = banner.Title,
            Subtitle = banner.Subtitle,
            ImageUrl = banner.ImageUrl,
            MobileImageUrl = banner.MobileImageUrl,
            LinkUrl = banner.LinkUrl,
            DisplayOrder = banner.DisplayOrder,
            Inactive = banner.Inactive
        };
        _isEditingBanner = true;
    }

    private void CancelEditBanner()
    {
        _isEditingBanner = false;
        _editingBanner = new SaveStoreBannerRequest();
    }

    private async Task SaveBannerAsync()
    {
        // The image URL is the only field checked before sending. It can come from the upload or
        // be entered directly.
        if (string.IsNullOrWhiteSpace(_editingBanner.ImageUrl))
        {
            Snackbar.Add("Debe ingresar o subir una imagen para el banner.", Severity.Warning);
            return;
        }

        try
        {
            var resp = await CompanyService.SaveStoreBannerAsync(_editingBanner);
            if (resp.Status)
            {
                Snackbar.Add("Banner guardado exitosamente.", Severity.Success);
                // On success the editor closes and the list is fetched again. On failure or
                // exception the editor stays open with the draft kept, so the user can retry.
                _isEditingBanner = false;
                await LoadBannersAsync();
            }
            else
            {
                Snackbar.Add(Err.Ui.ActionError, Severity.Error, "guardar banner", resp.Error?.ErrorMessage);
            }
        }
        catch (Exception ex)
        {
            Snackbar.Add("Excepción al guardar banner: " + ex.Message, Severity.Error);
        }
    }

    private async Task DeleteBannerAsync(Guid id)
    {
        try
        {
            var resp = await CompanyService.DeleteStoreBannerAsync(id);
            if (resp.Status)
            {
                Snackbar.Add("Banner eliminado.", Severity.Success);
                // The list is reloaded only after a successful delete. A failed delete leaves the
                // shown list as it was.
                await LoadBannersAsync();
            }
            else
            {
                Snackbar.Add(Err.Ui.ActionError, Severity.Error, "eliminar banner", resp.Error?.ErrorMessage);
            }
        }
        catch (Exception ex)
        {
            Snackbar.Add("Excepción al eliminar banner: " + ex.Message, Severity.Error);
        }
    }

    // ── Zonas de Envío ──────────────────────────────────────────

    private void StartNewZone()
    {
        // The company zip code, trimmed, is the default range for a new zone. A blank zip falls
        // back to "2000".
        var defaultZip = !string.IsNullOrWhiteSpace(Company.ZipCode) ? Company.ZipCode.Trim() : "2000";
        // A new zone starts from preset values, gets Guid.Empty as its unsaved Id, and is ordered
        // after the loaded zones, e.g. 2 zones give DisplayOrder 3.
        _editingZone = new StoreShippingZoneItem
        {
            Id = Guid.Empty,
            Name = "Nueva Zona de Reparto",
            ZoneType = "LocalCadete",
            CarrierName = "Cadete / Reparto Propio",
            ZipCodeRanges = defaultZip,
            BaseCost = 3500,
            CostPerKg = 0,
            IncludedWeightKg = 5,
            MaxWeightKg = 25,
            FreeShippingThreshold = 40000,
            EstimatedDaysLabel = "Llega en 24 hs hábiles",
            DisplayOrder = _shippingZones.Count + 1,
            Inactive = false
        };
        _isEditingZone = true;
    }

    private void EditZone(StoreShippingZoneItem zone)
    {
        // Field-by-field copy, so cancelling an edit leaves the listed zone untouched.
        _editingZone = new StoreShippingZoneItem
        {
            Id = zone.Id,
            Name = zone.Name,
            Description = zone.Description,
            ZoneType = zone.ZoneType,
            CarrierName = zone.CarrierName,
            ZipCodeRanges = zone.ZipCodeRanges,
            StateNames = zone.StateNames,
            MaxDistanceKm = zone.MaxDistanceKm,
            BaseCost = zone.BaseCost,
            CostPerKg = zone.CostPerKg,
            IncludedWeightKg = zone.IncludedWeightKg,
            MaxWeightKg = zone.MaxWeightKg,
            FreeShippingThreshold = zone.FreeShippingThreshold,
            EstimatedDaysLabel = zone.EstimatedDaysLabel,
            DisplayOrder = zone.DisplayOrder,
            Inactive = zone.Inactive
        };
        _isEditingZone = true;
    }

    private void CancelEditZone()
    {
        _isEditingZone = false;
        _editingZone = new StoreShippingZoneItem();
    }

    private async Task SaveZoneAsync()
    {
        // Only the name is checked here. Ranges, costs and weights go to the service as entered.
        if (string.IsNullOrWhiteSpace(_editingZone.Name))
        {
            Snackbar.Add("El nombre de la zona es obligatorio.", Severity.Warning);
            return;
        }

        try
        {
            var resp = await CompanyService.SaveStoreShippingZoneAsync(_editingZone);
            if (resp.Status)
            {
                Snackbar.Add("Zona de envío guardada.", Severity.Success);
                _isEditingZone = false;
                await LoadShippingZonesAsync();
            }
            else
            {
                Snackbar.Add(Err.Ui.ActionError, Severity.Error, "guardar zona", resp.Error?.ErrorMessage);
            }
        }
        catch (Exception ex)
        {
            Snackbar.Add("Excepción al guardar zona: " + ex.Message, Severity.Error);
        }
    }

    private async Task DeleteZoneAsync(Guid id)
    {
        try
        {
            var resp = await CompanyService.DeleteStoreShippingZoneAsync(id);
            if (resp.Status)
            {
                Snackbar.Add("Zona de envío eliminada.", Severity.Success);
                await LoadShippingZonesAsync();
            }
            else
            {
                Snackbar.Add(Err.Ui.ActionError, Severity.Error, "eliminar zona", resp.Error?.ErrorMessage);
            }
        }
        catch (Exception ex)
        {
            Snackbar.Add("Excepción al eliminar zona: " + ex.Message, Severity.Error);
        }
    }

    /// <summary>
    /// Creates three zones: a local one on the company zip, a regional zip range, and a "*" range
    /// for shipping arranged with the seller. Their DisplayOrder is fixed at 1 to 3 whatever zones
    /// already exist.
    /// </summary>
    private async Task SeedPresetZonesAsync()
    {
        var defaultZip = !string.IsNullOrWhiteSpace(Company.ZipCode) ? Company.ZipCode.Trim() : "2000";
        var presets = new List<StoreShippingZoneItem>
        {
            new StoreShippingZoneItem
            {
                Name = "Cadete Local (Misma Ciudad)",
                Description = "Entrega rápida en el día o 24 hs con cadete propio",
                ZoneType = "LocalCadete",
                CarrierName = "Cadete Propio",
                ZipCodeRanges = defaultZip,
                MaxDistanceKm = 15,
                BaseCost = 3500,
                CostPerKg = 0,
                IncludedWeightKg = 10,
                MaxWeightKg = 25,
                FreeShippingThreshold = 45000,
                EstimatedDaysLabel = "Llega hoy o en 24 hs hábiles",
                DisplayOrder = 1,
                Inactive = false
            },
            new StoreShippingZoneItem
            {
                Name = "Cordón Regional hasta 100 km (Comisionista / Flete)",
                Description = "Localidades vecinas hasta 100 km de distancia por comisionista o reparto regional",
                ZoneType = "Regional100Km",
                CarrierName = "Comisionista Regional",
                ZipCodeRanges = "2100-2299",
                MaxDistanceKm = 100,
                BaseCost = 7500,
                CostPerKg = 650,
                IncludedWeightKg = 5,
                MaxWeightKg = 50,
                FreeShippingThreshold = 95000,
                EstimatedDaysLabel = "Llega en 48 a 72 hs hábiles",
                DisplayOrder = 2,
                Inactive = false
            },
            new StoreShippingZoneItem
            {
                Name = "Envío a Coordinar entre Comprador y Vendedor",
                Description = "Coordinación personalizada de transporte, expreso o comisionista según destino",
                ZoneType = "Coordinate",
                CarrierName = "A coordinar con el vendedor",
                ZipCodeRanges = "*",
                BaseCost = 0,
                CostPerKg = 0,
                IncludedWeightKg = 0,
                EstimatedDaysLabel = "A coordinar horario y transporte por WhatsApp",
                DisplayOrder = 3,
                Inactive = false
            }
        };

        try
        {
            // Presets are saved one at a time. An exception stops the loop, and presets saved
            // before it stay in place.
            foreach (var p in presets)
            {
                await CompanyService.SaveStoreShippingZoneAsync(p);
            }
            // This message is shown once the loop finishes without an exception; the Status of
            // each save is not read here.
            Snackbar.Add("Zonas preset (Local + Regional 100 km) creadas exitosamente.", Severity.Success);
            await LoadShippingZonesAsync();
        }
        catch (Exception ex)
        {
            Snackbar.Add(Err.Ui.ActionError, Severity.Error, "crear presets", ex.Message);
        }
    }

    // ── Zipnova Test ─────────────────────────────────────────────

    private async Task TestZipnovaAsync()
    {
        // Account ID and API token are required before testing; origin ID, origin zip and secret
        // may be blank.
        if (string.IsNullOrWhiteSpace(Company.StoreZipnovaAccountId) || string.IsNullOrWhiteSpace(Company.StoreZipnovaApiToken))
        {
            Snackbar.Add("Complete Account ID y API Token de Zipnova antes de probar.", Severity.Warning);
            return;
        }

        _isTestingZipnova = true;
        // The previous result text is cleared before the render so an old outcome is not shown
        // while the new test runs.
        _zipnovaTestMessage = null;
        StateHasChanged();

        try
        {
            var req = new StoreZipnovaTestRequest
            {
                AccountId = Company.StoreZipnovaAccountId,
                OriginId = Company.StoreZipnovaOriginId,
                OriginZipCode = string.IsNullOrWhiteSpace(Company.StoreZipnovaOriginZipCode) ? (Company.ZipCode ?? "2000") : Company.StoreZipnovaOriginZipCode,
                ApiToken = Company.StoreZipnovaApiToken,
                ApiSecret = Company.StoreZipnovaApiSecret,
                TestDestinationZipCode = string.IsNullOrWhiteSpace(_testDestinationZip) ? "1425" : _testDestinationZip.Trim()
            };

            var resp = await StoreClientService.TestZipnovaConnectionAsync(req);
            // A successful call can still report Connected false. The service's message is then
            // shown as a warning rather than a success.
            if (resp.Status && resp.Data != null)
            {
                _zipnovaTestSuccess = resp.Data.Connected;
                _zipnovaTestMessage = resp.Data.Message;
                Snackbar.Add(resp.Data.Message, resp.Data.Connected ? Severity.Success : Severity.Warning);
            }
            else
            {
                _zipnovaTestSuccess = false;
                // A failed response with no error text gets a generic message, so the result area
                // is never left empty after a failure.
                _zipnovaTestMessage = resp.Error?.ErrorMessage ?? "Error al probar conexión con Zipnova.";
                Snackbar.Add(_zipnovaTestMessage, Severity.Error);
            }
        }
        catch (Exception ex)
        {
            _zipnovaTestSuccess = false;
            _zipnovaTestMessage = ex.Message;
            Snackbar.Add(Err.Ui.ActionError, Severity.Error, "conectar con Zipnova", ex.Message);
        }
        finally
        {
            // Always clears the busy flag and re-renders, so the test can be run again after
            // success, failure or an exception.
            _isTestingZipnova = false;
            StateHasChanged();
        }
    }
}
