namespace Syrilix.Admin.Models.Companies
{
    /// <summary>
    /// Save company result payload.
    /// </summary>
    public class SaveCompanyResult
    {
        /// <summary>
        /// Saved entity identifier.
        /// </summary>
        public Guid EntityId { get; set; }

        /// <summary>
        /// Saved row version.
        /// </summary>
        public uint RowVersion { get; set; }
    }
}
