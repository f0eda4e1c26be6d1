/*
 * Shows a MudBlazor panel where the user picks files through a hidden InputFile, reads each
 * accepted file fully into memory, and lists the results with size, type and an optional delete
 * button. The visible button runs JavaScript that clicks the hidden input. The input's change
 * event runs HandleFileSelected, which fills _uploadedFiles and passes the whole list to
 * OnFilesSelected. The render methods read _isUploading and _errorMessage, which that handler
 * sets, to choose between the progress bar and the button. RemoveFile drops one entry and reports
 * it through OnFileRemoved.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
namespace Syrilix.ERP.Desk.Components.Shared;
/// <summary>
/// Reusable file uploader component with visual feedback.
/// Supports single or multiple file uploads.
/// </summary>
public class FileUploader : ComponentBase
{
	[Parameter]
	public string Title { get; set; } = "Cargar Archivos";

	[Parameter]
	public string ButtonText { get; set; } = "Seleccionar Archivos";

	[Parameter]
	public bool AllowMultiple { get; set; } = true;

	[Parameter]
	public bool AllowDelete { get; set; } = true;

	/// <summary>
	/// Byte limit used twice: it is checked against each file's reported size, and it is passed to
	/// OpenReadStream. The default is 5 * 1024 * 1024 = 5242880 bytes, which FormatFileSize shows
	/// as "5 MB".
	/// </summary>
	[Parameter]
	public long MaxFileSize { get; set; } = 5 * 1024 * 1024; // 5MB default

	[Parameter]
	public string AcceptTypes { get; set; } = "*/*"; // All files by default

	/// <summary>
	/// Receives the component's own list, not a copy. In multiple mode that list also holds files
	/// from earlier selections and from InitialFiles.
	/// </summary>
	[Parameter]
	public EventCallback<List<UploadedFileInfo>> OnFilesSelected { get; set; }

	[Parameter]
	public EventCallback<UploadedFileInfo> OnFileRemoved { get; set; }

	/// <summary>
	/// Read only once, in OnInitialized, so a later change to this parameter does not reach the
	/// list.
	/// </summary>
	[Parameter]
	public List<UploadedFileInfo> InitialFiles { get; set; } = [];

	[Inject]
	private IJSRuntime JSRuntime { get; set; } = null!;

	/// <summary>
	/// A new Guid per instance gives every uploader on a page its own id, so TriggerFileInput
	/// clicks the right input.
	/// </summary>
	private string _fileInputId = $"file-input-{Guid.NewGuid()}";
	private string _errorMessage = string.Empty;
	private bool _isUploading;
	private List<UploadedFileInfo> _uploadedFiles = [];

	private const string UploadIcon = @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M19.35 10.04C18.67 6.59 15.64 4 12 4 9.11 4 6.6 5.64 5.35 8.04 2.34 8.36 0 10.91 0 14c0 3.31 2.69 6 6 6h13c2.76 0 5-2.24 5-5 0-2.64-2.05-4.78-4.65-4.96zM14 13v4h-4v-4H7l5-5 5 5h-3z""/>";

	private const string DeleteIcon = @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z""/>";

	protected override void OnInitialized()
	{
		// ToList copies the entries so that adding or removing files never changes the caller's
		// list. An empty InitialFiles leaves the fresh empty list in place.
		if (InitialFiles.Any())
		{
			_uploadedFiles = InitialFiles.ToList();
		}
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Sequence numbers are fixed literals tied to each source position, and Blazor's diff
		// relies on them. When editing, keep each one unique and unchanged.
		builder.OpenComponent<MudPaper>(0);
		builder.AddComponentParameter(1, "Elevation", 2);
		builder.AddComponentParameter(2, "Class", "pa-4");
		builder.AddComponentParameter(3, "ChildContent", (RenderFragment)BuildPanelContent);
		builder.CloseComponent();
	}

	private void BuildPanelContent(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudText>(4);
		builder.AddComponentParameter(5, "Typo", Typo.h6);
		builder.AddComponentParameter(6, "Class", "mb-4");
		builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(title => title.AddContent(8, Title)));
		builder.CloseComponent();

		// While a selection is being read, the progress bar and message replace the button and any
		// error alert.
		if (_isUploading)
		{
			builder.OpenComponent<MudProgressLinear>(9);
			builder.AddComponentParameter(10, "Color", Color.Primary);
			builder.AddComponentParameter(11, "Indeterminate", true);
			builder.AddComponentParameter(12, "Class", "mb-4");
			builder.CloseComponent();

			builder.OpenComponent<MudText>(14);
			builder.AddComponentParameter(15, "ChildContent", (RenderFragment)(text => text.AddContent(16, "Subiendo archivo...")));
			builder.CloseComponent();
		}

		// Hidden file input, opened by the button below
		builder.OpenElement(17, "div");
		builder.AddAttribute(18, "style", "position: relative; display: inline-block;");
		builder.OpenComponent<InputFile>(19);
		// This callback is the only path into HandleFileSelected. The input's style hides it and
		// blocks clicks, so only TriggerFileInput opens it.
		builder.AddComponentParameter(20, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, HandleFileSelected));
		builder.AddComponentParameter(21, "accept", AcceptTypes);
		builder.AddComponentParameter(22, "multiple", AllowMultiple);
		builder.AddComponentParameter(23, "style", "position: absolute; opacity: 0; width: 0; height: 0; pointer-events: none;");
		builder.AddComponentParameter(24, "id", _fileInputId);
		builder.CloseComponent();
		builder.CloseElement();

		if (!_isUploading)
		{
			builder.OpenComponent<MudButton>(25);
			builder.AddComponentParameter(26, "Variant", Variant.Outlined);
			builder.AddComponentParameter(27, "Color", Color.Primary);
			builder.AddComponentParameter(28, "StartIcon", UploadIcon);
			builder.AddComponentParameter(29, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, TriggerFileInput));
			builder.AddComponentParameter(30, "Class", "mb-4");
			builder.AddComponentParameter(31, "ChildContent", (RenderFragment)(button => button.AddContent(32, ButtonText)));
			builder.CloseComponent();

			if (!string.IsNullOrEmpty(_errorMessage))
			{
				builder.OpenComponent<MudAlert>(33);
				builder.AddComponentParameter(34, "Severity", Severity.Error);
				builder.AddComponentParameter(35, "Class", "mb-4");
				builder.AddComponentParameter(36, "ChildContent", (RenderFragment)(alert => alert.AddContent(37, _errorMessage)));
				builder.CloseComponent();
			}
		}

		if (_uploadedFiles.Any())
		{
			builder.OpenComponent<MudDivider>(38);
			builder.AddComponentParameter(39, "Class", "my-4");
			builder.CloseComponent();

			builder.OpenComponent<MudText>(41);
			builder.AddComponentParameter(42, "Typo", Typo.subtitle2);
			builder.AddComponentParameter(43, "Class", "mb-3");
			builder.AddComponentParameter(44, "ChildContent", (RenderFragment)(header =>
			{
				header.AddContent(45, "Archivos Seleccionados (");
				header.AddContent(46, _uploadedFiles.Count);
				header.AddContent(47, ")");
			}));
			builder.CloseComponent();

			builder.OpenComponent<MudList<string>>(48);
			builder.AddComponentParameter(49, "ChildContent", (RenderFragment)BuildFileList);
			builder.CloseComponent();
		}
	}

	private void BuildFileList(RenderTreeBuilder builder)
	{
		foreach (var file in _uploadedFiles)
		{
			builder.OpenComponent<MudListItem<string>>(50);
			// The foreach variable is new on each pass, so every item's lambda, and the delete
			// handler inside it, keeps its own file.
			builder.AddComponentParameter(51, "ChildContent", (RenderFragment)(item => BuildFileItem(item, file)));
			builder.CloseComponent();
		}
	}

	private void BuildFileItem(RenderTreeBuilder builder, UploadedFileInfo file)
	{
		builder.OpenComponent<MudIcon>(52);
		builder.AddComponentParameter(53, "Icon", GetFileIcon(file.ContentType));
		builder.AddComponentParameter(54, "Class", "mr-3");
		builder.CloseComponent();

		builder.OpenElement(56, "div");
		builder.OpenComponent<MudText>(57);
		builder.AddComponentParameter(58, "Typo", Typo.body1);
		builder.AddComponentParameter(59, "ChildContent", (RenderFragment)(name => name.AddContent(60, file.FileName)));
		builder.CloseComponent();

		builder.OpenComponent<MudText>(62);
		builder.AddComponentParameter(63, "Typo", Typo.caption);
		builder.AddComponentParameter(64, "Style", "color: var(--mud-palette-text-secondary);");
		builder.AddComponentParameter(65, "ChildContent", (RenderFragment)(details =>
		{
			details.AddContent(66, FormatFileSize(file.FileSize));
			details.AddContent(67, " - ");
			details.AddContent(68, file.ContentType);
		}));
		builder.CloseComponent();
		builder.CloseElement();

		if (AllowDelete)
		{
			builder.OpenComponent<MudIconButton>(69);
			builder.AddComponentParameter(70, "Icon", DeleteIcon);
			builder.AddComponentParameter(71, "Color", Color.Error);
			builder.AddComponentParameter(72, "Size", Size.Small);
			// The lambda binds this button to the captured file, so RemoveFile gets the entry
			// shown in this row.
			builder.AddComponentParameter(73, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => RemoveFile(file))));
			builder.CloseComponent();
		}
	}

	private async Task TriggerFileInput()
	{
		// Runs a click on the input with this instance's id in the browser. The ?. makes it do
		// nothing if no such element exists.
		await JSRuntime.InvokeVoidAsync("eval", $"document.getElementById('{_fileInputId}')?.click()");
	}

	private async Task HandleFileSelected(InputFileChangeEventArgs e)
	{
		_errorMessage = string.Empty;
		_isUploading = true;
		// Rendering before the first await shows the progress bar while the files are read.
		StateHasChanged();

		try
		{
			// GetMultipleFiles(10) throws if more than ten files are chosen. The catch below turns
			// that into an error message, and no file is added. Single mode takes e.File.
			var files = AllowMultiple ? e.GetMultipleFiles(10) : new[] { e.File };

			foreach (var file in files)
			{
				// Validate file size
				if (file.Size > MaxFileSize)
				{
					// Each oversized file overwrites this message, so only the last one is named.
					// Files within the limit are still read and added.
					_errorMessage = $"El archivo '{file.Name}' es demasiado grande. Tamaño máximo: {FormatFileSize(MaxFileSize)}";
					continue;
				}

				// Read file as bytes
				using var stream = file.OpenReadStream(MaxFileSize);
				using var memoryStream = new MemoryStream();
				await stream.CopyToAsync(memoryStream);
				var fileBytes = memoryStream.ToArray();

				var uploadedFile = new UploadedFileInfo
				{
					FileName = file.Name,
					FileSize = file.Size,
					ContentType = file.ContentType,
					FileBytes = fileBytes
				};

				if (AllowMultiple)
				{
					_uploadedFiles.Add(uploadedFile);
				}
				else
				{
					// In single mode each new file replaces whatever was listed before, including
					// files from InitialFiles.
					_uploadedFiles.Clear();
					_uploadedFiles.Add(uploadedFile);
				}
			}

			// Runs even when every file was skipped, passing the list as it already stood.
			await OnFilesSelected.InvokeAsync(_uploadedFiles);
		}
		catch (Exception ex)
		{
			// Any failure ends the loop. Files added before it stay in the list, and
			// OnFilesSelected is not called.
			_errorMessage = $"Error al cargar el archivo: {ex.Message}";
		}
		finally
		{
			// Reset in finally so the button comes back after success or failure.
			_isUploading = false;
			StateHasChanged();
		}
	}

	private async Task RemoveFile(UploadedFileInfo file)
	{
		// Remove drops the first entry equal to file. UploadedFileInfo does not override Equals,
		// so that means the same instance.
		_uploadedFiles.Remove(file);
		await OnFileRemoved.InvokeAsync(file);
		StateHasChanged();
	}

	/// <summary>
	/// Matches substrings of the content type in a fixed order, and the first match wins. An empty
	/// content type falls through to the last icon.
	/// </summary>
	private string GetFileIcon(string contentType)
	{
		if (contentType.StartsWith("image/"))
			return @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M21 19V5c0-1.1-.9-2-2-2H5c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2zM8.5 13.5l2.5 3.01L14.5 12l4.5 6H5l3.5-4.5z""/>";

		if (contentType.Contains("pdf"))
			return @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M20 2H8c-1.1 0-2 .9-2 2v12c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V4c0-1.1-.9-2-2-2zm-8.5 7.5c0 .83-.67 1.5-1.5 1.5H9v2H7.5V7H10c.83 0 1.5.67 1.5 1.5v1zm5 2c0 .83-.67 1.5-1.5 1.5h-2.5V7H15c.83 0 1.5.67 1.5 1.5v3zm4-3H19v1h1.5V11H19v2h-1.5V7h3v1.5zM9 9.5h1v-1H9v1zM4 6H2v14c0 1.1.9 2 2 2h14v-2H4V6zm10 5.5h1v-3h-1v3z""/>";

		if (contentType.Contains("word") || contentType.Contains("document"))
			return @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M14 2H6c-1.1 0-1.99.9-1.99 2L4 20c0 1.1.89 2 1.99 2H18c1.1 0 2-.9 2-2V8l-6-6zm2 16H8v-2h8v2zm0-4H8v-2h8v2zm-3-5V3.5L18.5 9H13z""/>";

		if (contentType.Contains("excel") || contentType.Contains("spreadsheet"))
			return @"<path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M10 10.02h5V21h-5zM17 21h3c1.1 0 2-.9 2-2v-9h-5v11zm3-18H5c-1.1 0-2 .9-2 2v3h19V5c0-1.1-.9-2-2-2zM3 19c0 1.1.9 2 2 2h3V10H3v9z""/>";

		return @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M6 2c-1.1 0-1.99.9-1.99 2L4 20c0 1.1.89 2 1.99 2H18c1.1 0 2-.9 2-2V8l-6-6H6zm7 7V3.5L18.5 9H13z""/>";
	}

	private string FormatFileSize(long bytes)
	{
		var sizes = new[] { "B", "KB", "MB", "GB" };
		var len = (double)bytes;
		var order = 0;
		// Divides by 1024 until the value is below 1024 or the unit reaches GB. Example: 1536
		// gives 1.5 and "1.5 KB"; 0 gives "0 B". Larger files stay in GB.
		while (len >= 1024 && order < sizes.Length - 1)
		{
			order++;
			len = len / 1024;
		}
		return $"{len:0.##} {sizes[order]}";
	}

	public class UploadedFileInfo
	{
		public string FileName { get; set; } = string.Empty;
		public long FileSize { get; set; }
		public string ContentType { get; set; } = string.Empty;
		/// <summary>
		/// Holds the whole file, copied from the browser stream in HandleFileSelected.
		/// </summary>
		public byte[] FileBytes { get; set; }
		/// <summary>
		/// File storage ID if uploaded to server
		/// </summary>
		public int? FileStorageId { get; set; }
	}
}
