/*
 * Integration and unit tests for the Bark plugin's auto-sweep. The integration tests sign in to a
 * shared running host, create a store with a new wallet and fund it by paying fresh Ark addresses.
 * They then drive the settings card's JSON endpoints: options, validate, save with a version
 * check, enable or disable, status, quote and sweep now. They also check that the background
 * refresh service sweeps once the coins age into an allowed fee band. The unit tests call
 * BarkAutoSweepBands and BarkAutoSweepPlanner directly with small hand-built inputs.
 * SetUpStoreAsync must run before ApiAsync and FundAsync, because the settings token and the
 * daemon port belong to a store whose wallet exists.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.RegularExpressions;
using BTCPayServer.Plugins.Bark.Services;
using BTCPayServer.Plugins.Bark.Services.AutoSweep;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using NBitcoin;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Tests;

/// <summary>
/// Every class in the "host" collection shares one BarkHostFixture, and xUnit does not run tests of
/// the same collection in parallel.
/// </summary>
[Collection("host")]
public class AutoSweepTests(BarkHostFixture host)
{
    [Fact]
    public async Task SettingsPageShowsTheAutoSweepCard()
    {
        using var client = await host.SignInAsync();
        var storeId = await SetUpStoreAsync(client, "Sweep card");
        var page = await client.GetStringAsync($"/stores/{storeId}/plugins/bark/settings");
        var root = $"/stores/{storeId}/plugins/bark/settings/auto-sweep";
        // Each card endpoint must appear as a data-*-url attribute. Save posts to the auto-sweep
        // root itself, so its suffix is empty.
        foreach (var (name, path) in new[] { ("status", "/status"), ("options", "/options"), ("validate", "/validate"), ("save", ""),
                     ("state", "/state"), ("quote", "/sweep-now-quote"), ("sweep", "/sweep-now") })
            Assert.Contains($"data-{name}-url=\"{root}{path}\"", page);
        Assert.Contains("id=\"AutoSweepEditor\"", page);
        Assert.Contains("id=\"AutoSweepNowModal\"", page);
        // The card's texts travel to its script as one object.
        Assert.Contains("const T = {\"sats\":\"{0} sats\"", page);
        Assert.Contains("\"stateWaiting\":\"Waiting\",\"stateSweeping\":\"Sweeping\"", page);
    }

    [Fact]
    public async Task EndpointsSaveSwitchQuoteAndSweepNow()
    {
        using var client = await host.SignInAsync();
        var storeId = await SetUpStoreAsync(client, "Sweep endpoints");
        var api = await ApiAsync(client, storeId);
        // 60,000 sats is below the 90,000 and 100,000 thresholds saved later, so the status below
        // reports the sweep as not due.
        await FundAsync(storeId, 60_000);

        var (code, options) = await api.SendAsync(HttpMethod.Get, "/options");
        Assert.Equal(HttpStatusCode.OK, code);
        // The bands are in parts per million, so 500 ppm shows as 0.05% (500 / 1,000,000).
        Assert.Equal([0L, 500L, 1000L], options.GetProperty("options").GetProperty("bands").EnumerateArray().Select(b => b.GetProperty("ppm").GetInt64()));
        Assert.Equal("0.05%", options.GetProperty("options").GetProperty("bands")[1].GetProperty("percent").GetString());

        // A mistake the editor checks: an address is no xpub.
        var (_, wrong) = await api.SendAsync(HttpMethod.Post, "/validate", new { kind = "xpub", destination = "bcrt1qnotanxpub", startIndex = 0 });
        Assert.False(wrong.GetProperty("ok").GetBoolean());
        Assert.Contains("not an xpub", wrong.GetProperty("error").GetString());
        // A fresh random xpub for regtest, so each run pays to new addresses.
        var xpub = new ExtKey().Neuter().ToString(Network.RegTest);
        var (_, valid) = await api.SendAsync(HttpMethod.Post, "/validate", new { kind = "xpub", destination = xpub, startIndex = 3 });
        Assert.True(valid.GetProperty("ok").GetBoolean());
        // Five preview addresses are derived from index 3, and nextIndex stays 3 because nothing
        // has been paid to them yet.
        Assert.Equal(5, valid.GetProperty("preview").GetArrayLength());
        Assert.Equal(3, valid.GetProperty("nextIndex").GetInt32());
        // The descriptor form the field offers reads as its key's receive line, with the key origin's fingerprint; one cut short is refused.
        var master = new ExtKey();
        var descriptor = $"wpkh([{master.GetPublicKey().GetHDFingerPrint()}/84'/1'/0']{master.Derive(new KeyPath("84'/1'/0'")).Neuter().ToString(Network.RegTest)}/0/*)";
        var (_, read) = await api.SendAsync(HttpMethod.Post, "/validate", new { kind = "xpub", destination = descriptor, startIndex = 0 });
        Assert.True(read.GetProperty("ok").GetBoolean(), read.ToString());
        Assert.Equal(master.Derive(new KeyPath("84'/1'/0'/0/0")).GetPublicKey().GetAddress(ScriptPubKeyType.Segwit, Network.RegTest).ToString(), read.GetProperty("preview")[0].GetString());
        Assert.Equal(master.GetPublicKey().GetHDFingerPrint().ToString(), read.GetProperty("fingerprints")[0].GetString());
        // Dropping the last character removes the closing parenthesis.
        var (_, cut) = await api.SendAsync(HttpMethod.Post, "/validate", new { kind = "xpub", destination = descriptor[..^1], startIndex = 0 });
        Assert.False(cut.GetProperty("ok").GetBoolean());

        (code, var saved) = await api.SendAsync(HttpMethod.Post, "", Save(xpub, 3, 90_000, 1000, null, 10_000));
        // The first save passes a null expected version and succeeds, since no configuration
        // exists yet.
        Assert.True(code == HttpStatusCode.OK, saved.ToString());
        // An editor opened before that save is stale; one opened after it saves.
        (code, _) = await api.SendAsync(HttpMethod.Post, "", Save(xpub, 3, 90_000, 1000, null, 10_000));
        // The same null version now conflicts, because a configuration was saved in between.
        Assert.Equal(HttpStatusCode.Conflict, code);
        (_, options) = await api.SendAsync(HttpMethod.Get, "/options");
        // The version to pass is read from the current configuration in the options reply.
        var version = options.GetProperty("options").GetProperty("current").GetProperty("version").GetString();
        (code, _) = await api.SendAsync(HttpMethod.Post, "", Save(xpub, 3, 100_000, 1000, version, 10_000));
        Assert.Equal(HttpStatusCode.OK, code);

        // Disable first, then enable, so the loop leaves auto-sweep on for the sweeps that follow;
        // the state reads "off" only after disable.
        foreach (var action in new[] { "disable", "enable" })
        {
            (code, _) = await api.SendAsync(HttpMethod.Post, "/state", new { action });
            Assert.Equal(HttpStatusCode.OK, code);
            var (_, status) = await api.SendAsync(HttpMethod.Get, "/status");
            Assert.Equal(action == "disable", status.GetProperty("state").GetString() == "off");
        }
        var (_, below) = await api.SendAsync(HttpMethod.Get, "/status");
        Assert.Equal(60_000, below.GetProperty("spendableSat").GetInt64());
        Assert.False(below.GetProperty("due").GetBoolean());

        var (_, quote) = await api.SendAsync(HttpMethod.Get, "/sweep-now-quote");
        Assert.True(quote.GetProperty("ok").GetBoolean(), quote.ToString());
        // The reserve stays: 50,000 of the 60,000 go as an on-chain send.
        Assert.Equal((50_000, 10_000, 0), (quote.GetProperty("amountSat").GetInt64(), quote.GetProperty("keepSat").GetInt64(), quote.GetProperty("vtxoIds").GetArrayLength()));
        // The first attempt carries version "0" on purpose and must be refused with Conflict,
        // because it does not match the quote.
        var body = new
        {
            vtxoIds = quote.GetProperty("vtxoIds"), version = "0", feeSat = quote.GetProperty("feeSat").GetInt64(),
            amountSat = quote.GetProperty("amountSat").GetInt64()
        };
        (code, _) = await api.SendAsync(HttpMethod.Post, "/sweep-now", body);
        Assert.Equal(HttpStatusCode.Conflict, code);
        (code, var swept) = await api.SendAsync(HttpMethod.Post, "/sweep-now", body with { version = quote.GetProperty("version").GetString()! });
        Assert.True(code == HttpStatusCode.OK, swept.ToString());
        var (_, after) = await api.SendAsync(HttpMethod.Get, "/status");
        Assert.Equal(50_000, after.GetProperty("lastSweep").GetProperty("amountSat").GetInt64());
        // The activity entry shows the address shortened by Shown to its first 8 and last 6
        // characters; preview[0] is index 3.
        Assert.Contains($"Swept 50,000 sats to {Shown(valid.GetProperty("preview")[0].GetString()!)}", after.GetProperty("activity")[0].GetProperty("text").GetString());

        // The start index set back to 3: the next sweep skips the index the first one paid to.
        (_, options) = await api.SendAsync(HttpMethod.Get, "/options");
        version = options.GetProperty("options").GetProperty("current").GetProperty("version").GetString();
        (code, _) = await api.SendAsync(HttpMethod.Post, "", Save(xpub, 3, 100_000, 1000, version, 10_000));
        Assert.Equal(HttpStatusCode.OK, code);
        // A second payment of 30,000 funds another sweep after the re-save.
        await FundAsync(storeId, 30_000);
        (_, quote) = await api.SendAsync(HttpMethod.Get, "/sweep-now-quote");
        (code, swept) = await api.SendAsync(HttpMethod.Post, "/sweep-now", body with
        {
            vtxoIds = quote.GetProperty("vtxoIds"), version = quote.GetProperty("version").GetString()!, feeSat = quote.GetProperty("feeSat").GetInt64(),
            amountSat = quote.GetProperty("amountSat").GetInt64()
        });
        Assert.True(code == HttpStatusCode.OK, swept.ToString());
        (_, after) = await api.SendAsync(HttpMethod.Get, "/status");
        // preview[1] is index 4: with the start index reset to 3, the used index 3 is skipped.
        Assert.Contains($"to {Shown(valid.GetProperty("preview")[1].GetString()!)}", after.GetProperty("activity")[0].GetProperty("text").GetString());
    }

    [Fact]
    public async Task SweepsOnceTheBalanceReachesTheTierAndThreshold()
    {
        using var client = await host.SignInAsync();
        var storeId = await SetUpStoreAsync(client, "Sweep tick");
        var api = await ApiAsync(client, storeId);
        // The test calls the hosted refresh service directly instead of waiting for its timer.
        var refresh = host.App.Services.GetServices<IHostedService>().OfType<BarkAutoRefreshService>().Single();
        var xpub = new ExtKey().Neuter().ToString(Network.RegTest);
        var (_, valid) = await api.SendAsync(HttpMethod.Post, "/validate", new { kind = "xpub", destination = xpub, startIndex = 0 });
        // Threshold 30,000 and a 500 ppm cap with no reserve, so coins in the 1000 ppm tier cannot
        // be swept.
        var (code, saved) = await api.SendAsync(HttpMethod.Post, "", Save(xpub, 0, 30_000, 500, null));
        Assert.True(code == HttpStatusCode.OK, saved.ToString());

        // Below the threshold, then above it but still in the 0.1% tier, then aged into the 0.05% tier.
        await FundAsync(storeId, 20_000);
        await refresh.RefreshAsync(storeId, default);
        var (_, status) = await api.SendAsync(HttpMethod.Get, "/status");
        Assert.Equal("below_amount", status.GetProperty("reasonKind").GetString());
        await FundAsync(storeId, 20_000);
        await refresh.RefreshAsync(storeId, default);
        (_, status) = await api.SendAsync(HttpMethod.Get, "/status");
        Assert.Equal(40_000, status.GetProperty("spendableSat").GetInt64());
        // 40,000 is above the threshold, but none of it is ready, because fresh coins sit in the
        // dearer tier.
        Assert.Equal(0, status.GetProperty("readySat").GetInt64());
        // 4,320 blocks to expiry become 1,500: inside the 0.05% tier, that begins at 1,008.
        foreach (var blocks in new[] { 1000, 1000, 820 })
            await host.MineAsync(storeId, blocks);
        await refresh.RefreshAsync(storeId, default);

        (_, status) = await api.SendAsync(HttpMethod.Get, "/status");
        Assert.Equal(40_000, status.GetProperty("lastSweep").GetProperty("amountSat").GetInt64());
        Assert.Equal(0, status.GetProperty("spendableSat").GetInt64());
        var destination = Shown(valid.GetProperty("preview")[0].GetString()!);
        // The server charges the tier the coins are in: 200 base, 86 for 43 vB at 2 sat/vB, and 0.05% of 40,000.
        Assert.Contains($"Swept 40,000 sats to {destination}, fee 306 sats.", status.GetProperty("activity")[0].GetProperty("text").GetString());
        var notifications = await client.GetStringAsync("/notifications");
        // The notifications page HTML-encodes its text, so it is decoded before the match; the
        // link must point to the settings card's anchor.
        Assert.Contains($"Swept 40,000 sats to {destination}", WebUtility.HtmlDecode(notifications));
        Assert.Contains($"/stores/{storeId}/plugins/bark/settings#auto-sweep", notifications);
    }

    // ---- the bands' and the planner's rules

    [Fact]
    public void BandsReadThresholdsAsLowerBounds()
    {
        // Entries are (threshold, ppm) pairs. The result is sorted, a free band is added below the
        // lowest threshold, each band ends one below the next threshold, and the last band is
        // open. Of the two entries at 100, the 500 one is kept; the negative threshold adds no
        // band.
        var bands = BarkAutoSweepBands.GetBands([new(300, 200), new(100, 999), new(100, 500), new(-5, 1)]);
        Assert.Equal([new BarkSweepBand(0, 99, 0), new BarkSweepBand(100, 299, 500), new BarkSweepBand(300, null, 200)], bands);
        // The checks at 99/100 and 299/300 show that each threshold is a lower bound belonging to
        // the band above it.
        Assert.Equal([0L, 0L, 500L, 500L, 200L, 200L], new[] { 0, 99, 100, 299, 300, 100_000 }.Select(b => BarkAutoSweepBands.PpmFor(bands, b)));
        // A null list gives a single free band covering everything.
        Assert.Equal([new BarkSweepBand(0, null, 0)], BarkAutoSweepBands.GetBands(null!));

        // Blocks to expiry only fall: from 500 the 0-fee band below 100 is entered after 401 blocks, the 200 band is already in.
        Assert.Equal(401, BarkAutoSweepBands.BlocksUntilQualifies(bands, 500, 100));
        // The coin is already in the 200 ppm band, so zero blocks are needed.
        Assert.Equal(0, BarkAutoSweepBands.BlocksUntilQualifies(bands, 500, 200));
        // No band is at or below 100 ppm, so the result is null.
        Assert.Null(BarkAutoSweepBands.BlocksUntilQualifies([new(0, 99, 700), new(100, null, 500)], 500, 100));
    }

    [Fact]
    public void ReachAndDeadlineFollowTheLifetimeAndNetwork()
    {
        // The same lifetime gives a longer deadline on "bitcoin" than on "regtest": 178 against
        // 106 for a lifetime of 100.
        Assert.Equal(178, BarkAutoSweepBands.DeadlineBlocks(100, "bitcoin"));
        Assert.Equal(106, BarkAutoSweepBands.DeadlineBlocks(100, "regtest"));
        Assert.Equal(46, BarkAutoSweepBands.DeadlineBlocks(10, null!));

        var band = new BarkSweepBand(100, 299, 500);
        // The band record compares by value; 121 is 299 less the deadline of 178.
        Assert.Equal(new BarkSweepBandReach(band, true, 201, 121), BarkAutoSweepBands.Reach(band, 178, 500));
        Assert.False(BarkAutoSweepBands.Reach(band, 299, 500).Reachable);
        Assert.False(BarkAutoSweepBands.Reach(new(300, null, 200), 178, 250).Reachable);
        // An open-ended band with no fee cap gives an unbounded window, reported as int.MaxValue.
        Assert.Equal(int.MaxValue, BarkAutoSweepBands.Reach(new(300, null, 200), 178, null).WindowBlocks);

        // (100 + 43) vB at 2000 sat/kvB is 286 sat; 1 ppm of 1 sat still costs 1 sat.
        var schedule = new BarkOffboardSchedule(200, 100, [], 2000, 10, 4320, 12);
        // 500 ppm of 100,000 is 50.
        Assert.Equal(200 + 286 + 50, BarkAutoSweepBands.EstimateFeeSat(schedule, 100_000, 500));
        Assert.Equal(200 + 286 + 1, BarkAutoSweepBands.EstimateFeeSat(schedule, 1, 1));
    }

    [Fact]
    public void PlannerSweepsOnlyWhatTheTierAndReserveAllow()
    {
        // The bands are free below 100, 500 ppm from 100 to 299, and 1000 ppm from 300. Each Plan
        // call below passes a 20,000 threshold and a 500 ppm cap.
        var bands = BarkAutoSweepBands.GetBands([new(100, 500), new(300, 1000)]);
        BarkSweepVtxo V(string id, long sat, int blocks) => new(id, sat, blocks);

        // 10,000 is below 20,000, so the plan waits on the amount.
        var below = BarkAutoSweepPlanner.Plan([V("a", 10_000, 200)], new(20_000, 500), bands, 50, 0);
        Assert.Equal((false, BarkSweepWait.BelowAmount), (below.Due, below.Wait));

        // Above the amount but every coin in the dearer tier: the soonest, b, qualifies after 51 blocks.
        var waiting = BarkAutoSweepPlanner.Plan([V("a", 30_000, 400), V("b", 5_000, 350)], new(20_000, 500), bands, 50, 0);
        // b enters the 500 band at 299 blocks: 350 − 299 = 51.
        Assert.Equal((false, BarkSweepWait.WaitingForBand, 51, 5_000L), (waiting.Due, waiting.Wait, waiting.BlocksUntilNextQualifies, waiting.NextQualifiesSat));

        var collecting = BarkAutoSweepPlanner.Plan([V("a", 15_000, 200), V("b", 10_000, 400)], new(20_000, 500), bands, 50, 0);
        // Only a, at 200 blocks, is in an allowed band; its 15,000 is below 20,000, so the plan
        // keeps collecting, and b's 10,000 does not count.
        Assert.Equal((false, BarkSweepWait.Collecting, 15_000L), (collecting.Due, collecting.Wait, collecting.ReadySat));

        // A coin inside the deadline window makes the round due below the amount; it comes first; expired coins are dropped.
        var deadline = BarkAutoSweepPlanner.Plan([V("a", 15_000, 200), V("b", 1_000, 40), V("c", 10_000, 400), V("x", 9_000, 0)], new(20_000, 500), bands, 50, 0);
        // x, at 0 blocks, is dropped, so 15,000 + 1,000 + 10,000 = 26,000. b, at 40 blocks, is
        // within the 50-block window; c stays out of the batch because its tier is too dear.
        Assert.Equal((true, true, 26_000L), (deadline.Due, deadline.AtDeadline, deadline.SpendableSat));
        Assert.Equal(["b", "a"], deadline.Batch.Select(v => v.Id));

        // The reserve splits the round: 100,000 less 30,000 leaves 70,000 of the 80,000 ready.
        var split = BarkAutoSweepPlanner.Plan([V("a", 50_000, 200), V("b", 30_000, 250), V("c", 20_000, 400)], new(20_000, 500, 30_000), bands, 50, 0);
        // a and b give 80,000 ready, since c is in the 1000 tier. The reserve allows 100,000 −
        // 30,000 = 70,000, so the round is split at 70,000.
        Assert.Equal((true, true, 70_000L, 70_000L), (split.Due, split.Split, split.ReadySat, split.SplitSat));
        // With two inputs the split is capped by the two soonest-expiring coins, d and a.
        var capped = BarkAutoSweepPlanner.Plan([V("a", 50_000, 200), V("b", 30_000, 250), V("c", 20_000, 400), V("d", 5_000, 150)], new(20_000, 500, 30_000), bands, 50, 2);
        // d's 5,000 plus a's 50,000 is 55,000.
        Assert.Equal((true, 55_000L), (capped.Split, capped.SplitSat));

        // With a reserve of 0 and a last argument of 1, the batch is a alone and all 50,000 goes
        // as coins, so there is no split amount.
        var now = BarkAutoSweepPlanner.SweepNow([V("a", 50_000, 200), V("b", 30_000, 10), V("c", 20_000, 0)], 0, 1);
        Assert.Equal(["a"], now.Batch.Select(v => v.Id));
        Assert.Equal((null, 50_000L), (now.SplitSat, now.Sat));
        // The reserve leaves 30,000 of 80,000: sent as an amount, not as coins.
        var kept = BarkAutoSweepPlanner.SweepNow([V("a", 50_000, 200), V("b", 30_000, 10)], 50_000, 0);
        Assert.Equal((0, 30_000L), (kept.Batch.Count, kept.SplitSat));
        // A 60,000 reserve exceeds the 50,000 balance, so nothing is sent.
        Assert.Equal(0, BarkAutoSweepPlanner.SweepNow([V("a", 50_000, 200)], 60_000, 0).Sat);
    }

    // ---- helpers

    private static string Shown(string address) => $"{address[..8]}\u2026{address[^6..]}";

    /// <summary>
    /// Builds the save body; the expected version is null for a first save, and the reserve
    /// defaults to zero.
    /// </summary>
    private static object Save(string xpub, int startIndex, long amountSat, long maxPpm, string? version, long reserveSat = 0) => new
    {
        kind = "xpub", destination = xpub, startIndex, amountSat, maxPpm, maxFeeBps = 100, reserveSat, confirmed = true, expectedVersion = version
    };

    /// <summary>Sets the store's wallet up as the Setup page posts it: a new wallet on the configured servers, its daemon running.</summary>
    private static async Task<string> SetUpStoreAsync(HostClient client, string name)
    {
        var storeId = await client.CreateStoreAsync(name);
        var setup = $"/stores/{storeId}/plugins/bark/setup";
        // Posts the setup form the way the Setup page does; success is a redirect, and any other
        // status fails with its code.
        using var response = await client.PostFormAsync(setup, setup, new() { ["WalletSource"] = "New", ["PaymentsEnabled"] = "false" });
        Assert.True(response.StatusCode == HttpStatusCode.Redirect, $"setup: {(int)response.StatusCode}");
        // The wallet page starts the store's daemon, which the store scan would start only later.
        await client.GetStringAsync($"/stores/{storeId}/plugins/bark");
        return storeId;
    }

    /// <summary>A payer sends to a fresh Ark address of the store's wallet.</summary>
    private async Task FundAsync(string storeId, long sat)
    {
        using var http = new HttpClient();
        // Asks the store's own daemon, on the port the fixture reports, for its next address, so
        // each payment goes to a fresh address.
        using var response = await http.PostAsync($"http://127.0.0.1:{host.DaemonPort(storeId)}/api/v1/wallet/addresses/next", null);
        var address = (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("address").GetString()!;
        await host.PayAsync(storeId, address, sat);
    }

    /// <summary>The card's JSON calls: the signed-in client, with the Settings page's token in a RequestVerificationToken header.</summary>
    private static async Task<SweepApi> ApiAsync(HostClient client, string storeId)
    {
        // The antiforgery token is scraped from the settings page and sent with each JSON call.
        var token = HostClient.Token(await client.GetStringAsync($"/stores/{storeId}/plugins/bark/settings"));
        var http = client.Http;
        return new SweepApi(http, $"/stores/{storeId}/plugins/bark/settings/auto-sweep", token);
    }

    private sealed record SweepApi(HttpClient Http, string Root, string Token)
    {
        public async Task<(HttpStatusCode, JsonElement)> SendAsync(HttpMethod method, string path, object? body = null)
        {
            using var request = new HttpRequestMessage(method, Root + path);
            // Each request carries the token in the RequestVerificationToken header.
            request.Headers.Add("RequestVerificationToken", Token);
            if (body is not null)
                request.Content = JsonContent.Create(body);
            using var response = await Http.SendAsync(request);
            var text = await response.Content.ReadAsStringAsync();
            // A reply that is not a JSON object, such as an HTML error or sign-in page, fails here
            // with its status and up to 300 characters of its text.
            Assert.True(text.StartsWith('{'), $"{method} {path}: {(int)response.StatusCode} {text[..Math.Min(300, text.Length)]}");
            // Clone copies the element out of the parsed document, so it stays valid after this
            // method returns.
            return (response.StatusCode, JsonDocument.Parse(text).RootElement.Clone());
        }
    }
}
