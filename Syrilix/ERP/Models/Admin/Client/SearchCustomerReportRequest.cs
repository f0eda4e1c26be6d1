/*
 * Defines the customer report exchange: a paged request that combines the client search filters
 * with a sales period, a debt filter, an export switch and a timezone offset, and a response made
 * of one page of per-customer rows plus one summary. Each row joins client identity data with its
 * current account balance and period sales figures. The summary holds counts and balances across
 * customers.
 */
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Admin.Client
{
    public class SearchCustomerReportRequest : PagedRequest
    {
        public string? Name { get; init; }
        public string? CuitOrCuil { get; init; }
        public string? Email { get; init; }
        public Guid? CityId { get; init; }
        public Guid? StateId { get; init; }
        public int? IvaId { get; init; }
        public Guid? PriceListId { get; init; }
        public bool? Active { get; init; }
        public Guid? CompanyId { get; init; }

        // Sales period filters.
        public DateTime? StartDate { get; init; }
        /// <summary>
        /// Both bounds are nullable, so a request can omit either one.
        /// </summary>
        public DateTime? EndDate { get; init; }

        // Balance filter.
        public CustomerDebtFilter DebtFilter { get; init; }

        public bool ExportAll { get; init; }

        // Browser timezone offset in minutes (JS: Date.getTimezoneOffset()).
        // Local time = UTC - offset. Defaults to Argentina (UTC-03:00).
        public int TimezoneOffsetMinutes { get; init; } = -180;
    }

    public class CustomerReportItemDto
    {
        public Guid Id { get; init; }
        public string Name { get; init; } = string.Empty;
        public string CuitOrCuil { get; init; }
        public string? Phone { get; init; }
        public string? Email { get; init; }
        public string? Address { get; init; }
        public string CityName { get; init; }
        public string StateName { get; init; }
        public string IvaName { get; init; }
        public bool Active { get; init; }

        public decimal CurrentAccountBalance { get; init; }

        // Period sales.
        public decimal PeriodNetBilled { get; init; }
        public int PeriodDocumentsCount { get; init; }
        public decimal AverageTicket { get; init; }
        public DateTime? LastPurchaseDate { get; init; }
    }

    public class CustomerReportSummaryDto
    {
        public int TotalCustomers { get; init; }
        public int ActiveCustomers { get; init; }
        public int CustomersWithDebt { get; init; }
        public decimal TotalReceivableBalance { get; init; }
        public decimal TotalCreditBalance { get; init; }
        public decimal PeriodNetBilled { get; init; }
        public int PeriodDocumentsCount { get; init; }
    }

    public class CustomerReportResponse
    {
        /// <summary>
        /// Defaults to an empty first page of size 50 with a zero total, so a response built
        /// without results still serializes a page object rather than null.
        /// </summary>
        public PagedResult<CustomerReportItemDto> Items { get; init; } = new()
        {
            Items = [],
            TotalCount = 0,
            PageIndex = 1,
            PageSize = 50
        };
        /// <summary>
        /// Summary likewise starts as an empty object whose counts and amounts are all zero.
        /// </summary>
        public CustomerReportSummaryDto Summary { get; init; } = new();
    }
}
