namespace Syrilix.Admin.Models.Companies
{
    /// <summary>
    /// Company search row model.
    /// </summary>
    public class CompanySearchItem
    {
        /// <summary>
        /// Company identifier.
        /// </summary>
        public Guid CompanyId { get; init; }

        /// <summary>
        /// Company name.
        /// </summary>
        public string Name { get; init; } = string.Empty;

        /// <summary>
        /// CUIT value.
        /// </summary>
        public string CUIT { get; init; } = string.Empty;

        /// <summary>
        /// City name.
        /// </summary>
        public string City { get; init; } = string.Empty;

        /// <summary>
        /// City name alias.
        /// </summary>
        public string CityName => City;

        /// <summary>
        /// State name.
        /// </summary>
        public string State { get; init; } = string.Empty;

        /// <summary>
        /// State name alias.
        /// </summary>
        public string StateName => State;

        /// <summary>
        /// Phone value.
        /// </summary>
        public string? Phone { get; init; }

        /// <summary>
        /// Email value.
        /// </summary>
        public string? Email { get; init; }

        /// <summary>
        /// Active marker.
        /// </summary>
        public bool Active { get; init; }

        /// <summary>
        /// Headquarters marker.
        /// </summary>
        public bool IsHeadquarters { get; init; }
    }
}
