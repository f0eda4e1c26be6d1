/*
 * Builds the desk program's services the way its host does, pointed at a stub API, and checks four
 * things against it: the embedded settings, every service registration, licence validation and the
 * serial ticket printer. The stub is started once per test class on loopback ports the OS chooses,
 * and disposed after the class. Each test calls BuildProgram for a fresh host that is built but
 * not started, and resolves services from its own async scope. The printer test writes to a Linux
 * pseudo-terminal whose master end collects the ESC/POS bytes, so on other systems it returns
 * without checking anything.
 */
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Core;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Desk.Helpers;
using Syrilix.ERP.Desk.Services.License;
using Syrilix.ERP.Desk.Services.TicketPrinter;
using Syrilix.ERP.Models.Admin.Company;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Models.Admin;
using Syrilix.Stub;

namespace Syrilix.Tests.DeskServices;

/// <summary>The API stand-in (both backends) on free loopback ports, shared by the class.</summary>
public sealed class DeskServicesStub : IAsyncLifetime
{
    /// <summary>
    /// Set in InitializeAsync and null until xunit has run it, so only the fixture's tests read it.
    /// </summary>
    public StubHost Host { get; private set; } = null!;

    public async Task InitializeAsync() =>
        Host = await StubHost.StartAsync(["--Stub:ErpUrl=http://127.0.0.1:0", "--Stub:AdminUrl=http://127.0.0.1:0"]);

    public async Task DisposeAsync() => await Host.DisposeAsync();
}

public class DeskServicesTests(DeskServicesStub stub) : IClassFixture<DeskServicesStub>
{
    /// <summary>
    /// Manifest resource name of the desk's settings file, embedded in the assembly that holds
    /// ConfigurationHelper; both BuildProgram and the settings test read it.
    /// </summary>
    private const string DeskSettings = "Syrilix.ERP.Desk.appsettings.json";

    /// <summary>
    /// The program's start as Syrilix.Host does it: a web application builder, InitializeAppSettings, Razor components
    /// with interactive server rendering (IJSRuntime, NavigationManager), RegisterApplicationServices,
    /// FrontendPermissionService; built, not started. The test's bin
    /// holds the stand-in's appsettings.json, which InitializeAppSettings reads in place of the desk's, so the embedded
    /// desk settings are added after it, and the API addresses point at this test's stand-in ports.
    /// </summary>
    private (IHost Host, List<ServiceDescriptor> Registered) BuildProgram()
    {
        // The content root is the test bin folder, so the appsettings.json that
        // InitializeAppSettings finds is the stub's copy there.
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.InitializeAppSettings();
        // Added after InitializeAppSettings because a later configuration source overrides an
        // earlier one for the same key.
        builder.Configuration.AddJsonStream(typeof(ConfigurationHelper).Assembly.GetManifestResourceStream(DeskSettings)!);
        // Added last, so these two keys override both JSON sources with the ports this stub is
        // really listening on.
        builder.Configuration.AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["ApiSettings:ErpApiUrl"] = stub.Host.ErpUrl + "api/",
            ["ApiSettings:AdminApiUrl"] = stub.Host.AdminUrl
        });
        builder.Services.AddRazorComponents().AddInteractiveServerComponents();

        // Snapshot of the descriptors before the call. List.Contains compares ServiceDescriptor
        // instances by reference, so the difference is exactly what RegisterApplicationServices
        // added.
        var before = builder.Services.ToList();
        builder.RegisterApplicationServices();
        var registered = builder.Services.Where(d => !before.Contains(d)).ToList();
        // Registered after the difference is taken, so it can be resolved but is not in the list
        // the registration test checks.
        builder.Services.AddScoped<IPermissionService, FrontendPermissionService>();
        return (builder.Build(), registered);
    }

    [Fact]
    public void Embedded_settings_point_both_apis_at_the_stand_in_and_name_the_tenant()
    {
        // Reads the embedded desk settings and the stub's appsettings.json separately, without
        // BuildProgram's layering, to check that they agree.
        using var stream = typeof(ConfigurationHelper).Assembly.GetManifestResourceStream(DeskSettings);
        Assert.NotNull(stream);
        var desk = new ConfigurationBuilder().AddJsonStream(stream).Build();
        var stand = new ConfigurationBuilder().AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json")).Build();

        // Trimming then appending a fixed suffix makes the check hold whether or not the stub URL
        // ends in a slash; both ":N" and ":N/" become ":N/api/".
        Assert.Equal(stand["Stub:ErpUrl"]!.TrimEnd('/') + "/api/", desk["ApiSettings:ErpApiUrl"]);
        Assert.Equal(stand["Stub:AdminUrl"]!.TrimEnd('/') + "/", desk["ApiSettings:AdminApiUrl"]);
        Assert.StartsWith("http://127.0.0.1:", desk["ApiSettings:ErpApiUrl"]);
        Assert.Equal(stand["Stub:Tenants:0:Id"], desk["License:TenantId"]);
        Assert.Equal(3, desk.GetValue<int>("ApiSettings:TimeoutMinutes"));
    }

    [Fact]
    public async Task Every_service_RegisterApplicationServices_registers_resolves()
    {
        var (host, registered) = BuildProgram();
        using var _ = host;
        // An async scope is used because disposing a plain scope fails when a scoped service
        // implements only IAsyncDisposable.
        await using var scope = host.Services.CreateAsyncScope();
        // What a circuit does when it starts: the scope's NavigationManager learns the page address (ISnackbar reads it).
        ((IHostEnvironmentNavigationManager)scope.ServiceProvider.GetRequiredService<NavigationManager>()).Initialize("http://127.0.0.1/", "http://127.0.0.1/");

        var failures = new List<string>();
        // Open generic definitions are skipped because GetRequiredService needs a closed type.
        // Everything else resolves in one scope, as it would in a circuit.
        foreach (var descriptor in registered.Where(d => !d.ServiceType.IsGenericTypeDefinition))
        {
            // Each failure is recorded rather than thrown, so one run lists every service that
            // cannot resolve. GetBaseException reaches the innermost cause of a nested activation
            // error.
            try
            {
                Assert.NotNull(scope.ServiceProvider.GetRequiredService(descriptor.ServiceType));
            }
            catch (Exception ex)
            {
                failures.Add($"{descriptor.ServiceType.FullName}: {ex.GetBaseException().Message}");
            }
        }

        // Guards the snapshot difference: if it caught nothing, the empty failure list below would
        // pass without testing anything.
        Assert.True(registered.Count > 100, $"only {registered.Count} registrations");
        Assert.True(failures.Count == 0, string.Join("\n", failures));
    }

    [Fact]
    public async Task Licence_validation_against_the_stand_in_is_refused_with_the_hardware_id()
    {
        var (host, _) = BuildProgram();
        using var _host = host;
        await using var scope = host.Services.CreateAsyncScope();
        var licence = scope.ServiceProvider.GetRequiredService<ILicenseValidationService>();

        // Runs the real validation against the stub, which refuses this device; the result carries
        // the hardware id to display.
        var result = await licence.ValidateAsync();

        Assert.False(result.IsValid);
        Assert.Contains("Dispositivo sin licencia", result.ErrorMessage);
        Assert.Equal(licence.GetHardwareId(), result.HardwareIdForDisplay);
        // The displayed id must be the one GetHardwareId returns, and the async variant must be
        // exactly 64 hexadecimal characters.
        Assert.Matches("^[0-9a-fA-F]{64}$", await licence.GetHardwareIdAsync());
    }

    [Fact]
    public async Task Licence_validation_without_a_tenant_is_refused_before_asking_the_server()
    {
        var (host, _) = BuildProgram();
        using var _host = host;
        await using var scope = host.Services.CreateAsyncScope();
        var tenant = scope.ServiceProvider.GetRequiredService<Syrilix.Shared.Security.IClientTenantProvider>();
        // Shows that the scope's own tenant provider does give a tenant, so the refusal below
        // comes only from the NoTenant replacement.
        Assert.Equal("demo", tenant.GetTenantCodeOrNull());

        // Built by hand to swap two dependencies: an empty configuration, so License:TenantId is
        // not found there either, and NoTenant. The client, persistence and connectivity services
        // are the program's own.
        var licence = new LicenseValidationService(
            scope.ServiceProvider.GetRequiredService<Syrilix.ERP.Client.Services.License.ILicenseClientService>(),
            new ConfigurationBuilder().Build(),
            new NoTenant(),
            scope.ServiceProvider.GetRequiredService<Syrilix.ERP.Client.Services.ILocalPersistenceService>(),
            scope.ServiceProvider.GetRequiredService<Syrilix.ERP.Client.Services.IConnectivityStatusService>());

        var result = await licence.ValidateAsync();

        Assert.False(result.IsValid);
        // A message naming the Tenant ID, rather than the device refusal of the previous test,
        // shows that validation stopped at the missing tenant.
        Assert.Contains("Tenant ID", result.ErrorMessage);
    }

    private sealed class NoTenant : Syrilix.Shared.Security.IClientTenantProvider
    {
        public Guid GetTenantId() => Guid.Empty;
        public string? GetTenantCodeOrNull() => null;
    }

    [Fact]
    public async Task Ticket_printer_writes_the_ESC_POS_ticket_to_the_serial_port()
    {
        // PseudoTerminal uses Linux libc pseudo-terminals, so on any other system the test ends at
        // once and passes.
        if (!OperatingSystem.IsLinux())
        {
            return;
        }

        // Opened before the host so the port path exists when the printer connects. Being declared
        // first, it is disposed after the host.
        using var terminal = PseudoTerminal.Open();
        var (host, _) = BuildProgram();
        using var _host = host;
        await using var scope = host.Services.CreateAsyncScope();
        var printer = scope.ServiceProvider.GetRequiredService<ITicketPrinterService>();
        // Used only to build the expected total: 2420 formatted with N2 in es-AR is 2.420,00.
        var culture = new CultureInfo("es-AR");

        var ticket = new GetTicketResponse
        {
            InvoiceNumber = "00000123",
            InvoiceDt = new DateTime(2025, 3, 14, 15, 0, 0, DateTimeKind.Utc),
            ClientName = "Consumidor Final",
            Source = "3",
            InvoiceType = "X",
            Total = 2420m,
            SaleProducts = [new ProductModel { Description = "Pan frances", Quantity = 2, Price = 1210m, TaxRate = 21, UnitAbbreviation = "UN" }],
            Payments = [new GetInvoiceResponse.Payment { PaymentType = "Efectivo", Amount = 2420m }]
        };
        // Printing is enabled and a port is set; the next test shows that missing either one makes
        // ImprimirTicketAsync return false.
        var pos = new PointOfSaleItem { Name = "Caja 1", UseTicketPrinter = true, TicketPort = terminal.PortName, TicketBaudRate = 9600 };
        var company = new GetCompanyResponse { Name = "PANADERIA SOL" };

        // Reading starts before printing so no byte is missed. It stops once the received bytes
        // end in GS V 65 2, the cut that ends a ticket, or after 20 seconds.
        var reading = terminal.ReadUntilAsync([0x1D, 0x56, 0x41, 0x02], TimeSpan.FromSeconds(20));
        var printed = await printer.ImprimirTicketAsync(ticket, pos, company);
        // Closes the printer's port once the ticket is sent; the reader has its own terminator and
        // timeout, so awaiting it afterwards still ends.
        printer.CerrarImpresora();
        var bytes = await reading;

        Assert.True(printed);
        // Expected lines are Latin-1 with a trailing newline, so characters such as º and ¡ take
        // one byte each, as the printer is expected to send them.
        byte[] Text(string s) => Encoding.Latin1.GetBytes(s + "\n");
        byte[] Join(params byte[][] parts) => parts.SelectMany(p => p).ToArray();

        // ESC @ and ESC = 1 on connecting, ESC @ before the ticket, then centred, bold double-size company name.
        var start = Join([0x1B, 0x40, 0x1B, 0x3D, 0x01, 0x1B, 0x40, 0x1B, 0x61, 0x01, 0x1B, 0x21, 0x38], Text("PANADERIA SOL"), [0x1B, 0x21, 0x00]);
        Assert.Equal(start, bytes.Take(start.Length).ToArray());
        Assert.True(Contains(bytes, Join([0x1B, 0x61, 0x00], Text("TICKET Nº: 123"))), "left-aligned ticket number (º in Latin-1)");
        Assert.True(Contains(bytes, Text("CAJERO: Caja 1")));
        Assert.True(Contains(bytes, Encoding.Latin1.GetBytes("Pan frances")));
        // The expected total is $2.420,00, which is 9 characters, so TOTAL: is padded to 31 and
        // the whole line is 40 characters wide.
        var total = "$" + 2420m.ToString("N2", culture);
        Assert.True(Contains(bytes, Join([0x1B, 0x21, 0x18], Text("TOTAL:".PadRight(40 - total.Length) + total), [0x1B, 0x21, 0x00])), "bold double-height total");
        // ESC a 1 centres the text and ESC ! 8 selects bold alone, for the non-fiscal notice.
        Assert.True(Contains(bytes, Join([0x1B, 0x61, 0x01, 0x1B, 0x21, 0x08], Text("COMPROBANTE NO FISCAL"))));
        Assert.True(Contains(bytes, Text("¡GRACIAS POR SU COMPRA!")));
        // The blank lines, then GS V 65 2: feed two lines and cut.
        Assert.Equal(Join(Text("\n\n\n"), [0x1D, 0x56, 0x41, 0x02]), bytes.TakeLast(8).ToArray());
    }

    [Fact]
    public async Task Ticket_printer_without_a_port_prints_nothing()
    {
        var (host, _) = BuildProgram();
        using var _host = host;
        await using var scope = host.Services.CreateAsyncScope();
        var printer = scope.ServiceProvider.GetRequiredService<ITicketPrinterService>();

        var ticket = new GetTicketResponse { InvoiceNumber = "1", SaleProducts = [] };
        // Three refusals, each returning false: printer enabled with no port, a port with the
        // printer disabled, and a connection test to a path that does not exist.
        Assert.False(await printer.ImprimirTicketAsync(ticket, new PointOfSaleItem { UseTicketPrinter = true }, new GetCompanyResponse { Name = "X" }));
        Assert.False(await printer.ImprimirTicketAsync(ticket, new PointOfSaleItem { UseTicketPrinter = false, TicketPort = "/dev/null" }, new GetCompanyResponse()));
        Assert.False(await printer.TestConnectionAsync("/dev/syrilix-no-such-port", 9600, printTestPage: false));
    }

    /// <summary>
    /// Finds the whole byte sequence anywhere in the received data by using span IndexOf.
    /// </summary>
    private static bool Contains(byte[] haystack, byte[] needle) =>
        haystack.AsSpan().IndexOf(needle) >= 0;
}

/// <summary>A Linux pseudo-terminal: its slave end is the "serial port" the printer opens, its master end reads what was sent.</summary>
internal sealed class PseudoTerminal : IDisposable
{
    /// <summary>
    /// Linux values of the open flags and the poll event used below. O_NOCTTY keeps the new
    /// terminal from becoming the test process's controlling terminal.
    /// </summary>
    private const int O_RDWR = 2, O_NOCTTY = 0x100, POLLIN = 1;
    /// <summary>
    /// File descriptor of the master end; this object owns it and closes it in Dispose.
    /// </summary>
    private readonly int _master;

    private PseudoTerminal(int master, string portName)
    {
        _master = master;
        PortName = portName;
    }

    public string PortName { get; }

    public static PseudoTerminal Open()
    {
        // grantpt and unlockpt must both succeed before anyone can open the slave end. Any failure
        // raises IOException carrying the last errno.
        var master = posix_openpt(O_RDWR | O_NOCTTY);
        if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
        {
            throw new IOException($"posix_openpt failed: {Marshal.GetLastPInvokeError()}");
        }
        // ptsname_r writes the slave's NUL-terminated path here. The text up to the first NUL is
        // the port name the printer opens.
        var name = new byte[256];
        if (ptsname_r(master, name, (nuint)name.Length) != 0)
        {
            throw new IOException($"ptsname_r failed: {Marshal.GetLastPInvokeError()}");
        }
        return new PseudoTerminal(master, Encoding.ASCII.GetString(name, 0, Array.IndexOf(name, (byte)0)));
    }

    /// <summary>Reads what the slave end receives until it ends with <paramref name="terminator"/> or the time is up.</summary>
    public Task<byte[]> ReadUntilAsync(byte[] terminator, TimeSpan timeout) => Task.Run(() =>
    {
        // Runs on a pool thread because poll and read block.
        var received = new List<byte>();
        var buffer = new byte[4096];
        // The deadline is checked on every pass, and poll waits at most 100 ms, so the loop ends
        // about that long after the time is up at the latest.
        var deadline = DateTime.UtcNow + timeout;
        while (DateTime.UtcNow < deadline)
        {
            var fds = new PollFd { Fd = _master, Events = POLLIN };
            // Neither data nor a readable event yet, so loop again and recheck the deadline.
            if (poll(ref fds, 1, 100) <= 0 || (fds.Revents & POLLIN) == 0)
            {
                continue;
            }
            var n = (int)read(_master, buffer, (nuint)buffer.Length);
            // A failed or empty read is retried rather than ending the loop, so only the
            // terminator or the deadline stops reading.
            if (n <= 0)
            {
                continue;
            }
            received.AddRange(buffer.AsSpan(0, n).ToArray());
            // The terminator is compared with the tail of everything received so far, so a
            // terminator split across two reads is still found.
            if (received.Count >= terminator.Length && received.TakeLast(terminator.Length).SequenceEqual(terminator))
            {
                break;
            }
        }
        // On timeout the partial bytes are returned, and the caller's assertions then fail on
        // whatever is missing.
        return received.ToArray();
    });

    public void Dispose() => close(_master);

    /// <summary>
    /// The sequential layout matches C's struct pollfd: an int descriptor, then short requested
    /// events and short returned events.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct PollFd
    {
        public int Fd;
        public short Events;
        public short Revents;
    }

    /// <summary>
    /// SetLastError lets Marshal.GetLastPInvokeError report errno for the calls that Open checks.
    /// </summary>
    [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
    [DllImport("libc", SetLastError = true)] private static extern int grantpt(int fd);
    [DllImport("libc", SetLastError = true)] private static extern int unlockpt(int fd);
    [DllImport("libc", SetLastError = true)] private static extern int ptsname_r(int fd, byte[] buffer, nuint length);
    [DllImport("libc", SetLastError = true)] private static extern int poll(ref PollFd fds, nuint count, int timeout);
    [DllImport("libc", SetLastError = true)] private static extern nint read(int fd, byte[] buffer, nuint count);
    [DllImport("libc")] private static extern int close(int fd);
}
