/*
 * Shows a read-only help dialog in Spanish for a bulk import screen. The content is built in code
 * by hand-writing the Blazor render tree, with no Razor markup. A MudDialog hosts a header, a
 * MudTabs set of four panels (steps, product rules, lead rules, audit history) and a single
 * button. The button calls Close, which hands the dialog instance cascaded by MudBlazor an
 * Ok(true) result. The component keeps no state of its own, so every render builds the same tree.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.Import.Components;

/// <summary>
/// Has no parameters and holds only static text, so it only makes sense when opened through
/// MudBlazor's dialog service, which supplies the cascading dialog instance.
/// </summary>
public class ImportHelpDialog : ComponentBase
{
	/// <summary>
	/// Filled by the dialog provider when the component is shown as a dialog. If it is rendered any
	/// other way, the property stays null because "default!" only silences the compiler, and
	/// calling Close would throw NullReferenceException.
	/// </summary>
	[CascadingParameter]
	private IMudDialogInstance MudDialog { get; set; } = default!;

	/// <summary>
	/// Closes the dialog with a successful result whose data is true, so a caller awaiting the
	/// dialog's Result sees Canceled as false. This is the only place the dialog is closed from
	/// this code.
	/// </summary>
	protected void Close() => MudDialog.Close(DialogResult.Ok(true));

	/// <summary>
	/// Writes the whole tree directly. Sequence numbers run from 0 to 100 in source order, and
	/// nested fragments continue the count rather than restarting. Blazor's diff matches frames by
	/// these numbers, so each call must keep a fixed, unique number. When content is inserted,
	/// renumber the later calls to stay increasing instead of reusing a number.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// The root frame is a MudDialog component. Its two slots, DialogContent and DialogActions,
		// are passed as RenderFragment attributes and closed together by the final CloseComponent.
		builder.OpenComponent<MudDialog>(0);
		// Every element opened inside this fragment must be closed inside it. An unbalanced
		// Open/Close here would corrupt the frames of the enclosing dialog.
		builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
		{
			content.OpenElement(2, "div");
			// The 500px cap with overflow-y auto makes the tab text scroll inside the dialog
			// instead of growing the dialog past that height.
			content.AddAttribute(3, "style", "max-height: 500px; overflow-y: auto;");
			content.AddAttribute(4, "class", "d-flex flex-column gap-4");

			// The header row is a bordered div holding a nested flex div with the icon and the
			// title block. Both divs are closed back to back after the title markup.
			content.OpenElement(5, "div");
			content.AddAttribute(6, "class", "d-flex align-center justify-space-between pb-3 border-b border-solid");
			content.AddAttribute(7, "style", "border-color: var(--mud-palette-divider);");
			content.OpenElement(8, "div");
			content.AddAttribute(9, "class", "d-flex align-center gap-3");
			content.OpenComponent<MudIcon>(10);
			// MudIcon's Icon parameter takes SVG inner markup as a string, here a pair of path
			// elements, rendered at Size.Large in the primary colour.
			content.AddComponentParameter(11, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M11 18h2v-2h-2v2zm1-16C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.41 0-8-3.59-8-8s3.59-8 8-8 8 3.59 8 8-3.59 8-8 8zm0-14c-2.21 0-4 1.79-4 4h2c0-1.1.9-2 2-2s2 .9 2 2c0 2-3 1.75-3 5h2c0-2.25 3-2.5 3-5 0-2.21-1.79-4-4-4z\"/>");
			content.AddComponentParameter(12, "Size", Size.Large);
			content.AddComponentParameter(13, "Color", Color.Primary);
			content.CloseComponent();
			// Whitespace-only markup frames like this one only reproduce the spacing between
			// elements. Removing them changes no layout in a flex container with gap, but the
			// sequence numbers of the following calls must stay unchanged.
			content.AddMarkupContent(14, "\r\n\t\t\t\t\t");
			// AddMarkupContent inserts the string as raw HTML without encoding. That is why the
			// heading and subtitle can carry inline styles, and also why any text added here must
			// be valid, already-escaped HTML.
			content.AddMarkupContent(15, "<div><h2 style=\"font-weight: 800; color: var(--mud-palette-text-primary); margin: 0; font-size: 1.25rem;\">Manual del Importador Dinámico</h2>\r\n\t\t\t\t\t\t<p style=\"color: var(--mud-palette-text-secondary); margin: 0; font-size: 0.85rem;\">Guía de uso y reglas operativas del motor de importación masiva.</p></div>");
			// The first close ends the icon-and-title div, and the second ends the bordered header
			// row opened at sequence 5.
			content.CloseElement();
			content.CloseElement();
			content.AddMarkupContent(16, "\r\n\r\n\t\t\t");

			// The tab strip is flat (Elevation 0), rounded, and bordered with the palette's
			// divider colour. Its panels are supplied through the ChildContent fragment below.
			content.OpenComponent<MudTabs>(17);
			content.AddComponentParameter(18, "Elevation", 0);
			content.AddComponentParameter(19, "Rounded", true);
			// With ApplyEffectsToPanels set, the rounded and elevation styling is applied to the
			// panel area as well as to the tab header.
			content.AddComponentParameter(20, "ApplyEffectsToPanels", true);
			content.AddComponentParameter(21, "Color", Color.Primary);
			content.AddComponentParameter(22, "Class", "rounded-lg border border-solid");
			content.AddComponentParameter(23, "Style", "border-color: var(--mud-palette-divider); background-color: var(--mud-palette-background);");
			// Adds the four MudTabPanel children in order. The order of OpenComponent calls here
			// is the order the tabs appear in.
			content.AddAttribute(24, "ChildContent", (RenderFragment)(tabs =>
			{
				tabs.OpenComponent<MudTabPanel>(25);
				tabs.AddComponentParameter(26, "Text", "Guía de Pasos");
				tabs.AddComponentParameter(27, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 5v14H5V5h14m1.1-2H3.9c-.5 0-.9.4-.9.9v16.2c0 .4.4.9.9.9h16.2c.4 0 .9-.5.9-.9V3.9c0-.5-.5-.9-.9-.9zM11 7h6v2h-6V7zm0 4h6v2h-6v-2zm0 4h6v2h-6zM7 7h2v2H7zm0 4h2v2H7zm0 4h2v2H7z\"/>");
				// The steps panel is built element by element, unlike the other three tabs,
				// because each step pairs a MudAvatar component with markup. A component cannot be
				// inlined into a raw markup string.
				tabs.AddAttribute(28, "ChildContent", (RenderFragment)(panel =>
				{
					panel.OpenElement(29, "div");
					panel.AddAttribute(30, "class", "pa-4 d-flex flex-column gap-3");
					panel.AddMarkupContent(31, "<h3 style=\"font-weight: 700; color: var(--mud-palette-text-primary); margin: 0;\">El Asistente de 4 Pasos</h3>\r\n\t\t\t\t\t\t\r\n\t\t\t\t\t\t");

					// Each of the four step rows follows the same pattern: a flex row, a small
					// primary-coloured avatar showing the step number, and a raw markup block with
					// the title and description. A new step repeats this block with fresh sequence
					// numbers.
					panel.OpenElement(32, "div");
					panel.AddAttribute(33, "class", "d-flex align-start gap-3 mt-2");
					panel.OpenComponent<MudAvatar>(34);
					panel.AddComponentParameter(35, "Color", Color.Primary);
					panel.AddComponentParameter(36, "Size", Size.Small);
					panel.AddComponentParameter(37, "Style", "min-width: 24px; height: 24px; font-weight: bold;");
					// The avatar's child content is a lambda fragment that adds the literal text
					// "1". Later rows use "2", "3" and "4".
					panel.AddAttribute(38, "ChildContent", (RenderFragment)(avatar => avatar.AddContent(39, "1")));
					panel.CloseComponent();
					panel.AddMarkupContent(40, "\r\n\t\t\t\t\t\t\t");
					panel.AddMarkupContent(41, "<div><h4 style=\"font-weight: 600; color: var(--mud-palette-text-primary); margin: 0;\">Selección y Carga de Planilla</h4>\r\n\t\t\t\t\t\t\t\t<p style=\"font-size: 0.875rem; color: var(--mud-palette-text-secondary); margin: 0;\">Seleccione el tipo de entidad que desea importar (Productos, Clientes o Leads) y suba su planilla (formatos .csv, .txt, .xls o .xlsx). Límite de 15 MB o 30,000 registros.</p></div>");
					panel.CloseElement();
					panel.AddMarkupContent(42, "\r\n\r\n\t\t\t\t\t\t");

					panel.OpenElement(43, "div");
					panel.AddAttribute(44, "class", "d-flex align-start gap-3 mt-2");
					panel.OpenComponent<MudAvatar>(45);
					panel.AddComponentParameter(46, "Color", Color.Primary);
					panel.AddComponentParameter(47, "Size", Size.Small);
					panel.AddComponentParameter(48, "Style", "min-width: 24px; height: 24px; font-weight: bold;");
					panel.AddAttribute(49, "ChildContent", (RenderFragment)(avatar => avatar.AddContent(50, "2")));
					panel.CloseComponent();
					panel.AddMarkupContent(51, "\r\n\t\t\t\t\t\t\t");
					panel.AddMarkupContent(52, "<div><h4 style=\"font-weight: 600; color: var(--mud-palette-text-primary); margin: 0;\">Mapeo de Columnas Flexible</h4>\r\n\t\t\t\t\t\t\t\t<p style=\"font-size: 0.875rem; color: var(--mud-palette-text-secondary); margin: 0;\">El importador leerá las cabeceras de su archivo. Asocie cada columna de su planilla con las propiedades del sistema. Las coincidencias exactas o similares se mapearán automáticamente.</p></div>");
					panel.CloseElement();
					panel.AddMarkupContent(53, "\r\n\r\n\t\t\t\t\t\t");

					panel.OpenElement(54, "div");
					panel.AddAttribute(55, "class", "d-flex align-start gap-3 mt-2");
					panel.OpenComponent<MudAvatar>(56);
					panel.AddComponentParameter(57, "Color", Color.Primary);
					panel.AddComponentParameter(58, "Size", Size.Small);
					panel.AddComponentParameter(59, "Style", "min-width: 24px; height: 24px; font-weight: bold;");
					panel.AddAttribute(60, "ChildContent", (RenderFragment)(avatar => avatar.AddContent(61, "3")));
					panel.CloseComponent();
					panel.AddMarkupContent(62, "\r\n\t\t\t\t\t\t\t");
					panel.AddMarkupContent(63, "<div><h4 style=\"font-weight: 600; color: var(--mud-palette-text-primary); margin: 0;\">Procesamiento en Tiempo Real</h4>\r\n\t\t\t\t\t\t\t\t<p style=\"font-size: 0.875rem; color: var(--mud-palette-text-secondary); margin: 0;\">A través de SignalR, verá en tiempo real el progreso de la importación fila por fila, observando el total de registros insertados y cuántos presentaron inconsistencias.</p></div>");
					panel.CloseElement();
					panel.AddMarkupContent(64, "\r\n\r\n\t\t\t\t\t\t");

					panel.OpenElement(65, "div");
					panel.AddAttribute(66, "class", "d-flex align-start gap-3 mt-2");
					panel.OpenComponent<MudAvatar>(67);
					panel.AddComponentParameter(68, "Color", Color.Primary);
					panel.AddComponentParameter(69, "Size", Size.Small);
					panel.AddComponentParameter(70, "Style", "min-width: 24px; height: 24px; font-weight: bold;");
					panel.AddAttribute(71, "ChildContent", (RenderFragment)(avatar => avatar.AddContent(72, "4")));
					panel.CloseComponent();
					panel.AddMarkupContent(73, "\r\n\t\t\t\t\t\t\t");
					panel.AddMarkupContent(74, "<div><h4 style=\"font-weight: 600; color: var(--mud-palette-text-primary); margin: 0;\">Corrección en Caliente (Inline)</h4>\r\n\t\t\t\t\t\t\t\t<p style=\"font-size: 0.875rem; color: var(--mud-palette-text-secondary); margin: 0;\">Las filas inválidas se renderizarán en una grilla interactiva. Haga doble clic sobre la celda con error, escriba el valor corregido directamente en la pantalla, y re-procese el lote al instante.</p></div>");
					panel.CloseElement();

					// Closes the panel's outer padded column opened at sequence 29. Each step row
					// closed its own div just after its markup.
					panel.CloseElement();
				}));
				// Ends the first MudTabPanel. The whitespace markup that follows belongs to the
				// MudTabs child content, between panels.
				tabs.CloseComponent();
				tabs.AddMarkupContent(75, "\r\n\r\n\t\t\t\t");

				tabs.OpenComponent<MudTabPanel>(76);
				tabs.AddComponentParameter(77, "Text", "Reglas Productos (ERP)");
				tabs.AddComponentParameter(78, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g/><g><path d=\"M21.9,8.89l-1.05-4.37c-0.22-0.9-1-1.52-1.91-1.52H5.05C4.15,3,3.36,3.63,3.15,4.52L2.1,8.89 c-0.24,1.02-0.02,2.06,0.62,2.88C2.8,11.88,2.91,11.96,3,12.06V19c0,1.1,0.9,2,2,2h14c1.1,0,2-0.9,2-2v-6.94 c0.09-0.09,0.2-0.18,0.28-0.28C21.92,10.96,22.15,9.91,21.9,8.89z M18.91,4.99l1.05,4.37c0.1,0.42,0.01,0.84-0.25,1.17 C19.57,10.71,19.27,11,18.77,11c-0.61,0-1.14-0.49-1.21-1.14L16.98,5L18.91,4.99z M13,5h1.96l0.54,4.52 c0.05,0.39-0.07,0.78-0.33,1.07C14.95,10.85,14.63,11,14.22,11C13.55,11,13,10.41,13,9.69V5z M8.49,9.52L9.04,5H11v4.69 C11,10.41,10.45,11,9.71,11c-0.34,0-0.65-0.15-0.89-0.41C8.57,10.3,8.45,9.91,8.49,9.52z M4.04,9.36L5.05,5h1.97L6.44,9.86 C6.36,10.51,5.84,11,5.23,11c-0.49,0-0.8-0.29-0.93-0.47C4.03,10.21,3.94,9.78,4.04,9.36z M5,19v-6.03C5.08,12.98,5.15,13,5.23,13 c0.87,0,1.66-0.36,2.24-0.95c0.6,0.6,1.4,0.95,2.31,0.95c0.87,0,1.65-0.36,2.23-0.93c0.59,0.57,1.39,0.93,2.29,0.93 c0.84,0,1.64-0.35,2.24-0.95c0.58,0.59,1.37,0.95,2.24,0.95c0.08,0,0.15-0.02,0.23-0.03V19H5z\"/></g></g>");
				// Panels with only text use one AddMarkupContent call holding the whole HTML list.
				// Editing the rules means editing this single string, keeping tags balanced and
				// escaping any quotes.
				tabs.AddAttribute(79, "ChildContent", (RenderFragment)(panel =>
					panel.AddMarkupContent(80, "<div class=\"pa-4 d-flex flex-column gap-3\"><h3 style=\"font-weight: 700; color: var(--mud-palette-text-primary); margin: 0;\">Reglas de Importación de Productos</h3>\r\n\t\t\t\t\t\t<ul style=\"padding-left: 20px; color: var(--mud-palette-text-secondary); font-size: 0.875rem; margin: 0;\" class=\"d-flex flex-column gap-2\"><li><strong style=\"color: var(--mud-palette-text-primary);\">Autogeneración de Código de Producto:</strong> \r\n\t\t\t\t\t\t\t\tEl código es opcional. Si no se suministra en una fila, el importador buscará el último código existente en la base de datos y autogenerará códigos secuenciales incrementales automáticamente.\r\n\t\t\t\t\t\t\t</li>\r\n\t\t\t\t\t\t\t<li><strong style=\"color: var(--mud-palette-text-primary);\">Validación de Unicidad:</strong> \r\n\t\t\t\t\t\t\t\tSi se especifica un código de producto, el validador verificará que no exista previamente. En caso de duplicarse con un producto en base de datos, marcará error.\r\n\t\t\t\t\t\t\t</li>\r\n\t\t\t\t\t\t\t<li><strong style=\"color: var(--mud-palette-text-primary);\">Conversión del IVA:</strong> \r\n\t\t\t\t\t\t\t\tLas tasas de IVA ingresadas en porcentaje (ej: 21.0% o 10.5%) se transforman automáticamente a su escala decimal (0.21 o 0.105) en la base de datos.\r\n\t\t\t\t\t\t\t</li>\r\n\t\t\t\t\t\t\t<li><strong style=\"color: var(--mud-palette-text-primary);\">Inserción de Stock Inicial:</strong> \r\n\t\t\t\t\t\t\t\tAl ingresar una columna de Stock en su planilla, el sistema buscará el almacén principal de la sucursal (IsMain) y registrará los saldos iniciales en la tabla <code>WarehouseStock</code> de forma masiva.\r\n\t\t\t\t\t\t\t</li></ul></div>")));
				tabs.CloseComponent();
				tabs.AddMarkupContent(81, "\r\n\r\n\t\t\t\t");

				tabs.OpenComponent<MudTabPanel>(82);
				tabs.AddComponentParameter(83, "Text", "Reglas Leads (CRM)");
				// The icon string passes through Replace before reaching MudIcon. Replace changes
				// every "2.330-" in it to "2.33-", and it runs again on every render.
				tabs.AddComponentParameter(84, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16 11c1.66 0 2.99-1.34 2.99-3S17.66 5 16 5c-1.66 0-3 1.34-3 3s1.34 3 3 3zm-8 0c1.66 0 2.99-1.34 2.99-3S9.66 5 8 5C6.34 5 5 6.34 5 8s1.34 3 3 3zm0 2c-2.33 0-7 1.17-7 3.5V19h14v-2.5c0-2.330-4.67-3.5-7-3.5zm8 0c-.29 0-.62.02-.97.05 1.16.84 1.97 1.97 1.97 3.45V19h6v-2.5c0-2.33-4.67-3.5-7-3.5z\"/>".Replace("2.330-", "2.33-"));
				tabs.AddAttribute(85, "ChildContent", (RenderFragment)(panel =>
					panel.AddMarkupContent(86, "<div class=\"pa-4 d-flex flex-column gap-3\"><h3 style=\"font-weight: 700; color: var(--mud-palette-text-primary); margin: 0;\">Reglas de Importación de Leads</h3>\r\n\t\t\t\t\t\t<ul style=\"padding-left: 20px; color: var(--mud-palette-text-secondary); font-size: 0.875rem; margin: 0;\" class=\"d-flex flex-column gap-2\"><li><strong style=\"color: var(--mud-palette-text-primary);\">Validación de Formatos:</strong> \r\n\t\t\t\t\t\t\t\tEl motor valida la estructura del correo electrónico (@) y del número telefónico provisto para asegurar datos de contacto limpios y evitar registros corruptos.\r\n\t\t\t\t\t\t\t</li>\r\n\t\t\t\t\t\t\t<li><strong style=\"color: var(--mud-palette-text-primary);\">Orígenes de Prospección:</strong> \r\n\t\t\t\t\t\t\t\tPermite mapear el origen del Lead (ej. WhatsApp, Redes Sociales, Web) para alimentar directamente las estadísticas de conversión y análisis cognitivo de ADA Copilot.\r\n\t\t\t\t\t\t\t</li></ul></div>")));
				tabs.CloseComponent();
				tabs.AddMarkupContent(87, "\r\n\r\n\t\t\t\t");

				// The audit-history panel nests a second list inside its markup to show the three
				// status labels. Each label is coloured with MudBlazor's success, warning and
				// error palette variables.
				tabs.OpenComponent<MudTabPanel>(88);
				tabs.AddComponentParameter(89, "Text", "Historial de Auditoría");
				tabs.AddComponentParameter(90, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M13 3c-4.97 0-9 4.03-9 9H1l3.89 3.89.07.14L9 12H6c0-3.87 3.13-7 7-7s7 3.13 7 7-3.13 7-7 7c-1.93 0-3.68-.79-4.94-2.06l-1.42 1.42C8.27 19.99 10.51 21 13 21c4.97 0 9-4.03 9-9s-4.03-9-9-9zm-1 5v5l4.28 2.54.72-1.21-3.5-2.08V8H12z\"/>");
				tabs.AddAttribute(91, "ChildContent", (RenderFragment)(panel =>
					panel.AddMarkupContent(92, "<div class=\"pa-4 d-flex flex-column gap-3\"><h3 style=\"font-weight: 700; color: var(--mud-palette-text-primary); margin: 0;\">Historial de Procesos de Importación</h3>\r\n\t\t\t\t\t\t<ul style=\"padding-left: 20px; color: var(--mud-palette-text-secondary); font-size: 0.875rem; margin: 0;\" class=\"d-flex flex-column gap-2\"><li><strong style=\"color: var(--mud-palette-text-primary);\">Registro Automático:</strong> \r\n\t\t\t\t\t\t\t\tCada proceso de importación genera una bitácora de auditoría histórica con formato JSON que se guarda de manera segura en el servidor de la API sin requerir migraciones complejas de base de datos.\r\n\t\t\t\t\t\t\t</li>\r\n\t\t\t\t\t\t\t<li><strong style=\"color: var(--mud-palette-text-primary);\">Estados de Importación:</strong> \r\n\t\t\t\t\t\t\t\tEl historial clasifica cada lote en:\r\n\t\t\t\t\t\t\t\t<ul class=\"pl-4\"><li><span style=\"color: var(--mud-palette-success); font-weight: 600;\">Completado:</span> Importación exitosa sin advertencias.</li>\r\n\t\t\t\t\t\t\t\t\t<li><span style=\"color: var(--mud-palette-warning); font-weight: 600;\">Con Advertencias:</span> Se importaron los registros aprobados, pero algunas filas fallaron.</li>\r\n\t\t\t\t\t\t\t\t\t<li><span style=\"color: var(--mud-palette-error); font-weight: 600;\">Fallido:</span> Ninguna fila del lote superó las validaciones del motor.</li></ul></li>\r\n\t\t\t\t\t\t\t<li><strong style=\"color: var(--mud-palette-text-primary);\">Consulta de Log de Errores:</strong> \r\n\t\t\t\t\t\t\t\tAl presionar el botón <code>Info</code> en cualquier fila del historial, se despliega la tabla detallada de errores indicando la fila y los motivos específicos del fallo del validador.\r\n\t\t\t\t\t\t\t</li></ul></div>")));
				tabs.CloseComponent();
			}));
			// Closes the MudTabs component opened at sequence 17. The following CloseElement ends
			// the scrolling container div opened at sequence 2.
			content.CloseComponent();

			content.CloseElement();
		}));
		// The actions slot holds a single filled primary button, and clicking it is the only
		// in-dialog path to Close.
		builder.AddAttribute(93, "DialogActions", (RenderFragment)(actions =>
		{
			actions.OpenComponent<MudButton>(94);
			actions.AddComponentParameter(95, "Variant", Variant.Filled);
			actions.AddComponentParameter(96, "Color", Color.Primary);
			// The factory binds Close with this component as the receiver. After the click is
			// handled, Blazor re-renders this component. Here that only repeats the same static
			// tree, since the dialog is closing.
			actions.AddComponentParameter(97, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
			actions.AddComponentParameter(98, "Class", "px-6 rounded-lg");
			// The button's label is added with AddContent, which encodes it as text rather than
			// treating it as markup.
			actions.AddAttribute(99, "ChildContent", (RenderFragment)(button => button.AddContent(100, "Entendido")));
			actions.CloseComponent();
		}));
		// Closes the root MudDialog opened at sequence 0, which balances the builder for this
		// component.
		builder.CloseComponent();
	}
}
