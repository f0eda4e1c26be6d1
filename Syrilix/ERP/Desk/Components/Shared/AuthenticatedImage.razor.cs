/*
 * Fetches an image with the current bearer token and embeds the bytes as a base64 data URL, so the
 * img tag itself needs no authorization. OnParametersSetAsync starts a load for each non-empty
 * ImageUrl. LoadImageAsync sets the _isLoading, _hasError and _imageUrl fields. BuildRenderTree
 * reads those fields to draw one of three states: the image, a spinner, or an error message.
 */
using Syrilix.ERP.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Net.Http.Headers;

namespace Syrilix.ERP.Desk.Components.Shared;

public class AuthenticatedImage : ComponentBase
{
    [Inject] private HttpClient HttpClient { get; set; } = null!;
    [Inject] private IAuthStateService AuthStateService { get; set; } = null!;

    [Parameter] public string ImageUrl { get; set; } = string.Empty;
    [Parameter] public string Alt { get; set; } = string.Empty;
    [Parameter] public string Class { get; set; } = string.Empty;
    [Parameter] public string Style { get; set; } = string.Empty;
    [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; } = new();

    private string? _imageUrl;
    private bool _isLoading = true;
    private bool _hasError;

    protected override async Task OnParametersSetAsync()
    {
        // With no URL, all three flags are cleared, so BuildRenderTree outputs nothing at all.
        if (string.IsNullOrEmpty(ImageUrl))
        {
            _imageUrl = null;
            _isLoading = false;
            _hasError = false;
            return;
        }

        // Cargar imagen con autenticación
        await LoadImageAsync();
    }

    private async Task LoadImageAsync()
    {
        // Blazor renders while the request is being awaited, so clearing _imageUrl here makes that
        // render show the spinner and not the previous image.
        _isLoading = true;
        _hasError = false;
        _imageUrl = null;
        
        try
        {
            // Asegurar que el token esté en los headers
            if (!string.IsNullOrEmpty(AuthStateService.Token))
            {
                // The header is set on the injected client's default headers, so it applies to
                // every later request sent through that client instance. When Token is empty, any
                // existing header is left in place.
                HttpClient.DefaultRequestHeaders.Remove("Authorization");
                HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", AuthStateService.Token);
            }

            // Hacer request para obtener la imagen
            var response = await HttpClient.GetAsync(ImageUrl);
            
            if (response.IsSuccessStatusCode)
            {
                var imageBytes = await response.Content.ReadAsByteArrayAsync();
                // If the response has no content type, the data URL is labelled as JPEG.
                var contentType = response.Content.Headers.ContentType?.MediaType ?? "image/jpeg";
                
                // Convertir a base64 data URL
                var base64 = Convert.ToBase64String(imageBytes);
                // Base64 turns each 3 bytes into 4 characters, so a 300 KB image becomes about 400
                // KB of text inside the src attribute.
                _imageUrl = $"data:{contentType};base64,{base64}";
            }
            else
            {
                _hasError = true;
            }
        }
        catch
        {
            // Any exception, including a network failure, shows the error text and is not thrown
            // to the parent.
            _hasError = true;
        }
        finally
        {
            _isLoading = false;
            StateHasChanged();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A loaded image takes priority over the loading and error states. The wrapper div gets
        // Style and any unmatched attributes, while Class goes on the img.
        if (_imageUrl != null)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", Style);
            builder.AddMultipleAttributes(2, AdditionalAttributes);
            builder.OpenElement(3, "img");
            builder.AddAttribute(4, "src", _imageUrl);
            builder.AddAttribute(5, "alt", Alt);
            builder.AddAttribute(6, "class", Class);
            // The img fills the wrapper and is cropped to cover it, so the wrapper's Style sets
            // the size that is shown.
            builder.AddAttribute(7, "style", "width: 100%; height: 100%; object-fit: cover;");
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        if (_isLoading)
        {
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "d-flex align-center justify-center");
            builder.AddAttribute(11, "style", "width: 100%; height: 200px;");
            builder.OpenComponent<MudProgressCircular>(12);
            builder.AddComponentParameter(13, "Indeterminate", true);
            builder.AddComponentParameter(14, "Size", Size.Small);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        if (_hasError)
        {
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "d-flex align-center justify-center");
            builder.AddAttribute(17, "style", "width: 100%; height: 200px; color: var(--mud-palette-text-secondary);");
            builder.OpenComponent<MudText>(18);
            builder.AddComponentParameter(19, "Typo", Typo.body2);
            builder.AddAttribute(20, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(21, "Error al cargar imagen");
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
