using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Syrilix.Shared.Serialization;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Shared;

/// <summary>
/// Componente reutilizable para visualizar datos en formato JSON de forma profesional.
/// </summary>
public class JsonViewer : ComponentBase
{
	[Inject]
	private IDialogService DialogService { get; set; } = null!;

	[Parameter]
	public string Text { get; set; } = string.Empty;

	/// <summary>
	/// Each read parses Text again and nothing is cached, so the render and OpenJsonDialog reparse
	/// it several times.
	/// </summary>
	private bool IsJson
	{
		get
		{
			if (string.IsNullOrEmpty(Text)) return false;
			return TryParseJson(Text, out _);
		}
	}

	private string FormattedJson
	{
		get
		{
			if (!IsJson) return string.Empty;
			return TryParseJson(Text, out var formatted) ? formatted : string.Empty;
		}
	}

	private async Task OpenJsonDialog()
	{
		// The parameter below must use the key "FormattedJson" because JsonViewerDialog binds its
		// parameter by that name.
		if (!IsJson || string.IsNullOrEmpty(FormattedJson)) return;

		var parameters = new DialogParameters
		{
			["FormattedJson"] = FormattedJson
		};

		var options = new DialogOptions
		{
			MaxWidth = MaxWidth.Large,
			FullWidth = true
		};

		await DialogService.ShowAsync<JsonViewerDialog>("Detalles de Cambios", parameters, options);
	}

	/// <summary>
	/// Genera el texto a mostrar como preview.
	/// </summary>
	private string GetPreviewText()
	{
		if (string.IsNullOrEmpty(Text)) return string.Empty;

		// Buscar patrón común: texto antes del JSON
		var jsonStartIndex = Text.IndexOf('{');
		// Any '{' anywhere in Text lands here. The preview is the text before it, which is empty
		// when Text starts with '{'. The branch below is therefore reached only for text without
		// '{', such as one starting with '['.
		if (jsonStartIndex >= 0)
		{
			var textBeforeJson = Text.Substring(0, jsonStartIndex).Trim();
			// Limitar la longitud de la preview
			if (textBeforeJson.Length > 80)
			{
				// This caps the preview at 80 characters: 77 plus the three dots.
				textBeforeJson = textBeforeJson.Substring(0, 77) + "...";
			}
			return textBeforeJson;
		}
		
		// Si comienza directamente con JSON
		if (Text.TrimStart().StartsWith("{") || Text.TrimStart().StartsWith("["))
		{
			// Entregar algo corto como preview
			if (Text.Length <= 50)
				return Text;
			return Text.Substring(0, 50) + "...";
		}
		
		// Para texto no JSON, mostrar un fragmento acotado
		if (Text.Length <= 100)
			return Text;
		return Text.Substring(0, 100) + "...";
	}

	/// <summary>
	/// Each balanced {...} block found is reported separately, with an optional label. Blocks that
	/// fail to parse are skipped. Returns false only when no block parses and the whole text is not
	/// valid JSON either.
	/// </summary>
	private bool TryParseJson(string text, out string formattedJson)
	{
		formattedJson = string.Empty;

		if (string.IsNullOrEmpty(text)) return false;

		try
		{
			// Buscar TODOS los JSON individuales sin importar su prefijo
			var jsonBlocks = new List<(string prefix, string formattedJson)>();
			
			int currentIndex = 0;
			while (currentIndex < text.Length)
			{
				// Buscar el próximo JSON a partir de 'currentIndex'
				int jsonStartIndex = text.IndexOf('{', currentIndex);
				if (jsonStartIndex < 0) break; // No hay más JSONs
				
				// Extraer el texto antes del JSON (hasta 50 caracteres antes)
				int labelStartIndex = Math.Max(0, jsonStartIndex - 50);
				// The label is searched for only in the 50 characters before '{'. For a '{' at
				// index 120, that is characters 70 to 119.
				string textBeforeJson = text.Substring(labelStartIndex, jsonStartIndex - labelStartIndex);
				
				// Intentar extraer la etiqueta de sección
				string jsonLabel = ExtractLabel(textBeforeJson);
				
				// Match braces to find the end
				int braceCount = 0;
				int endIndex = -1;
				
				// Braces are counted one character at a time from the opening '{'. If they never
				// balance, endIndex stays -1.
				for (int i = jsonStartIndex; i < text.Length; i++)
				{
					if (text[i] == '{') braceCount++;
					if (text[i] == '}') braceCount--;
					
					if (braceCount == 0) 
					{
						endIndex = i;
						break;
					}
				}
				
				// endIndex can never equal jsonStartIndex, since the first character raises the
				// count to 1. This only fires for an unbalanced block, and it stops the scan while
				// keeping any blocks already found.
				if (endIndex <= jsonStartIndex) break;

				string jsonBlock = text.Substring(jsonStartIndex, endIndex - jsonStartIndex + 1);
				
				// Intentar parsear
				try
				{
					using var doc = JsonDocument.Parse(jsonBlock);
					string formatted = JsonSerializer.Serialize(doc, JsonHelper.RelaxedIndentedOptions);
					jsonBlocks.Add((jsonLabel, formatted));
				}
				catch
				{
					// No es JSON válido, continuar
				}
				
				// Resuming past the closing brace means nested objects are never reported as
				// blocks of their own.
				currentIndex = endIndex + 1;
			}
			
			// Si no encontramos JSONs con la lógica anterior, buscar JSON puro
			if (jsonBlocks.Count == 0)
			{
				// This fallback mainly serves top-level arrays such as "[1,2]". A parse failure
				// here is caught by the outer catch and yields false.
				string trimmedText = text.Trim();
				
				if (trimmedText.StartsWith("{") || trimmedText.StartsWith("["))
				{
					using var doc = JsonDocument.Parse(trimmedText);
					formattedJson = JsonSerializer.Serialize(doc, JsonHelper.RelaxedIndentedOptions);
					return true;
				}
			}
			else if (jsonBlocks.Count > 0)
			{
				// Combinar múltiples JSONs con su nombre como título
				var combined = jsonBlocks.Select((block, index) => 
					string.IsNullOrEmpty(block.prefix) 
						? block.formattedJson  // Si no hay etiqueta, solo el JSON
						: $"{block.prefix}:\n{block.formattedJson}");
				
				// Unlabelled blocks appear bare. Labelled ones get "label:" on a line above them.
				formattedJson = string.Join("\n\n---\n\n", combined);
				return true;
			}
		}
		catch
		{
			// No es JSON válido
		}

		return false;
	}
	
	/// <summary>
	/// The checks run in this order and the first match wins, even if the 50-character window holds
	/// more than one label.
	/// </summary>
	private string ExtractLabel(string textBeforeJson)
	{
		// Lógica para identificar el encabezado de sección
		// Valores anteriores:, Valores nuevos:, etc.
		
		if (textBeforeJson.Contains("Valores anteriores:"))
			return "Valores anteriores";
		if (textBeforeJson.Contains("Valores nuevos:"))
			return "Valores nuevos";
		if (textBeforeJson.Contains("Valores:"))
			return "Valores";
		
		// Devolver vacío si no hay etiqueta encontrada
		return string.Empty;
	}

	/// <summary>
	/// Sequence numbers must stay constant per source position, because Blazor's diffing relies on
	/// them to match elements between renders.
	/// </summary>
	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	{
		__builder.OpenElement(0, "div");
		
		if (IsJson)
		{
			__builder.OpenElement(1, "div");
			__builder.OpenComponent<MudBlazor.MudText>(2);
			__builder.AddComponentParameter(3, "Style", "max-width: 300px; overflow: hidden; text-overflow: ellipsis; white-space: nowrap; display: inline-block; vertical-align: middle;");
			__builder.AddAttribute(4, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
				__builder2.AddContent(5, GetPreviewText());
			}));
			__builder.CloseComponent();
			__builder.AddMarkupContent(6, "\r\n\t\t\t");
			__builder.OpenComponent<MudBlazor.MudButton>(7);
			__builder.AddComponentParameter(8, "Size", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Size>(MudBlazor.Size.Small));
			__builder.AddComponentParameter(9, "Variant", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Variant>(MudBlazor.Variant.Text));
			__builder.AddComponentParameter(10, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(MudBlazor.Color.Primary));
			__builder.AddComponentParameter(11, "StartIcon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 4.5C7 4.5 2.73 7.61 1 12c1.73 4.39 6 7.5 11 7.5s9.27-3.11 11-7.5c-1.73-4.39-6-7.5-11-7.5zM12 17c-2.76 0-5-2.24-5-5s2.24-5 5-5 5 2.24 5 5-2.24 5-5 5zm0-8c-1.66 0-3 1.34-3 3s1.34 3 3 3 3-1.34 3-3-1.34-3-3-3z\"/>"));
			__builder.AddComponentParameter(12, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OpenJsonDialog)));
			__builder.AddComponentParameter(13, "Style", "vertical-align: middle;");
			__builder.AddAttribute(14, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
				__builder2.AddMarkupContent(15, "\r\n\t\t\t\tVer JSON\r\n\t\t\t");
			}));
			__builder.CloseComponent();
			__builder.CloseElement();
		}
		else
		{
			__builder.OpenComponent<MudBlazor.MudText>(16);
			__builder.AddComponentParameter(17, "Style", "max-width: 300px; overflow: hidden; text-overflow: ellipsis; white-space: nowrap;");
			__builder.AddAttribute(18, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
				__builder2.AddContent(19, Text);
			}));
			__builder.CloseComponent();
		}
		
		__builder.CloseElement();
	}
}
