/*
 * Turns Markdown into HTML and shows it inside a div. The Markdown comes from a file fetched
 * through a JavaScript "fetchText" function, or from a passed string, and FilePath wins when both
 * are set. Raw HTML is disabled, and the output is sanitized before it is rendered as markup.
 */
using Markdig;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Text.Encodings.Web;

namespace Syrilix.ERP.Desk.Components.Shared
{
	public class MarkdownViewer : ComponentBase
	{
		[Parameter]
		public string? MarkdownContent { get; set; }

		[Parameter]
		public string? FilePath { get; set; }

		[Inject]
		private IJSRuntime JSRuntime { get; set; } = default!;

		private string _htmlContent = string.Empty;

		/// <summary>
		/// If both inputs are blank, _htmlContent keeps its previous value, so the last rendered
		/// content stays on screen.
		/// </summary>
		protected override async Task OnParametersSetAsync()
		{
			if (!string.IsNullOrWhiteSpace(FilePath))
			{
				await LoadMarkdownFromFileAsync(FilePath);
			}
			else if (!string.IsNullOrWhiteSpace(MarkdownContent))
			{
				RenderMarkdown(MarkdownContent);
			}
		}

		private async Task LoadMarkdownFromFileAsync(string filePath)
		{
			try
			{
				var markdown = await JSRuntime.InvokeAsync<string>("fetchText", filePath);
				RenderMarkdown(markdown);
			}
			catch (Exception ex)
			{
				// Both values are HTML-encoded because this message is later emitted as raw
				// markup.
				var safePath = HtmlEncoder.Default.Encode(filePath ?? string.Empty);
				var safeMessage = HtmlEncoder.Default.Encode(ex.Message);
				_htmlContent = $"<p class='error'>Error al cargar el archivo '{safePath}': {safeMessage}</p>";
			}
		}

		private void RenderMarkdown(string markdown)
		{
			var pipeline = new MarkdownPipelineBuilder()
				.DisableHtml()
				.UseAdvancedExtensions()
				.Build();

			var rawHtml = Markdig.Markdown.ToHtml(markdown, pipeline);
			_htmlContent = Syrilix.Shared.Security.HtmlContentSanitizer.Sanitize(rawHtml);
		}

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "markdown-content");
			// Casting to MarkupString renders the string unescaped, so _htmlContent should only
			// ever hold sanitized or encoded HTML.
			builder.AddContent(2, (MarkupString)_htmlContent);
			builder.CloseElement();
		}
	}
}
