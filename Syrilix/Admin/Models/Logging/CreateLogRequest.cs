namespace Syrilix.Admin.Models.Logging;

/// <summary>
/// New application log entry (POST api/logs).
/// </summary>
public class CreateLogRequest
{
}
