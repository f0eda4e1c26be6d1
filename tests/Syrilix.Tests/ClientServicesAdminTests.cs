/*
 * Builds a service container whose Admin, licence and cloud HTTP clients point at the fixture's
 * ERP and Admin URLs, then drives each typed Admin client against that API. AddApiClients layers
 * an in-memory configuration and derives every client's base address and timeout from it, so
 * callers can override values with extra settings pairs. Before each test, InitializeAsync builds
 * a fresh provider, logs in as admin and keeps the bearer token, which every authenticated call
 * then passes explicitly. RoundTrip holds the create, search, read, update, delete sequence, and
 * the entity tests feed it lambdas over one client.
 */
using System.Net;
using System.Net.Sockets;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.Admin.Client.Services.Extensions;
using Syrilix.Admin.Models.Auth;
using Syrilix.Admin.Models.Cities;
using Syrilix.Admin.Models.Companies;
using Syrilix.Admin.Models.Devices;
using Syrilix.Admin.Models.DocTypes;
using Syrilix.Admin.Models.Imports;
using Syrilix.Admin.Models.Ivas;
using Syrilix.Admin.Models.Logging;
using Syrilix.Admin.Models.Notifications;
using Syrilix.Admin.Models.Reports;
using Syrilix.Admin.Models.Roles;
using Syrilix.Admin.Models.SecurityPolicies;
using Syrilix.Admin.Models.States;
using Syrilix.Admin.Models.Units;
using Syrilix.Admin.Models.Users;
using Syrilix.Cloud.Client;
using Syrilix.Cloud.Extensions;
using Syrilix.ERP.Client.Services.License;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Syrilix.Stub;

namespace Syrilix.Tests.ClientServices;

/// <summary>
/// The HTTP clients as 005's <c>RegisterApplicationServices</c> registers them (its lines for the typed Admin
/// clients, "AdminApiClient", "SyrilixAPI", "SyrilixAPI.License", the licence client and the cloud client).
/// Its CustomHttpHandler (bearer token from the desk's session) is not used here, so the calls pass the token.
/// </summary>
public static class ClientServicesRegistration
{
    /// <summary>
    /// Shared by the test classes in this document, directly or through AddTenantServices. The
    /// second in-memory source is added after the first, so a settings pair with the same key
    /// replaces a URL, and new keys such as ApiSettings:TimeoutMinutes or License:TenantId can be
    /// added the same way.
    /// </summary>
    public static IServiceCollection AddApiClients(this IServiceCollection services, string erpApiUrl, string adminApiUrl,
        IEnumerable<KeyValuePair<string, string?>>? settings = null)
    {
        // With no settings an empty collection is layered on, so the two URL arguments alone
        // decide the addresses.
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["ApiSettings:ErpApiUrl"] = erpApiUrl,
            ["ApiSettings:AdminApiUrl"] = adminApiUrl
        }).AddInMemoryCollection(settings ?? []).Build();
        // Registered so that anything in the container asking for IConfiguration sees the same
        // values that are read below.
        services.AddSingleton<IConfiguration>(configuration);
        // Supplies ILogger<T> for any registered service whose constructor takes a logger.
        services.AddLogging();

        // The value is read once here and captured by the client lambdas, which run only when a
        // named client is created, so a bad URL fails at that point rather than during
        // registration.
        var baseAddress = configuration["ApiSettings:ErpApiUrl"]!;
        // GetValue falls back to 3 when the key is absent. For example, a settings pair
        // ApiSettings:TimeoutMinutes=1 gives AdminApiClient and SyrilixAPI a one-minute timeout,
        // while the licence client keeps its fixed 15 seconds.
        var timeoutMinutes = configuration.GetValue<int>("ApiSettings:TimeoutMinutes", 3);
        // The localhost fallback is reached only if a settings pair sets the key to null, because
        // the first source always sets it from the argument.
        var adminUrl = configuration["ApiSettings:AdminApiUrl"] ?? "http://localhost:5006/";

        // The typed Admin clients receive the Admin URL unchanged; the api/ segment is appended
        // only for the named clients below.
        services.AddSyrilixAdminClientServices(options => options.BaseUrl = adminUrl);
        services.AddHttpClient("AdminApiClient", client =>
        {
            client.BaseAddress = new Uri(adminUrl.TrimEnd('/') + "/api/");
            client.Timeout = TimeSpan.FromMinutes(timeoutMinutes);
        });
        services.AddHttpClient("SyrilixAPI", client =>
        {
            // Used exactly as given, so any path prefix the ERP calls need must already be part of
            // the argument.
            client.BaseAddress = new Uri(baseAddress);
            client.Timeout = TimeSpan.FromMinutes(timeoutMinutes);
        });
        services.AddHttpClient("SyrilixAPI.License", client =>
        {
            client.BaseAddress = new Uri(adminUrl.TrimEnd('/') + "/api/");
            // Same base as AdminApiClient, but with a fixed 15-second timeout that
            // ApiSettings:TimeoutMinutes does not change.
            client.Timeout = TimeSpan.FromSeconds(15);
        });
        // Transient: each resolve builds a new LicenseClientService on a new HttpClient from the
        // factory, which pools the underlying handlers.
        services.AddTransient<ILicenseClientService>(sp =>
            new LicenseClientService(sp.GetRequiredService<IHttpClientFactory>().CreateClient("SyrilixAPI.License")));
        // The cloud client registration receives the AdminApiClient name, and the cloud tests
        // resolve its services from scopes.
        services.AddSyrilixCloudClient("AdminApiClient");
        return services;
    }
}

/// <summary>
/// A fresh provider and login are made for each test, but the class fixture's API data is shared,
/// so entities get names from ApiStandIn.Unique. The round trips' search count of exactly 1 depends
/// on those names not colliding.
/// </summary>
public class ClientServicesAdminTests(ApiStandIn stub) : IClassFixture<ApiStandIn>, IAsyncLifetime
{
    /// <summary>
    /// Both fields are assigned in InitializeAsync before any test body runs; null! only silences
    /// the nullable warning until then.
    /// </summary>
    private ServiceProvider _sp = null!;
    private string _token = null!;

    public async Task InitializeAsync()
    {
        // A new provider per test keeps clients and any cached state from carrying over between
        // tests.
        _sp = new ServiceCollection().AddApiClients(stub.ErpApiUrl, stub.AdminApiUrl).BuildServiceProvider();
        var login = await Get<IAdminAuthClient>().LoginWithDetailsAsync(new AuthRequest { Username = "admin", Password = "Admin123!" });
        // Asserting here makes a failed login fail at setup with the server's message, instead of
        // later with a null reference when the token is read.
        Assert.True(login.Status, login.Message);
        _token = login.Data!.Token!;
    }

    /// <summary>
    /// Disposing the provider also disposes the services it created.
    /// </summary>
    public async Task DisposeAsync() => await _sp.DisposeAsync();

    /// <summary>
    /// GetRequiredService throws when a client is not registered, which fails the test at once.
    /// </summary>
    private T Get<T>() where T : notnull => _sp.GetRequiredService<T>();

    /// <summary>Create, search finds it, get, update, get shows the change, delete, get finds nothing.</summary>
    private static async Task RoundTrip<TId>(string prefix, Func<string, Task<TId>> create, Func<string, Task<int>> count,
        Func<TId, Task<string?>> name, Func<TId, string, Task<bool>> update, Func<TId, Task<bool>> delete)
    {
        // The update appends " editado", so for example "Unidad-x" becomes "Unidad-x editado"; the
        // search step only ever looks up the original name.
        var original = ApiStandIn.Unique(prefix);
        var id = await create(original);
        // Exactly 1: the search for the fresh name must find only the row just created, so a
        // search that ignores its filter, or a duplicate row, fails here.
        Assert.Equal(1, await count(original));
        Assert.Equal(original, await name(id));
        Assert.True(await update(id, original + " editado"));
        Assert.Equal(original + " editado", await name(id));
        // After the delete the name lambda must yield null, so each test's name lambda maps an
        // unsuccessful or empty get to null instead of throwing.
        Assert.True(await delete(id));
        Assert.Null(await name(id));
    }

    [Fact]
    public async Task Cities_round_trip_under_a_state_found_by_the_state_lookup()
    {
        var states = Get<IAdminStateClient>();
        var cities = Get<IAdminCityClient>();
        var stateName = ApiStandIn.Unique("Provincia");
        Assert.True((await states.CreateStateAsync(new SaveStateRequest { Name = stateName }, _token)).Status);
        // Assert.Single proves the search term narrows the lookup to this one state; AsGuid gives
        // the id that the city requests need.
        var stateId = Assert.Single((await states.GetStateLookupAsync(new LookupRequest { SearchTerm = stateName }, authToken: _token)).Data!).AsGuid();

        // Cities belong to the state: the search filters by both name and StateId, and the update
        // request repeats StateId alongside CityId.
        await RoundTrip("Ciudad",
            async n => (await cities.CreateCityAsync(new SaveCityRequest { StateId = stateId, Name = n }, _token)).Data!.EntityId,
            async n => (await cities.SearchCitiesAsync(new SearchCityRequest { Name = n, StateId = stateId }, _token)).Data!.TotalCount,
            async id => (await cities.GetCityAsync(id, _token)) is { Status: true, Data: var c } ? c!.Name : null,
            async (id, n) => (await cities.UpdateCityAsync(id, new SaveCityRequest { CityId = id, StateId = stateId, Name = n }, _token)).Status,
            async id => (await cities.DeleteCityAsync(id, _token)).Data!.EntityId == id);

        // The round trip has already deleted its city, so this new city is the only one under the
        // state, and the lookup filtered by stateId must return it alone.
        var other = (await cities.CreateCityAsync(new SaveCityRequest { StateId = stateId, Name = "Otra" }, _token)).Data!.EntityId;
        var lookup = (await cities.GetCityLookupAsync(stateId: stateId, authToken: _token)).Data!;
        Assert.Equal(other, Assert.Single(lookup).AsGuid());
    }

    [Fact]
    public Task States_round_trip()
    {
        var c = Get<IAdminStateClient>();
        // The get lambda matches Status true before it reads the name, so an unsuccessful response
        // counts as absent, which is what RoundTrip's final null check needs.
        return RoundTrip("Provincia",
            async n => (await c.CreateStateAsync(new SaveStateRequest { Name = n }, _token)).Data!.EntityId,
            async n => (await c.SearchStatesAsync(new SearchStateRequest { Name = n }, _token)).Data!.TotalCount,
            async id => (await c.GetStateAsync(id, _token)) is { Status: true, Data: var s } ? s!.Name : null,
            async (id, n) => (await c.UpdateStateAsync(id, new SaveStateRequest { StateId = id, Name = n }, _token)).Status,
            async id => (await c.DeleteStateAsync(id, _token)).Data!.EntityId == id);
    }

    [Fact]
    public Task Units_round_trip()
    {
        var c = Get<IAdminUnitClient>();
        // The abbreviation is repeated in the update request along with the new name and the id.
        return RoundTrip("Unidad",
            async n => (await c.CreateUnitAsync(new SaveUnitRequest { Name = n, Abbreviation = "u" }, _token)).Data!.EntityId,
            async n => (await c.SearchUnitsAsync(new SearchUnitRequest { Name = n }, _token)).Data!.TotalCount,
            async id => (await c.GetUnitAsync(id, _token)) is { Status: true, Data: var u } ? u!.Name : null,
            async (id, n) => (await c.UpdateUnitAsync(id, new SaveUnitRequest { UnitId = id, Name = n, Abbreviation = "u" }, _token)).Status,
            async id => (await c.DeleteUnitAsync(id, _token)).Data!.EntityId == id);
    }

    [Fact]
    public Task Iva_rates_round_trip()
    {
        var c = Get<IAdminIvaClient>();
        // Create sets Client and Active, while the update request carries only the id, the new
        // name and IsEdit.
        return RoundTrip("IVA",
            async n => (await c.CreateIvaAsync(new SaveIvaRequest { Name = n, Client = true, Active = true }, _token)).Data!.EntityId,
            async n => (await c.SearchIvasAsync(new SearchIvaRequest { Name = n }, _token)).Data!.TotalCount,
            async id => (await c.GetIvaAsync(id, _token)) is { Status: true, Data: var i } ? i!.Name : null,
            async (id, n) => (await c.UpdateIvaAsync(id, new SaveIvaRequest { IvaId = id, Name = n, IsEdit = true }, _token)).Status,
            async id => (await c.DeleteIvaAsync(id, _token)).Data!.EntityId == id);
    }

    [Fact]
    public Task Doc_types_round_trip()
    {
        var c = Get<IAdminDocTypeClient>();
        // Same shape as the IVA test: Active is set on create, and IsEdit with the id on update.
        return RoundTrip("Documento",
            async n => (await c.CreateDocTypeAsync(new SaveDocTypeRequest { Name = n, Active = true }, _token)).Data!.EntityId,
            async n => (await c.SearchDocTypesAsync(new SearchDocTypeRequest { Name = n }, _token)).Data!.TotalCount,
            async id => (await c.GetDocTypeAsync(id, _token)) is { Status: true, Data: var d } ? d!.Name : null,
            async (id, n) => (await c.UpdateDocTypeAsync(id, new SaveDocTypeRequest { DocTypeId = id, Name = n, IsEdit = true }, _token)).Status,
            async id => (await c.DeleteDocTypeAsync(id, _token)).Data!.EntityId == id);
    }

    [Fact]
    public async Task Companies_round_trip()
    {
        var c = Get<IAdminCompanyClient>();
        // CreateCompanyAsync returns only a bool, so the create lambda finds the new id by listing
        // all companies and taking the single one with that name; the count lambda filters the
        // same list on the client side.
        await RoundTrip("Empresa",
            async n =>
            {
                Assert.True(await c.CreateCompanyAsync(new SaveCompanyRequest { Name = n, CUIT = "30-71234567-8" }, _token));
                return (await c.GetCompaniesAsync(_token)).Single(x => x.Name == n).Id;
            },
            async n => (await c.GetCompaniesAsync(_token)).Count(x => x.Name == n),
            async id => (await c.GetCompanyByIdAsync(id, _token))?.Name,
            (id, n) => c.UpdateCompanyAsync(id, new SaveCompanyRequest { Id = id, Name = n }, _token),
            id => c.DeleteCompanyAsync(id, _token));
        // GetPublicNameAsync is called without the token.
        Assert.Equal("Comercio Demo S.A.", (await c.GetPublicNameAsync()).Data);
    }

    [Fact]
    public async Task Devices_register_and_list()
    {
        var c = Get<IAdminDeviceClient>();
        // Counts are taken before and after, since the shared fixture may already hold devices;
        // the registration must add exactly one.
        var before = (await c.GetDevicesAsync(_token)).Count;
        Assert.True(await c.RegisterDeviceAsync(new RegisterDeviceRequest(), _token));
        Assert.Equal(before + 1, (await c.GetDevicesAsync(_token)).Count);
        // Deactivating a random unknown id must return false rather than throw.
        Assert.False(await c.DeactivateDeviceAsync(Guid.NewGuid(), _token));
        // ValidateDeviceAsync takes no token; this tenant id and hardware id are expected to be
        // refused with this code.
        Assert.Equal("LICENSE_DEVICE_NOT_AUTHORIZED", (await c.ValidateDeviceAsync(Guid.Parse("7d19d21b-1374-4a8d-9302-805ba5cb9e02"), "HW-ADMIN-1"))!.Code);
    }

    [Fact]
    public async Task Users_round_trip()
    {
        var c = Get<IAdminUserClient>();
        // The update check compares the name in the returned user rather than a status flag, and
        // the delete result's Data is already the bool RoundTrip needs.
        await RoundTrip("usuario",
            async n => (await c.CreateUserWithResultAsync(new CreateUserRequest { UserName = n, Password = "Clave123!", FirstName = "Ana" }, _token)).Data!.Id,
            async n => (await c.GetUsersAsync(_token)).Count(u => u.UserName == n),
            async id => (await c.GetUserByIdAsync(id, _token))?.UserName,
            async (id, n) => (await c.UpdateUserWithResultAsync(id, new UpdateUserRequest { Id = id, UserName = n, FirstName = "Ana" }, _token)).Data!.UserName == n,
            async id => (await c.DeleteUserWithResultAsync(id, _token)).Data);
    }

    [Fact]
    public async Task Roles_round_trip()
    {
        var c = Get<IAdminRoleClient>();
        // Roles follow the company pattern: create returns a bool, and the id is found by name in
        // the full list.
        await RoundTrip("Rol",
            async n =>
            {
                Assert.True(await c.CreateRoleAsync(new CreateRoleRequest { Name = n, AppModuleCode = "ERP" }, _token));
                return (await c.GetRolesAsync(_token)).Single(r => r.Name == n).Id;
            },
            async n => (await c.GetRolesAsync(_token)).Count(r => r.Name == n),
            async id => (await c.GetRoleByIdAsync(id, _token))?.Name,
            (id, n) => c.UpdateRoleAsync(id, new UpdateRoleRequest { Id = id, Name = n, AppModuleCode = "ERP" }, _token),
            id => c.DeleteRoleAsync(id, _token));
        // Vendedor is expected to be present in the API's data already, and the round trip leaves
        // it untouched.
        Assert.Contains((await c.GetRolesAsync(_token)), r => r.Name == "Vendedor");
    }

    [Fact]
    public async Task Sessions_list_the_user_s_sessions_and_revoke_one()
    {
        var auth = Get<IAdminAuthClient>();
        var c = Get<IAdminSessionClient>();
        // A second login with another hardware id opens a second session for the same admin user,
        // while _token still belongs to the first session.
        var second = (await auth.LoginWithDetailsAsync(new AuthRequest { Username = "admin", Password = "Admin123!", HardwareId = "HW-SESION-2" })).Data!;

        var sessions = await c.GetActiveSessionsAsync(second.UserId, _token);
        Assert.Contains(sessions, s => s.IsCurrent);
        // Single on the hardware id picks out the second login's session among the user's
        // sessions.
        var other = sessions.Single(s => s.HardwareId == "HW-SESION-2");
        Assert.True(await c.RevokeSessionAsync(other.Id, _token));

        Assert.DoesNotContain(await c.GetActiveSessionsAsync(second.UserId, _token), s => s.Id == other.Id);
        // The revoked session's token must also be refused on a real call, so the revocation takes
        // effect beyond the list.
        Assert.Equal("UNAUTHORIZED", (await auth.GetProfileAsync(second.Token)).ErrorCode);
    }

    [Fact]
    public async Task Security_policy_saved_then_read()
    {
        var c = Get<IAdminSecurityPolicyClient>();
        // Only three fields are set, and the read-back compares the same three as one tuple so a
        // single assertion covers them all.
        var saved = await c.SaveSecurityPolicyAsync(new SaveSecurityPolicyRequest { MinCharactersPassword = 9, ContainNumber = true, MaxLimitAttempts = 4 }, _token);
        Assert.Equal(9, saved!.MinCharactersPassword);
        var read = await c.GetSecurityPolicyAsync(_token);
        Assert.Equal((9, true, 4), (read!.MinCharactersPassword, read.ContainNumber, read.MaxLimitAttempts));
    }

    [Fact]
    public async Task Scheduled_reports_save_list_toggle_delete()
    {
        var c = Get<IAdminScheduledReportClient>();
        var name = ApiStandIn.Unique("Ventas semanales");
        var saved = (await c.SaveScheduledReportAsync(new ScheduledReportRequest
        {
            AppCode = "ERP", ReportName = name, ReportType = "Sales", ExportFormat = "PDF", Recipients = "a@demo.com.ar", ScheduleType = "Weekly", DayOfWeek = 1, Time = "08:00"
        }, _token)).Data!;
        // The list call uses lower-case "erp" and the one after the delete uses "ERP", so the app
        // code is expected to match in either case.
        Assert.Contains((await c.GetScheduledReportsAsync("erp", _token)).Data!, r => r.Id == saved.Id && r.ReportName == name);

        // Toggling a freshly saved report must return it marked inactive.
        Assert.True((await c.ToggleScheduledReportAsync(saved.Id, _token)).Data!.Inactive);
        Assert.True((await c.DeleteScheduledReportAsync(saved.Id, _token)).Data);
        Assert.DoesNotContain((await c.GetScheduledReportsAsync("ERP", _token)).Data!, r => r.Id == saved.Id);
    }

    [Fact]
    public async Task Import_history_records_an_import()
    {
        var c = Get<IAdminImportHistoryClient>();
        // Counted before and after, because other tests in the class may add history to the same
        // fixture.
        var before = (await c.GetHistoryAsync(authToken: _token)).Data!.Count;
        Assert.True((await c.CreateAsync(new CreateImportHistoryRequest(), _token)).Status);
        Assert.Equal(before + 1, (await c.GetHistoryAsync(authToken: _token)).Data!.Count);
        // A random id has no detail record and gives NOT_FOUND.
        Assert.Equal("NOT_FOUND", (await c.GetDetailAsync(Guid.NewGuid(), _token)).ErrorCode);
    }

    [Fact]
    public async Task Notifications_create_read_clear_delete()
    {
        var c = Get<IAdminNotificationClient>();
        // Two notifications are created: one is marked read and one stays unread, so the clear
        // step can be shown to remove only the read one.
        var read = (await c.CreateNotificationAsync(new CreateNotificationRequest(), _token)).Data!.Id;
        var kept = (await c.CreateNotificationAsync(new CreateNotificationRequest(), _token)).Data!.Id;
        Assert.True((await c.MarkAsReadAsync(read, _token)).Data);
        Assert.True((await c.GetNotificationsAsync(_token)).Data!.Single(n => n.Id == read).IsRead);

        Assert.True((await c.ClearReadNotificationsAsync(_token)).Data);
        var left = (await c.GetNotificationsAsync(_token)).Data!;
        Assert.DoesNotContain(left, n => n.Id == read);
        Assert.Contains(left, n => n.Id == kept);

        Assert.True((await c.DeleteNotificationAsync(kept, _token)).Data);
        Assert.DoesNotContain((await c.GetNotificationsAsync(_token)).Data!, n => n.Id == kept);
    }

    [Fact]
    public async Task Logs_create_then_list_stats_and_lookups()
    {
        var c = Get<IAdminLogClient>();
        Assert.True((await c.CreateLogAsync(new CreateLogRequest(), _token)).Data);
        var logs = await c.GetLogsAsync(new GetLogsRequest { Page = 1, PageSize = 20 }, _token);
        Assert.True(logs.Status, logs.Message);
        // A total of exactly one means the page of 20 holds only the entry just created, so the
        // fixture's log store is expected to be empty before this test.
        Assert.Equal(1, logs.Data!.Total);
        Assert.Single(logs.Data.Logs);
        Assert.True((await c.GetLogStatsAsync(_token)).Status);
        Assert.True((await c.GetLogLookupsAsync(_token)).Status);
    }

    [Fact]
    public async Task Storage_preview_returns_a_stored_file()
    {
        var bytes = "%PDF-1.4 vista previa"u8.ToArray();
        // The cloud storage service is resolved from a new scope and uploads a file; the id it
        // returns as a string is parsed into the Guid that the preview call takes.
        var upload = await _sp.CreateScope().ServiceProvider.GetRequiredService<ICloudStorageClientService>()
            .UploadFileAsync(new MemoryStream(bytes), "vista.pdf", "application/pdf");
        var c = Get<IAdminStorageClient>();

        var preview = await c.GetPreviewAsync(Guid.Parse(upload.Data!));
        // The preview is a nullable tuple: Value unwraps it after the null-forgiving check, and
        // content must equal the uploaded bytes.
        Assert.Equal(bytes, preview!.Value.content);
        Assert.Equal("application/pdf", preview.Value.mimeType);
        // An unknown id yields null rather than an error response.
        Assert.Null(await c.GetPreviewAsync(Guid.NewGuid()));
    }

    [Fact]
    public async Task System_version_is_read_from_the_api()
    {
        // The health check is called without a token.
        var health = await Get<IAdminSystemClient>().CheckHealthAsync();
        Assert.True(health.IsOnline);
        Assert.Equal("stand-in", health.ApiVersion);
    }

    [Fact]
    public async Task Tenant_resolves_by_slug()
    {
        var auth = Get<IAdminAuthClient>();
        // Slug resolution needs no token, and an unknown slug gives null instead of an error.
        var tenant = await auth.ResolveTenantAsync("demo");
        Assert.Equal((Guid.Parse("7d19d21b-1374-4a8d-9302-805ba5cb9e02"), "Comercio Demo S.A."), (tenant!.Id, tenant.Name));
        Assert.Null(await auth.ResolveTenantAsync("no-existe"));
    }

    [Fact]
    public async Task Licence_client_gets_the_device_refused()
    {
        // Goes through the licence client with its 15-second timeout; HardwareIdForDisplay echoes
        // the requested hardware id even when the device is refused.
        var result = await Get<ILicenseClientService>().ValidateDeviceAsync("HW-0001", Guid.Parse("7d19d21b-1374-4a8d-9302-805ba5cb9e02"));
        Assert.False(result.IsValid);
        Assert.Equal("HW-0001", result.HardwareIdForDisplay);
        Assert.False(string.IsNullOrWhiteSpace(result.ErrorMessage));
    }

    [Fact]
    public async Task Bad_token_or_password_is_refused_with_401()
    {
        // A malformed token comes back as the UNAUTHORIZED error code on the response rather than
        // as an exception.
        var search = await Get<IAdminStateClient>().SearchStatesAsync(new SearchStateRequest(), "token.no.valido");
        Assert.Equal("UNAUTHORIZED", search.ErrorCode);
        var login = await Get<IAdminAuthClient>().LoginWithDetailsAsync(new AuthRequest { Username = "admin", Password = "mala" });
        Assert.Equal("INVALID_CREDENTIALS", login.ErrorCode);
    }

    [Fact]
    public async Task Api_down_gives_the_connection_error()
    {
        // A separate provider on unreachable URLs. The class login still ran against the fixture
        // in InitializeAsync, and its token is passed here even though no request connects.
        await using var sp = new ServiceCollection().AddApiClients(ApiStandIn.DeadUrl(), ApiStandIn.DeadUrl()).BuildServiceProvider();
        var search = await sp.GetRequiredService<IAdminUnitClient>().SearchUnitsAsync(new SearchUnitRequest(), _token);
        // The failure surfaces as the shared Err.Net.ConnectionError code, and the health check
        // reports it as IsOnline false.
        Assert.Equal(Err.Net.ConnectionError.Code, search.ErrorCode);
        Assert.False((await sp.GetRequiredService<IAdminSystemClient>().CheckHealthAsync()).IsOnline);
    }
}
