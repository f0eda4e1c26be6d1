/*
 * Serves the /backup page, which shows its content only through a PermissionGuard for the system
 * backup permission. On first load it loads permissions, then builds one list from the backups the
 * backup service reports and the files in the chosen local folder. The folder comes from the
 * folder picker or a manual-path dialog and is kept in one field that backup creation and the list
 * both read. Creating a backup sends that folder as a local destination and reloads the list on
 * success. Restoring sends the row's name with replacement switched on. The markup is built by
 * hand from render fragments.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Core;
using Syrilix.Cloud.Contracts;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Services.File;
using Syrilix.Tenant.Models.Database;

namespace Syrilix.ERP.Desk.Components.Pages.SystemConfig.BackupRestore
{
	/// <summary>
	/// Copias de seguridad de la base de datos: crea un backup en la carpeta elegida, lista los backups y restaura uno.
	/// </summary>
	[Route("/backup")]
	public class Backups : ComponentBase
	{
		[Inject] private IBackupApiService BackupService { get; set; } = null!;
		[Inject] private IFileService FileService { get; set; } = null!;
		[Inject] private IPermissionService PermissionService { get; set; } = null!;
		[Inject] private ISnackbar Snackbar { get; set; } = null!;
		[Inject] private IDialogService DialogService { get; set; } = null!;

		private string _folder = "";
		private List<CloudFile> _backups = [];

		protected override async Task OnInitializedAsync()
		{
			// Awaited before the list is fetched, so permission loading finishes before any backup
			// call starts.
			await PermissionService.LoadPermissionsAsync();
			await LoadBackupsAsync();
		}

		private async Task LoadBackupsAsync()
		{
			// Assigns a fresh list on each load, so reloading never duplicates rows. Local files
			// are appended to this same list below.
			_backups = await BackupService.ListCloudBackupsAsync();
			// Los backups locales están en la carpeta elegida, no en la lista de la nube.
			if (Directory.Exists(_folder))
			{
				// Every file in the folder is listed, whatever its extension. Name holds the full
				// path, which RestoreAsync later sends as the file path. The date is the file's
				// last write time, not its creation time.
				_backups.AddRange(new DirectoryInfo(_folder).GetFiles().Select(f => new CloudFile { Name = f.FullName, Size = f.Length, CreatedTime = f.LastWriteTime }));
			}
		}

		/// <summary>
		/// Elige la carpeta de destino con el selector de carpetas (o su ingreso manual si no hay selector).
		/// </summary>
		private async Task SelectFolderAsync()
		{
			// A blank result, such as a cancelled picker, keeps the previous folder. Choosing a
			// folder doesn't reload the list, so its files appear only on the next load, after a
			// successful backup.
			var path = await FileService.SelectFolderAsync();
			if (!string.IsNullOrWhiteSpace(path))
			{
				_folder = path;
			}
		}

		/// <summary>
		/// Abre el diálogo para escribir la ruta de la carpeta de destino.
		/// </summary>
		private async Task EnterFolderAsync()
		{
			// Pre-fills the dialog with the current folder so it can be edited rather than
			// retyped.
			var parameters = new DialogParameters<ManualFolderDialog> { { x => x.CurrentPath, _folder } };
			var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.Small, FullWidth = true };
			var dialog = await DialogService.ShowAsync<ManualFolderDialog>("Carpeta de destino", parameters, options);
			var result = await dialog.Result;

			// Only a confirmed dialog whose Data is a string changes the folder. Blank text is
			// accepted here but is stopped later by the check in CreateBackupAsync.
			if (result is { Canceled: false, Data: string path })
			{
				_folder = path;
			}
		}

		private async Task CreateBackupAsync()
		{
			// Blank or whitespace-only folders stop here with a warning, so the service never
			// receives an empty DirectoryPath.
			if (string.IsNullOrWhiteSpace(_folder))
			{
				Snackbar.Add("Seleccione la carpeta donde se guardará el backup.", Severity.Warning);
				return;
			}

			var response = await BackupService.CreateBackupAsync(new BackupRequest { DirectoryPath = _folder, Destination = BackupDestination.Local });
			if (response.Status)
			{
				Snackbar.Add($"Backup creado en {_folder}", Severity.Success);
				// The reload picks up the new file, provided it was written into the folder being
				// listed.
				await LoadBackupsAsync();
			}
			else
			{
				Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
			}
		}

		private async Task RestoreAsync(CloudFile backup)
		{
			// For a local row the path is the full file path from the folder scan; for a service
			// row it is the name the service gave. ReplaceExisting is always true.
			var response = await BackupService.RestoreBackupAsync(new RestoreRequest { FilePath = backup.Name, ReplaceExisting = true });
			if (response.Status)
			{
				// The service's own message wins. A missing Data or a blank Message falls back to
				// the fixed text.
				Snackbar.Add(string.IsNullOrWhiteSpace(response.Data?.Message) ? "Backup restaurado correctamente" : response.Data.Message, Severity.Success);
			}
			else
			{
				Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
			}
		}

		/// <summary>
		/// Sequence numbers restart at 0 in each RenderFragment (page, columns, cell, button)
		/// because each fragment is diffed as its own frame list. They must stay constant for a
		/// given call site.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<PermissionGuard>(0);
			builder.AddComponentParameter(1, "Permission", Permissions.System.Backup);
			builder.AddAttribute(2, "ChildContent", (RenderFragment)BuildPage);
			builder.CloseComponent();
		}

		private void BuildPage(RenderTreeBuilder builder)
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
			builder.AddComponentParameter(9, "Icon", Icons.Material.Filled.Backup);
			builder.AddComponentParameter(10, "Size", Size.Large);
			builder.CloseComponent();
			builder.AddContent(11, "Copias de Seguridad");
			builder.CloseElement();
			builder.AddMarkupContent(12, "<p class=\"header-subtitle\">Creación y restauración de copias de seguridad de la base de datos.</p>");
			builder.CloseElement();
			builder.OpenElement(13, "div");
			builder.AddAttribute(14, "class", "header-actions d-flex align-center gap-2");
			// Button returns a RenderFragment, so it is inserted as content rather than opened as
			// a component here.
			builder.AddContent(15, Button(Variant.Filled, Color.Primary, Icons.Material.Filled.Backup, CreateBackupAsync, "Crear backup"));
			builder.CloseElement();
			builder.CloseElement();

			builder.OpenElement(16, "div");
			builder.AddAttribute(17, "class", "d-flex align-center gap-2 mb-4");
			builder.OpenComponent<MudTextField<string>>(18);
			// The field is read-only, so the folder changes only through the picker and
			// manual-path buttons.
			builder.AddComponentParameter(19, "Value", _folder);
			builder.AddComponentParameter(20, "Label", "Carpeta de destino");
			builder.AddComponentParameter(21, "ReadOnly", true);
			builder.AddComponentParameter(22, "Variant", Variant.Outlined);
			builder.AddComponentParameter(23, "Margin", Margin.Dense);
			builder.CloseComponent();
			builder.AddContent(24, Button(Variant.Outlined, Color.Primary, Icons.Material.Filled.FolderOpen, SelectFolderAsync, "Seleccionar carpeta"));
			builder.AddContent(25, Button(Variant.Outlined, Color.Default, Icons.Material.Filled.Edit, EnterFolderAsync, "Ingresar ruta"));
			builder.CloseElement();

			builder.OpenElement(26, "div");
			builder.AddAttribute(27, "class", "app-grid-wrapper shadow-lg");
			builder.OpenComponent<MudDataGrid<CloudFile>>(28);
			// The grid gets the list reference current at render time. After LoadBackupsAsync
			// assigns a new list, the next render passes that new list.
			builder.AddComponentParameter(29, "Items", _backups);
			builder.AddComponentParameter(30, "Filterable", false);
			builder.AddComponentParameter(31, "Class", "app-premium-grid flex-grow-1");
			builder.AddComponentParameter(32, "Hover", true);
			builder.AddComponentParameter(33, "Striped", true);
			builder.AddComponentParameter(34, "Dense", true);
			builder.AddComponentParameter(35, "Elevation", 0);
			builder.AddAttribute(36, "Columns", (RenderFragment)BuildColumns);
			builder.CloseComponent();
			builder.CloseElement();

			builder.CloseElement();
		}

		private void BuildColumns(RenderTreeBuilder builder)
		{
			builder.OpenComponent<PropertyColumn<CloudFile, string>>(0);
			builder.AddComponentParameter(1, "Property", (Expression<Func<CloudFile, string>>)(x => x.Name));
			builder.AddComponentParameter(2, "Title", "Nombre");
			builder.CloseComponent();

			builder.OpenComponent<PropertyColumn<CloudFile, long?>>(3);
			builder.AddComponentParameter(4, "Property", (Expression<Func<CloudFile, long?>>)(x => x.Size));
			builder.AddComponentParameter(5, "Title", "Tamaño (bytes)");
			builder.CloseComponent();

			builder.OpenComponent<PropertyColumn<CloudFile, DateTime?>>(6);
			builder.AddComponentParameter(7, "Property", (Expression<Func<CloudFile, DateTime?>>)(x => x.CreatedTime));
			builder.AddComponentParameter(8, "Title", "Fecha");
			builder.AddComponentParameter(9, "Format", "dd/MM/yyyy HH:mm:ss");
			builder.CloseComponent();

			builder.OpenComponent<TemplateColumn<CloudFile>>(10);
			builder.AddComponentParameter(11, "Title", "Acciones");
			builder.AddComponentParameter(12, "CellStyle", "text-align: right");
			// The outer lambda runs once per row with that row's context. The click closure
			// captures context.Item, so each button restores its own backup.
			builder.AddAttribute(13, "CellTemplate", (RenderFragment<CellContext<CloudFile>>)(context => cell =>
			{
				cell.OpenComponent<MudTooltip>(0);
				cell.AddComponentParameter(1, "Text", "Restaurar");
				cell.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
				{
					content.OpenComponent<MudIconButton>(0);
					content.AddComponentParameter(1, "Icon", Icons.Material.Filled.SettingsBackupRestore);
					content.AddComponentParameter(2, "Color", Color.Warning);
					content.AddComponentParameter(3, "Size", Size.Small);
					// Passing this as the receiver makes the page re-render after RestoreAsync
					// completes.
					content.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RestoreAsync(context.Item)));
					content.CloseComponent();
				}));
				cell.CloseComponent();
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// Construye un botón de acción.
		/// </summary>
		private RenderFragment Button(Variant variant, Color color, string icon, Func<Task> onClick, string text) => builder =>
		{
			builder.OpenComponent<MudButton>(0);
			builder.AddComponentParameter(1, "Variant", variant);
			builder.AddComponentParameter(2, "Color", color);
			builder.AddComponentParameter(3, "StartIcon", icon);
			builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
			builder.AddComponentParameter(5, "Size", Size.Small);
			builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
			builder.CloseComponent();
		};
	}
}
