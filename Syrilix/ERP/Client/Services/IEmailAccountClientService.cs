using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Shared.Models;
using Syrilix.ERP.Models.Email;

namespace Syrilix.ERP.Client.Services
{
    /// <summary>
    /// Service for SMTP email accounts management in the Client layer.
    /// </summary>
    public interface IEmailAccountClientService
    {
        /// <summary>
        /// Gets all available email accounts.
        /// </summary>
        Task<ServiceResponse<List<EmailAccountSummaryDto>>> GetAccountsAsync(CancellationToken ct = default);

        /// <summary>
        /// Gets a specific SMTP email account by identifier.
        /// </summary>
        Task<ServiceResponse<GetEmailAccountResponse>> GetAccountByIdAsync(Guid id, CancellationToken ct = default);

        /// <summary>
        /// Saves a new SMTP email account or updates an existing one.
        /// </summary>
        Task<ServiceResponse<Guid>> SaveAccountAsync(SaveEmailAccountRequest request, CancellationToken ct = default);

        /// <summary>
        /// Deletes a SMTP email account.
        /// </summary>
        Task<ServiceResponse<bool>> DeleteAccountAsync(Guid id, CancellationToken ct = default);

        /// <summary>
        /// Sends a test email to verify SMTP credentials and delivery.
        /// </summary>
        Task<ServiceResponse<bool>> SendTestEmailAsync(TestEmailAccountRequest request, CancellationToken ct = default);
    }
}
