/*
 * Renders a MudBlazor panel where the user picks image files, reads each accepted file fully into
 * memory, and lists the images as cards with preview, make-primary and delete actions.
 * BuildRenderTree wraps BuildPanelContent, which draws the title, then either a progress bar or
 * the pick button with any error, and hands the card grid to BuildImageGrid, BuildImageCard,
 * BuildImageDetails and BuildImageActions. All of these read the shared _uploadedImages list,
 * which HandleFileSelected, SetAsPrimary and RemoveImage change before forcing a re-render. A
 * hidden InputFile is opened by TriggerFileInput through JavaScript, and the parent learns of
 * changes through OnImagesUploaded and OnImageRemoved.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Shared;

public class ImageUploader : ComponentBase
{
    /// <summary>
    /// Raw SVG path elements, passed as the StartIcon of the buttons rendered below.
    /// </summary>
    private const string UploadIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19.35 10.04C18.67 6.59 15.64 4 12 4 9.11 4 6.6 5.64 5.35 8.04 2.34 8.36 0 10.91 0 14c0 3.31 2.69 6 6 6h13c2.76 0 5-2.24 5-5 0-2.64-2.05-4.78-4.65-4.96zM14 13v4h-4v-4H7l5-5 5 5h-3z\"/>";
    private const string StarIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 17.27 18.18 21l-1.64-7.03L22 9.24l-7.19-.61L12 2 9.19 8.63 2 9.24l5.46 4.73L5.82 21z\"/>";
    private const string PreviewIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 4.5C7 4.5 2.73 7.61 1 12c1.73 4.39 6 7.5 11 7.5s9.27-3.11 11-7.5c-1.73-4.39-6-7.5-11-7.5zM12 17c-2.76 0-5-2.24-5-5s2.24-5 5-5 5 2.24 5 5-2.24 5-5 5zm0-8c-1.66 0-3 1.34-3 3s1.34 3 3 3 3-1.34 3-3-1.34-3-3-3z\"/>";
    private const string DeleteIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>";

    /// <summary>
    /// Receives the component's own list object after every selection rather than a copy, so the
    /// parent also sees later primary and order changes made here.
    /// </summary>
    [Parameter] public EventCallback<List<UploadedImageInfo>> OnImagesUploaded { get; set; }
    [Parameter] public EventCallback<UploadedImageInfo> OnImageRemoved { get; set; }
    [Parameter] public string Title { get; set; } = "Cargar Imágenes";
    [Parameter] public string ButtonText { get; set; } = "Seleccionar Imágenes";
    [Parameter] public bool AllowMultiple { get; set; } = true;
    [Parameter] public bool AllowDelete { get; set; } = true;
    [Parameter] public bool AllowSetPrimary { get; set; } = true;
    /// <summary>
    /// 5242880 bytes, which FormatFileSize shows as "5 MB" (5242880 / 1024 = 5120, / 1024 = 5); it
    /// bounds both the size check and the read stream in HandleFileSelected.
    /// </summary>
    [Parameter] public long MaxFileSize { get; set; } = 5242880;
    [Parameter] public string AcceptTypes { get; set; } = "image/*";
    /// <summary>
    /// Read only once, in OnInitialized, so later changes to this parameter are not picked up.
    /// </summary>
    [Parameter] public List<UploadedImageInfo> InitialImages { get; set; } = new();

    [Inject] private IJSRuntime JSRuntime { get; set; } = default!;
    [Inject] private IDialogService DialogService { get; set; } = default!;

    private bool _isUploading = false;
    /// <summary>
    /// A new GUID per instance keeps the id unique, so several uploaders on one page each open
    /// their own hidden input.
    /// </summary>
    private string _fileInputId = $"file-input-{Guid.NewGuid()}";
    private string _errorMessage = string.Empty;
    /// <summary>
    /// Its order is insertion order and does not follow DisplayOrder; the cards render in this
    /// order.
    /// </summary>
    private List<UploadedImageInfo> _uploadedImages = new();

    protected override void OnInitialized()
    {
        if (InitialImages.Any())
        {
            // A new list holding the same objects, so primary and order edits made here also
            // change the caller's items.
            _uploadedImages = InitialImages.ToList();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Elevation", 2);
        builder.AddComponentParameter(2, "Class", "pa-4");
        // The panel body is built by BuildPanelContent as the MudPaper's child content.
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)BuildPanelContent);
        builder.CloseComponent();
    }

    private void BuildPanelContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h6);
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, Title)));
        builder.CloseComponent();

        // While a read runs, a progress bar and status text are shown in place of the button.
        if (_isUploading)
        {
            builder.OpenComponent<MudProgressLinear>(10);
            builder.AddComponentParameter(11, "Color", Color.Primary);
            builder.AddComponentParameter(12, "Indeterminate", true);
            builder.AddComponentParameter(13, "Class", "mb-4");
            builder.CloseComponent();

            builder.OpenComponent<MudText>(14);
            builder.AddComponentParameter(15, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Subiendo imagen...")));
            builder.CloseComponent();
        }

        // Input oculto, se abre desde el botón
        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "style", "position: relative; display: inline-block;");
        builder.OpenComponent<InputFile>(22);
        builder.AddComponentParameter(23, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, HandleFileSelected));
        builder.AddComponentParameter(24, "accept", AcceptTypes);
        builder.AddComponentParameter(25, "multiple", AllowMultiple);
        // Zero size, invisible and ignoring the pointer, so only the MudButton below is seen and
        // used.
        builder.AddComponentParameter(26, "style", "position: absolute; opacity: 0; width: 0; height: 0; pointer-events: none;");
        // TriggerFileInput finds this element by id; the input is rendered in every state so that
        // lookup can always find it.
        builder.AddComponentParameter(27, "id", _fileInputId);
        builder.CloseComponent();
        builder.CloseElement();

        // The button and any error stay hidden while _isUploading is set; the finally block in
        // HandleFileSelected clears it and re-renders them.
        if (!_isUploading)
        {
            builder.OpenComponent<MudButton>(30);
            builder.AddComponentParameter(31, "Variant", Variant.Outlined);
            builder.AddComponentParameter(32, "Color", Color.Primary);
            builder.AddComponentParameter(33, "StartIcon", UploadIcon);
            builder.AddComponentParameter(34, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, TriggerFileInput));
            builder.AddComponentParameter(35, "Class", "mb-4");
            builder.AddComponentParameter(36, "ChildContent", (RenderFragment)(content => content.AddContent(0, ButtonText)));
            builder.CloseComponent();

            if (!string.IsNullOrEmpty(_errorMessage))
            {
                builder.OpenComponent<MudAlert>(40);
                builder.AddComponentParameter(41, "Severity", Severity.Error);
                builder.AddComponentParameter(42, "Class", "mb-4");
                builder.AddComponentParameter(43, "ChildContent", (RenderFragment)(content => content.AddContent(0, _errorMessage)));
                builder.CloseComponent();
            }
        }

        if (_uploadedImages.Any())
        {
            builder.OpenComponent<MudDivider>(50);
            builder.AddComponentParameter(51, "Class", "my-4");
            builder.CloseComponent();

            builder.OpenComponent<MudText>(52);
            builder.AddComponentParameter(53, "Typo", Typo.subtitle2);
            builder.AddComponentParameter(54, "Class", "mb-3");
            builder.AddComponentParameter(55, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(0, "Imágenes Cargadas (");
                content.AddContent(1, _uploadedImages.Count);
                content.AddContent(2, ")");
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudGrid>(60);
            builder.AddComponentParameter(61, "ChildContent", (RenderFragment)BuildImageGrid);
            builder.CloseComponent();
        }
    }

    private void BuildImageGrid(RenderTreeBuilder builder)
    {
        // One grid item per image; xs 12, sm 6 and md 4 give one, two or three cards per row in
        // MudBlazor's twelve-column grid.
        foreach (var image in _uploadedImages)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddComponentParameter(2, "sm", 6);
            builder.AddComponentParameter(3, "md", 4);
            builder.AddComponentParameter(4, "ChildContent", BuildImageCard(image));
            builder.CloseComponent();
        }
    }

    private RenderFragment BuildImageCard(UploadedImageInfo image) => builder =>
    {
        builder.OpenComponent<MudCard>(0);
        builder.AddComponentParameter(1, "Elevation", 2);
        builder.AddComponentParameter(2, "Class", "pa-2");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<MudCardContent>(0);
            card.AddComponentParameter(1, "ChildContent", BuildImageDetails(image));
            card.CloseComponent();

            card.OpenComponent<MudCardActions>(2);
            card.AddComponentParameter(3, "ChildContent", BuildImageActions(image));
            card.CloseComponent();
        }));
        builder.CloseComponent();
    };

    private RenderFragment BuildImageDetails(UploadedImageInfo image) => builder =>
    {
        // Only the primary image shows the "Principal" chip.
        if (image.IsPrimary)
        {
            builder.OpenComponent<MudChip<string>>(0);
            builder.AddComponentParameter(1, "Color", (Color?)Color.Primary);
            builder.AddComponentParameter(2, "Size", (Size?)Size.Small);
            builder.AddComponentParameter(3, "Class", "mb-2");
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, "Principal")));
            builder.CloseComponent();
        }

        builder.OpenElement(10, "img");
        builder.AddAttribute(11, "src", image.PreviewUrl);
        builder.AddAttribute(12, "alt", image.FileName);
        builder.AddAttribute(13, "style", "width: 100%; height: 200px; object-fit: cover; border-radius: 4px; cursor: pointer;");
        // Clicking the picture opens the same dialog as the Preview button.
        builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowPreview(image)));
        builder.CloseElement();

        builder.OpenComponent<MudText>(20);
        builder.AddComponentParameter(21, "Typo", Typo.caption);
        builder.AddComponentParameter(22, "Class", "mt-2");
        builder.AddComponentParameter(23, "ChildContent", (RenderFragment)(content => content.AddContent(0, image.FileName)));
        builder.CloseComponent();

        // Images whose FileSize is 0, such as items passed in without a size, get no size line.
        if (image.FileSize > 0)
        {
            builder.OpenComponent<MudText>(30);
            builder.AddComponentParameter(31, "Typo", Typo.caption);
            builder.AddComponentParameter(32, "Class", "mt-1");
            builder.AddComponentParameter(33, "Style", "color: var(--mud-palette-text-secondary);");
            builder.AddComponentParameter(34, "ChildContent", (RenderFragment)(content => content.AddContent(0, FormatFileSize(image.FileSize))));
            builder.CloseComponent();
        }
    };

    private RenderFragment BuildImageActions(UploadedImageInfo image) => builder =>
    {
        // The make-primary button appears only for a non-primary image when at least two images
        // exist and AllowSetPrimary is on.
        if (!image.IsPrimary && _uploadedImages.Count > 1 && AllowSetPrimary)
        {
            builder.OpenComponent<MudButton>(0);
            builder.AddComponentParameter(1, "Size", Size.Small);
            builder.AddComponentParameter(2, "Variant", Variant.Text);
            builder.AddComponentParameter(3, "Color", Color.Primary);
            builder.AddComponentParameter(4, "StartIcon", StarIcon);
            builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetAsPrimary(image)));
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, "Principal")));
            builder.CloseComponent();
        }

        builder.OpenComponent<MudButton>(10);
        builder.AddComponentParameter(11, "Size", Size.Small);
        builder.AddComponentParameter(12, "Variant", Variant.Text);
        builder.AddComponentParameter(13, "Color", Color.Primary);
        builder.AddComponentParameter(14, "StartIcon", PreviewIcon);
        builder.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowPreview(image)));
        builder.AddComponentParameter(16, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, "Preview")));
        builder.CloseComponent();

        if (AllowDelete)
        {
            builder.OpenComponent<MudButton>(20);
            builder.AddComponentParameter(21, "Size", Size.Small);
            builder.AddComponentParameter(22, "Variant", Variant.Text);
            builder.AddComponentParameter(23, "Color", Color.Error);
            builder.AddComponentParameter(24, "StartIcon", DeleteIcon);
            builder.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveImage(image)));
            builder.AddComponentParameter(26, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, "Eliminar")));
            builder.CloseComponent();
        }
    };

    private async Task TriggerFileInput()
    {
        // Clicks the hidden input by its id; the ?. makes the script do nothing if the element is
        // not in the page.
        await JSRuntime.InvokeVoidAsync("eval", $"document.getElementById('{_fileInputId}')?.click()");
    }

    private async Task HandleFileSelected(InputFileChangeEventArgs e)
    {
        // Clears the last error and shows the progress bar before any file is read.
        _errorMessage = string.Empty;
        _isUploading = true;
        StateHasChanged();

        try
        {
            // In multiple mode up to ten files are taken; choosing more makes GetMultipleFiles
            // throw, which lands in the catch below with the list unchanged.
            var files = AllowMultiple ? e.GetMultipleFiles(10) : [e.File];
            
            foreach (var file in files)
            {
                // Validar tipo de archivo
                if (!file.ContentType.StartsWith("image/"))
                {
                    // A rejected file is skipped and the loop goes on; each rejection overwrites
                    // _errorMessage, so only the last one is shown.
                    _errorMessage = $"El archivo '{file.Name}' no es una imagen válida";
                    continue;
                }

                // Validar tamaño
                if (file.Size > MaxFileSize)
                {
                    _errorMessage = $"La imagen '{file.Name}' es demasiado grande. Tamaño máximo: {FormatFileSize(MaxFileSize)}";
                    continue;
                }

                // Leer el archivo y convertirlo a base64 para preview
                using var stream = file.OpenReadStream(MaxFileSize);
                // The whole file is copied into memory; its bytes are kept in FileBytes and again,
                // base64-encoded, in the data URL.
                using var memoryStream = new MemoryStream();
                await stream.CopyToAsync(memoryStream);
                var imageBytes = memoryStream.ToArray();
                
                // Convertir a base64 para preview
                var base64 = Convert.ToBase64String(imageBytes);
                // A data URL such as "data:image/png;base64,..." lets the img tag and the preview
                // dialog show the picture without a server round trip.
                var dataUrl = $"data:{file.ContentType};base64,{base64}";

                // With two images already listed, a new one gets DisplayOrder 3 and is not
                // primary; the first image into an empty list becomes primary with DisplayOrder 1.
                var imageInfo = new UploadedImageInfo
                {
                    FileName = file.Name,
                    FileSize = file.Size,
                    ContentType = file.ContentType,
                    PreviewUrl = dataUrl,
                    FileBytes = imageBytes,
                    IsPrimary = _uploadedImages.Count == 0,
                    DisplayOrder = _uploadedImages.Count + 1
                };

                if (AllowMultiple)
                {
                    _uploadedImages.Add(imageInfo);
                }
                else
                {
                    // Single mode keeps only the newest image, which always becomes primary with
                    // DisplayOrder 1.
                    _uploadedImages.Clear();
                    imageInfo.IsPrimary = true;
                    imageInfo.DisplayOrder = 1;
                    _uploadedImages.Add(imageInfo);
                }
            }

            // Notificar al componente padre sobre las imágenes cargadas
            await OnImagesUploaded.InvokeAsync(_uploadedImages);
        }
        catch (Exception ex)
        {
            // Any failure during reading or in the parent's callback ends the loop; images added
            // before the failure stay in the list.
            _errorMessage = $"Error al cargar la imagen: {ex.Message}";
        }
        finally
        {
            // Runs on success and on failure, so the button always returns and the final state is
            // rendered.
            _isUploading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Makes one image primary with DisplayOrder 1 and renumbers the rest from 2 in their previous
    /// order. With A 1 (primary), B 2, C 3, choosing C gives C 1, A 2, B 3.
    /// </summary>
    private void SetAsPrimary(UploadedImageInfo image)
    {
        foreach (var img in _uploadedImages)
        {
            img.IsPrimary = false;
        }
        image.IsPrimary = true;
        image.DisplayOrder = 1;
        
        // The chosen image is left out so its new DisplayOrder of 1 does not take part in the
        // sort.
        var sortedImages = _uploadedImages.Where(i => i != image).OrderBy(i => i.DisplayOrder).ToList();
        for (int i = 0; i < sortedImages.Count; i++)
        {
            sortedImages[i].DisplayOrder = i + 2;
        }
        
        // No callback is raised; the parent sees the change only through the shared objects.
        StateHasChanged();
    }

    private async Task ShowPreview(UploadedImageInfo image)
    {
        // The dialog title is the file name; the dialog gets the data URL and file name as
        // parameters.
        await DialogService.ShowAsync<ImagePreviewDialog>(image.FileName, new DialogParameters
        {
            { nameof(ImagePreviewDialog.ImageUrl), image.PreviewUrl },
            { nameof(ImagePreviewDialog.FileName), image.FileName }
        });
    }

    private async Task RemoveImage(UploadedImageInfo image)
    {
        // Removes one image, passes the primary flag to the first remaining item if needed, and
        // renumbers DisplayOrder from 1 with the primary first.
        var wasPrimary = image.IsPrimary;
        _uploadedImages.Remove(image);
        
        // Si se eliminó la imagen principal y quedan imágenes, hacer que la primera sea principal
        if (wasPrimary && _uploadedImages.Any())
        {
            // The fallback primary is the first item in list order, not the one with the lowest
            // DisplayOrder.
            _uploadedImages[0].IsPrimary = true;
            _uploadedImages[0].DisplayOrder = 1;
        }
        
        // Reordenar las imágenes restantes
        var orderedImages = _uploadedImages.OrderByDescending(i => i.IsPrimary).ThenBy(i => i.DisplayOrder).ToList();
        // With A 1 (primary), B 2, C 3, removing A makes B primary with DisplayOrder 1; the sort
        // gives B, C, and renumbering leaves B 1, C 2.
        for (int i = 0; i < orderedImages.Count; i++)
        {
            orderedImages[i].DisplayOrder = i + 1;
        }
        
        // The parent gets the removed item after the remaining images are already renumbered.
        await OnImageRemoved.InvokeAsync(image);
        StateHasChanged();
    }

    /// <summary>
    /// Divides by 1024 until the value is below 1024 or the unit reaches GB, then prints at most
    /// two decimals: 1536 gives "1.5 KB", 500 gives "500 B", and a value past the GB range stays in
    /// GB.
    /// </summary>
    private string FormatFileSize(long bytes)
    {
        string[] suffix = { "B", "KB", "MB", "GB" };
        double size = bytes;
        int index = 0;

        while (size >= 1024 && index < suffix.Length - 1)
        {
            size /= 1024;
            index++;
        }

        return $"{size:0.##} {suffix[index]}";
    }

    /// <summary>
    /// One image as held by the uploader; IsPrimary and DisplayOrder are rewritten by the
    /// selection, make-primary and remove steps, and items from InitialImages may carry no bytes.
    /// </summary>
    public class UploadedImageInfo
    {
        public string FileName { get; set; } = string.Empty;
        public long FileSize { get; set; }
        public string ContentType { get; set; } = string.Empty;
        public string PreviewUrl { get; set; } = string.Empty;
        public byte[]? FileBytes { get; set; }
        public int? FileStorageId { get; set; }
        public bool IsPrimary { get; set; }
        public int DisplayOrder { get; set; }
    }
}
