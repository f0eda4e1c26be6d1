/*
 * Declares listing active sessions, optionally filtered by a user Guid, and revoking one session
 * by its Guid, with the revoke outcome reported only as a bool.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Admin.Models.Sessions;

namespace Syrilix.Admin.Client.Services.Clients;

public interface IAdminSessionClient
{
    Task<List<UserSessionDto>> GetActiveSessionsAsync(Guid? userId = null, string? authToken = null, CancellationToken ct = default);
    Task<bool> RevokeSessionAsync(Guid sessionId, string? authToken = null, CancellationToken ct = default);
}
