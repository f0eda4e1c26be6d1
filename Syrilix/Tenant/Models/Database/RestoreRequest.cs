/*
 * Pairs a restore request, which names a file and whether to replace existing data, with its
 * result: a success flag and a message.
 */
namespace Syrilix.Tenant.Models.Database;

public class RestoreRequest
{
    public string FilePath { get; set; } = "";
    public bool ReplaceExisting { get; set; }
}

public class RestoreResponse
{
    public bool Success { get; set; }
    public string Message { get; set; } = "";
}
