namespace Syrilix.Shared.Entities;

using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// Base interface for all Syrilix entities.
/// Provides standard audit and concurrency fields aligned with PostgreSQL.
/// </summary>
public interface ISyrilixEntity
{
    /// <summary>
    /// Standard concurrency token using PostgreSQL's system column 'xmin'.
    /// </summary>
    [Column("xmin", TypeName = "xid")]
    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    [ConcurrencyCheck]
    uint RowVersion { get; set; }
}
