/*
 * Holds one SignalR connection to the internal-chat hub at the configured base URL. ConnectAsync
 * must run first: it disposes any earlier connection, then builds, starts and stores a new one
 * with automatic reconnect and the given token. Join, leave and send invoke hub methods only while
 * the state is Connected. OnReceiveMessage only needs a built connection. Handlers attach to the
 * current HubConnection object, so they do not carry over to one created by a later ConnectAsync.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Options;

namespace Syrilix.Admin.Client.Services.Clients;

public class AdminChatClient : IAdminChatClient, IAsyncDisposable
{
  private HubConnection? _connection;
  private readonly string _baseUrl;

  public AdminChatClient(IOptions<SyrilixAdminClientOptions> options)
  {
    // Trimming the trailing slash avoids "//hubs" in the hub URL. A missing BaseUrl falls back to
    // local port 5000.
    _baseUrl = options.Value.BaseUrl?.TrimEnd('/') ?? "http://localhost:5000";
  }

  public bool IsConnected => _connection?.State == HubConnectionState.Connected;

  public async Task ConnectAsync(string token, CancellationToken ct = default)
  {
    if (_connection is not null)
    {
      await _connection.DisposeAsync();
    }

    var hubUrl = $"{_baseUrl}/hubs/internal-chat";

    _connection = new HubConnectionBuilder()
        .WithUrl(hubUrl, opts =>
        {
          // The token is captured once. Every negotiation and automatic reconnect reuses it, so
          // switching tokens requires calling ConnectAsync again.
          opts.AccessTokenProvider = () => Task.FromResult<string?>(token);
        })
        .WithAutomaticReconnect()
        .Build();

    await _connection.StartAsync(ct);
  }

  public async Task DisconnectAsync(CancellationToken ct = default)
  {
    // StopAsync keeps the connection object, so IsConnected turns false, OnReceiveMessage still
    // succeeds, and a later ConnectAsync disposes it.
    if (_connection is not null)
    {
            // Ensure graceful close
            await _connection.StopAsync(ct);
    }
  }

  public async Task JoinRoomAsync(string roomId, CancellationToken ct = default)
  {
    if (_connection is null || _connection.State != HubConnectionState.Connected)
    {
      throw new InvalidOperationException("SignalR client is not connected.");
    }

    await _connection.InvokeAsync("JoinRoom", roomId, ct);
  }

  public async Task LeaveRoomAsync(string roomId, CancellationToken ct = default)
  {
    if (_connection is null || _connection.State != HubConnectionState.Connected)
    {
      throw new InvalidOperationException("SignalR client is not connected.");
    }

    await _connection.InvokeAsync("LeaveRoom", roomId, ct);
  }

  public async Task SendMessageAsync(string roomId, string message, CancellationToken ct = default)
  {
    if (_connection is null || _connection.State != HubConnectionState.Connected)
    {
      throw new InvalidOperationException("SignalR client is not connected.");
    }

    await _connection.InvokeAsync("SendMessage", roomId, message, ct);
  }

  /// <summary>
  /// The returned IDisposable comes from HubConnection.On; disposing it removes this handler.
  /// </summary>
  public IDisposable OnReceiveMessage(Action<string, string, string, DateTime> handler)
  {
    if (_connection is null)
    {
      throw new InvalidOperationException("Connection not initialized. Call ConnectAsync first.");
    }

    // ReceiveMessage payload: one object with roomId, sender, message and timestamp.
    // Missing text fields become empty strings; a missing or unparseable
    // timestamp yields DateTime.UtcNow.
    return _connection.On<System.Text.Json.JsonElement>("ReceiveMessage",
        (payload) =>
        {
          // GetString throws if the property is present but is not a JSON string or null, for
          // example a number.
          var roomId = payload.TryGetProperty("roomId", out var r) ? r.GetString() ?? string.Empty : string.Empty;
          var sender = payload.TryGetProperty("sender", out var s) ? s.GetString() ?? string.Empty : string.Empty;
          var message = payload.TryGetProperty("message", out var m) ? m.GetString() ?? string.Empty : string.Empty;
          // TryGetDateTime also throws on a non-string value. A string that is not a recognised
          // date falls back to the current UTC time.
          var timestamp = payload.TryGetProperty("timestamp", out var t) && t.TryGetDateTime(out var dt)
            ? dt
            : DateTime.UtcNow;
          handler(roomId, sender, message, timestamp);
        });
  }

  public async ValueTask DisposeAsync()
  {
    if (_connection is not null)
    {
      await _connection.DisposeAsync();
      // Clearing the field makes IsConnected false. After disposal, the room methods and
      // OnReceiveMessage throw InvalidOperationException until ConnectAsync runs again.
      _connection = null;
    }
    GC.SuppressFinalize(this);
  }
}
