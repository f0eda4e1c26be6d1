/*
 * Renders an admin page where a user composes and sends an email with optional attachments through
 * IEmailClientService. Form fields bind two-way to component state: recipients go in three
 * separate strings, and subject, body and the HTML flag go in a SendEmailRequest used as a holder.
 * On send, the handler checks the required fields and reads each selected file into memory. It
 * then builds a fresh request, with the recipient strings split into lists, and reports the
 * outcome through the snackbar. The _loading flag is shared between the send handler and the
 * render methods, where it shows a progress overlay and disables the send button.
 */
using Syrilix.ERP.Client.Services.Email;
using Syrilix.ERP.Models.Email;
using Syrilix.Shared.Email;
using Syrilix.Shared.Messages;
using static Syrilix.Shared.Messages.Err;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin;

[Route("/admin/email")]
public class SendEmail : ComponentBase
{
	/// <summary>
	/// SVG path markup strings passed unchanged to the MudBlazor Icon and StartIcon parameters.
	/// </summary>
	private const string EmailIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 4H4c-1.1 0-1.99.9-1.99 2L2 18c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2V6c0-1.1-.9-2-2-2zm0 4l-8 5-8-5V6l8 5 8-5v2z\"/>";
	private const string SendIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M2.01 21L23 12 2.01 3 2 10l15 2-15 2z\"/>";
	private const string AttachFileIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16.5 6v11.5c0 2.21-1.79 4-4 4s-4-1.79-4-4V5c0-1.38 1.12-2.5 2.5-2.5s2.5 1.12 2.5 2.5v10.5c0 .55-.45 1-1 1s-1-.45-1-1V6H10v9.5c0 1.38 1.12 2.5 2.5 2.5s2.5-1.12 2.5-2.5V5c0-2.21-1.79-4-4-4S7 2.79 7 5v12.5c0 3.04 2.46 5.5 5.5 5.5s5.5-2.46 5.5-5.5V6h-1.5z\"/>";
	private const string AttachmentIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M2 12.5C2 9.46 4.46 7 7.5 7H18c2.21 0 4 1.79 4 4s-1.79 4-4 4H9.5C8.12 15 7 13.88 7 12.5S8.12 10 9.5 10H17v2H9.41c-.55 0-.55 1 0 1H18c1.1 0 2-.9 2-2s-.9-2-2-2H7.5C5.57 9 4 10.57 4 12.5S5.57 16 7.5 16H17v2H7.5C4.46 18 2 15.54 2 12.5z\"/>";

	[Inject]
	private IEmailClientService EmailClient { get; set; } = default!;

	[Inject]
	private ISnackbar Snackbar { get; set; } = default!;

	/// <summary>
	/// Binds only Subject, Body and IsHtml from the form; SendEmailAsync builds a separate request
	/// for sending, so recipients and attachments are never stored here.
	/// </summary>
	private SendEmailRequest _request = new();
	private string _to = "";
	/// <summary>
	/// Stays null until the user types in the field; a null value reaches the outgoing request as a
	/// null Cc or Bcc list, not an empty one.
	/// </summary>
	private string? _cc;
	private string? _bcc;
	private bool _loading;
	private MudFileUpload<IReadOnlyList<IBrowserFile>>? _fileUpload;
	/// <summary>
	/// Collects files across successive picker selections and is emptied only by ResetForm after a
	/// successful send.
	/// </summary>
	private List<IBrowserFile> _selectedFiles = [];

	private void OnFilesChanged(InputFileChangeEventArgs e)
	{
		// The limit applies to a single selection, not to the running total: three selections of
		// 10 files each leave 30 files queued. An oversized selection is rejected whole, and no
		// file from it is added.
		if (e.FileCount > 10)
		{
			Snackbar.Add("Solo se permiten hasta 10 archivos por selección.", Severity.Warning);
			return;
		}

		foreach (var file in e.GetMultipleFiles(10))
		{
			_selectedFiles.Add(file);
		}
	}

	/// <summary>
	/// Runs as an EventCallback, so Blazor re-renders when the method first yields at an await.
	/// That render shows the overlay and disables the button, and a second render follows when the
	/// task completes.
	/// </summary>
	private async Task SendEmailAsync()
	{
		// The recipient field has no Required flag in the markup, so this check is the only thing
		// that stops an empty To list.
		if (string.IsNullOrWhiteSpace(_to) || string.IsNullOrWhiteSpace(_request.Subject) || string.IsNullOrWhiteSpace(_request.Body))
		{
			Snackbar.Add("Por favor complete todos los campos requeridos.", Severity.Warning);
			return;
		}

		try
		{
			_loading = true;

			var attachments = new List<EmailAttachmentDto>();
			foreach (var file in _selectedFiles)
			{
				// OpenReadStream throws once more than 10 MB is read from a file. The catch block
				// below reports it, and nothing is sent, even if other attachments were fine.
				await using var stream = file.OpenReadStream(10 * 1024 * 1024);
				using var ms = new MemoryStream();
				await stream.CopyToAsync(ms);
				// Each file is buffered fully into a byte array, and an empty or whitespace
				// content type falls back to application/octet-stream: a file with no
				// browser-reported type is sent with that generic type.
				attachments.Add(new EmailAttachmentDto(file.Name, ms.ToArray(), string.IsNullOrWhiteSpace(file.ContentType) ? "application/octet-stream" : file.ContentType));
			}

			var request = new SendEmailRequest
			{
				To = [.. _to.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim())],
				Cc = _cc?.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList(),
				Bcc = _bcc?.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList(),
				Subject = _request.Subject,
				Body = _request.Body,
				IsHtml = _request.IsHtml,
				Attachments = attachments
			};

			var response = await EmailClient.SendEmailAsync(request);

			if (response.Status)
			{
				Snackbar.Add("Email enviado correctamente.", Severity.Success);
				// The form is cleared only on success, so after a failure or an exception the user
				// can retry with everything still filled in.
				ResetForm();
			}
			else
			{
				Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, response.Message);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.CriticalError, Severity.Error, ex.Message);
		}
		finally
		{
			// Runs on every path, including validation failures that were caught, so the overlay
			// and the disabled button never stay stuck.
			_loading = false;
		}
	}

	private void ResetForm()
	{
		// Assigns a new instance instead of clearing properties, so the next render binds the text
		// fields and the checkbox to default values.
		_request = new SendEmailRequest();
		_to = "";
		_cc = null;
		_bcc = null;
		_selectedFiles.Clear();
	}

	/// <summary>
	/// Sequence numbers are fixed per call site. Blazor's diff uses them to match frames between
	/// renders, so each one must stay constant and unique within its method. Gaps in the numbering
	/// do no harm.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "inventory-container");

		builder.OpenElement(2, "div");
		builder.AddAttribute(3, "class", "inventory-header");
		builder.OpenElement(4, "div");
		builder.AddAttribute(5, "class", "header-info");
		builder.OpenElement(6, "h1");
		builder.AddAttribute(7, "class", "header-title d-flex align-center gap-2");
		builder.OpenComponent<MudIcon>(8);
		builder.AddComponentParameter(9, "Icon", EmailIcon);
		builder.AddComponentParameter(10, "Size", Size.Large);
		builder.CloseComponent();
		builder.AddMarkupContent(11, "\r\n\t\t\t\t\tEnvío Manual de Email\r\n\t\t\t\t");
		builder.CloseElement();
		builder.AddMarkupContent(13, "<p class=\"header-subtitle\">Gestión y administración de Envío Manual de Email en el sistema.</p>");
		builder.CloseElement();
		builder.AddMarkupContent(14, "<div class=\"header-actions\"></div>");
		builder.CloseElement();

		builder.OpenComponent<MudGrid>(15);
		builder.AddAttribute(16, "ChildContent", (RenderFragment)(grid =>
		{
			grid.OpenComponent<MudItem>(17);
			// On small screens both cards take the full width of 12 columns; from md upward they
			// sit side by side as 8 and 4 columns.
			grid.AddComponentParameter(18, "xs", 12);
			grid.AddComponentParameter(19, "md", 8);
			grid.AddAttribute(20, "ChildContent", (RenderFragment)BuildMessageCard);
			grid.CloseComponent();

			grid.OpenComponent<MudItem>(76);
			grid.AddComponentParameter(77, "xs", 12);
			grid.AddComponentParameter(78, "md", 4);
			grid.AddAttribute(79, "ChildContent", (RenderFragment)BuildOptionsCard);
			grid.CloseComponent();
		}));
		builder.CloseComponent();

		// The overlay is added to the tree only while a send is in progress. Absolute positions it
		// over this page's container, not over the whole window.
		if (_loading)
		{
			builder.OpenComponent<MudOverlay>(137);
			builder.AddComponentParameter(138, "Visible", true);
			builder.AddComponentParameter(139, "DarkBackground", true);
			builder.AddComponentParameter(140, "Absolute", true);
			builder.AddAttribute(141, "ChildContent", (RenderFragment)(overlay =>
			{
				overlay.OpenComponent<MudProgressCircular>(142);
				overlay.AddComponentParameter(143, "Color", Color.Primary);
				overlay.AddComponentParameter(144, "Indeterminate", true);
				overlay.AddComponentParameter(145, "Size", Size.Large);
				overlay.CloseComponent();
			}));
			builder.CloseComponent();
		}

		builder.CloseElement();
	}

	private void BuildMessageCard(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudCard>(21);
		builder.AddComponentParameter(22, "Elevation", 0);
		builder.AddComponentParameter(23, "Outlined", true);
		builder.AddComponentParameter(24, "Class", "p-4 rounded-xl");
		builder.AddAttribute(25, "ChildContent", (RenderFragment)(card =>
		{
			card.OpenComponent<MudCardContent>(26);
			card.AddAttribute(27, "ChildContent", (RenderFragment)(content =>
			{
				content.OpenComponent<MudStack>(28);
				content.AddComponentParameter(29, "Spacing", 4);
				content.AddAttribute(30, "ChildContent", (RenderFragment)(stack =>
				{
					stack.OpenComponent<MudTextField<string>>(31);
					stack.AddComponentParameter(32, "Label", "Destinatarios (separados por coma)");
					stack.AddComponentParameter(33, "Variant", Variant.Outlined);
					stack.AddComponentParameter(34, "Placeholder", "ej. cliente@cliente.example, soporte@proveedor.example");
					stack.AddComponentParameter(35, "Margin", Margin.Dense);
					stack.AddComponentParameter(36, "Value", _to);
					// Value plus ValueChanged gives two-way binding. Creating the callback with
					// this as receiver makes the component re-render after each change.
					stack.AddComponentParameter(37, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _to = value));
					stack.CloseComponent();

					stack.OpenComponent<MudTextField<string>>(39);
					stack.AddComponentParameter(40, "Label", "Asunto");
					stack.AddComponentParameter(41, "Variant", Variant.Outlined);
					stack.AddComponentParameter(42, "Required", true);
					stack.AddComponentParameter(43, "Margin", Margin.Dense);
					stack.AddComponentParameter(44, "Value", _request.Subject);
					stack.AddComponentParameter(45, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _request.Subject = value));
					stack.CloseComponent();

					stack.OpenComponent<MudCheckBox<bool>>(47);
					stack.AddComponentParameter(48, "Label", "Enviar como HTML");
					stack.AddComponentParameter(49, "Color", Color.Primary);
					stack.AddComponentParameter(50, "Value", _request.IsHtml);
					stack.AddComponentParameter(51, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _request.IsHtml = value));
					stack.CloseComponent();

					stack.OpenComponent<MudTextField<string>>(53);
					stack.AddComponentParameter(54, "Label", "Mensaje");
					stack.AddComponentParameter(55, "Variant", Variant.Outlined);
					stack.AddComponentParameter(56, "Lines", 10);
					stack.AddComponentParameter(57, "Required", true);
					stack.AddComponentParameter(58, "Margin", Margin.Dense);
					stack.AddComponentParameter(59, "Value", _request.Body);
					stack.AddComponentParameter(60, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _request.Body = value));
					stack.CloseComponent();
				}));
				content.CloseComponent();
			}));
			card.CloseComponent();

			card.OpenComponent<MudCardActions>(62);
			card.AddAttribute(63, "ChildContent", (RenderFragment)(actions =>
			{
				actions.OpenComponent<MudSpacer>(64);
				actions.CloseComponent();

				actions.OpenComponent<MudButton>(66);
				actions.AddComponentParameter(67, "Variant", Variant.Filled);
				actions.AddComponentParameter(68, "Color", Color.Primary);
				actions.AddComponentParameter(69, "StartIcon", SendIcon);
				actions.AddComponentParameter(70, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SendEmailAsync));
				// Disabling the button while _loading is set blocks a second click from starting a
				// parallel send of the same message.
				actions.AddComponentParameter(71, "Disabled", _loading);
				actions.AddComponentParameter(72, "Size", Size.Large);
				actions.AddAttribute(73, "ChildContent", (RenderFragment)(button => button.AddContent(74, "Enviar Mensaje")));
				actions.CloseComponent();
			}));
			card.CloseComponent();
		}));
		builder.CloseComponent();
	}

	private void BuildOptionsCard(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudCard>(80);
		builder.AddComponentParameter(81, "Elevation", 0);
		builder.AddComponentParameter(82, "Outlined", true);
		builder.AddComponentParameter(83, "Class", "p-4 rounded-xl");
		builder.AddAttribute(84, "ChildContent", (RenderFragment)(card =>
		{
			card.OpenComponent<MudCardHeader>(85);
			card.AddAttribute(86, "CardHeaderContent", (RenderFragment)(header =>
			{
				header.OpenComponent<MudText>(87);
				header.AddComponentParameter(88, "Typo", Typo.h6);
				header.AddComponentParameter(89, "Class", "fw-bold");
				header.AddAttribute(90, "ChildContent", (RenderFragment)(text => text.AddContent(91, "Opciones Avanzadas")));
				header.CloseComponent();
			}));
			card.CloseComponent();

			card.OpenComponent<MudCardContent>(93);
			card.AddAttribute(94, "ChildContent", (RenderFragment)(content =>
			{
				content.OpenComponent<MudStack>(95);
				content.AddComponentParameter(96, "Spacing", 4);
				content.AddAttribute(97, "ChildContent", (RenderFragment)(stack =>
				{
					stack.OpenComponent<MudTextField<string>>(98);
					stack.AddComponentParameter(99, "Label", "CC");
					stack.AddComponentParameter(100, "Variant", Variant.Outlined);
					stack.AddComponentParameter(101, "Margin", Margin.Dense);
					stack.AddComponentParameter(102, "Value", _cc);
					stack.AddComponentParameter(103, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _cc = value));
					stack.CloseComponent();

					stack.OpenComponent<MudTextField<string>>(105);
					stack.AddComponentParameter(106, "Label", "BCC");
					stack.AddComponentParameter(107, "Variant", Variant.Outlined);
					stack.AddComponentParameter(108, "Margin", Margin.Dense);
					stack.AddComponentParameter(109, "Value", _bcc);
					stack.AddComponentParameter(110, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _bcc = value));
					stack.CloseComponent();

					stack.OpenComponent<MudFileUpload<IReadOnlyList<IBrowserFile>>>(112);
					stack.AddComponentParameter(113, "OnFilesChanged", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, new Action<InputFileChangeEventArgs>(OnFilesChanged)));
					stack.AddComponentParameter(114, "Hidden", false);
					stack.AddComponentParameter(115, "Class", "flex-1");
					// CustomContent receives the upload component itself as context, which lets
					// the custom button open the browser file picker through OpenFilePickerAsync.
					stack.AddAttribute(116, "CustomContent", (RenderFragment<MudFileUpload<IReadOnlyList<IBrowserFile>>>)(fileUploadContext => upload =>
					{
						upload.OpenComponent<MudButton>(119);
						upload.AddComponentParameter(120, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, fileUploadContext.OpenFilePickerAsync));
						upload.AddComponentParameter(121, "Variant", Variant.Outlined);
						upload.AddComponentParameter(122, "Color", Color.Info);
						upload.AddComponentParameter(123, "StartIcon", AttachFileIcon);
						upload.AddAttribute(124, "ChildContent", (RenderFragment)(button => button.AddMarkupContent(125, "\r\n\t\t\t\t\t\t\t\t\tAdjuntar Archivos\r\n\t\t\t\t\t\t\t\t")));
						upload.CloseComponent();
					}));
					// Stores the rendered upload instance in _fileUpload each time the component
					// is rendered.
					stack.AddComponentReferenceCapture(126, value => _fileUpload = (MudFileUpload<IReadOnlyList<IBrowserFile>>)value);
					stack.CloseComponent();

					// The attachment list is rendered only when files are queued, and it
					// disappears after ResetForm empties the collection.
					if (_selectedFiles.Any())
					{
						stack.OpenComponent<MudList<string>>(127);
						stack.AddComponentParameter(128, "Dense", true);
						stack.AddAttribute(129, "ChildContent", (RenderFragment)(list =>
						{
							// Every item reuses sequence number 130 because all iterations share
							// the same source position. The foreach variable is new on each pass,
							// so each item's fragment shows its own file.
							foreach (var file in _selectedFiles)
							{
								list.OpenComponent<MudListItem<string>>(130);
								list.AddComponentParameter(131, "Icon", AttachmentIcon);
								list.AddComponentParameter(132, "ChildContent", (RenderFragment)(item =>
								{
									item.AddContent(133, file.Name);
									item.AddContent(134, " (");
									// Converts the byte count to kilobytes rounded to two
									// decimals: 1536 bytes shows as 1.5 and 1000 bytes as 0.98.
									item.AddContent(135, Math.Round(file.Size / 1024d, 2));
									item.AddMarkupContent(136, " KB)\r\n\t\t\t\t\t\t\t\t\t");
								}));
								list.CloseComponent();
							}
						}));
						stack.CloseComponent();
					}
				}));
				content.CloseComponent();
			}));
			card.CloseComponent();
		}));
		builder.CloseComponent();
	}
}
