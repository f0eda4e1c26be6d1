/*
 * Data contracts for shipping quotes: a request lists the destination and the cart items, and the
 * response returns priced options. StoreShippingZoneItem describes a configured zone. The
 * remaining two classes carry a connection test's credentials and its result with sample quotes.
 * Several classes expose a second name that reads and writes the same storage as another property,
 * so both names always agree. TotalWeightKg is the only computed value.
 */
using System;
using System.Collections.Generic;
using Syrilix.Shared.Serialization;

// <nullable enable="fully" />

namespace Syrilix.ERP.Models.Store
{
    /// <summary>
    /// Contracts for shipping cost quotes.
    /// </summary>
    public class StoreShippingQuoteItemRequest
    {
        public Guid ProductId { get; set; }
        public Guid? VariantId { get; set; }
        /// <summary>
        /// Quantity is a decimal that starts at 1. Weight and dimensions are nullable, so an item
        /// can leave them unset.
        /// </summary>
        public decimal Quantity { get; set; } = 1m;
        public decimal UnitPrice { get; set; }
        public decimal? WeightGrams { get; set; }
        public decimal? HeightCm { get; set; }
        public decimal? WidthCm { get; set; }
        public decimal? LengthCm { get; set; }
    }

    public class StoreShippingQuoteRequest
    {
        public string ZipCode { get; set; } = string.Empty;
        public string? CityName { get; set; }
        public string? StateName { get; set; }
        public decimal Subtotal { get; set; }
        public List<StoreShippingQuoteItemRequest> Items { get; set; } = new();
        /// <summary>
        /// Optional on the request, but the response's TotalWeightGrams is non-nullable.
        /// </summary>
        public decimal? TotalWeightGrams { get; set; }
    }

    public class StoreShippingQuoteOptionDto
    {
        public string OptionId { get; set; } = string.Empty;
        /// <summary>
        /// OptionKey, ShippingZoneId, MethodName, OriginalPrice, Price and EstimatedDeliveryLabel
        /// store nothing themselves; each forwards to the property declared just before it.
        /// </summary>
        public string OptionKey { get => OptionId; set => OptionId = value; }
        public Guid? ZoneId { get; set; }
        public Guid? ShippingZoneId { get => ZoneId; set => ZoneId = value; }
        public string ProviderType { get; set; } = "CustomZone";
        public string Name { get; set; } = string.Empty;
        public string MethodName { get => Name; set => Name = value; }
        public string CarrierName { get; set; } = string.Empty;
        public string ServiceType { get; set; } = "Standard";
        /// <summary>
        /// OriginalCost and FinalCost are independent, and nothing here sets FinalCost to zero when
        /// IsFreeShipping is true.
        /// </summary>
        public decimal OriginalCost { get; set; }
        public decimal OriginalPrice { get => OriginalCost; set => OriginalCost = value; }
        public decimal FinalCost { get; set; }
        public decimal Price { get => FinalCost; set => FinalCost = value; }
        public bool IsFreeShipping { get; set; }
        public bool IsCoordinateWithSeller { get; set; }
        public string EstimatedDeliveryText { get; set; } = "24 a 72 hs hábiles";
        public string EstimatedDeliveryLabel { get => EstimatedDeliveryText; set => EstimatedDeliveryText = value; }
        public decimal? FreeShippingThreshold { get; set; }
        public decimal? AmountRemainingForFreeShipping { get; set; }
    }

    public class StoreShippingQuoteResponse
    {
        public string ZipCode { get; set; } = string.Empty;
        public decimal Subtotal { get; set; }
        public decimal TotalWeightGrams { get; set; }
        /// <summary>
        /// Converts grams to kilograms rounded to two places using decimal Math.Round's default
        /// round-half-to-even rule. 1234 g gives 1.23, 1235 g gives 1.24, and 1225 g gives 1.22.
        /// </summary>
        public decimal TotalWeightKg => Math.Round(TotalWeightGrams / 1000m, 2);
        public List<StoreShippingQuoteOptionDto> Options { get; set; } = new();
    }

    /// <summary>
    /// Custom shipping zone item matching a postal code range.
    /// </summary>
    public class StoreShippingZoneItem
    {
        public Guid Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string? Description { get; set; }
        /// <summary>
        /// Both are single strings, and no format is enforced by this class.
        /// </summary>
        public string? ZipCodeRanges { get; set; }
        public string? StateNames { get; set; }
        public string ZoneType { get; set; } = "LocalCadete";
        public string CarrierName { get; set; } = "Logística Propia";
        public decimal BaseCost { get; set; }
        public decimal CostPerKg { get; set; }
        /// <summary>
        /// IncludedWeightKg starts at 5. MaxWeightKg is nullable, and null leaves it unset.
        /// </summary>
        public decimal IncludedWeightKg { get; set; } = 5.0m;
        public decimal? MaxWeightKg { get; set; }
        public string EstimatedDeliveryText { get; set; } = "24 a 48 hs hábiles";
        /// <summary>
        /// EstimatedDaysLabel forwards to EstimatedDeliveryText.
        /// </summary>
        public string EstimatedDaysLabel { get => EstimatedDeliveryText; set => EstimatedDeliveryText = value; }
        public decimal? MaxDistanceKm { get; set; }
        public decimal? FreeShippingThreshold { get; set; }
        public int DisplayOrder { get; set; } = 1;
        public bool Inactive { get; set; }
    }

    /// <summary>
    /// Result of a Zipnova integration connection test.
    /// </summary>
    public class StoreZipnovaTestResponse
    {
        public bool Connected { get; set; }
        public string Message { get; set; } = string.Empty;
        public List<StoreShippingQuoteOptionDto> SampleQuotes { get; set; } = new();
    }

    /// <summary>
    /// Zipnova credentials used for an integration connection test.
    /// </summary>
    public class StoreZipnovaTestRequest
    {
        public string? AccountId { get; set; }
        public string? OriginId { get; set; }
        public string? OriginZipCode { get; set; }
        /// <summary>
        /// ApiToken and ApiSecret carry the Sensitive attribute, like the matching StoreConfig
        /// settings.
        /// </summary>
        [Sensitive]
        public string? ApiToken { get; set; }
        [Sensitive]
        public string? ApiSecret { get; set; }
        /// <summary>
        /// Defaults to "1000" when the caller gives no destination.
        /// </summary>
        public string TestDestinationZipCode { get; set; } = "1000";
    }
}
