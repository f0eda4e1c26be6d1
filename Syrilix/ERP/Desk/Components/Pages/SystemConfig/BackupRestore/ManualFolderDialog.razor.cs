using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.SystemConfig.BackupRestore
{
	/// <summary>
	/// Clase code-behind para el componente ManualFolderDialog, que permite al usuario ingresar manualmente una ruta de carpeta.
	/// </summary>
	/// <remarks>Este componente captura la ruta completa de la carpeta y la valida, mostrando un mensaje de éxito o advertencia según corresponda.</remarks>
	public class ManualFolderDialog : ComponentBase
	{
		/// <summary>
		/// Cascaded by the dialog service. Cancel and Submit dereference it without a check, so
		/// this component only works when opened as a dialog.
		/// </summary>
		[CascadingParameter]
		private IMudDialogInstance MudDialog { get; set; } = null!;

		/// <summary>
		/// Obtiene o establece la ruta actual utilizada por el componente.
		/// </summary>
		[Parameter] public string CurrentPath { get; set; } = "";

		/// <summary>
		/// Obtiene o establece la ruta actual en formato de cadena.
		/// </summary>
		private string PathStr { get; set; } = "";

		/// <summary>
		/// Determina si la ruta proporcionada es válida para uso en un entorno local.
		/// </summary>
		/// <returns>true si la ruta es absoluta y no contiene secuencias de traversal ("..") ni caracteres inválidos para el sistema de archivos; de lo contrario, false.</returns>
		private bool IsValidPath =>
				!string.IsNullOrEmpty(PathStr) &&
				System.IO.Path.IsPathRooted(PathStr) &&
				!PathStr.Contains("..") &&
				PathStr.IndexOfAny(System.IO.Path.GetInvalidPathChars()) == -1;

		/// <summary>
		/// Realiza la inicialización del componente y establece la ruta actual en el campo de la interfaz de usuario.
		/// </summary>
		protected override void OnInitialized()
		{
			// Copied once, at initialization only, so a parent re-render does not overwrite what
			// the user is typing.
			PathStr = CurrentPath;
		}

		/// <summary>
		/// Cancela la operación actual del diálogo y cierra el diálogo modal.
		/// </summary>
		private void Cancel() => MudDialog.Cancel();

		/// <summary>
		/// Cierra el diálogo actual y devuelve el resultado OK con la ruta especificada.
		/// </summary>
		private void Submit()
		{
			// Returns the text as typed, even when IsValidPath is false. Only an empty value is
			// blocked, so the caller must check the path itself before using it.
			MudDialog.Close(DialogResult.Ok(PathStr));
		}

		/// <summary>
		/// Construye la interfaz del diálogo: campo de ruta, ejemplos, indicador de validez y botones.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudBlazor.MudDialog>(0);
			builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
			{
				content.OpenComponent<MudText>(2);
				content.AddComponentParameter(3, "Typo", Typo.body1);
				content.AddComponentParameter(4, "Class", "mb-3");
				content.AddAttribute(5, "ChildContent", (RenderFragment)(text =>
					text.AddMarkupContent(6, "Ingrese la ruta completa de la carpeta donde se guardará el backup:")));
				content.CloseComponent();

				content.OpenComponent<MudTextField<string>>(7);
				content.AddComponentParameter(8, "Label", "Ruta de la carpeta");
				content.AddComponentParameter(9, "Variant", Variant.Outlined);
				// With Immediate, ValueChanged fires on each keystroke, so the status alert and
				// the Accept button update while typing.
				content.AddComponentParameter(10, "Immediate", true);
				content.AddComponentParameter(11, "Class", "mb-3");
				content.AddComponentParameter(12, "Margin", Margin.Dense);
				content.AddComponentParameter(13, "Value", PathStr);
				// Binding the callback to this component triggers a re-render after each change,
				// which re-evaluates IsValidPath.
				content.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => PathStr = value));
				content.CloseComponent();

				content.OpenComponent<MudAlert>(15);
				content.AddComponentParameter(16, "Severity", Severity.Info);
				content.AddComponentParameter(17, "Class", "mb-3");
				content.AddComponentParameter(18, "Dense", true);
				content.AddAttribute(19, "ChildContent", (RenderFragment)(alert =>
				{
					alert.OpenComponent<MudText>(20);
					alert.AddComponentParameter(21, "Typo", Typo.caption);
					// Rendered as raw markup, so only constant text belongs here. The backslashes
					// are C# escapes, and each displays as a single backslash.
					alert.AddAttribute(22, "ChildContent", (RenderFragment)(examples =>
						examples.AddMarkupContent(23,
							"<strong>Ejemplos:</strong><br>\r\n" +
							"• Windows: <code>C:\\Backups\\MiApp</code><br>\r\n" +
							"• Windows (USB): <code>D:\\USB_Backup\\Database</code><br>\r\n" +
							"• Linux/Mac: <code>/home/usuario/backups</code><br>\r\n" +
							"• Linux (USB): <code>/mnt/usb/backups</code>")));
					alert.CloseComponent();
				}));
				content.CloseComponent();

				// No status alert while the field is empty. The disabled Accept button already
				// covers that case.
				if (!string.IsNullOrEmpty(PathStr))
				{
					content.OpenComponent<MudAlert>(24);
					// IsValidPath only inspects the string and never touches the disk. Any two
					// consecutive dots fail it, not only a ".." segment, and the result follows
					// the running OS rules for rooted paths.
					content.AddComponentParameter(25, "Severity", IsValidPath ? Severity.Success : Severity.Warning);
					content.AddComponentParameter(26, "Dense", true);
					content.AddAttribute(27, "ChildContent", (RenderFragment)(status =>
					{
						if (IsValidPath)
						{
							status.OpenComponent<MudIcon>(28);
							status.AddComponentParameter(29, "Icon", Icons.Material.Filled.CheckCircle);
							status.AddComponentParameter(30, "Size", Size.Small);
							status.AddComponentParameter(31, "Class", "mr-2");
							status.CloseComponent();
							status.AddMarkupContent(32, "<span>La ruta parece válida</span>");
						}
						else
						{
							status.OpenComponent<MudIcon>(33);
							status.AddComponentParameter(34, "Icon", Icons.Material.Filled.Warning);
							status.AddComponentParameter(35, "Size", Size.Small);
							status.AddComponentParameter(36, "Class", "mr-2");
							status.CloseComponent();
							status.AddMarkupContent(37, "<span>La ruta puede no ser válida o no tener permisos</span>");
						}
					}));
					content.CloseComponent();
				}
			}));
			builder.AddAttribute(38, "DialogActions", (RenderFragment)(actions =>
			{
				actions.OpenComponent<MudButton>(39);
				actions.AddComponentParameter(40, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
				actions.AddComponentParameter(41, "Variant", Variant.Text);
				actions.AddAttribute(42, "ChildContent", (RenderFragment)(label => label.AddContent(43, "Cancelar")));
				actions.CloseComponent();

				actions.OpenComponent<MudButton>(44);
				actions.AddComponentParameter(45, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
				actions.AddComponentParameter(46, "Variant", Variant.Filled);
				actions.AddComponentParameter(47, "Color", Color.Primary);
				// Only emptiness disables Accept. A path with a warning can still be submitted.
				actions.AddComponentParameter(48, "Disabled", string.IsNullOrEmpty(PathStr));
				actions.AddAttribute(49, "ChildContent", (RenderFragment)(label => label.AddMarkupContent(50, "Aceptar")));
				actions.CloseComponent();
			}));
			builder.CloseComponent();
		}
	}
}
