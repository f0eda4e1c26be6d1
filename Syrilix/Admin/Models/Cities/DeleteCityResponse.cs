namespace Syrilix.Admin.Models.Cities
{
    /// <summary>
    /// Delete operation result payload.
    /// </summary>
    public class DeleteCityResponse
    {
        /// <summary>
        /// Deleted entity identifier.
        /// </summary>
        public Guid EntityId { get; set; }
    }
}
