/*
 * Blazor tab that lists a company's fiscal certificates and lets the user upload, delete, generate
 * and diagnose them. The file pickers buffer the chosen certificate, key and optional request file
 * into byte arrays. UploadCertificate then posts those arrays as one multipart form through a
 * named HTTP client. Listing, deletion, generation and diagnostics go through injected service
 * interfaces, and each successful change reloads the list through LoadCertificates. Diagnostic
 * results are cached per certificate id, and GetCertificateStatusInfo merges them with the listed
 * expiration data to choose a status label and colors.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Models.Admin.Company;
using Syrilix.Shared.AFIP.DTOs;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Logging;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs;

public partial class FiscalCertificatesTab : ComponentBase
{
	[Inject]
	private ICompanyService CompanyService { get; set; } = null!;

	[Inject]
	private IAfipService AfipService { get; set; } = null!;

	[Inject]
	private ISnackbar Snackbar { get; set; } = null!;

	[Inject]
	private IHttpClientFactory HttpClientFactory { get; set; } = null!;

	[Inject]
	private Microsoft.JSInterop.IJSRuntime JSRuntime { get; set; } = null!;

	[Inject]
	private ILogger<FiscalCertificatesTab> Logger { get; set; } = null!;

	/// <summary>
	/// Scopes the list load, the companyId upload field and the diagnostic call.
	/// </summary>
	[Parameter]
	public Guid CompanyId { get; set; }

	/// <summary>
	/// Copied into the upload CUIT once, at initialization, and into the generate CUIT each time
	/// the generate form opens.
	/// </summary>
	[Parameter]
	public string DefaultCuit { get; set; } = string.Empty;

	private string _instructionsText = string.Empty;

	/// <summary>
	/// Keyed by CompanyCertificateId; an entry is only overwritten by a newer diagnostic and is not
	/// cleared when the list reloads.
	/// </summary>
	private Dictionary<Guid, ValidateCertificateResponse> _certDiagnostics = new();
	/// <summary>
	/// Per-certificate busy flags, so several certificates can be diagnosed at once without sharing
	/// one flag.
	/// </summary>
	private Dictionary<Guid, bool> _validatingCerts = new();

	private string _certificateCuit = string.Empty;
	private string _certificateName = "Certificado Principal";
	/// <summary>
	/// Type and environment are sent verbatim as the certificateType and environment form fields.
	/// </summary>
	private string _certificateType = "Production";
	private string _certificateEnvironment = "Production";
	private string _certificateError = string.Empty;
	private string _certificateSuccess = string.Empty;

	private bool _showInstructions;
	private List<CompanyCertificateDto> _certificates = [];

	private bool _showGenerateForm;
	private string _generateCuit = string.Empty;
	private string _generateCompanyName = string.Empty;
	private bool _isGeneratingCertificate;
	private string _generateError = string.Empty;
	private string _generateSuccess = string.Empty;

	/// <summary>
	/// Buffered file contents; picking a new file replaces the previous buffer, and only a
	/// successful upload clears them.
	/// </summary>
	private byte[]? _certificateBytes;
	private string? _certificateFileName;
	private byte[]? _keyBytes;
	private string? _keyFileName;
	private byte[]? _requestBytes;
	private string? _requestFileName;
	private bool _isUploadingCertificate;

	/// <summary>
	/// Seeds the upload CUIT before the first load so the form starts with the company default.
	/// </summary>
	protected override async Task OnInitializedAsync()
	{
		_certificateCuit = DefaultCuit;
		await LoadCertificates();
	}

	/// <summary>
	/// Replaces _certificates only on a successful response with data; on failure or exception the
	/// previous list stays and the error is only logged.
	/// </summary>
	private async Task LoadCertificates()
	{
		try
		{
			var response = await CompanyService.GetCertificatesAsync(CompanyId);

			if (response is { Status: true } && response.Data != null)
			{
				_certificates = response.Data;
			}
		}
		catch (Exception ex)
		{
			Logger.LogWarning(ex, "Error al cargar certificados de la empresa");
		}
	}

	private async Task OnCertificateFileSelected(InputFileChangeEventArgs e)
	{
		try
		{
			var file = e.File;
			if (file != null)
			{
				// OpenReadStream throws when the file exceeds the given maximum, which lands in
				// the catch and leaves the earlier buffer untouched.
				await using var stream = file.OpenReadStream(5242880);
				using var ms = new MemoryStream();
				await stream.CopyToAsync(ms);
				_certificateBytes = ms.ToArray();
				_certificateFileName = file.Name;
				StateHasChanged();
			}
		}
		catch (Exception ex)
		{
			Logger.LogError(ex, "Error al seleccionar certificado");
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "seleccionar certificado", ex.Message);
		}
	}

	/// <summary>
	/// Same buffering as the certificate picker, for the private key file.
	/// </summary>
	private async Task OnKeyFileSelected(InputFileChangeEventArgs e)
	{
		try
		{
			var file = e.File;
			if (file != null)
			{
				await using var stream = file.OpenReadStream(5242880);
				using var ms = new MemoryStream();
				await stream.CopyToAsync(ms);
				_keyBytes = ms.ToArray();
				_keyFileName = file.Name;
				StateHasChanged();
			}
		}
		catch (Exception ex)
		{
			Logger.LogError(ex, "Error al seleccionar clave privada");
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "seleccionar clave privada", ex.Message);
		}
	}

	/// <summary>
	/// The signing request is optional; it is uploaded only when both its bytes and its name are
	/// present.
	/// </summary>
	private async Task OnRequestFileSelected(InputFileChangeEventArgs e)
	{
		try
		{
			var file = e.File;
			if (file != null)
			{
				await using var stream = file.OpenReadStream(5242880);
				using var ms = new MemoryStream();
				await stream.CopyToAsync(ms);
				_requestBytes = ms.ToArray();
				_requestFileName = file.Name;
				StateHasChanged();
			}
		}
		catch (Exception ex)
		{
			Logger.LogError(ex, "Error al seleccionar solicitud");
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "seleccionar solicitud", ex.Message);
		}
	}

	private async Task UploadCertificate()
	{
		_certificateError = string.Empty;
		_certificateSuccess = string.Empty;
		_isUploadingCertificate = true;

		try
		{
			// Returning here still runs the finally block, so the busy flag is reset.
			if (_certificateBytes == null || _keyBytes == null || string.IsNullOrEmpty(_certificateFileName) || string.IsNullOrEmpty(_keyFileName))
			{
				_certificateError = "El certificado (.crt, .cer, .pem) y la clave privada (.key, .pem) son requeridos";
				return;
			}

			using var formData = new MultipartFormDataContent();
			formData.Add(new StringContent(CompanyId.ToString()), "companyId");
			formData.Add(new ByteArrayContent(_certificateBytes), "certificateFile", _certificateFileName);
			formData.Add(new ByteArrayContent(_keyBytes), "keyFile", _keyFileName);
			// The requestFile part is left out entirely rather than sent empty.
			if (_requestBytes != null && !string.IsNullOrEmpty(_requestFileName))
			{
				formData.Add(new ByteArrayContent(_requestBytes), "requestFile", _requestFileName);
			}
			formData.Add(new StringContent(_certificateCuit), "cuit");
			formData.Add(new StringContent(_certificateName), "name");
			formData.Add(new StringContent(_certificateType), "certificateType");
			formData.Add(new StringContent(_certificateEnvironment), "environment");

			// The relative URI below needs the named client to have a base address; otherwise
			// PostAsync throws and the catch shows the message inline.
			var client = HttpClientFactory.CreateClient("AdminApiClient");
			var response = await client.PostAsync("company/certificate", formData);

			// Clearing the buffers after success stops a second click from resending the same
			// files. On failure, the server's response body is shown as-is.
			if (response.IsSuccessStatusCode)
			{
				_certificateSuccess = "Certificado subido exitosamente";
				_certificateBytes = null;
				_certificateFileName = null;
				_keyBytes = null;
				_keyFileName = null;
				_requestBytes = null;
				_requestFileName = null;
				await LoadCertificates();
				Snackbar.Add("Certificado subido exitosamente", Severity.Success);
			}
			else
			{
				_certificateError = "Error al subir el certificado: " + await response.Content.ReadAsStringAsync();
			}
		}
		catch (Exception ex)
		{
			// Any exception, network failures included, becomes the inline error rather than a
			// snackbar.
			_certificateError = "Error: " + ex.Message;
		}
		finally
		{
			_isUploadingCertificate = false;
		}
	}

	/// <summary>
	/// Reloads the list only on success; on failure the server's error message is preferred over
	/// the generic text.
	/// </summary>
	private async Task DeleteCertificate(CompanyCertificateDto certificate)
	{
		try
		{
			var response = await CompanyService.DeleteCertificateAsync(certificate.CompanyCertificateId);
			if (response.Status)
			{
				await LoadCertificates();
				Snackbar.Add("Certificado eliminado correctamente", Severity.Success);
			}
			else
			{
				Snackbar.Add(response.Error?.ErrorMessage ?? "Error al eliminar el certificado", Severity.Error);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "eliminar el certificado", ex.Message);
		}
	}

	/// <summary>
	/// Divides by 1024 until the value is below 1024 or the unit reaches GB. For example, 1536
	/// gives "1.5 KB", and 5000000 gives 4882.8 and then 4.77, so "4.77 MB". Sizes beyond GB stay
	/// in GB: 2^40 bytes gives "1024 GB". Negative input never loops and stays in B.
	/// </summary>
	private string FormatFileSize(long bytes)
	{
		string[] units = ["B", "KB", "MB", "GB"];
		double size = bytes;
		var unitIndex = 0;

		while (size >= 1024 && unitIndex < units.Length - 1)
		{
			size /= 1024;
			unitIndex++;
		}

		return $"{size:0.##} {units[unitIndex]}";
	}

	private async Task ValidateCertificateDetailed(CompanyCertificateDto cert)
	{
		// The flag is set and rendered before the await so the busy state shows while the call
		// runs.
		_validatingCerts[cert.CompanyCertificateId] = true;
		StateHasChanged();
		try
		{
			// The lookup uses the certificate's CUIT plus CompanyId rather than its id, but the
			// result is stored under the id.
			var response = await AfipService.ValidateCertificateDetailedAsync(cert.Cuit, CompanyId);
			if (response is { Status: true, Data: not null })
			{
				_certDiagnostics[cert.CompanyCertificateId] = response.Data;
				Snackbar.Add($"Diagnóstico de certificado completado para CUIT {cert.Cuit}", Severity.Info);
			}
			else
			{
				Snackbar.Add($"Error de diagnóstico: {response.Error?.ErrorMessage ?? "Desconocido"}", Severity.Warning);
			}
		}
		catch (Exception ex)
		{
			Logger.LogError(ex, "Error al diagnosticar certificado");
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
		}
		finally
		{
			// Runs even after an exception, so the busy flag can't stay stuck on.
			_validatingCerts[cert.CompanyCertificateId] = false;
			StateHasChanged();
		}
	}

	private void ToggleInstructions()
	{
		_showInstructions = !_showInstructions;
		// The text is built on first open and kept; later toggles only show or hide it.
		if (_showInstructions && string.IsNullOrEmpty(_instructionsText))
		{
			_instructionsText = """
Para configurar la facturación electrónica con AFIP/ARCA:
1. Utilice el botón 'Generar Certificado' en la sección de Autogestión de la aplicación para crear su clave privada (.key) y archivo de solicitud de firma (.csr) directamente en el servidor.
2. Ingrese a la web de la AFIP (con Clave Fiscal) al servicio 'Administración de Certificados Digitales'.
3. Cargue el archivo .csr generado para obtener el certificado firmado (.crt).
4. Suba el certificado obtenido (.crt) y la clave privada (.key) desde la pestaña 'Certificados Fiscales' en la pantalla de Mi Compañía.
5. Delegue el servicio correspondiente (ej: 'Facturación Electrónica' wsfe o 'Padrón de Contribuyentes' wsfex/ws_sr_constandat) al certificado cargado usando el 'Administrador de Relaciones de Clave Fiscal' en la web de AFIP.
Nota: Los archivos deben estar en formato PEM y corresponder al CUIT asignado.
""";
		}
	}

	private void ToggleGenerateForm()
	{
		// Opening resets the fields and messages, while closing leaves them as they were.
		_showGenerateForm = !_showGenerateForm;
		if (_showGenerateForm)
		{
			_generateCuit = DefaultCuit;
			// The company name is reset to fixed text on every open, overwriting any earlier edit.
			_generateCompanyName = "Empresa Inquilino";
			_generateError = string.Empty;
			_generateSuccess = string.Empty;
		}
	}

	private async Task GenerateCertificate()
	{
		// Whitespace-only CUITs are rejected before the busy flag is set. Non-empty values are
		// sent as typed, without trimming.
		if (string.IsNullOrWhiteSpace(_generateCuit))
		{
			_generateError = "El CUIT es requerido";
			return;
		}

		_generateError = string.Empty;
		_generateSuccess = string.Empty;
		_isGeneratingCertificate = true;

		try
		{
			var request = new GenerateCertificateRequest
			{
				Cuit = _generateCuit,
				CompanyName = _generateCompanyName
			};

			var response = await AfipService.GenerateCertificateAsync(request);
			// Success requires both a true Status and non-null Data; anything else shows the
			// service error or a generic message.
			if (response is { Status: true, Data: not null })
			{
				_generateSuccess = $"Certificado autogenerado exitosamente para CUIT {request.Cuit}. Los archivos se guardaron en la ruta del servidor.";
				Snackbar.Add("Certificado autogenerado con éxito", Severity.Success);
				await LoadCertificates();
			}
			else
			{
				_generateError = response.Error?.ErrorMessage ?? "Error al autogenerar el certificado";
			}
		}
		catch (Exception ex)
		{
			_generateError = "Error: " + ex.Message;
		}
		finally
		{
			_isGeneratingCertificate = false;
		}
	}

	/// <summary>
	/// Precedence is expired, then near expiry, then inactive, then failed diagnostic, then active.
	/// For example, a certificate expiring in 20 days reports "Por Expirar" even if it is inactive
	/// or its diagnostic failed.
	/// </summary>
	private (string Text, Color Color, string Detail, Color TextColor) GetCertificateStatusInfo(CompanyCertificateDto cert)
	{
		var hasDiagnostic = _certDiagnostics.TryGetValue(cert.CompanyCertificateId, out var diagnostic);
		// A cached diagnostic's expiration date overrides the listed one when present.
		var expirationDate = diagnostic?.ExpirationDate ?? cert.ExpirationDate;
		// Compares against local DateTime.Now; a date one second past counts as expired.
		var isExpired = diagnostic?.IsExpired == true || (expirationDate.HasValue && expirationDate.Value < DateTime.Now);
		// The 30-day window excludes already expired dates, so each certificate gets exactly one
		// of these two flags from the date check.
		var isNearExpiry = diagnostic?.IsNearExpiry == true || (!isExpired && expirationDate.HasValue && expirationDate.Value <= DateTime.Now.AddDays(30));

		if (isExpired)
		{
			var expiredText = expirationDate.HasValue ? $"Expiró el {expirationDate.Value:dd/MM/yyyy}" : "Certificado Expirado";
			return ("Expirado", Color.Error, $"Certificado Expirado ({expiredText})", Color.Error);
		}

		if (isNearExpiry)
		{
			var nearExpiryText = expirationDate.HasValue ? $"Vence el {expirationDate.Value:dd/MM/yyyy}" : "Vence pronto";
			return ("Por Expirar", Color.Warning, $"Por Expirar ({nearExpiryText})", Color.Warning);
		}

		if (cert.Inactive)
		{
			return ("Inactivo", Color.Default, "Inactivo", Color.Default);
		}

		// The null-forgiving operator holds because only non-null response data is ever stored in
		// the cache.
		if (hasDiagnostic && !diagnostic!.IsValid)
		{
			return ("Error", Color.Error, "Fallo de Carga o Clave Inválida", Color.Error);
		}

		return ("Activo", Color.Success, "Válido y cargado correctamente", Color.Success);
	}
}
