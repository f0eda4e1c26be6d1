/*
 * Drives a four-step import wizard: pick an entity and a spreadsheet file, map its columns to the
 * entity's fields, run the import with live progress, and review and resubmit the rows that
 * failed. On start it loads the entity definitions from the backend and selects the first one. A
 * chosen file is kept in memory and sent to a preview endpoint, whose headers feed a wrong-file
 * check and automatic column mapping. The same bytes, the mapping and a fresh job id are then
 * posted to the execute endpoint while a SignalR hub connection, joined to that job's group,
 * streams progress counters. Failed rows from the report can be edited and sent back as a
 * generated CSV through the same execute path.
 */
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using Syrilix.Import.Contracts;
using Syrilix.Import.Parsers;
using Syrilix.Import.Services;
using Syrilix.Shared.Serialization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.SignalR.Client;
using MudBlazor;

namespace Syrilix.Import.Components;

/// <summary>
/// Componente emergente (wizard) extremadamente potente y dinámico para realizar la migración y carga masiva de datos estructurados de Excel/CSV.
/// Implementa mapeo automático de campos, reporte visual de errores y reimportación de correcciones en caliente.
/// </summary>
public partial class DynamicImporterWizard : IAsyncDisposable
{
	/// <summary>
	/// The injected client is shared state: ConfigureAuthorization writes its default Authorization
	/// header, and GetNormalizedUrl and GetHubUrl read its BaseAddress.
	/// </summary>
	[Inject] private HttpClient Http { get; set; } = default!;
	[Inject] private ISnackbar Snackbar { get; set; } = default!;
	[Inject] private NavigationManager Navigation { get; set; } = default!;
	[Inject] private IDialogService DialogService { get; set; } = default!;

	/// <summary>
	/// URL base de la API del backend donde residen los endpoints /api/import.
	/// </summary>
	[Parameter, EditorRequired]
	public string ApiBaseUrl { get; set; } = string.Empty;

	/// <summary>
	/// Nombre opcional de la entidad a importar.
	/// </summary>
	public string EntityName { get; set; } = string.Empty;

	/// <summary>
	/// Lista de campos y propiedades definidos en el backend para esta entidad.
	/// </summary>
	public List<ImportFieldDefinition> Fields { get; set; } = new();

	/// <summary>
	/// Token de autorización inyectado desde el contenedor.
	/// </summary>
	[Parameter]
	public string? Token { get; set; }

	// --- Estado del Componente ---
	/// <summary>
	/// Lista maestra de entidades soportadas cargada dinámicamente del backend.
	/// </summary>
	protected List<ImportDefinitionDTO> SupportedEntities { get; set; } = new();

	/// <summary>
	/// Definition currently chosen; OnEntityChanged copies its EntityName and Fields into the
	/// public properties.
	/// </summary>
	protected ImportDefinitionDTO? SelectedDefinition { get; set; }

	/// <summary>
	/// Wizard step: 0 file selection, 1 column mapping, 2 progress, 3 report. Failures during
	/// execution drop back to 1, failures during reimport stay on 3.
	/// </summary>
	protected int ActiveIndex { get; set; } = 0;
	protected bool IsProcessing { get; set; } = false;
	protected string? ErrorMessage { get; set; }

	// Archivo y previsualización
	protected byte[]? SelectedFileBytes { get; set; }
	/// <summary>
	/// Kept in sync with SelectedFileBytes so the execute upload reuses the same name and media
	/// type as the preview upload.
	/// </summary>
	protected string SelectedFileName { get; set; } = string.Empty;
	protected string SelectedFileContentType { get; set; } = string.Empty;
	protected SampleDataResult? FilePreview { get; set; }

	// Mapeo dinámico de columnas
	protected Dictionary<string, string> ColumnMapping { get; set; } = new();

	// Progreso SignalR
	protected Guid CurrentJobId { get; set; } = Guid.Empty;
	/// <summary>
	/// Created anew for each import or reimport run and disposed in that run's finally block
	/// through DisconnectHubAsync.
	/// </summary>
	protected HubConnection? HubConnection { get; set; }
	/// <summary>
	/// These four counters are overwritten by each ReceiveProgress message and reset to zero at the
	/// start of StartImportAsync.
	/// </summary>
	protected int ProcessedRows { get; set; }
	protected int TotalRows { get; set; }
	protected int SuccessCount { get; set; }
	protected int ErrorCount { get; set; }

	// Reporte
	protected ImportReportResult? ImportReport { get; set; }
	/// <summary>
	/// Each dictionary holds a failed row's original data; ReimportCorrectionsAsync reads its
	/// values by mapped property name.
	/// </summary>
	protected List<Dictionary<string, string>> FailedRowsToEdit { get; set; } = new();

	/// <summary>
	/// Example: 30 processed of 120 total gives 25.0. Before the first progress message TotalRows
	/// is 0, and the guard returns 0 instead of dividing by zero.
	/// </summary>
	protected double ProgressPercent => TotalRows > 0 ? (double)ProcessedRows / TotalRows * 100.0 : 0.0;

	/// <summary>
	/// Sent as the literal "true" or "false" form field updateDuplicates on both execute calls.
	/// </summary>
	protected bool UpdateDuplicates { get; set; } = false;

	/// <summary>
	/// Its token is passed only to the execute POST in StartImportAsync, so CancelImport aborts
	/// that request and nothing else.
	/// </summary>
	private CancellationTokenSource? _cts;

	/// <summary>
	/// Configura los headers de autorización sobre el cliente HttpClient actual.
	/// </summary>
	private void ConfigureAuthorization()
	{
		// With no token the existing Authorization header is left as it is, not cleared.
		if (!string.IsNullOrEmpty(Token))
		{
			Http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
		}
	}

	/// <summary>
	/// Joins ApiBaseUrl with an endpoint so it does not repeat or drop the api segment of the
	/// client's base address. Examples with endpoint "definitions" and ApiBaseUrl "api/import":
	/// base ".../api/" gives "import/definitions", base ".../api" gives "/import/definitions", and
	/// a base without "/api" leaves "api/import/definitions".
	/// </summary>
	private string GetNormalizedUrl(string endpoint)
	{
		var baseUrl = Http.BaseAddress?.ToString() ?? string.Empty;
		var path = this.ApiBaseUrl;

		if (baseUrl.EndsWith("/api/") && path.StartsWith("api/"))
			path = path.Substring(4);
		else if (baseUrl.EndsWith("/api") && path.StartsWith("api/"))
			path = path.Substring(3);
		else if (!baseUrl.Contains("/api") && (!path.StartsWith("api/") && !path.StartsWith("/api/")))
			path = "api/" + path;

		// A slash is added only when neither side already has one at the join.
		var separator = path.EndsWith("/") || endpoint.StartsWith("/") ? "" : "/";
		return path + separator + endpoint;
	}

	private string GetHubUrl(string relativePath)
	{
		var baseUrl = Http.BaseAddress?.ToString();
		if (!string.IsNullOrEmpty(baseUrl) && !baseUrl.Contains("0.0.0.0"))
		{
			return new Uri(new Uri(baseUrl), relativePath).ToString();
		}
		return Navigation.ToAbsoluteUri(relativePath).ToString();
	}

	/// <summary>
	/// Loads the definition list. Failures are shown through ErrorMessage instead of thrown, except
	/// for a missing ApiBaseUrl, which stops initialization.
	/// </summary>
	protected override async Task OnInitializedAsync()
	{
		if (string.IsNullOrEmpty(ApiBaseUrl))
		{
			throw new InvalidOperationException("ApiBaseUrl es un parámetro obligatorio.");
		}

		ConfigureAuthorization();

		IsProcessing = true;
		StateHasChanged();
		try
		{
			var response = await Http.GetAsync(GetNormalizedUrl("definitions"));
			if (response.IsSuccessStatusCode)
			{
				var json = await response.Content.ReadAsStringAsync();
				SupportedEntities = JsonSerializer.Deserialize<List<ImportDefinitionDTO>>(
					json, JsonHelper.DefaultOptions) ?? new();

				// Seleccionar por defecto la primera entidad disponible
				if (SupportedEntities.Count > 0)
				{
					// Goes through OnEntityChanged so the first entity's fields are loaded and the
					// file and mapping state starts reset.
					OnEntityChanged(SupportedEntities.First());
				}
			}
			else
			{
				var content = await response.Content.ReadAsStringAsync();
				ErrorMessage = $"No se pudieron obtener las definiciones del servidor: {response.StatusCode} (URL: {GetNormalizedUrl("definitions")}) - {content}";
			}
		}
		catch (Exception ex)
		{
			ErrorMessage = "Error al inicializar el importador: " + ex.Message;
		}
		finally
		{
			IsProcessing = false;
			StateHasChanged();
		}
	}

	/// <summary>
	/// The lookup ignores case; an unknown name yields null, which clears the entity and its
	/// fields.
	/// </summary>
	protected void OnEntityNameChanged(string entityName)
	{
		var def = this.SupportedEntities.FirstOrDefault(e =>
			string.Equals(e.EntityName, entityName, StringComparison.OrdinalIgnoreCase));
		OnEntityChanged(def);
	}

	/// <summary>
	/// Any change of entity discards the selected file, preview and mappings and returns to step 0,
	/// because a mapping built for one entity's fields does not apply to another.
	/// </summary>
	protected void OnEntityChanged(ImportDefinitionDTO? definition)
	{
		this.SelectedDefinition = definition;
		if (this.SelectedDefinition is not null)
		{
			this.EntityName = this.SelectedDefinition.EntityName;
			this.Fields = this.SelectedDefinition.Fields;
		}
		else
		{
			this.EntityName = string.Empty;
			this.Fields = new List<ImportFieldDefinition>();
		}

		// Resetear el estado del archivo y mapeos al cambiar de entidad
		this.SelectedFileBytes = null;
		this.SelectedFileName = string.Empty;
		this.SelectedFileContentType = string.Empty;
		this.FilePreview = null;
		this.ColumnMapping.Clear();
		this.ErrorMessage = null;
		this.ActiveIndex = 0;
	}

	/// <summary>
	/// Evento disparado al seleccionar o arrastrar un archivo en el paso 1.
	/// </summary>
	protected async Task OnFileSelectedAsync(InputFileChangeEventArgs e)
	{
		this.ErrorMessage = null;
		var file = e.File;
		if (file is null) return;

		// Validar tamaño (15MB máximo)
		if (file.Size > 15 * 1024 * 1024)
		{
			this.ErrorMessage = "El archivo excede el límite permitido de 15MB.";
			this.SelectedFileBytes = null;
			this.SelectedFileName = string.Empty;
			this.SelectedFileContentType = string.Empty;
			return;
		}

		this.IsProcessing = true;
		this.StateHasChanged();
		ConfigureAuthorization();

		try
		{
			this.SelectedFileName = file.Name;
			this.SelectedFileContentType = string.IsNullOrEmpty(file.ContentType) ? "application/octet-stream" : file.ContentType;

			using var ms = new MemoryStream();
			await file.OpenReadStream(15 * 1024 * 1024).CopyToAsync(ms);
			// These bytes are kept for the later execute upload, so the file is read from the
			// browser only once.
			this.SelectedFileBytes = ms.ToArray();

			// Realizar llamada de previsualización al backend
			using var content = new MultipartFormDataContent();
			var fileContent = new ByteArrayContent(this.SelectedFileBytes);
			fileContent.Headers.ContentType = new MediaTypeHeaderValue(this.SelectedFileContentType);
			content.Add(fileContent, "file", this.SelectedFileName);

			var response = await Http.PostAsync(GetNormalizedUrl("preview"), content);
			if (response.IsSuccessStatusCode)
			{
				var json = await response.Content.ReadAsStringAsync();
				this.FilePreview = JsonSerializer.Deserialize<SampleDataResult>(
					json, JsonHelper.DefaultOptions);

				if (this.FilePreview is not null)
				{
					// --- Detección Rápida de Archivos Incorrectos ---
					bool isWrongFile = false;
					string guessedSheetType = string.Empty;

					// Diccionario de palabras clave para tipificar columnas
					var clientKeywords = new[] { "cuit", "cuil", "cuitorcuil", "ivaname", "address", "cityname", "statename", "zip", "phone", "email", "prospecto", "vendedor", "campaña", "origen" };
					var productKeywords = new[] { "price", "cost", "barcode", "stock", "categoryname", "markname", "iva", "precioventa", "preciocosto", "tasaiva", "tasa_iva", "marca", "categoría", "codigo_barras", "codigodebarras" };

					var normalizedHeaders = this.FilePreview.Headers.Select(h => h.ToLowerInvariant()).ToList();

					if (this.EntityName.Equals("Product", StringComparison.OrdinalIgnoreCase))
					{
						// A header counts once if it contains any keyword, so a header of
						// "client_email" counts once, and two such headers flag a product import
						// as a client sheet.
						int clientMatches = normalizedHeaders.Where(h => clientKeywords.Any(k => h.Contains(k))).ToList().Count;
						if (clientMatches >= 2)
						{
							isWrongFile = true;
							guessedSheetType = "Clientes";
						}
					}
					else if (this.EntityName.Equals("Client", StringComparison.OrdinalIgnoreCase) || this.EntityName.Equals("Lead", StringComparison.OrdinalIgnoreCase))
					{
						int productMatches = normalizedHeaders.Where(h => productKeywords.Any(k => h.Contains(k))).ToList().Count;
						if (productMatches >= 2)
						{
							isWrongFile = true;
							guessedSheetType = "Productos";
						}
					}

					// Respaldo: Validación cruzada de cabeceras con los campos reales de la entidad seleccionada.
					// Si no hay ninguna concordancia (o muy derisoria) en el archivo seleccionado.
					if (!isWrongFile && this.FilePreview.Headers.Any())
					{
						var allEntityFieldNames = this.Fields.Select(f => f.PropertyName.ToLowerInvariant())
							.Concat(this.Fields.Select(f => f.FriendlyName.ToLowerInvariant()))
							.Distinct()
							.ToList();

						int matchesCount = normalizedHeaders.Count(h => allEntityFieldNames.Any(fName => h.Contains(fName) || fName.Contains(h)));
						double matchRatio = (double)matchesCount / this.FilePreview.Headers.Count;

						if (matchRatio < 0.20)
						{
							isWrongFile = true;
							// guessedSheetType remains empty, dynamic message: "verifica si has seleccionado el archivo correcto"
						}
					}

					if (isWrongFile)
					{
						string msg = $"Advertencia: Las columnas detectadas en el archivo no parecen corresponder a la plantilla de '{this.SelectedDefinition?.FriendlyName ?? this.EntityName}'.";
						if (!string.IsNullOrEmpty(guessedSheetType))
						{
							msg += $" El archivo parece ser de tipo '{guessedSheetType}'.";
						}
						msg += " Por favor, verifica si has seleccionado el archivo correcto.";

						this.ErrorMessage = msg;
						this.Snackbar.Add("Posible discrepancia de archivo detectada.", Severity.Warning);
					}

					// Intentar mapear columnas de forma automática inteligente
					AutoMapColumns();
					ActiveIndex = 1;
				}
			}
			else
			{
				var errorMsg = await response.Content.ReadAsStringAsync();
				ErrorMessage = errorMsg;
				Snackbar.Add("Error al leer el archivo en el servidor.", Severity.Error);
			}
		}
		catch (Exception ex)
		{
			ErrorMessage = "Error inesperado: " + ex.Message;
		}
		finally
		{
			IsProcessing = false;
			StateHasChanged();
		}
	}

	/// <summary>
	/// Mapea de forma automática las columnas de la planilla cuyo nombre coincide con la propiedad o el nombre amigable del campo.
	/// </summary>
	private void AutoMapColumns()
	{
		this.ColumnMapping.Clear();
		if (this.FilePreview is null) return;

		foreach (var field in Fields)
		{
			var match = FilePreview.Headers.FirstOrDefault(h =>
				h.Equals(field.PropertyName, StringComparison.OrdinalIgnoreCase) ||
				h.Equals(field.FriendlyName, StringComparison.OrdinalIgnoreCase));

			if (match is not null)
			{
				this.ColumnMapping[match] = field.PropertyName;
			}
		}
	}

	/// <summary>
	/// Asocia manualmente una columna de Excel a un campo de la base de datos.
	/// </summary>
	protected void SetMapping(string header, string propertyName)
	{
		if (string.IsNullOrEmpty(propertyName))
		{
			this.ColumnMapping.Remove(header);
			return;
		}

		// Evitar que dos columnas apunten al mismo campo
		var existingKey = this.ColumnMapping.FirstOrDefault(x => x.Value == propertyName).Key;
		if (existingKey is not null)
		{
			this.ColumnMapping.Remove(existingKey);
		}

		// Sin columna seleccionada: el campo queda sin mapear
		if (string.IsNullOrEmpty(header)) return;

		this.ColumnMapping[header] = propertyName;
	}

	/// <summary>
	/// Verifica si todos los campos obligatorios del sistema están mapeados de forma válida.
	/// </summary>
	protected bool IsMappingValid()
	{
		foreach (var f in Fields.Where(f => f.IsRequired))
		{
			if (!this.ColumnMapping.Values.Contains(f.PropertyName))
				return false;
		}
		return true;
	}

	/// <summary>
	/// Ejecuta la carga / importación en el backend mediante conexión Hub de progreso en tiempo real.
	/// </summary>
	protected async Task StartImportAsync()
	{
		if (!IsMappingValid() || SelectedFileBytes is null) return;

		IsProcessing = true;
		ActiveIndex = 2; // Paso 3: Progreso
		this.ErrorMessage = null;
		CurrentJobId = Guid.NewGuid();
		ConfigureAuthorization();
		ProcessedRows = 0;
		TotalRows = 0;
		SuccessCount = 0;
		ErrorCount = 0;
		StateHasChanged();

		try
		{
			var hubUrl = GetHubUrl("/hubs/import");

			this.HubConnection = new HubConnectionBuilder()
				.WithUrl(hubUrl, options =>
				{
					// The explicit Token is preferred; otherwise the bearer value already on the
					// HttpClient header is reused for the hub.
					options.AccessTokenProvider = () => Task.FromResult(this.Token ?? Http.DefaultRequestHeaders.Authorization?.Parameter);
				})
				.WithAutomaticReconnect()
				.Build();

			this.HubConnection.On<int, int, int, int>("ReceiveProgress", (processed, total, success, error) =>
			{
				this.ProcessedRows = processed;
				this.TotalRows = total;
				this.SuccessCount = success;
				this.ErrorCount = error;
				// Progress callbacks arrive outside the renderer's context, so re-rendering is
				// marshalled through InvokeAsync.
				InvokeAsync(StateHasChanged);
			});

			await this.HubConnection.StartAsync();
			await this.HubConnection.SendAsync("JoinJobGroup", this.CurrentJobId.ToString());

			_cts = new CancellationTokenSource();

			using var content = new MultipartFormDataContent();
			var fileContent = new ByteArrayContent(SelectedFileBytes);
			fileContent.Headers.ContentType = new MediaTypeHeaderValue(this.SelectedFileContentType);
			content.Add(fileContent, "file", this.SelectedFileName);
			content.Add(new StringContent(this.EntityName), "entityName");
			// The mapping goes as JSON of header to property name, the same dictionary the wizard
			// built.
			content.Add(new StringContent(JsonSerializer.Serialize(this.ColumnMapping)), "columnMappingJson");
			content.Add(new StringContent(this.CurrentJobId.ToString()), "jobId");
			content.Add(new StringContent(this.UpdateDuplicates ? "true" : "false"), "updateDuplicates");

			var response = await Http.PostAsync(GetNormalizedUrl("execute"), content, _cts.Token);
			if (response.IsSuccessStatusCode)
			{
				var json = await response.Content.ReadAsStringAsync();
				this.ImportReport = JsonSerializer.Deserialize<ImportReportResult>(
					json, JsonHelper.DefaultOptions);

				if (this.ImportReport is not null)
				{
					// Only each failed row's original data is kept, and it becomes the editable
					// set for ReimportCorrectionsAsync.
					this.FailedRowsToEdit = this.ImportReport.FailedRows.Select(fr => fr.OriginalRowData).ToList();
					ActiveIndex = 3; // Paso 4: Reporte
				}
			}
			else
			{
				var errorMsg = await response.Content.ReadAsStringAsync();
				ErrorMessage = errorMsg;
				ActiveIndex = 1;
				Snackbar.Add("Falló el proceso de importación en el servidor.", Severity.Error);
			}
		}
		catch (OperationCanceledException)
		{
			Snackbar.Add("Importación cancelada por el usuario.", Severity.Warning);
			ActiveIndex = 1;
		}
		catch (Exception ex)
		{
			ErrorMessage = "Error: " + ex.Message;
			ActiveIndex = 1;
		}
		finally
		{
			IsProcessing = false;
			// The hub is disposed whatever the outcome, so a later run always builds a fresh
			// connection.
			await DisconnectHubAsync();
			StateHasChanged();
		}
	}

	protected void CancelImport()
	{
		_cts?.Cancel();
	}

	/// <summary>
	/// Re-ejecuta la importación enviando las filas corregidas de forma manual en la tabla (Modo Fix in Place).
	/// </summary>
	protected async Task ReimportCorrectionsAsync()
	{
		if (!this.FailedRowsToEdit.Any()) return;

		IsProcessing = true;
		this.ErrorMessage = null;
		StateHasChanged();
		ConfigureAuthorization();

		try
		{
			// Construir CSV en memoria a partir de las filas corregidas
			var sb = new StringBuilder();
			var headers = ColumnMapping.Keys.ToList();
			sb.AppendLine(string.Join(";", headers));

			foreach (var row in FailedRowsToEdit)
			{
				var cells = new List<string>();
				foreach (var h in headers)
				{
					var propName = ColumnMapping[h];
					// A property missing from a row becomes an empty cell instead of throwing.
					var val = row.GetValueOrDefault(propName, string.Empty);
					// Inner quotes are doubled and every cell is quoted: the value He said "hi" is
					// written as "He said ""hi""", so semicolons inside values do not split cells.
					val = val.Replace("\"", "\"\"");
					cells.Add($"\"{val}\"");
				}
				sb.AppendLine(string.Join(";", cells));
			}

			var csvBytes = Encoding.UTF8.GetBytes(sb.ToString());
			using var ms = new MemoryStream(csvBytes);

			using var content = new MultipartFormDataContent();
			var fileContent = new ByteArrayContent(csvBytes);
			fileContent.Headers.ContentType = new MediaTypeHeaderValue("text/csv");
			// A new job id keeps this run's progress group apart from the earlier import's.
			CurrentJobId = Guid.NewGuid();

			content.Add(fileContent, "file", "corrections.csv");
			content.Add(new StringContent(this.EntityName), "entityName");
			content.Add(new StringContent(JsonSerializer.Serialize(this.ColumnMapping)), "columnMappingJson");
			content.Add(new StringContent(this.CurrentJobId.ToString()), "jobId");
			content.Add(new StringContent(this.UpdateDuplicates ? "true" : "false"), "updateDuplicates");

			ActiveIndex = 2; // Wizard progreso
			StateHasChanged();

			// Conectar Hub para progreso
			var hubUrl = GetHubUrl("/hubs/import");

			this.HubConnection = new HubConnectionBuilder()
				.WithUrl(hubUrl, options =>
				{
					options.AccessTokenProvider = () => Task.FromResult(this.Token ?? Http.DefaultRequestHeaders.Authorization?.Parameter);
				})
				.WithAutomaticReconnect()
				.Build();

			this.HubConnection.On<int, int, int, int>("ReceiveProgress", (processed, total, success, error) =>
			{
				this.ProcessedRows = processed;
				this.TotalRows = total;
				this.SuccessCount = success;
				this.ErrorCount = error;
				InvokeAsync(StateHasChanged);
			});

			await this.HubConnection.StartAsync();
			await this.HubConnection.SendAsync("JoinJobGroup", this.CurrentJobId.ToString());

			// No cancellation token is passed, so CancelImport does not affect a reimport.
			var response = await Http.PostAsync(GetNormalizedUrl("execute"), content);

			if (response.IsSuccessStatusCode)
			{
				var json = await response.Content.ReadAsStringAsync();
				this.ImportReport = JsonSerializer.Deserialize<ImportReportResult>(
					json, JsonHelper.DefaultOptions);

				if (this.ImportReport is not null)
				{
					this.FailedRowsToEdit = this.ImportReport.FailedRows.Select(fr => fr.OriginalRowData).ToList();
					ActiveIndex = 3;
					Snackbar.Add("Correcciones procesadas con éxito.", Severity.Success);
				}
			}
			else
			{
				var errorMsg = await response.Content.ReadAsStringAsync();
				ErrorMessage = errorMsg;
				// On failure the wizard stays on the report step so the edited rows stay available
				// for another attempt.
				ActiveIndex = 3;
				Snackbar.Add("Error al procesar las correcciones.", Severity.Error);
			}
		}
		catch (Exception ex)
		{
			ErrorMessage = "Error al re-importar: " + ex.Message;
			ActiveIndex = 3;
		}
		finally
		{
			IsProcessing = false;
			await DisconnectHubAsync();
			StateHasChanged();
		}
	}

	/// <summary>
	/// Setting the property back to null lets later calls, including DisposeAsync, skip a
	/// connection already disposed.
	/// </summary>
	private async Task DisconnectHubAsync()
	{
		if (this.HubConnection is not null)
		{
			await this.HubConnection.DisposeAsync();
			this.HubConnection = null;
		}
	}

	/// <summary>
	/// Disposes the cancellation source and any hub connection still open when the component is
	/// torn down.
	/// </summary>
	public async ValueTask DisposeAsync()
	{
		_cts?.Dispose();
		await DisconnectHubAsync();
	}

	/// <summary>
	/// Opens the help dialog at medium width with a close button; the result of the dialog is not
	/// awaited for any value.
	/// </summary>
	protected async Task OpenHelpDialogAsync()
	{
		var options = new DialogOptions
		{
			CloseButton = true,
			MaxWidth = MaxWidth.Medium,
			FullWidth = true
		};
		await DialogService.ShowAsync<ImportHelpDialog>("Manual de Ayuda de Importación", options);
	}
}
