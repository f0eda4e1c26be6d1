/*
 * Declares a connection-based chat client that connects with a token, joins or leaves rooms, sends
 * messages and registers a message handler whose subscription comes back as an IDisposable. The
 * client itself is disposed asynchronously.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.Admin.Client.Services.Clients;

public interface IAdminChatClient : IAsyncDisposable
{
    bool IsConnected { get; }
    Task ConnectAsync(string token, CancellationToken ct = default);
    Task DisconnectAsync(CancellationToken ct = default);
    Task JoinRoomAsync(string roomId, CancellationToken ct = default);
    Task LeaveRoomAsync(string roomId, CancellationToken ct = default);
    Task SendMessageAsync(string roomId, string message, CancellationToken ct = default);
    
    IDisposable OnReceiveMessage(Action<string, string, string, DateTime> handler);
}
