using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Syrilix.Shared.Entities;

/// <summary>
/// Marker interface para todas las entidades del SiteDbContext.
/// </summary>
public interface ISyrilixEntity
{
}
