using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace Syrilix.Shared.Entities;

/// <summary>
/// Clase base abstracta para todas las entidades del modelo de SiteDbContext.
/// Llave primaria UUID v7, ordenable cronológicamente, asignada al crear la entidad.
/// </summary>
public abstract class BaseEntity : ISyrilixEntity
{
    /// <summary>
    /// Id is assigned when the object is constructed, so it is known before insert. Rows loaded by
    /// EF Core overwrite it with the stored value.
    /// </summary>
    [Key]
    public Guid Id { get; set; } = Guid.CreateVersion7();

    /// <summary>
    /// Marca de concurrencia optimista respaldada por la columna de sistema `xmin` de PostgreSQL.
    /// Se calcula en la base de datos y se compara en cada UPDATE/DELETE para detectar escrituras concurrentes.
    /// </summary>
    [Column("xmin", TypeName = "xid")]
    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    [ConcurrencyCheck]
    public uint RowVersion { get; set; }
}
