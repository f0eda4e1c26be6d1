/*
 * Exercises the tenant cloud configuration and cloud file storage clients through the
 * registrations AddApiClients makes, against the fixture's URLs. Each test builds its own
 * provider, and Get resolves every service from a new scope, so scoped cloud services can be
 * requested. The tests cover saving and reading back the tenant's storage configuration, a file's
 * upload, listing, download and delete, and the error codes reported when the API cannot be
 * reached.
 */
using Microsoft.Extensions.DependencyInjection;
using Syrilix.Cloud.Client;
using Syrilix.Cloud.Contracts;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;

namespace Syrilix.Tests.ClientServices;

/// <summary>002's cloud clients as 005 registers them: <c>AddSyrilixCloudClient("AdminApiClient")</c>.</summary>
public class ClientServicesCloudTests(ApiStandIn stub) : IClassFixture<ApiStandIn>, IAsyncLifetime
{
    private ServiceProvider _sp = null!;

    public Task InitializeAsync()
    {
        _sp = new ServiceCollection().AddApiClients(stub.ErpApiUrl, stub.AdminApiUrl).BuildServiceProvider();
        return Task.CompletedTask;
    }

    public async Task DisposeAsync() => await _sp.DisposeAsync();

    /// <summary>
    /// Each call creates its own scope, so two Get calls never share a scoped instance.
    /// </summary>
    private T Get<T>() where T : notnull => _sp.CreateScope().ServiceProvider.GetRequiredService<T>();

    [Fact]
    public async Task Tenant_cloud_config_is_saved_read_back_and_its_test_reaches_no_provider()
    {
        // The cloud services take no token argument, and no login is made in this class.
        var c = Get<ITenantCloudClientService>();
        var request = new SaveTenantCloudConfigRequest
        {
            Provider = CloudStorageProvider.AwsS3, BucketOrContainerName = "syrilix-demo", Region = "sa-east-1", CredentialsJsonOrKey = "clave-secreta"
        };

        var saved = await c.SaveConfigAsync(request);
        Assert.True(saved.Status, saved.Message);
        var read = (await c.GetConfigAsync()).Data!;
        Assert.Equal((CloudStorageProvider.AwsS3, "syrilix-demo", "sa-east-1"), (read.Provider, read.BucketOrContainerName, read.Region));
        // The id returned by the save must equal the id read back, so the save did not create a
        // second configuration.
        Assert.Equal(saved.Data!.Id, read.Id);

        // The connection test with the same request is expected to fail with
        // EXTERNAL_SERVICE_UNAVAILABLE, because no storage provider can be reached.
        var test = await c.TestConnectionAsync(request);
        Assert.False(test.Status);
        Assert.Equal("EXTERNAL_SERVICE_UNAVAILABLE", test.ErrorCode);
    }

    [Fact]
    public async Task Cloud_storage_upload_list_download_delete()
    {
        var c = Get<ICloudStorageClientService>();
        var bytes = "%PDF-1.4 factura"u8.ToArray();
        var id = (await c.UploadFileAsync(new MemoryStream(bytes), "factura-0001.pdf", "application/pdf")).Data!;
        // Listing by the name prefix must find exactly this file. The tuple compares id, name,
        // content type and size as a nullable long; here the size is 16, the byte length of the
        // text.
        var listed = Assert.Single((await c.ListFilesAsync("factura-0001")).Data!);
        Assert.Equal((id, "factura-0001.pdf", "application/pdf", (long?)bytes.Length), (listed.Id, listed.Name, listed.ContentType, listed.Size));

        using var copy = new MemoryStream();
        await (await c.DownloadFileAsync(id, "factura-0001.pdf")).Data!.CopyToAsync(copy);
        Assert.Equal(bytes, copy.ToArray());

        Assert.True((await c.DeleteFileAsync(id)).Data);
        // After the delete, the same prefix lists nothing.
        Assert.Empty((await c.ListFilesAsync("factura-0001")).Data!);
    }

    [Fact]
    public async Task Api_down_gives_the_connection_error()
    {
        await using var sp = new ServiceCollection().AddApiClients(ApiStandIn.DeadUrl(), ApiStandIn.DeadUrl()).BuildServiceProvider();
        using var scope = sp.CreateScope();
        // Reading the config reports the network connection code, but listing files reports
        // Err.File.ListError, so the two services map an unreachable API to different codes.
        Assert.Equal(Err.Net.ConnectionError.Code, (await scope.ServiceProvider.GetRequiredService<ITenantCloudClientService>().GetConfigAsync()).ErrorCode);
        Assert.Equal(Err.File.ListError.Code, (await scope.ServiceProvider.GetRequiredService<ICloudStorageClientService>().ListFilesAsync()).ErrorCode);
    }
}
