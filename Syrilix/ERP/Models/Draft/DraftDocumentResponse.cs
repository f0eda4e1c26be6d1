/*
 * Immutable record returning a saved draft document with its owner, optional branch,
 * classification strings, raw content, summary figures and timestamps; every property is
 * init-only, so values are fixed once it is built.
 */
namespace Syrilix.ERP.Models.Draft;

public record DraftDocumentResponse
{
    public Guid Id { get; init; }

    public Guid UserId { get; init; }

    public string UserName { get; init; } = string.Empty;

    public Guid? BranchId { get; init; }

    public string Module { get; init; } = string.Empty;

    public string DocumentType { get; init; } = string.Empty;

    public string Key { get; init; } = string.Empty;

    public string Title { get; init; } = string.Empty;

    public string Description { get; init; } = string.Empty;

    /// <summary>
    /// The draft content travels as one raw JSON string, and this record does not parse it.
    /// </summary>
    public string PayloadJson { get; init; } = string.Empty;

    public int ItemsCount { get; init; }

    public decimal TotalAmount { get; init; }

    public DateTime CreatedUtc { get; init; }

    public DateTime UpdatedUtc { get; init; }

    public string LastEditedByMachine { get; init; } = string.Empty;
}
