/*
 * Declares the request type for saving a client; it has no members.
 */
namespace Syrilix.ERP.Models.Admin.Client;

public class SaveClientRequest
{
}
