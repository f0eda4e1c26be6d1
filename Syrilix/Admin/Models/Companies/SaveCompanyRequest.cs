using System.Text.Json;
using System.Text.Json.Serialization;
using Syrilix.Shared.AFIP.DTOs;
using Syrilix.Shared.Entities;

namespace Syrilix.Admin.Models.Companies
{
    /// <summary>
    /// Request model for creating or updating a company
    /// </summary>
    public class SaveCompanyRequest
    {
        /// <summary>
        /// Setting or identifier for Id.
        ///</summary>
        public Guid? Id { get; set; } // Null for new, populated for update

        /// <summary>
        /// Setting or identifier for Name.
        ///</summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Setting or identifier for CUIT.
        ///</summary>
        public string? CUIT { get; set; }

        /// <summary>
        /// Setting or identifier for IvaId.
        ///</summary>
        public int? IvaId { get; set; }

        /// <summary>
        /// Setting or identifier for Phone.
        ///</summary>
        public string? Phone { get; set; }

        /// <summary>
        /// Setting or identifier for MobilPhone.
        ///</summary>
        public string? MobilPhone { get; set; }

        /// <summary>
        /// Setting or identifier for Email.
        ///</summary>
        public string? Email { get; set; }

        /// <summary>
        /// Setting or identifier for Address.
        ///</summary>
        public string? Address { get; set; }

        /// <summary>
        /// Setting or identifier for CityId.
        ///</summary>
        public Guid? CityId { get; set; }

        /// <summary>
        /// Setting or identifier for StateId.
        ///</summary>
        public Guid? StateId { get; set; }

        /// <summary>
        /// Setting or identifier for ZipCode.
        ///</summary>
        public string? ZipCode { get; set; }

        /// <summary>
        /// Setting or identifier for IngBruto.
        ///</summary>
        public string? IngBruto { get; set; }

        /// <summary>
        /// Setting or identifier for StartDate.
        ///</summary>
        public DateTimeOffset? StartDate { get; set; }

        /// <summary>
        /// Setting or identifier for Inactive.
        ///</summary>
        public bool Inactive { get; set; }

        /// <summary>
        /// Setting or identifier for IsHeadquarters.
        ///</summary>
        public bool IsHeadquarters { get; set; }

        /// <summary>
        /// Setting or identifier for BusinessName.
        ///</summary>
        public string? BusinessName { get; set; }

        /// <summary>
        /// Setting or identifier for Website.
        ///</summary>
        public string? Website { get; set; }
    }
}
