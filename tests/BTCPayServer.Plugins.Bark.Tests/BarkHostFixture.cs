using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using BTCPayServer.Hosting;
using BTCPayServer.Plugins.Bark;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Npgsql;

namespace BTCPayServer.Plugins.Bark.Tests;

[CollectionDefinition("host")]
public class HostCollection : ICollectionFixture<BarkHostFixture>;

/// <summary>
/// The host example's wiring (AddStandInHost with the real BarkPlugin, UseStandInHost) on a free port, over a fresh
/// PostgreSQL database named from ConnectionStrings__Postgres, with the elnevan stand-in on PATH and the Ark server
/// stand-in running. One host for all tests: each test makes its own store.
/// </summary>
public sealed class BarkHostFixture : IAsyncLifetime
{
    public const string AdminEmail = "admin@example.com", AdminPassword = "test-admin";
    private readonly string _root = Path.Combine(Path.GetTempPath(), "bark-tests-" + Guid.NewGuid().ToString("N")[..8]);
    private Process? _arkServer;
    public WebApplication App { get; private set; } = null!;
    public Uri BaseAddress { get; private set; } = null!;
    public int ArkPort { get; private set; }
    public string BarkDataDir => Path.Combine(_root, "bark");

    public async Task InitializeAsync()
    {
        var repo = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(repo, "Bark.slnx")))
            repo = Path.GetDirectoryName(repo.TrimEnd('/')) ?? throw new InvalidOperationException("Bark.slnx not found");
        var buildDir = Regex.Match(AppContext.BaseDirectory, @"bin/[^/]+/[^/]+/?$").Value;
        Environment.SetEnvironmentVariable("PATH",
            Path.Combine(repo, "stubs/elnevan", buildDir) + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));

        ArkPort = FreePort(2);
        _arkServer = Process.Start(new ProcessStartInfo("dotnet")
        {
            ArgumentList = { Path.Combine(repo, "stubs/ark-server", buildDir, "ark-server.dll"), "--port", $"{ArkPort}", "--network", "regtest" },
            RedirectStandardOutput = true, RedirectStandardError = true
        })!;
        _arkServer.OutputDataReceived += (_, _) => { };
        _arkServer.ErrorDataReceived += (_, _) => { };
        _arkServer.BeginOutputReadLine();
        _arkServer.BeginErrorReadLine();

        Environment.SetEnvironmentVariable("BARK_NETWORK", "regtest");
        Environment.SetEnvironmentVariable("BARK_ARK_SERVER", $"http://127.0.0.1:{ArkPort}");
        Environment.SetEnvironmentVariable("BARK_ESPLORA_SERVER", $"http://127.0.0.1:{ArkPort + 1}");
        Environment.SetEnvironmentVariable("BARK_DATADIR", BarkDataDir);
        // Below the ephemeral range, so an outgoing connection never takes a daemon's port.
        Environment.SetEnvironmentVariable("BARK_PORT", $"{Enumerable.Range(0, 200).Select(i => 21000 + 40 * i).First(p => Enumerable.Range(p, 40).All(IsFree))}");

        var connection = new NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable("ConnectionStrings__Postgres")
            ?? throw new InvalidOperationException("Set ConnectionStrings__Postgres (as .ci/run does) to a PostgreSQL server"))
        { Database = "bark_tests_" + Guid.NewGuid().ToString("N")[..8] };
        var port = FreePort(1);
        BaseAddress = new Uri($"http://127.0.0.1:{port}");
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.Configuration.AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Urls"] = BaseAddress.ToString(),
            ["ConnectionStrings:Postgres"] = connection.ConnectionString,
            ["Admin:Email"] = AdminEmail,
            ["Admin:Password"] = AdminPassword,
            ["Network"] = "regtest",
            ["DataDir"] = Path.Combine(_root, "host"),
            ["Rates:BTC_USD"] = "100000",
            ["Logging:LogLevel:Default"] = "Warning"
        });
        builder.Services.AddStandInHost(builder.Configuration, new BarkPlugin());
        App = builder.Build();
        App.UseStandInHost();
        await App.StartAsync();
    }

    public async Task DisposeAsync()
    {
        await App.StopAsync();
        await App.DisposeAsync();
        _arkServer?.Kill(true);
        try { Directory.Delete(_root, true); } catch (IOException) { }
    }

    /// <summary>A signed-in admin's client.</summary>
    public async Task<HostClient> SignInAsync()
    {
        var client = new HostClient(BaseAddress);
        using var response = await client.PostFormAsync("/login", "/login", new() { ["email"] = AdminEmail, ["password"] = AdminPassword });
        return client;
    }

    /// <summary>The port of the elnevan daemon the plugin started for a store, read from its command line.</summary>
    public int DaemonPort(string storeId)
    {
        var dataDir = Path.Combine(BarkDataDir, "stores", storeId);
        foreach (var dir in Directory.GetDirectories("/proc"))
        {
            string[] args;
            try { args = File.ReadAllText(Path.Combine(dir, "cmdline")).Split('\0'); }
            catch (IOException) { continue; }
            catch (UnauthorizedAccessException) { continue; }
            var i = Array.IndexOf(args, "--datadir");
            if (i >= 0 && i + 1 < args.Length && args[i + 1] == dataDir)
                return int.Parse(args[Array.IndexOf(args, "--port") + 1]);
        }
        throw new InvalidOperationException($"No elnevan runs for store {storeId}");
    }

    /// <summary>A payer from outside: the stand-in's own route pays an address or settles an invoice of the store's wallet.</summary>
    public async Task PayAsync(string storeId, string destination, long amountSat)
    {
        using var http = new HttpClient();
        using var response = await http.PostAsync($"http://127.0.0.1:{DaemonPort(storeId)}/stand-in/pay",
            JsonContent(new { destination, amount_sat = amountSat }));
        response.EnsureSuccessStatusCode();
    }

    public async Task MineAsync(string storeId, int blocks)
    {
        using var http = new HttpClient();
        using var response = await http.PostAsync($"http://127.0.0.1:{DaemonPort(storeId)}/stand-in/mine", JsonContent(new { blocks }));
        response.EnsureSuccessStatusCode();
    }

    private static StringContent JsonContent(object body) =>
        new(System.Text.Json.JsonSerializer.Serialize(body), System.Text.Encoding.UTF8, "application/json");

    private static int FreePort(int count)
    {
        for (var attempt = 0; ; attempt++)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            if (count == 1 || Enumerable.Range(port + 1, count - 1).All(IsFree))
                return port;
        }
    }

    private static bool IsFree(int port)
    {
        try { using var l = new TcpListener(IPAddress.Loopback, port); l.Start(); return true; }
        catch (SocketException) { return false; }
    }
}

/// <summary>An HttpClient with cookies that fills in the antiforgery token of the page a form is on.</summary>
public sealed class HostClient(Uri baseAddress) : IDisposable
{
    private readonly HttpClient _http = new(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false }) { BaseAddress = baseAddress };

    /// <summary>The signed-in HttpClient itself, for JSON routes and WebSockets.</summary>
    public HttpClient Http => _http;

    public Task<HttpResponseMessage> GetAsync(string url) => _http.GetAsync(url);

    public async Task<string> GetStringAsync(string url)
    {
        using var response = await _http.GetAsync(url);
        Assert.True(response.StatusCode == HttpStatusCode.OK, $"GET {url}: {(int)response.StatusCode} {response.Headers.Location}");
        return await response.Content.ReadAsStringAsync();
    }

    /// <summary>Posts a form from the page at <paramref name="formPage"/>, with that page's antiforgery token.</summary>
    public async Task<HttpResponseMessage> PostFormAsync(string formPage, string url, Dictionary<string, string> fields)
    {
        var token = Token(await GetStringAsync(formPage));
        return await _http.PostAsync(url, new FormUrlEncodedContent(fields.Append(new("__RequestVerificationToken", token))));
    }

    /// <summary>Posts JSON as the pages' scripts do, with the antiforgery token of the page at <paramref name="tokenPage"/> in the header.</summary>
    public async Task<HttpResponseMessage> PostJsonAsync(string tokenPage, string url, object body)
    {
        using var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = System.Net.Http.Json.JsonContent.Create(body) };
        request.Headers.Add("RequestVerificationToken", Token(await GetStringAsync(tokenPage)));
        return await _http.SendAsync(request);
    }

    /// <summary>The antiforgery token a page carries.</summary>
    public static string Token(string page) =>
        Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;

    /// <summary>Creates a store through the host's own page and returns its id.</summary>
    public async Task<string> CreateStoreAsync(string name)
    {
        using var response = await PostFormAsync("/", "/stores/create", new() { ["name"] = name });
        return Regex.Match(response.Headers.Location!.ToString(), "stores/([^/?]+)").Groups[1].Value;
    }

    public void Dispose() => _http.Dispose();
}
