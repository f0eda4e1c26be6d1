namespace Syrilix.Admin.Models.Ivas;

/// <summary>
/// Row of an IVA condition search.
/// </summary>
public class IvaItem
{
    /// <summary>
    /// Client and Provider are separate flags, so both can be true.
    /// </summary>
    public int IvaId { get; set; }
    public string Name { get; set; } = string.Empty;
    public bool Client { get; set; }
    public bool Provider { get; set; }
    public bool Active { get; set; }
}
