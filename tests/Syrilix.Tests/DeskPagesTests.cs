/*
 * Opens every screen that has a fixed route and fails if opening it produces any visible error.
 * Screens is built by reflection over the Desk assembly, and each of its keys becomes one theory
 * case. Each case signs in, navigates, renders Routes and waits until the screen's component shows
 * up. It then waits for HTTP traffic to go quiet, using CallCounter, which the HTTP client factory
 * inserts into every client pipeline. It asserts there is no unhandled render exception, no error
 * snackbar and no error alert, and appends the failed HTTP calls to each failure message.
 */
using System.Reflection;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http;
using MudBlazor;
using Syrilix.ERP.Desk.Components;
using Syrilix.Tests.DeskShell;

namespace Syrilix.Tests.DeskPages;

/// <summary>Every screen with a fixed route opens from the program: behind the gate, logged in as admin, through Routes and MainLayout.</summary>
public class DeskPagesTests(ApiStandIn stub) : IClassFixture<ApiStandIn>
{
    /// <summary>Routes left out, with the reason.</summary>
    private static readonly Dictionary<string, string> Excluded = new(StringComparer.OrdinalIgnoreCase)
    {
        ["/"] = "home: DeskShellTests logs in to it",
        ["/login"] = "DeskShellTests",
        ["/lockscreen"] = "DeskShellTests",
        ["/change-password"] = "DeskShellTests",
        ["/not-found"] = "the router's own page for unknown addresses",
    };

    /// <summary>
    /// Pairs every RouteAttribute on a non-abstract component with its type. Templates containing
    /// '{' are skipped because no parameter value is available to fill them. Grouping is
    /// case-insensitive, like Excluded, and keeps only the first type when two components claim the
    /// same route.
    /// </summary>
    private static readonly Dictionary<string, Type> Screens = typeof(Routes).Assembly.GetTypes()
        .Where(t => typeof(IComponent).IsAssignableFrom(t) && !t.IsAbstract)
        .SelectMany(t => t.GetCustomAttributes<RouteAttribute>().Select(r => (r.Template, Type: t)))
        .Where(r => !r.Template.Contains('{') && !Excluded.ContainsKey(r.Template))
        .GroupBy(r => r.Template, StringComparer.OrdinalIgnoreCase)
        .ToDictionary(g => g.Key, g => g.First().Type, StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Sorting the keys gives a stable case order between runs.
    /// </summary>
    public static TheoryData<string> Routed() => new(Screens.Keys.Order());

    [Theory]
    [MemberData(nameof(Routed))]
    public async Task Screen_opens_from_the_program(string route)
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var calls = new CallCounter();
        // As an IHttpMessageHandlerBuilderFilter, the counter is applied to each handler pipeline
        // the HTTP client factory builds, so calls from every named client pass through Counting.
        ctx.Services.AddSingleton<IHttpMessageHandlerBuilderFilter>(calls);
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo(route);

        var routes = ctx.Render<Routes>();
        // FindComponents is generic and the screen type is only known at run time.
        // MakeGenericMethod closes it, and the extension method is invoked with routes as its
        // first argument.
        var find = typeof(RenderedComponentExtensions).GetMethod(nameof(RenderedComponentExtensions.FindComponents))!.MakeGenericMethod(Screens[route]);
        routes.WaitForAssertion(() => Assert.NotEmpty((System.Collections.IEnumerable)find.Invoke(null, [routes])!), TimeSpan.FromSeconds(15));
        // Waiting for quiet after the screen appears lets failures from late data loads show up in
        // the asserts below.
        await calls.SettledAsync(TimeSpan.FromSeconds(15));

        var failed = string.Join("\n", calls.Failed);
        var unhandled = ctx.Renderer.UnhandledException;
        // UnhandledException completes only when the renderer catches an exception. The message
        // reads Result only in that case, because reading it on an unfinished task would block.
        Assert.False(unhandled.IsCompleted, unhandled.IsCompleted ? $"{unhandled.Result}\n{failed}" : null);
        var errors = ctx.Services.GetRequiredService<ISnackbar>().ShownSnackbars.Where(s => s.Severity == Severity.Error).Select(s => s.Message);
        Assert.True(!errors.Any(), $"{string.Join("\n", errors)}\n{failed}");
        // Covers the text, filled and outlined variants of an error MudAlert.
        var alerts = routes.FindAll(".mud-alert-text-error, .mud-alert-filled-error, .mud-alert-outlined-error").Select(a => a.TextContent.Trim());
        Assert.True(!alerts.Any(), $"{string.Join("\n", alerts)}\n{failed}");
    }

    /// <summary>Counts the program's HTTP calls in flight (every named client) and keeps the ones that failed.</summary>
    private sealed class CallCounter : IHttpMessageHandlerBuilderFilter
    {
        /// <summary>
        /// Shared by every Counting instance of this counter, and touched only through Interlocked
        /// and Volatile because requests may run on other threads.
        /// </summary>
        private int _inFlight;
        public List<string> Failed { get; } = [];

        /// <summary>
        /// Runs the rest of the configuration first and then inserts Counting at index 0, so it is
        /// the outermost of the additional handlers and also sees errors raised by the inner ones.
        /// </summary>
        public Action<HttpMessageHandlerBuilder> Configure(Action<HttpMessageHandlerBuilder> next) => builder =>
        {
            next(builder);
            builder.AdditionalHandlers.Insert(0, new Counting(this));
        };

        /// <summary>Waits until no call has been in flight for half a second.</summary>
        public async Task SettledAsync(TimeSpan timeout)
        {
            var deadline = DateTime.UtcNow + timeout;
            // Polls every 100 ms and needs five zero readings in a row to finish; any reading in
            // flight resets the streak to 0. For example, readings 0,0,1,0,0,0,0,0 end after the
            // eighth poll. Reaching the deadline simply returns without throwing.
            for (var quiet = 0; quiet < 5 && DateTime.UtcNow < deadline; await Task.Delay(100))
            {
                quiet = Volatile.Read(ref _inFlight) == 0 ? quiet + 1 : 0;
            }
        }

        private sealed class Counting(CallCounter owner) : DelegatingHandler
        {
            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // The increment comes before the send and the decrement sits in finally, so a
                // failed or cancelled call still brings the count back down.
                Interlocked.Increment(ref owner._inFlight);
                try
                {
                    var response = await base.SendAsync(request, cancellationToken);
                    if (!response.IsSuccessStatusCode)
                    {
                        // A non-success status is recorded with the method, URI and numeric code,
                        // and the response is still returned to the caller.
                        lock (owner.Failed) owner.Failed.Add($"{request.Method} {request.RequestUri} -> {(int)response.StatusCode}");
                    }
                    return response;
                }
                catch (Exception ex)
                {
                    // The innermost exception's message is recorded, and the exception is rethrown
                    // so the caller still sees the failure.
                    lock (owner.Failed) owner.Failed.Add($"{request.Method} {request.RequestUri} -> {ex.GetBaseException().Message}");
                    throw;
                }
                finally
                {
                    Interlocked.Decrement(ref owner._inFlight);
                }
            }
        }
    }
}
