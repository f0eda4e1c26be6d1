/*
 * Registers the Admin API clients. Each interface and implementation pair becomes a typed
 * HttpClient whose base address is read from SyrilixAdminClientOptions when the client is created,
 * and the optional builder callback is applied to each of them. The chat client is registered
 * separately as a plain scoped service.
 */
using Syrilix.Admin.Client.Services.Clients;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace Syrilix.Admin.Client.Services.Extensions;

/// <summary>
/// Registration of the typed Admin API clients.
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers every IAdmin*Client as a typed HttpClient whose base address is <see cref="SyrilixAdminClientOptions.BaseUrl"/>.
    /// </summary>
    /// <param name="services">The service collection.</param>
    /// <param name="configure">Sets the client options (BaseUrl from ApiSettings:AdminApiUrl).</param>
    /// <param name="configureHttpClient">Applied to each client's builder (message handlers…).</param>
    public static IServiceCollection AddSyrilixAdminClientServices(
        this IServiceCollection services,
        Action<SyrilixAdminClientOptions> configure,
        Action<IHttpClientBuilder>? configureHttpClient = null)
    {
        // The configure delegate feeds the IOptions value that each client's setup lambda reads
        // later.
        services.Configure(configure);

        AddAdminClient<IAdminAuthClient, AdminAuthClient>(services, configureHttpClient);
        AddAdminClient<IAdminCityClient, AdminCityClient>(services, configureHttpClient);
        AddAdminClient<IAdminCompanyClient, AdminCompanyClient>(services, configureHttpClient);
        AddAdminClient<IAdminDeviceClient, AdminDeviceClient>(services, configureHttpClient);
        AddAdminClient<IAdminDocTypeClient, AdminDocTypeClient>(services, configureHttpClient);
        AddAdminClient<IAdminImportHistoryClient, AdminImportHistoryClient>(services, configureHttpClient);
        AddAdminClient<IAdminIvaClient, AdminIvaClient>(services, configureHttpClient);
        AddAdminClient<IAdminLogClient, AdminLogClient>(services, configureHttpClient);
        AddAdminClient<IAdminNotificationClient, AdminNotificationClient>(services, configureHttpClient);
        AddAdminClient<IAdminRoleClient, AdminRoleClient>(services, configureHttpClient);
        AddAdminClient<IAdminScheduledReportClient, AdminScheduledReportClient>(services, configureHttpClient);
        AddAdminClient<IAdminSecurityPolicyClient, AdminSecurityPolicyClient>(services, configureHttpClient);
        AddAdminClient<IAdminSessionClient, AdminSessionClient>(services, configureHttpClient);
        AddAdminClient<IAdminStateClient, AdminStateClient>(services, configureHttpClient);
        AddAdminClient<IAdminStorageClient, AdminStorageClient>(services, configureHttpClient);
        AddAdminClient<IAdminSystemClient, AdminSystemClient>(services, configureHttpClient);
        AddAdminClient<IAdminUnitClient, AdminUnitClient>(services, configureHttpClient);
        AddAdminClient<IAdminUserClient, AdminUserClient>(services, configureHttpClient);

        // Registered as a plain scoped service, not through AddAdminClient, so it gets neither the
        // base address nor configureHttpClient.
        services.AddScoped<IAdminChatClient, AdminChatClient>();

        return services;
    }

    private static void AddAdminClient<TClient, TImplementation>(IServiceCollection services, Action<IHttpClientBuilder>? configureHttpClient)
        where TClient : class
        where TImplementation : class, TClient
    {
        // The lambda runs each time a typed client is created, so BaseUrl is read from the options
        // at that moment.
        var builder = services.AddHttpClient<TClient, TImplementation>((sp, client) =>
        {
            var baseUrl = sp.GetRequiredService<IOptions<SyrilixAdminClientOptions>>().Value.BaseUrl;
            if (!string.IsNullOrWhiteSpace(baseUrl))
            {
                // The trailing slash makes relative paths resolve under the base: a BaseUrl ending
                // in "/api" becomes "/api/", so "users" maps to "/api/users" instead of replacing
                // "api". A blank BaseUrl leaves BaseAddress unset.
                client.BaseAddress = new Uri(baseUrl.TrimEnd('/') + "/");
            }
        });

        // Called once per client builder, so handlers added by the callback attach to each Admin
        // client separately.
        configureHttpClient?.Invoke(builder);
    }
}
