using Syrilix.ERP.Models.Audit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.SystemConfig.AuditTrail
{
	/// <summary>
	/// Representa un diálogo que muestra los detalles de un registro de auditoría.
	/// </summary>
	/// <remarks>Este componente se utiliza para visualizar información sobre un evento de auditoría, incluyendo la fecha, acción, usuario y valores modificados.
	/// El diálogo se puede cerrar mediante el botón "Cerrar".</remarks>
	public class AuditDialog : ComponentBase
	{
		/// <summary>
		/// Obtiene o establece la instancia del diálogo de MudBlazor utilizada para mostrar la interfaz de usuario.
		/// </summary>
		/// <remarks>Esta propiedad se emplea para acceder a la instancia del diálogo actual.
		/// Esto es útil para interactuar con el diálogo y gestionar su comportamiento.</remarks>
		[CascadingParameter]
		private IMudDialogInstance MudDialog { get; set; } = null!;

		/// <summary>
		/// Obtiene o establece el elemento de auditoría asociado con la operación.
		/// </summary>
		[Parameter]
		public AuditItem AuditItem { get; set; } = new();

		/// <summary>
		/// Cierra el diálogo actual.
		/// </summary>
		private void Close() => MudDialog?.Close();

		/// <summary>
		/// Construye la interfaz del diálogo: título, datos del registro, comparación de valores y botón de cierre.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// Sequence numbers are fixed literals, unique within this builder, so the renderer can
			// match nodes across renders. The conditional ID row keeps its own numbers, so showing
			// or hiding it leaves the other nodes' numbers unchanged.
			builder.OpenComponent<MudBlazor.MudDialog>(0);
			builder.AddAttribute(1, "TitleContent", (RenderFragment)(title =>
			{
				title.OpenElement(2, "div");
				title.AddAttribute(3, "class", "d-flex align-center gap-2");
				title.OpenComponent<MudIcon>(4);
				title.AddComponentParameter(5, "Icon", Icons.Material.Filled.History);
				title.AddComponentParameter(6, "Color", Color.Primary);
				title.CloseComponent();
				title.OpenComponent<MudText>(7);
				title.AddComponentParameter(8, "Typo", Typo.h6);
				title.AddAttribute(9, "ChildContent", (RenderFragment)(text =>
				{
					text.AddMarkupContent(10, "Detalle de Auditoría: ");
					// AddContent encodes EntityType as text. Only the fixed label before it goes
					// in as markup.
					text.AddContent(11, AuditItem.EntityType);
				}));
				title.CloseComponent();
				title.CloseElement();
			}));
			builder.AddAttribute(12, "DialogContent", (RenderFragment)(content =>
			{
				content.OpenElement(13, "div");
				content.AddAttribute(14, "class", "d-flex flex-column gap-3");

				content.OpenElement(15, "div");
				content.AddAttribute(16, "class", "d-flex gap-4 flex-wrap");

				content.OpenElement(17, "div");
				content.AddMarkupContent(18, "<strong>Fecha:</strong> ");
				// Converted to the local time zone of the machine running the component, then
				// shown day-first with a 24-hour clock.
				content.AddContent(19, AuditItem.CreatedAt.ToLocalTime().ToString("dd/MM/yyyy HH:mm:ss"));
				content.CloseElement();

				content.OpenElement(20, "div");
				content.AddMarkupContent(21, "<strong>Acción:</strong> ");
				content.AddContent(22, AuditItem.Action);
				content.CloseElement();

				content.OpenElement(23, "div");
				content.AddMarkupContent(24, "<strong>Usuario:</strong> ");
				// An empty or whitespace login is shown as "Sistema" instead of a blank cell.
				content.AddContent(25, string.IsNullOrWhiteSpace(AuditItem.Login) ? "Sistema" : AuditItem.Login);
				content.CloseElement();

				content.OpenElement(26, "div");
				content.AddMarkupContent(27, "<strong>IP:</strong> ");
				// A missing IP shows "-" so the row keeps its label and value.
				content.AddContent(28, string.IsNullOrWhiteSpace(AuditItem.ClientIp) ? "-" : AuditItem.ClientIp);
				content.CloseElement();

				// Unlike the rows above, a blank EntityId drops the whole row instead of showing a
				// placeholder.
				if (!string.IsNullOrWhiteSpace(AuditItem.EntityId))
				{
					content.OpenElement(29, "div");
					content.AddMarkupContent(30, "<strong>ID Registro:</strong> ");
					content.AddContent(31, AuditItem.EntityId);
					content.CloseElement();
				}

				content.CloseElement();

				content.OpenComponent<MudDivider>(32);
				content.CloseComponent();

				// The diff viewer gets the action along with both value sets, so it can present
				// creates, updates and deletes differently.
				content.OpenComponent<AuditDiffViewer>(33);
				content.AddComponentParameter(34, "Action", AuditItem.Action);
				content.AddComponentParameter(35, "OldValues", AuditItem.OldValues);
				content.AddComponentParameter(36, "NewValues", AuditItem.NewValues);
				content.CloseComponent();

				content.CloseElement();
			}));
			builder.AddAttribute(37, "DialogActions", (RenderFragment)(actions =>
			{
				actions.OpenComponent<MudButton>(38);
				actions.AddComponentParameter(39, "Color", Color.Primary);
				actions.AddComponentParameter(40, "Variant", Variant.Filled);
				// The callback is bound to this component, so it re-renders after the click. Close
				// tolerates a missing dialog instance.
				actions.AddComponentParameter(41, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
				actions.AddAttribute(42, "ChildContent", (RenderFragment)(label => label.AddContent(43, "Cerrar")));
				actions.CloseComponent();
			}));
			builder.CloseComponent();
		}
	}
}
