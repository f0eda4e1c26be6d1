namespace Syrilix.Admin.Models.Ivas;

/// <summary>
/// Row of an IVA condition search.
/// </summary>
public class IvaItem
{
}
