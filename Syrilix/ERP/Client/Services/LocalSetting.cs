/*
 * Settings row: Key is the document id, Value holds JSON text.
 */
namespace Syrilix.ERP.Client.Services;

public class LocalSetting
{
    public string Key { get; set; } = string.Empty;
    public string Value { get; set; } = string.Empty;
}
