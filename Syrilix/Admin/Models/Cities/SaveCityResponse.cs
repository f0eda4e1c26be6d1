namespace Syrilix.Admin.Models.Cities
{
    /// <summary>
    /// Save city response payload.
    /// </summary>
    public class SaveCityResponse
    {
        /// <summary>
        /// Saved city identifier.
        /// </summary>
        public Guid EntityId { get; set; }

        /// <summary>
        /// Updated concurrency version.
        /// </summary>
        public uint RowVersion { get; set; }
    }
}
