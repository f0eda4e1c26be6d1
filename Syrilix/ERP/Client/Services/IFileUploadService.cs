using System.Collections.Generic;
using System.Threading.Tasks;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components.Forms;

namespace Syrilix.ERP.Client.Services
{
    /// <summary>
    /// Service for uploading files (images, profile photos) to the server.
    /// </summary>
    public interface IFileUploadService
    {
        /// <summary>
        /// Uploads a file to the specified endpoint returning an item of the type provided.
        /// </summary>
        /// <typeparam name="TResponse">Expected response data type (e.g. string).</typeparam>
        /// <param name="endpoint">Relative API endpoint to upload to.</param>
        /// <param name="file">Browser file picker file to upload.</param>
        /// <param name="additionalFields">Optional key-value pairs.</param>
        /// <returns>A generic service response containing the result data.</returns>
        Task<ServiceResponse<TResponse>> UploadFileAsync<TResponse>(string endpoint, IBrowserFile file, Dictionary<string, string>? additionalFields = null);
        /// <summary>
        /// Use this for content that does not come from a browser file picker. The caller supplies
        /// fileName and contentType, which are not derived from fileBytes.
        /// </summary>
        Task<ServiceResponse<TResponse>> UploadFileFromBytesAsync<TResponse>(string endpoint, byte[] fileBytes, string fileName, string contentType, Dictionary<string, string>? additionalFields = null);
        /// <summary>
        /// Sends every file in the list to one endpoint, with the same optional additionalFields
        /// used by the single-file overloads.
        /// </summary>
        Task<ServiceResponse<TResponse>> UploadMultipleFilesAsync<TResponse>(string endpoint, List<IBrowserFile> files, Dictionary<string, string>? additionalFields = null);
    }
}
