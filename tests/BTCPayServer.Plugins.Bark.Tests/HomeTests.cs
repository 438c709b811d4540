using System.Net;
using System.Net.Http.Json;
using System.Net.WebSockets;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using BTCPayServer.Plugins.Bark.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace BTCPayServer.Plugins.Bark.Tests;

/// <summary>Issue 6: the wallet home, its history, receive, histogram, dashboard widgets, receive push and report.</summary>
[Collection("host")]
public class HomeTests(BarkHostFixture host)
{
    [Fact]
    public async Task IndexShowsBalanceLedgerLabelsInvoiceLinksAndFiat()
    {
        var (client, storeId) = await NewWalletAsync("Home");
        var ark = await ArkAddressAsync(client, storeId);
        using (var labels = await SendJsonAsync(client, $"{Bark(storeId)}/receive/labels", new { arkAddress = ark, labels = new[] { "tips" } }))
            labels.EnsureSuccessStatusCode();
        await host.PayAsync(storeId, ark, 21_000);

        var invoice = await PostJsonAsync(client, $"/api/v1/stores/{storeId}/invoices", new { amount = 5, currency = "USD" });
        var invoiceId = invoice.GetProperty("id").GetString()!;
        var destination = invoice.GetProperty("paymentMethods").EnumerateArray()
            .Select(m => m.GetProperty("destination").GetString()).First(d => d is not null && !d.StartsWith("ln", StringComparison.OrdinalIgnoreCase))!;
        await host.PayAsync(storeId, destination, 5_000);

        var page = await client.GetStringAsync(Bark(storeId));
        Assert.Contains("0.00026000 BTC", page);
        Assert.Contains("26.00 USD", page);
        Assert.Contains("tips", page);
        Assert.Contains($"/i/{invoiceId}", page);
        Assert.Contains("100,000.00 USD", page);
    }

    [Fact]
    public async Task TransactionFilterHidesOrShowsRefreshes()
    {
        var (client, storeId) = await NewWalletAsync("Filter");
        await host.PayAsync(storeId, await ArkAddressAsync(client, storeId), 10_000);
        using (var apis = await host.App.Services.GetRequiredService<IElnevanApiFactory>().GetApisAsync(storeId))
            Assert.True((await apis.Wallet.RefreshAllAsync()).IsOk);
        static int Rows(string page) => Regex.Matches(page, "<tr data-tx-type=").Count;

        Assert.Equal(1, Rows(await client.GetStringAsync(Bark(storeId))));
        using (var shown = await client.PostFormAsync(Bark(storeId), $"{Bark(storeId)}/transactions/filters", new()))
            Assert.Equal(HttpStatusCode.Redirect, shown.StatusCode);
        Assert.Equal(2, Rows(await client.GetStringAsync(Bark(storeId))));
        using (var hidden = await client.PostFormAsync(Bark(storeId), $"{Bark(storeId)}/transactions/filters", new() { ["hideRefreshes"] = "true" }))
            Assert.Equal(HttpStatusCode.Redirect, hidden.StatusCode);
        Assert.Equal(1, Rows(await client.GetStringAsync(Bark(storeId))));
    }

    [Fact]
    public async Task HistogramGivesEachPeriodAndSeriesWithTheLivePoint()
    {
        var (client, storeId) = await NewWalletAsync("Histogram");
        var onchain = (await PostJsonAsync(client, $"{Bark(storeId)}/receive/addresses", new { amountSat = 0 })).GetProperty("onchainAddress").GetString()!;
        await host.PayAsync(storeId, await ArkAddressAsync(client, storeId), 30_000);
        await host.PayAsync(storeId, onchain, 50_000);
        await host.MineAsync(storeId, 1);

        async Task<decimal[]> Values(string query)
        {
            var json = JsonDocument.Parse(await client.GetStringAsync($"{Bark(storeId)}/histogram/{query}")).RootElement;
            Assert.Equal(json.GetProperty("values").GetArrayLength(), json.GetProperty("labels").GetArrayLength());
            return json.GetProperty("values").EnumerateArray().Select(v => v.GetDecimal()).ToArray();
        }
        // The setup's empty snapshot, then the live point.
        Assert.Equal([0m, 80_000m], await Values("week"));
        Assert.Equal([0m, 30_000m], await Values("all?series=Ark"));
        // An unknown period is read as the last week.
        Assert.Equal([0m, 80_000m], await Values("fortnight?series=Total"));

        // The balance widget's script asks for the week of the Ark series.
        var dashboard = await client.GetStringAsync($"/stores/{storeId}");
        Assert.Contains($"{Bark(storeId)}/histogram/week?series=Ark", dashboard);
    }

    [Fact]
    public async Task ReceivePageAndItsHelpersHandOutAddressesInvoicesAndLabels()
    {
        var (client, storeId) = await NewWalletAsync("Receive");
        var page = await client.GetStringAsync($"{Bark(storeId)}/receive");
        var ark = Regex.Match(page, "id=\"ArkAddress\">([^<]+)<").Groups[1].Value;
        var onchain = Regex.Match(page, "id=\"OnchainAddress\">([^<]+)<").Groups[1].Value;
        Assert.Matches($"bitcoin:{onchain}\\?ark={ark}", WebUtility.HtmlDecode(page));
        var arkOnly = WebUtility.HtmlDecode(await client.GetStringAsync($"{Bark(storeId)}/receive?tab=ark"));
        Assert.DoesNotContain("OnchainAddress", arkOnly);
        Assert.Contains("ark=", arkOnly);

        var fresh = await PostJsonAsync(client, $"{Bark(storeId)}/receive/addresses", new { amountSat = 150_000 });
        Assert.NotEqual(ark, fresh.GetProperty("arkAddress").GetString());
        var bip21 = fresh.GetProperty("bip21").GetString()!;
        Assert.Contains("amount=0.0015", bip21);
        Assert.Contains("lightning=" + fresh.GetProperty("bolt11").GetString(), bip21, StringComparison.OrdinalIgnoreCase);

        var invoice = await PostJsonAsync(client, $"{Bark(storeId)}/receive/invoice", new { amountSat = 2_000, arkAddress = ark });
        var bolt11 = invoice.GetProperty("paymentRequest").GetString()!;
        Assert.StartsWith("lnbcrt", bolt11);
        using (var zero = await SendJsonAsync(client, $"{Bark(storeId)}/receive/invoice", new { amountSat = 0 }))
            Assert.Equal(HttpStatusCode.BadRequest, zero.StatusCode);
        using (var labels = await SendJsonAsync(client, $"{Bark(storeId)}/receive/labels", new { bolt11, labels = new[] { "coffee", "morning" } }))
            labels.EnsureSuccessStatusCode();
        await host.PayAsync(storeId, bolt11, 2_000);

        var home = await client.GetStringAsync(Bark(storeId));
        Assert.Contains("coffee", home);
        Assert.Contains("morning", home);
    }

    [Fact]
    public async Task DashboardShowsTheBalanceAndRecentTransactionsWidgets()
    {
        var (client, storeId) = await NewWalletAsync("Dashboard");
        await host.PayAsync(storeId, await ArkAddressAsync(client, storeId), 12_345);
        // The balance card reads the recorded history.
        await host.App.Services.GetServices<IHostedService>().OfType<BarkBalanceRecorderService>().Single().RecordAsync(storeId, CancellationToken.None);

        var dashboard = await client.GetStringAsync($"/stores/{storeId}");
        Assert.Contains($"BarkRecentTransactions-{storeId}", dashboard);
        Assert.Contains($"BarkWalletBalance-{storeId}", dashboard);
        Assert.Contains("data-balance=\"12345\"", dashboard);
        var recent = await client.GetStringAsync($"{Bark(storeId)}/dashboard/recent-transactions");
        Assert.Contains("+12,345 sats", WebUtility.HtmlDecode(recent));
    }

    [Fact]
    public async Task ReceivePushReachesThePageTheNotificationsAndTheRefresh()
    {
        var (client, storeId) = await NewWalletAsync("Push");
        using (var settings = await client.PostFormAsync($"{Bark(storeId)}/settings", $"{Bark(storeId)}/settings",
                   new() { ["PaymentsEnabled"] = "true", ["RefreshOnReceive"] = "true" }))
            Assert.Equal(HttpStatusCode.Redirect, settings.StatusCode);
        var detection = host.App.Services.GetServices<IHostedService>().OfType<BarkReceiveDetectionService>().Single();
        using var socket = new ClientWebSocket();
        await socket.ConnectAsync(new Uri($"ws://{host.BaseAddress.Authority}{Bark(storeId)}/ws"), Http(client), CancellationToken.None);

        await host.PayAsync(storeId, await ArkAddressAsync(client, storeId), 7_000);
        await detection.DetectAsync(storeId, CancellationToken.None);

        var buffer = new byte[64];
        var message = await socket.ReceiveAsync(buffer, new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token);
        Assert.Equal("received", Encoding.UTF8.GetString(buffer, 0, message.Count));
        var notifications = await client.GetStringAsync("/notifications");
        Assert.Contains("7,000", notifications);
        Assert.Contains($"href=\"{Bark(storeId)}\"", notifications);
        // The arrived coins went into the next round.
        using (var shown = await client.PostFormAsync(Bark(storeId), $"{Bark(storeId)}/transactions/filters", new()))
            Assert.Equal(HttpStatusCode.Redirect, shown.StatusCode);
        var home = await client.GetStringAsync(Bark(storeId));
        Assert.Contains("data-tx-source=\"refresh\"", home);
    }

    [Fact]
    public async Task BalanceRecorderKeepsSnapshotsOnlyWhenTheBalanceMoves()
    {
        var (client, storeId) = await NewWalletAsync("Recorder");
        var recorder = host.App.Services.GetServices<IHostedService>().OfType<BarkBalanceRecorderService>().Single();
        var data = host.App.Services.GetRequiredService<IBarkDataService>();
        var onchain = (await PostJsonAsync(client, $"{Bark(storeId)}/receive/addresses", new { amountSat = 0 })).GetProperty("onchainAddress").GetString()!;
        await host.PayAsync(storeId, onchain, 40_000);
        await host.MineAsync(storeId, 1);
        await host.PayAsync(storeId, await ArkAddressAsync(client, storeId), 9_000);

        await recorder.RecordAsync(storeId, CancellationToken.None);
        await recorder.RecordAsync(storeId, CancellationToken.None);
        var history = await data.GetBalanceHistoryAsync(storeId, DateTimeOffset.MinValue, DateTimeOffset.UtcNow);
        Assert.Equal([0L, 49_000L], history.Select(s => s.TotalSat));
        Assert.Equal(40_000L, history[^1].OnchainSat);
        Assert.Single(await data.GetOnchainTransactionsAsync(storeId));
        Assert.Equal(0, await data.PruneSnapshotsAsync(storeId, DateTimeOffset.UtcNow.AddDays(-730)));
        Assert.Equal(2, await data.PruneSnapshotsAsync(storeId, DateTimeOffset.UtcNow.AddMinutes(1)));
    }

    [Fact]
    public async Task WalletReportListsTheMovementsThroughTheHostsReportQuery()
    {
        var (client, storeId) = await NewWalletAsync("Report");
        await host.PayAsync(storeId, await ArkAddressAsync(client, storeId), 3_000);
        await host.PayAsync(storeId, await ArkAddressAsync(client, storeId), 4_000);

        Assert.Contains("Bark Wallet", await client.GetStringAsync($"/stores/{storeId}/reports"));
        var report = JsonDocument.Parse(await client.GetStringAsync($"/stores/{storeId}/reports?viewName=Bark%20Wallet")).RootElement;
        var fields = report.GetProperty("fields").EnumerateArray().Select(f => f.GetProperty("Name").GetString()).ToList();
        var change = fields.IndexOf("BalanceChange");
        var amounts = report.GetProperty("data").EnumerateArray().Select(row => row[change].GetProperty("v").GetDecimal()).Order().ToArray();
        Assert.Equal([0.00003m, 0.00004m], amounts);
    }

    private static string Bark(string storeId) => $"/stores/{storeId}/plugins/bark";

    /// <summary>A signed-in client and a new store whose Bark wallet was set up as the Setup view posts it.</summary>
    private async Task<(HostClient Client, string StoreId)> NewWalletAsync(string name)
    {
        var client = await host.SignInAsync();
        var storeId = await client.CreateStoreAsync(name);
        using var response = await client.PostFormAsync($"{Bark(storeId)}/setup", $"{Bark(storeId)}/setup",
            new() { ["WalletSource"] = "New", ["PaymentsEnabled"] = "true" });
        Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
        return (client, storeId);
    }

    private static async Task<string> ArkAddressAsync(HostClient client, string storeId) =>
        (await PostJsonAsync(client, $"{Bark(storeId)}/receive/addresses", new { amountSat = 0, arkOnly = true })).GetProperty("arkAddress").GetString()!;

    /// <summary>The client's own HttpClient, with its sign-in cookie, for the JSON routes.</summary>
    private static HttpClient Http(HostClient client) =>
        (HttpClient)typeof(HostClient).GetField("_http", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(client)!;

    /// <summary>Posts JSON as the pages' scripts do, with the antiforgery token of the settings page in the header.</summary>
    private static async Task<HttpResponseMessage> SendJsonAsync(HostClient client, string url, object body)
    {
        var storeId = Regex.Match(url, "stores/([^/]+)").Groups[1].Value;
        var page = await client.GetStringAsync($"{Bark(storeId)}/settings");
        var token = Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
        using var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = JsonContent.Create(body) };
        request.Headers.Add("RequestVerificationToken", token);
        return await Http(client).SendAsync(request);
    }

    private static async Task<JsonElement> PostJsonAsync(HostClient client, string url, object body)
    {
        using var response = await SendJsonAsync(client, url, body);
        var text = await response.Content.ReadAsStringAsync();
        Assert.True(response.IsSuccessStatusCode, $"POST {url}: {(int)response.StatusCode} {text}");
        return JsonDocument.Parse(text).RootElement.Clone();
    }
}
