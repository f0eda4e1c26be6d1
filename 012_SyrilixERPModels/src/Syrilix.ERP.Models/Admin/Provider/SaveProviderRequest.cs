namespace Syrilix.ERP.Models.Admin.Provider;

public class SaveProviderRequest
{
}
