using Microsoft.Extensions.DependencyInjection;
using Syrilix.ERP.Client.Services;

namespace Syrilix.Tests.ErpClientB;

/// <summary>Local storage (secure values, theme settings): files under the temp app-data folder the fixture sets.</summary>
public class ErpClientBLocalTests(ErpBStub stub) : IClassFixture<ErpBStub>, IAsyncLifetime
{
    private ServiceProvider _root = null!;

    public Task InitializeAsync()
    {
        _root = ErpBRegistration.Build(stub.ErpApiUrl, stub.Host.AdminUrl);
        return Task.CompletedTask;
    }

    public async Task DisposeAsync() => await _root.DisposeAsync();

    [Fact]
    public async Task Secure_storage_keeps_a_value_until_removed()
    {
        var storage = _root.GetRequiredService<ISecureStorageService>();
        var key = "t5b-" + Guid.NewGuid().ToString("N");
        await storage.SetAsync(key, "secreto");
        Assert.Equal("secreto", await new SecureStorageService().GetAsync(key));
        await storage.RemoveAsync(key);
        Assert.True(string.IsNullOrEmpty(await storage.GetAsync(key)));
        Assert.StartsWith(Path.GetTempPath(), Microsoft.Maui.Storage.FileSystem.AppDataDirectory);
    }

    [Fact]
    public void Settings_theme_choice_survives_a_new_instance()
    {
        var settings = _root.GetRequiredService<SettingsService>();
        var changed = 0;
        settings.OnThemeChanged += () => changed++;
        var initial = settings.IsDarkMode;
        settings.SetTheme(!initial);
        Assert.Equal(!initial, new SettingsService().IsDarkMode);
        settings.ToggleTheme();
        Assert.Equal(initial, new SettingsService().IsDarkMode);
        Assert.Equal(2, changed);
    }
}
