using Syrilix.Shared.Messages;
using System.ComponentModel.DataAnnotations;

namespace Syrilix.Admin.Models.Cities
{
    /// <summary>
    /// City upsert payload.
    /// </summary>
    public class SaveCityRequest
    {
        /// <summary>
        /// Existing city identifier. Empty value means new record.
        /// </summary>
        public Guid? CityId { get; set; } // Nullable for new

        /// <summary>
        /// Parent state identifier.
        /// </summary>
        public Guid StateId { get; set; }

        /// <summary>
        /// City name.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_NameRequired))]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Active marker.
        /// </summary>
        public bool Active { get; set; } = true;

        /// <summary>
        /// Concurrency version for optimistic locking.
        /// </summary>
        public uint RowVersion { get; set; }
    }
}
