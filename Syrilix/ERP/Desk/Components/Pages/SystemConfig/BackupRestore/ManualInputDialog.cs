using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.SystemConfig.BackupRestore
{
	/// <summary>
	/// Representa un diálogo modal para que el usuario ingrese manualmente un valor de texto.
	/// </summary>
	public class ManualInputDialog : ComponentBase
	{
		/// <summary>
		/// Cascaded by the dialog service and used without a null check, so the component must be
		/// opened through it.
		/// </summary>
		[CascadingParameter]
		private IMudDialogInstance MudDialog { get; set; } = null!;

		/// <summary>
		/// Obtiene o establece el texto mostrado como título en la UI.
		/// </summary>
		[Parameter] public string Title { get; set; } = "";

		/// <summary>
		/// Obtiene o establece el mensaje mostrado en la UI.
		/// </summary>
		[Parameter] public string Message { get; set; } = "";

		/// <summary>
		/// Obtiene o establece el valor predeterminado para la entrada de datos.
		/// </summary>
		[Parameter] public string DefaultValue { get; set; } = "";

		private string _inputValue = "";

		/// <summary>
		/// Realiza la inicialización del componente.
		/// </summary>
		protected override void OnInitialized()
		{
			// The default is copied once at initialization, so later parameter updates do not
			// replace user input.
			_inputValue = DefaultValue;
		}

		/// <summary>
		/// Determina la severidad de la validación de la ruta proporcionada.
		/// </summary>
		/// <remarks>Este método evalúa si la ruta es nula o vacía y devuelve <see cref="Severity.Info"/> en ese caso.
		/// Si la ruta es absoluta, devuelve <see cref="Severity.Success"/>; de lo contrario, devuelve <see cref="Severity.Warning"/>.</remarks>
		private Severity GetPathSeverity(string path)
		{
			// GetPathSeverity and GetPathValidationMessage apply the same checks in the same
			// order. Change them together, or the alert colour and text will disagree.
			if (string.IsNullOrEmpty(path))
				return Severity.Info;

			// IsPathRooted follows the running OS. For example, "C:\Carpeta" counts as rooted on
			// Windows but not on Linux, where only paths starting with "/" pass.
			if (System.IO.Path.IsPathRooted(path))
				return Severity.Success;

			return Severity.Warning;
		}

		/// <summary>
		/// Obtiene un mensaje que indica si la ruta proporcionada es absoluta y válida, o si no lo es y necesita formato específico.
		/// </summary>
		private string GetPathValidationMessage(string path)
		{
			if (string.IsNullOrEmpty(path))
				return "Ingrese una ruta";

			if (System.IO.Path.IsPathRooted(path))
				return "? Ruta absoluta válida";

			return "?? La ruta no es absoluta. Use formato como C:\\Carpeta o /home/usuario";
		}

		/// <summary>
		/// Cancela la operación actual y cierra el diálogo modal.
		/// </summary>
		private void Cancel() => MudDialog.Cancel();

		/// <summary>
		/// Cierra el diálogo modal y devuelve el valor ingresado como resultado.
		/// </summary>
		private void Submit() => MudDialog.Close(DialogResult.Ok(_inputValue));

		/// <summary>
		/// Construye la interfaz del diálogo: mensaje, campo de entrada, validación de la ruta y botones.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudBlazor.MudDialog>(0);
			builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
			{
				content.OpenComponent<MudText>(2);
				content.AddComponentParameter(3, "Typo", Typo.body1);
				content.AddComponentParameter(4, "Class", "mb-3");
				// Message is encoded as text, not markup.
				content.AddAttribute(5, "ChildContent", (RenderFragment)(text => text.AddContent(6, Message)));
				content.CloseComponent();

				content.OpenComponent<MudTextField<string>>(7);
				content.AddComponentParameter(8, "Label", "Ruta");
				content.AddComponentParameter(9, "Variant", Variant.Outlined);
				content.AddComponentParameter(10, "Immediate", true);
				content.AddComponentParameter(11, "Class", "mb-3");
				content.AddComponentParameter(12, "Margin", Margin.Dense);
				content.AddComponentParameter(13, "Value", _inputValue);
				content.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => _inputValue = value));
				content.CloseComponent();

				// The alert is hidden while the input is empty, so only the Success and Warning
				// results are shown here.
				if (!string.IsNullOrEmpty(_inputValue))
				{
					content.OpenComponent<MudAlert>(15);
					content.AddComponentParameter(16, "Severity", GetPathSeverity(_inputValue));
					content.AddComponentParameter(17, "Dense", true);
					content.AddComponentParameter(18, "Class", "mb-3");
					content.AddAttribute(19, "ChildContent", (RenderFragment)(alert =>
						alert.AddContent(20, GetPathValidationMessage(_inputValue))));
					content.CloseComponent();
				}
			}));
			builder.AddAttribute(21, "DialogActions", (RenderFragment)(actions =>
			{
				actions.OpenComponent<MudButton>(22);
				actions.AddComponentParameter(23, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
				actions.AddComponentParameter(24, "Variant", Variant.Text);
				actions.AddAttribute(25, "ChildContent", (RenderFragment)(label => label.AddContent(26, "Cancelar")));
				actions.CloseComponent();

				actions.OpenComponent<MudButton>(27);
				actions.AddComponentParameter(28, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
				actions.AddComponentParameter(29, "Variant", Variant.Filled);
				actions.AddComponentParameter(30, "Color", Color.Primary);
				// Only an empty value disables Accept, so the caller decides whether a relative
				// path is acceptable.
				actions.AddComponentParameter(31, "Disabled", string.IsNullOrEmpty(_inputValue));
				actions.AddAttribute(32, "ChildContent", (RenderFragment)(label => label.AddMarkupContent(33, "Aceptar")));
				actions.CloseComponent();
			}));
			builder.CloseComponent();
		}
	}
}
