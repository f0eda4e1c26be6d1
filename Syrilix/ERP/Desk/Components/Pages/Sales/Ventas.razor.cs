using Syrilix.Authorization.Contracts;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Models;
using Syrilix.ERP.Models.Admin;
using Syrilix.ERP.Models.Admin.Client;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;


namespace Syrilix.ERP.Desk.Components.Pages.Sales
{
	public class Ventas : ComponentBase
	{
		[Inject]
		public IJSRuntime JSRuntime
		{
			get;
			set;
		}

		[Inject]
		private ISnackbar Snackbar
		{
			get;
			set;
		}

		[Inject]
		private IReportService ReportService
		{
			get;
			set;
		}

		[Inject]
		private IDialogService DialogService
		{
			get;
			set;
		}

		[CascadingParameter]
		private IMudDialogInstance MudDialog
		{
			get;
			set;
		}

		[Inject]
		private IWhatsAppDesktopService WhatsAppService
		{
			get;
			set;
		}

		[Inject]
		private ICompanyService CompanyService
		{
			get;
			set;
		}

		[Inject]
		private IConfiguration Configuration
		{
			get;
			set;
		}

		[Inject]
		private IClientService ClientService
		{
			get;
			set;
		}

		[Inject]
		private Syrilix.ERP.Client.Services.Email.IEmailClientService EmailClient
		{
			get;
			set;
		}

		[Inject]
		private Syrilix.ERP.Client.Services.ISaleService SaleService
		{
			get;
			set;
		}

		[Inject]
		private System.Net.Http.HttpClient HttpClient
		{
			get;
			set;
		}

		[Inject]
		private Syrilix.ERP.Desk.Services.TicketPrinter.ITicketPrinterService TicketPrinterService
		{
			get;
			set;
		}

		[Inject]
		private Syrilix.ERP.Desk.Services.Pos.PosConfigurationService PosConfigurationService
		{
			get;
			set;
		}

		[Microsoft.AspNetCore.Components.Parameter]
		public System.Guid InvoiceId
		{
			get;
			set;
		}

		[Microsoft.AspNetCore.Components.Parameter]
		public Syrilix.ERP.Models.SourceCode SourceType
		{
			get;
			set;
		}

		private string _currentAction = "";
		private string _docNumberString = string.Empty;    // Ej: "0001-00000001"
		private decimal _totalAmount = 0;                  // Total de la venta/presupuesto
		private string _clientName = string.Empty;
		private string _clientEmail = string.Empty;
		private string _clientPhone = string.Empty;
		private Syrilix.ERP.Models.Shared.CountryIsoCode _selectedCountry = Syrilix.ERP.Models.Shared.CountryIsoCodeExtensions.GetDefault();
		private bool _isBusy = false;

		protected override async Task OnInitializedAsync()
		{
			await LoadClientDataAsync();
		}

		private async Task LoadClientDataAsync()
		{
			try
			{
				Guid? clientId = null;

				// 1. Obtener datos iniciales del comprobante dependiendo del tipo
				if (SourceType == Syrilix.ERP.Models.SourceCode.FacturaElectronica)
				{
					var resInvoice = await SaleService.GetInvoiceAsync(InvoiceId);
					if (resInvoice.Status)
					{
						clientId = resInvoice.Data.ClientId;
						// Formatear número de comprobante: "{PointOfSale:D4}-{Number:D8}"
						var pos = (resInvoice.Data.PointOfSale > 0) ? resInvoice.Data.PointOfSale : 1;
						var numString = long.TryParse(resInvoice.Data.InvoiceNumber, out var num) ? num.ToString("D8") : "00000000";

						// Si no es un número formateado, lo mostramos tal cual, pero rellenamos
						if (numString == "00000000" && !string.IsNullOrWhiteSpace(resInvoice.Data.InvoiceNumber))
						{
							numString = resInvoice.Data.InvoiceNumber.PadLeft(8, '0');
						}

						_docNumberString = $"{pos:D4}-{numString}";
						_totalAmount = resInvoice.Data.Total;
						if (!string.IsNullOrWhiteSpace(resInvoice.Data.ClientName))
						{
							_clientName = resInvoice.Data.ClientName;
						}
					}
					else
					{
						Snackbar.Add(resInvoice.Message, Severity.Error);
					}
				}
				else if (SourceType == Syrilix.ERP.Models.SourceCode.Presupuesto)
				{
					var resBudget = await SaleService.GetBudgetAsync(InvoiceId);
					if (resBudget.Status)
					{
						clientId = resBudget.Data.ClientId;
						_docNumberString = $"{resBudget.Data.PointOfSale:D4}-{resBudget.Data.InvoiceNumber}";
						_totalAmount = resBudget.Data.Total;
					}
					else
					{
						Snackbar.Add(resBudget.Message, Severity.Error);
					}
				}

				// 2. Si tenemos ClientId, buscamos la ficha del cliente para pre-cargar email y teléfono
				if (clientId.HasValue && clientId.Value != Guid.Empty)
				{
					var clientReq = new GetClientRequest { ClientId = clientId.Value };
					var resClient = await ClientService.GetClientAsync(clientReq);

					if (resClient.Status)
					{
						if (string.IsNullOrWhiteSpace(_clientName))
						{
							_clientName = resClient.Data.Name;
						}

						// Pre-cargar Email
						if (!string.IsNullOrWhiteSpace(resClient.Data.Email))
						{
							_clientEmail = resClient.Data.Email.Trim();
						}

						// Pre-cargar Teléfono y prefijo
						if (!string.IsNullOrWhiteSpace(resClient.Data.Phone))
						{
							var rawPhone = resClient.Data.Phone.Trim();

							// Verificamos si comienza con '+' o con los dígitos del país seleccionado
							if (rawPhone.StartsWith("+"))
							{
								bool foundMatch = false;
								foreach (CountryIsoCode isoCode in Enum.GetValues<CountryIsoCode>())
								{
									var dialCode = isoCode.GetDialCode();
									if (rawPhone.StartsWith(dialCode))
									{
										_selectedCountry = isoCode;
										_clientPhone = rawPhone.Substring(dialCode.Length).Trim();
										foundMatch = true;
										break;
									}
								}

								if (!foundMatch)
								{
									// Si no coincide, lo cargamos completo
									_clientPhone = rawPhone;
								}
							}
							else if (rawPhone.StartsWith("54")) // Código de Argentina por defecto
							{
								_selectedCountry = CountryIsoCode.AR;
								_clientPhone = rawPhone.Substring(2).Trim();
							}
							else
							{
								_clientPhone = rawPhone;
							}
						}
					}
					else
					{
						// Si no encontramos al cliente (o la API falla), lo informamos como advertencia
						Snackbar.Add(resClient.Message, Severity.Warning);
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("Error al cargar datos del cliente: " + ex.Message);
				Snackbar.Add(Err.Ui.ActionError, Severity.Error, "inicializar datos", ex.Message);
			}
		}

		private void Cancel()
		{
			MudDialog.Cancel();
		}

		private void HandleKeyDown(KeyboardEventArgs e)
		{
			if (e.Key == "Escape" || e.Key == "Esc")
			{
				Cancel();
			}
		}

		private async Task MostrarVistaPreviaAsync(bool closeDialog = true)
		{
			if (_isBusy && _currentAction != "whatsapp") return;
			try
			{
				if (_currentAction != "whatsapp")
				{
					_isBusy = true;
					_currentAction = "print";
					StateHasChanged();
				}

				Stream? fileStream = null;

				// Generamos el flujo del archivo localmente
				if (SourceType == Syrilix.ERP.Models.SourceCode.FacturaElectronica)
				{
					fileStream = await ReportService.GenerateInvoicePdfAsync(InvoiceId);
				}
				else
				{
					fileStream = await ReportService.GenerateBudgetPdfAsync(InvoiceId);
				}

				using (fileStream)
				{
					if (fileStream != null)
					{
						// Guardamos en el directorio cache local para abrir el visor nativo de .NET MAUI
						string cacheDir = Microsoft.Maui.Storage.FileSystem.CacheDirectory;
						string fileName = SourceType == Syrilix.ERP.Models.SourceCode.FacturaElectronica ? $"Factura_{InvoiceId}.pdf" : $"Presupuesto_{InvoiceId}.pdf";
						string fullPath = Path.Combine(cacheDir, fileName);

						// Guardar el archivo asíncronamente
						using (var localStream = File.Create(fullPath))
						{
							await fileStream.CopyToAsync(localStream);
						}

						// Abrir el visor nativo con la aplicación predeterminada de MAUI
						await Microsoft.Maui.ApplicationModel.Launcher.Default.OpenAsync(new Microsoft.Maui.ApplicationModel.OpenFileRequest
						{
							File = new Microsoft.Maui.Storage.ReadOnlyFile(fullPath)
						});

						// Cerramos el diálogo si se solicitó
						if (closeDialog)
						{
							MudDialog.Close(DialogResult.Ok(true));
						}
					}
					else
					{
						Snackbar.Add("No se pudo generar el documento. Verifique que la venta exista.", Severity.Error);
					}
				}
			}
			catch (Exception ex)
			{

				Console.WriteLine("Error: " + ex.Message);
				Snackbar.Add("Ocurrió un error al procesar la solicitud.", Severity.Error);
			}
			finally
			{
				_isBusy = false;
				_currentAction = "";
				StateHasChanged();
			}
		}

		private async Task CopiarAlPortapapelesAsync()
		{
			if (_isBusy) return;
			try
			{
				_isBusy = true;
				_currentAction = "copy";
				StateHasChanged();

				Stream? pdfStream = null;
				if (SourceType == Syrilix.ERP.Models.SourceCode.FacturaElectronica)
				{
					pdfStream = await ReportService.GenerateInvoicePdfAsync(InvoiceId);
				}
				else
				{
					pdfStream = await ReportService.GenerateBudgetPdfAsync(InvoiceId);
				}

				using (pdfStream)
				{
					if (pdfStream != null)
					{
						string cacheDir = Microsoft.Maui.Storage.FileSystem.CacheDirectory;
						string fileName = SourceType == Syrilix.ERP.Models.SourceCode.FacturaElectronica ? $"Factura_{InvoiceId}.pdf" : $"Presupuesto_{InvoiceId}.pdf";
						string fullPath = Path.Combine(cacheDir, fileName);

						using (var fileStream = File.Create(fullPath))
						{
							await pdfStream.CopyToAsync(fileStream);
						}

						// Copiar al portapapeles del sistema en el hilo principal (UI) de MAUI
#if WINDOWS
						await Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(async () =>
						{
							var file = await Windows.Storage.StorageFile.GetFileFromPathAsync(fullPath);
							var dataPackage = new Windows.ApplicationModel.DataTransfer.DataPackage();
							dataPackage.RequestedOperation = Windows.ApplicationModel.DataTransfer.DataPackageOperation.Copy;
							dataPackage.SetStorageItems(new[] { file });

							Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(dataPackage);
						});
#endif

						Snackbar.Add("El PDF ha sido copiado al portapapeles (listo para Ctrl+V).", Severity.Success);
					}
					else
					{
						Snackbar.Add(Err.Ui.PdfGenerationFailed, Severity.Error);
					}
				}
			}
			catch (Exception ex)
			{
				Snackbar.Add(Err.Ui.ActionError, Severity.Error, "copiar", ex.Message);
			}
			finally
			{
				_isBusy = false;
				_currentAction = "";
				StateHasChanged();
			}
		}

		private async Task EnviarWhatsApp()
		{
			if (string.IsNullOrWhiteSpace(_clientPhone))
			{
				Snackbar.Add("Debe ingresar un número de teléfono.", Severity.Warning);
				return;
			}

			try
			{
				_isBusy = true;
				_currentAction = "whatsapp";
				StateHasChanged();

				string phone = _selectedCountry.GetDialCode() + _clientPhone.Replace(" ", "");

				Stream? pdfStream = null;
				if (SourceType == Syrilix.ERP.Models.SourceCode.FacturaElectronica)
				{
					pdfStream = await ReportService.GenerateInvoicePdfAsync(InvoiceId);
				}
				else
				{
					pdfStream = await ReportService.GenerateBudgetPdfAsync(InvoiceId);
				}

				using (pdfStream)
				{
					if (pdfStream != null)
					{
						// Guardamos local para adjuntar a WhatsApp API de escritorio
						string cacheDir = Microsoft.Maui.Storage.FileSystem.CacheDirectory;
						string fileName = SourceType == Syrilix.ERP.Models.SourceCode.FacturaElectronica ? $"Factura_{InvoiceId}.pdf" : $"Presupuesto_{InvoiceId}.pdf";
						string fullPath = Path.Combine(cacheDir, fileName);

						using (var fileStream = File.Create(fullPath))
						{
							await pdfStream.CopyToAsync(fileStream);
						}

						// Obtener mensaje global de facturación
						var companyRes = await CompanyService.GetCompanyAsync();
						string senderMessage = companyRes.Data.InvoiceMessage ?? "Hola, le adjunto su comprobante.";

						bool success = await WhatsAppService.SendInvoiceAsync(phone, fullPath, senderMessage);

						if (success)
						{
							Snackbar.Add("Compartir iniciado con éxito", Severity.Success);
							MudDialog.Close(DialogResult.Ok(true));
						}
					}
					else
					{
						Snackbar.Add(Err.Ui.PdfGenerationFailed, Severity.Error);
					}
				}
			}
			catch (Exception ex)
			{
				Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
			}
			finally
			{
				_isBusy = false;
				_currentAction = "";
				StateHasChanged();
			}
		}

		private async Task EnviarEmail()
		{
			if (string.IsNullOrWhiteSpace(_clientEmail))
			{
				Snackbar.Add("Debe ingresar un correo electrónico.", Severity.Warning);
				return;
			}

			try
			{
				_isBusy = true;
				_currentAction = "email";
				StateHasChanged();

				var req = new Syrilix.ERP.Models.Email.SendDocumentEmailRequest
				{
					DocumentId = InvoiceId,
					SourceType = SourceType,
					Recipients = new List<string> { _clientEmail }
				};

				var response = await EmailClient.SendDocumentEmailAsync(req);
				if (response.Status)
				{
					Snackbar.Add("Correo electrónico enviado con éxito.", Severity.Success);
					MudDialog.Close(DialogResult.Ok(true));
				}
				else
				{
					Snackbar.Add(Err.Ui.ActionError, Severity.Error, "enviar", response.Message);
				}
			}
			catch (Exception ex)
			{
				Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
			}
			finally
			{
				_isBusy = false;
				_currentAction = "";
				StateHasChanged();
			}
		}

		private async Task ImprimirEnTicketera()
		{
			try
			{
				_isBusy = true;
				_currentAction = "ticketera";
				StateHasChanged();

				// 1. Obtener datos de la empresa
				var companyRes = await CompanyService.GetCompanyAsync();
				if (!companyRes.Status)
				{
					Snackbar.Add("Error al obtener datos de la empresa.", Severity.Error);
					return;
				}

				// 2. Obtener datos del comprobante y mapear a GetTicketResponse
				GetInvoiceResponse? docData = null;
				if (SourceType == SourceCode.FacturaElectronica)
				{
					var resInvoice = await SaleService.GetInvoiceAsync(InvoiceId);
					if (resInvoice.Status) docData = resInvoice.Data;
				}
				else if (SourceType == SourceCode.Presupuesto)
				{
					var resBudget = await SaleService.GetBudgetAsync(InvoiceId);
					if (resBudget.Status) docData = resBudget.Data;
				}

				if (docData == null)
				{
					Snackbar.Add("Error al cargar datos del comprobante.", Severity.Error);
					return;
				}

				// Construir GetTicketResponse a partir de los datos de la factura/presupuesto
				var ticket = new GetTicketResponse
				{
					ClientName = docData.ClientName,
					CustomerSubDepartment = docData.CustomerSubDepartment,
					ClientAddress = docData.ClientAddress,
					ClientIvaName = docData.ClientIvaName,
					InvoiceDt = docData.InvoiceDt,
					PointOfSale = docData.PointOfSale,
					InvoiceNumber = docData.InvoiceNumber,
					IvaId = docData.IvaId,
					ClientId = docData.ClientId,
					InvoiceType = docData.InvoiceType,
					Discount = docData.Discount,
					Surcharge = docData.Surcharge,
					NetAmount = docData.NetAmount,
					Total = docData.Total,
					PosId = docData.PosId,
					PosName = docData.PosName,
					CAE = docData.CAE,
					ExpirationDate = docData.ExpirationDate,
					Source = docData.Source,
					Total21 = docData.Total21,
					Total105 = docData.Total105,
					DocNumber = docData.DocNumber,
					QrCodeAfip = docData.QrCodeAfip,
					SellerName = docData.SellerName,
					BarcodePicture = docData.BarcodePicture,
					SaleProducts = docData.SaleProducts,
					PaymentInfo = docData.PaymentInfo
				};

				// 3. Descargar logo desde la empresa si existe
				byte[]? logoBytes = null;
				if (companyRes.Data.TicketLogoFileId != null)
				{
					var imageUrl = CompanyService.GetImagePreviewUrl(companyRes.Data.TicketLogoFileId.Value);
					try
					{
						logoBytes = await HttpClient.GetByteArrayAsync(imageUrl);
					}
					catch (Exception ex)
					{
						Console.WriteLine("Error al descargar logo de tiquetera: " + ex.Message);
					}
				}

				// 4. Imprimir en Ticketera
				var selectedPos = PosConfigurationService.CurrentPos ?? new Syrilix.Shared.Models.Admin.PointOfSaleItem { UseTicketPrinter = true };
				bool success = await TicketPrinterService.ImprimirTicketAsync(ticket, selectedPos, companyRes.Data, logoBytes);

				if (success)
				{
					Snackbar.Add("Impresión enviada correctamente.", Severity.Success);
				}
				else
				{
					Snackbar.Add("Error al imprimir en la tiquetera.", Severity.Error);
				}
			}
			catch (Exception ex)
			{
				Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
			}
			finally
			{
				_isBusy = false;
				_currentAction = "";
				StateHasChanged();
			}
		}

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudBlazor.MudDialog>(0);
			builder.AddComponentParameter(1, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDown));
			builder.AddAttribute(2, "TitleContent", (RenderFragment)(title =>
			{
				title.OpenElement(0, "div");
				title.AddAttribute(1, "class", "d-flex align-center gap-2");
				title.OpenComponent<MudIcon>(2);
				title.AddComponentParameter(3, "Icon", Icons.Material.Filled.CheckCircle);
				title.AddComponentParameter(4, "Color", MudBlazor.Color.Success);
				title.CloseComponent();
				title.OpenComponent<MudText>(5);
				title.AddComponentParameter(6, "Typo", Typo.h6);
				title.AddComponentParameter(7, "Class", "font-bold");
				title.AddAttribute(8, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Comprobante Generado")));
				title.CloseComponent();
				title.CloseElement();
			}));
			builder.AddAttribute(3, "DialogContent", (RenderFragment)RenderDialogContent);
			builder.AddAttribute(4, "DialogActions", (RenderFragment)(actions =>
			{
				actions.OpenComponent<MudSpacer>(0);
				actions.CloseComponent();
				actions.OpenComponent<MudButton>(1);
				actions.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
				actions.AddComponentParameter(3, "Color", MudBlazor.Color.Default);
				actions.AddComponentParameter(4, "Variant", Variant.Text);
				actions.AddAttribute(5, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Cerrar")));
				actions.CloseComponent();
			}));
			builder.CloseComponent();
			builder.AddMarkupContent(5, PdfScripts);
		}

		private void RenderDialogContent(RenderTreeBuilder builder)
		{
			// Datos del comprobante
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "ynex-card pa-4 mb-4");
			builder.OpenComponent<MudGrid>(2);
			builder.AddComponentParameter(3, "Spacing", 2);
			builder.AddAttribute(4, "ChildContent", (RenderFragment)(grid =>
			{
				grid.OpenComponent<MudItem>(0);
				grid.AddComponentParameter(1, "xs", 6);
				grid.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
				{
					item.OpenComponent<MudTextField<string>>(0);
					item.AddComponentParameter(1, "Value", _docNumberString);
					item.AddComponentParameter(2, "Label", "Documento");
					item.AddComponentParameter(3, "Variant", Variant.Outlined);
					item.AddComponentParameter(4, "ReadOnly", true);
					item.AddComponentParameter(5, "Margin", Margin.Dense);
					item.CloseComponent();
				}));
				grid.CloseComponent();

				grid.OpenComponent<MudItem>(3);
				grid.AddComponentParameter(4, "xs", 6);
				grid.AddAttribute(5, "ChildContent", (RenderFragment)(item =>
				{
					item.OpenComponent<MudTextField<string>>(0);
					item.AddComponentParameter(1, "Value", _totalAmount.ToString("C2"));
					item.AddComponentParameter(2, "Label", "Total");
					item.AddComponentParameter(3, "Variant", Variant.Outlined);
					item.AddComponentParameter(4, "ReadOnly", true);
					item.AddComponentParameter(5, "Margin", Margin.Dense);
					item.AddComponentParameter(6, "Class", "total-field");
					item.CloseComponent();
				}));
				grid.CloseComponent();

				grid.OpenComponent<MudItem>(6);
				grid.AddComponentParameter(7, "xs", 12);
				grid.AddComponentParameter(8, "Class", "pt-1");
				grid.AddAttribute(9, "ChildContent", (RenderFragment)(item =>
				{
					item.OpenElement(0, "div");
					item.AddAttribute(1, "class", "d-flex align-center gap-2 px-1");
					item.OpenComponent<MudText>(2);
					item.AddComponentParameter(3, "Typo", Typo.body2);
					item.AddComponentParameter(4, "Color", MudBlazor.Color.Secondary);
					item.AddAttribute(5, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Cliente:")));
					item.CloseComponent();
					item.OpenComponent<MudText>(6);
					item.AddComponentParameter(7, "Typo", Typo.body2);
					item.AddComponentParameter(8, "Style", "font-weight: bold;");
					item.AddAttribute(9, "ChildContent", (RenderFragment)(text => text.AddContent(0, _clientName)));
					item.CloseComponent();
					item.CloseElement();
				}));
				grid.CloseComponent();
			}));
			builder.CloseComponent();
			builder.CloseElement();

			// Datos de contacto
			builder.OpenElement(5, "div");
			builder.AddAttribute(6, "class", "ynex-card pa-4 mb-4");
			builder.OpenComponent<MudGrid>(7);
			builder.AddComponentParameter(8, "Spacing", 2);
			builder.AddAttribute(9, "ChildContent", (RenderFragment)(grid =>
			{
				grid.OpenComponent<MudItem>(0);
				grid.AddComponentParameter(1, "xs", 12);
				grid.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
				{
					RenderContactField(item, 0, "Correo Electrónico", Icons.Material.Filled.Email, "Ingrese el email del destinatario", _clientEmail, value => _clientEmail = value);
				}));
				grid.CloseComponent();

				grid.OpenComponent<MudItem>(3);
				grid.AddComponentParameter(4, "xs", 12);
				grid.AddComponentParameter(5, "sm", 5);
				grid.AddAttribute(6, "ChildContent", (RenderFragment)(item =>
				{
					item.OpenComponent<MudSelect<CountryIsoCode>>(0);
					item.AddComponentParameter(1, "Label", "País");
					item.AddComponentParameter(2, "Variant", Variant.Outlined);
					item.AddComponentParameter(3, "Dense", true);
					item.AddComponentParameter(4, "Margin", Margin.Dense);
					item.AddComponentParameter(5, "SearchBox", "true");
					item.AddComponentParameter(6, "Value", _selectedCountry);
					item.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<CountryIsoCode>(this, value => _selectedCountry = value));
					item.AddAttribute(8, "ChildContent", (RenderFragment)(options =>
					{
						foreach (var isoCode in Enum.GetValues<CountryIsoCode>())
						{
							options.OpenComponent<MudSelectItem<CountryIsoCode>>(0);
							options.AddComponentParameter(1, "Value", isoCode);
							options.AddAttribute(2, "ChildContent", (RenderFragment)(text =>
							{
								text.AddContent(0, isoCode.GetFlagEmoji());
								text.AddContent(1, " ");
								text.AddContent(2, isoCode.GetName());
								text.AddContent(3, " (");
								text.AddContent(4, isoCode.GetDialCode());
								text.AddContent(5, ")");
							}));
							options.CloseComponent();
						}
					}));
					item.CloseComponent();
				}));
				grid.CloseComponent();

				grid.OpenComponent<MudItem>(7);
				grid.AddComponentParameter(8, "xs", 12);
				grid.AddComponentParameter(9, "sm", 7);
				grid.AddAttribute(10, "ChildContent", (RenderFragment)(item =>
				{
					RenderContactField(item, 0, "WhatsApp (sin prefijo)", Icons.Custom.Brands.WhatsApp, "Número sin el prefijo del país", _clientPhone, value => _clientPhone = value);
				}));
				grid.CloseComponent();
			}));
			builder.CloseComponent();
			builder.CloseElement();

			// Acciones
			builder.OpenElement(10, "div");
			builder.AddAttribute(11, "class", "action-buttons-grid mt-4");
			RenderActionButton(builder, 12, MudBlazor.Color.Primary, Icons.Material.Filled.Visibility, () => MostrarVistaPreviaAsync(false), "action-btn", "print", "Procesando...", "Vista Previa (PDF)");
			RenderActionButton(builder, 13, MudBlazor.Color.Secondary, Icons.Material.Filled.ContentCopy, CopiarAlPortapapelesAsync, "action-btn", "copy", "Copiando...", "Copiar PDF");
			RenderActionButton(builder, 14, MudBlazor.Color.Success, Icons.Custom.Brands.WhatsApp, EnviarWhatsApp, "action-btn", "whatsapp", "Enviando...", "Enviar WhatsApp");
			RenderActionButton(builder, 15, MudBlazor.Color.Info, Icons.Material.Filled.Email, EnviarEmail, "action-btn", "email", "Enviando...", "Enviar Email");
			if (SourceType != Syrilix.ERP.Models.SourceCode.Presupuesto)
			{
				RenderActionButton(builder, 16, MudBlazor.Color.Dark, Icons.Material.Filled.Print, ImprimirEnTicketera, "action-btn full-width-btn", "ticketera", "Imprimiendo...", "Imprimir en Ticketera");
			}
			builder.CloseElement();
		}

		private void RenderContactField(RenderTreeBuilder builder, int sequence, string label, string icon, string placeholder, string value, Action<string> onValueChanged)
		{
			builder.OpenRegion(sequence);
			builder.OpenComponent<MudTextField<string>>(0);
			builder.AddComponentParameter(1, "Label", label);
			builder.AddComponentParameter(2, "Variant", Variant.Outlined);
			builder.AddComponentParameter(3, "Margin", Margin.Dense);
			builder.AddComponentParameter(4, "Adornment", Adornment.Start);
			builder.AddComponentParameter(5, "AdornmentIcon", icon);
			builder.AddComponentParameter(6, "Placeholder", placeholder);
			builder.AddComponentParameter(8, "OnKeyDown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDown));
			builder.AddComponentParameter(9, "Value", value);
			builder.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<string>(this, onValueChanged));
			builder.CloseComponent();
			builder.CloseRegion();
		}

		private void RenderActionButton(RenderTreeBuilder builder, int sequence, MudBlazor.Color color, string icon, Func<Task> onClick, string cssClass, string action, string busyText, string text)
		{
			builder.OpenRegion(sequence);
			builder.OpenComponent<MudButton>(0);
			builder.AddComponentParameter(1, "Variant", Variant.Filled);
			builder.AddComponentParameter(2, "Color", color);
			builder.AddComponentParameter(3, "StartIcon", icon);
			builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
			builder.AddComponentParameter(5, "Disabled", _isBusy);
			builder.AddComponentParameter(6, "Class", cssClass);
			builder.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
			{
				if (_isBusy && _currentAction == action)
				{
					content.OpenComponent<MudProgressCircular>(0);
					content.AddComponentParameter(1, "Size", MudBlazor.Size.Small);
					content.AddComponentParameter(2, "Indeterminate", true);
					content.AddComponentParameter(3, "Class", "me-2");
					content.CloseComponent();
					content.AddContent(4, busyText);
				}
				else
				{
					content.AddContent(5, text);
				}
			}));
			builder.CloseComponent();
			builder.CloseRegion();
		}

		private const string PdfScripts = """
			<script>
				// Opción A: DESCARGAR
				window.downloadPdf = async (fileName, contentStreamReference) => {
					const arrayBuffer = await contentStreamReference.arrayBuffer();
					const blob = new Blob([arrayBuffer]);
					const url = URL.createObjectURL(blob);

					const anchor = document.createElement('a');
					anchor.href = url;
					anchor.download = fileName ?? '';
					anchor.click();
					anchor.remove();
					URL.revokeObjectURL(url);
				}

				// Opción B: PREVISUALIZAR / IMPRIMIR (Abre nueva pestaña)
				window.printPdf = async (contentStreamReference) => {
					const arrayBuffer = await contentStreamReference.arrayBuffer();
					const blob = new Blob([arrayBuffer], { type: 'application/pdf' });
					const url = URL.createObjectURL(blob);

					window.open(url, '_blank');
				}

				// Fallback para copiar PDF como Base64 (si es necesario en web)
				window.copyPdfFromBase64 = async (fileName, base64String) => {
					try {
						const byteCharacters = atob(base64String);
						const byteNumbers = new Array(byteCharacters.length);
						for (let i = 0; i < byteCharacters.length; i++) {
							byteNumbers[i] = byteCharacters.charCodeAt(i);
						}
						const byteArray = new Uint8Array(byteNumbers);
						const blob = new Blob([byteArray], { type: 'application/pdf' });

						// Escribir al portapapeles
						const item = new ClipboardItem({ "application/pdf": blob });
						await navigator.clipboard.write([item]);
						return true;
					} catch (err) {
						console.error("Error copying PDF: ", err);
						return false;
					}
				}
			</script>
			""";
	}
}
