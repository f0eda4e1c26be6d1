/*
 * Manages a company's ticket logo inside a Blazor tab. A button clicks a hidden file input through
 * JS interop, and the chosen image is checked and posted as multipart form data. The company is
 * then reloaded to read its new logo file id. Deleting the logo clears that id. Both paths raise
 * CompanyChanged so the parent's bound Company stays in sync. The preview URL is built from the
 * file id when one is set, otherwise TicketLogoUrl is used.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Models;
using Syrilix.ERP.Models.Admin.Company;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs;

public partial class TicketConfigTab : ComponentBase
{
	[Inject] private ICompanyService CompanyService { get; set; } = default!;
	[Inject] private ISnackbar Snackbar { get; set; } = default!;
	[Inject] private IJSRuntime JSRuntime { get; set; } = default!;

	[Parameter]
	public SaveCompanyRequest Company { get; set; } = default!;

	[Parameter]
	public EventCallback<SaveCompanyRequest> CompanyChanged { get; set; }

	private MudForm _form = default!;
	private bool _isValid;
	private bool _isUploadingTicketLogo = false;
	/// <summary>
	/// The Guid suffix gives each instance its own element id, so TriggerTicketLogoInput clicks
	/// this tab's input even if several tabs are rendered.
	/// </summary>
	private string _ticketLogoInputId = $"ticket-logo-input-{Guid.NewGuid()}";
	private string TicketLogoUrl = string.Empty;

	private string _ticketLogoError = string.Empty;

	private async Task TriggerTicketLogoInput()
	{
		await JSRuntime.InvokeVoidAsync("eval", $"document.getElementById('{_ticketLogoInputId}')?.click()");
	}

	private async Task HandleTicketLogoSelected(InputFileChangeEventArgs e)
	{
		_ticketLogoError = string.Empty;
		_isUploadingTicketLogo = true;
		// Rendering before the first await makes the uploading state show at once.
		StateHasChanged();

		try
		{
			var file = e.File;
			if (file == null || !file.ContentType.StartsWith("image/"))
			{
				_ticketLogoError = "Por favor seleccione un archivo de imagen válido";
				return;
			}

			const long maxFileSize = 5 * 1024 * 1024; // 5MB
			if (file.Size > maxFileSize)
			{
				_ticketLogoError = "El archivo es demasiado grande. Tamaño máximo: 5MB";
				return;
			}

			byte[] buffer;
			// Passing maxFileSize lifts OpenReadStream's default read limit so files up to 5 MB
			// can be read; the size check above has already rejected larger files with a readable
			// message.
			using var stream = file.OpenReadStream(maxFileSize);
			using (var memoryStream = new MemoryStream())
			{
				await stream.CopyToAsync(memoryStream);
				buffer = memoryStream.ToArray();
			}

			using var formData = new MultipartFormDataContent();
			var fileContent = new ByteArrayContent(buffer);
			fileContent.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse(file.ContentType);
			formData.Add(new StringContent(Company.CompanyId.ToString() ?? string.Empty), "companyId");
			formData.Add(fileContent, "file", file.Name);

			var response = await CompanyService.UploadTicketLogoAsync(formData);
			if (response.Status)
			{
				// The upload response is not used for the id; the company is fetched again
				// instead. If that fetch fails, the old id is kept but success is still reported.
				var companyResponse = await CompanyService.GetCompanyAsync(Company.CompanyId);
				if (companyResponse.Status && companyResponse.Data != null)
				{
					Company.TicketLogoFileId = companyResponse.Data.TicketLogoFileId;
				}

				Snackbar.Add("Logo de tiquetera subido exitosamente", Severity.Success);
				await CompanyChanged.InvokeAsync(Company);
			}
			else
			{
				_ticketLogoError = response.Error?.ErrorMessage ?? "Error al subir el logo de tiquetera";
			}
		}
		catch (Exception ex)
		{
			_ticketLogoError = $"Error: {ex.Message}";
		}
		finally
		{
			// Runs on every path, including the early returns for a wrong type or size, so the
			// uploading flag is always cleared.
			_isUploadingTicketLogo = false;
			StateHasChanged();
		}
	}

	private async Task DeleteTicketLogo()
	{
		try
		{
			var response = await CompanyService.DeleteTicketLogoAsync(Company.CompanyId);
			if (response.Status)
			{
				Company.TicketLogoFileId = null;
				TicketLogoUrl = string.Empty;
				Snackbar.Add("Logo de tiquetera eliminado correctamente", Severity.Success);
				await CompanyChanged.InvokeAsync(Company);
			}
			else
			{
				Snackbar.Add(response.Error?.ErrorMessage ?? "Error al eliminar el logo", Severity.Error);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "eliminar el logo", ex.Message);
		}
	}

	private string GetTicketLogoPreviewUrl()
	{
		if (Company.TicketLogoFileId.HasValue)
		{
			return CompanyService.GetTicketLogoPreviewUrl(Company.TicketLogoFileId.Value);
		}
		return TicketLogoUrl;
	}
}
