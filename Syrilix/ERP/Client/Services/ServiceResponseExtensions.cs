/*
 * Unwraps a ServiceResponse, returning its data on success and otherwise throwing
 * InvalidOperationException with the best available message.
 */
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services
{
    public static class ServiceResponseExtensions
    {
        public static T GetDataOrThrow<T>(this ServiceResponse<T> response)
        {
            if (response.Status)
            {
                // A successful response can still carry null data; the null-forgiving operator
                // only silences the compiler.
                return response.Data!;
            }

            // Falls back to the generic text only when both values are null, not when they are
            // empty.
            string error = response.Error?.ErrorMessage ?? response.Message ?? "Error desconocido en el servicio.";
            throw new InvalidOperationException(error);
        }
    }
}
