namespace Syrilix.Admin.Models.Sessions;

/// <summary>
/// Data transfer object for session information.
/// </summary>
public class SessionDto : UserSessionDto
{
}
