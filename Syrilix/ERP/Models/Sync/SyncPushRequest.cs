/*
 * Carries outbox messages from a push request to the receiver, which answers with a processed
 * count, the IDs of messages that failed and the error texts. A separate response reports two
 * flags, offline and syncing.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.ERP.Models.Sync;

public class OutboxMessageDto
{
    public Guid Id { get; set; }
    public string TableName { get; set; } = string.Empty;
    public string Action { get; set; } = string.Empty;
    public Guid EntityId { get; set; }
    /// <summary>
    /// The payload travels as one string, whatever its inner format.
    /// </summary>
    public string Payload { get; set; } = string.Empty;
    public DateTime CreatedAt { get; set; }
}

public class SyncPushRequest
{
    public List<OutboxMessageDto> Messages { get; set; } = new();
}

public class SyncPushResponse
{
    public int ProcessedCount { get; set; }
    public List<Guid> FailedMessageIds { get; set; } = new();
    public List<string> Errors { get; set; } = new();
}

public class SyncStatusResponse
{
    public bool IsOffline { get; set; }
    public bool IsSyncing { get; set; }
}
