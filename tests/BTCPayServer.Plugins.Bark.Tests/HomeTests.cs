/*
 * Integration tests that drive a running host over HTTP. Each async test signs in, makes its own
 * store and Bark wallet, funds it with host.PayAsync (plus MineAsync for on-chain coins), then
 * reads pages, JSON routes, notifications, a websocket or services taken from host.App.Services.
 * JSON posts go through SendJsonAsync, which pulls the store id out of the URL so the antiforgery
 * token comes from that store's settings page; PostJsonAsync also asserts success and parses the
 * reply. All tests share one host through the "host" collection, so other tests' wallets run
 * beside each one. The last four tests call the ledger, rate and fiat helpers directly, the ledger
 * ones on movements built by Move and the rate one on the RateSource fake.
 */
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using BTCPayServer.Plugins.Bark.Services;
using BTCPayServer.Plugins.Bark.Services.Ledger;
using BTCPayServer.Plugins.Bark.ViewModels;
using BTCPayServer.Services.Invoices;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Second.Elnevan.Client;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Tests;

/// <summary>The wallet home, its history, receive, histogram, dashboard widgets, receive push and report.</summary>
[Collection("host")]
public class HomeTests(BarkHostFixture host)
{
    /// <summary>
    /// 21,000 sats to the labelled Ark address plus the 5,000 sats of a 5 USD invoice make 26,000
    /// sats, shown as 0.00026000 BTC and, at the host's 100,000 USD per BTC, as 26.00 USD; the rate
    /// itself also appears on the page.
    /// </summary>
    [Fact]
    public async Task IndexShowsBalanceLedgerLabelsInvoiceLinksAndFiat()
    {
        var (client, storeId) = await NewWalletAsync("Home");
        var ark = await ArkAddressAsync(client, storeId);
        // The label is saved against the Ark address before any payment reaches it, so the receive
        // that follows carries "tips".
        using (var labels = await SendJsonAsync(client, $"{Bark(storeId)}/receive/labels", new { arkAddress = ark, labels = new[] { "tips" } }))
            labels.EnsureSuccessStatusCode();
        await host.PayAsync(storeId, ark, 21_000);

        var invoice = await PostJsonAsync(client, $"/api/v1/stores/{storeId}/invoices", new { amount = 5, currency = "USD" });
        var invoiceId = invoice.GetProperty("id").GetString()!;
        // Lightning invoices begin with "ln", so the first other destination is the one paid;
        // 5,000 sats is 5 USD at the host's rate.
        var destination = invoice.GetProperty("paymentMethods").EnumerateArray()
            .Select(m => m.GetProperty("destination").GetString()).First(d => d is not null && !d.StartsWith("ln", StringComparison.OrdinalIgnoreCase))!;
        await host.PayAsync(storeId, destination, 5_000);

        var page = await client.GetStringAsync(Bark(storeId));
        Assert.Contains("0.00026000 BTC", page);
        Assert.Contains("26.00 USD", page);
        Assert.Contains("tips", page);
        // The invoice's payment links to the invoice's checkout page.
        Assert.Contains($"/i/{invoiceId}", page);
        Assert.Contains("100,000.00 USD", page);
    }

    /// <summary>
    /// Refreshes start hidden; posting the filter form without hideRefreshes shows them, posting it
    /// with hideRefreshes=true hides them again, and each choice holds for the next page load.
    /// </summary>
    [Fact]
    public async Task TransactionFilterHidesOrShowsRefreshes()
    {
        var (client, storeId) = await NewWalletAsync("Filter");
        await host.PayAsync(storeId, await ArkAddressAsync(client, storeId), 10_000);
        // RefreshAllAsync on the wallet's own APIs adds a refresh movement beside the receive; the
        // handle is disposed right after the call.
        using (var apis = await host.App.Services.GetRequiredService<IElnevanApiFactory>().GetApisAsync(storeId))
            Assert.True((await apis.Wallet.RefreshAllAsync()).IsOk);
        // Each transaction row opens with a data-tx-type attribute, so counting that tag counts
        // rows.
        static int Rows(string page) => Regex.Matches(page, "<tr data-tx-type=").Count;

        Assert.Equal(1, Rows(await client.GetStringAsync(Bark(storeId))));
        using (var shown = await client.PostFormAsync(Bark(storeId), $"{Bark(storeId)}/transactions/filters", new()))
            Assert.Equal(HttpStatusCode.Redirect, shown.StatusCode);
        Assert.Equal(2, Rows(await client.GetStringAsync(Bark(storeId))));
        using (var hidden = await client.PostFormAsync(Bark(storeId), $"{Bark(storeId)}/transactions/filters", new() { ["hideRefreshes"] = "true" }))
            Assert.Equal(HttpStatusCode.Redirect, hidden.StatusCode);
        Assert.Equal(1, Rows(await client.GetStringAsync(Bark(storeId))));
    }

    /// <summary>
    /// 30,000 sats on Ark and 50,000 on-chain give a total of 80,000; each series runs from the
    /// empty snapshot taken at setup to the live balance appended as its last point.
    /// </summary>
    [Fact]
    public async Task HistogramGivesEachPeriodAndSeriesWithTheLivePoint()
    {
        var (client, storeId) = await NewWalletAsync("Histogram");
        var onchain = (await PostJsonAsync(client, $"{Bark(storeId)}/receive/addresses", new { amountSat = 0 })).GetProperty("onchainAddress").GetString()!;
        await host.PayAsync(storeId, await ArkAddressAsync(client, storeId), 30_000);
        await host.PayAsync(storeId, onchain, 50_000);
        // Mining one block confirms the on-chain payment before the histograms are read.
        await host.MineAsync(storeId, 1);

        // Fetches one period, with an optional series, as JSON, checks that each value has a
        // label, and returns the values in order.
        async Task<decimal[]> Values(string query)
        {
            var json = JsonDocument.Parse(await client.GetStringAsync($"{Bark(storeId)}/histogram/{query}")).RootElement;
            Assert.Equal(json.GetProperty("values").GetArrayLength(), json.GetProperty("labels").GetArrayLength());
            return json.GetProperty("values").EnumerateArray().Select(v => v.GetDecimal()).ToArray();
        }
        // From the setup's empty snapshot to the live point.
        var week = await Values("week");
        Assert.Equal((0m, 80_000m), (week[0], week[^1]));
        var ark = await Values("all?series=Ark");
        // The Ark series leaves the 50,000 on-chain sats out, even over all time.
        Assert.Equal((0m, 30_000m), (ark[0], ark[^1]));
        // An unknown period is read as the last week.
        Assert.Equal(week, await Values("fortnight?series=Total"));

        // The balance widget's script asks for the week of the Ark series.
        var dashboard = await client.GetStringAsync($"/stores/{storeId}");
        Assert.Contains($"{Bark(storeId)}/histogram/week?series=Ark", dashboard);
    }

    /// <summary>
    /// The receive page shows an Ark and an on-chain address joined in a BIP21 URI, and its ark tab
    /// keeps only the Ark part; the address route hands out fresh addresses and a BOLT11 for an
    /// amount, the invoice route a BOLT11 while refusing zero, and labels saved against a BOLT11
    /// reach the home page once it is paid.
    /// </summary>
    [Fact]
    public async Task ReceivePageAndItsHelpersHandOutAddressesInvoicesAndLabels()
    {
        var (client, storeId) = await NewWalletAsync("Receive");
        var page = await client.GetStringAsync($"{Bark(storeId)}/receive");
        // Each address is the text of its element up to the next tag.
        var ark = Regex.Match(page, "id=\"ArkAddress\">([^<]+)<").Groups[1].Value;
        var onchain = Regex.Match(page, "id=\"OnchainAddress\">([^<]+)<").Groups[1].Value;
        // The expected URI is a regular expression, so its question mark is escaped.
        Assert.Matches($"bitcoin:{onchain}\\?ark={ark}", WebUtility.HtmlDecode(page));
        var arkOnly = WebUtility.HtmlDecode(await client.GetStringAsync($"{Bark(storeId)}/receive?tab=ark"));
        Assert.DoesNotContain("OnchainAddress", arkOnly);
        Assert.Contains("ark=", arkOnly);

        // Asking with an amount gives an Ark address other than the page's; 150,000 sats shows as
        // the BIP21 amount 0.0015 BTC, and the lightning parameter is the bolt11 returned beside
        // it, compared ignoring case.
        var fresh = await PostJsonAsync(client, $"{Bark(storeId)}/receive/addresses", new { amountSat = 150_000 });
        Assert.NotEqual(ark, fresh.GetProperty("arkAddress").GetString());
        var bip21 = fresh.GetProperty("bip21").GetString()!;
        Assert.Contains("amount=0.0015", bip21);
        Assert.Contains("lightning=" + fresh.GetProperty("bolt11").GetString(), bip21, StringComparison.OrdinalIgnoreCase);

        var invoice = await PostJsonAsync(client, $"{Bark(storeId)}/receive/invoice", new { amountSat = 2_000, arkAddress = ark });
        var bolt11 = invoice.GetProperty("paymentRequest").GetString()!;
        // lnbcrt is the BOLT11 prefix for regtest.
        Assert.StartsWith("lnbcrt", bolt11);
        // An invoice for 0 sats is refused with 400 Bad Request.
        using (var zero = await SendJsonAsync(client, $"{Bark(storeId)}/receive/invoice", new { amountSat = 0 }))
            Assert.Equal(HttpStatusCode.BadRequest, zero.StatusCode);
        using (var labels = await SendJsonAsync(client, $"{Bark(storeId)}/receive/labels", new { bolt11, labels = new[] { "coffee", "morning" } }))
            labels.EnsureSuccessStatusCode();
        // Paying the invoice brings both labels saved for it onto the home page.
        await host.PayAsync(storeId, bolt11, 2_000);

        var home = await client.GetStringAsync(Bark(storeId));
        Assert.Contains("coffee", home);
        Assert.Contains("morning", home);
    }

    /// <summary>
    /// Both widgets sit on the store dashboard under ids ending in the store id; the balance card's
    /// data-balance holds plain sats, while the recent-transactions route shows the 12,345-sat
    /// receive with a sign and group separators.
    /// </summary>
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

    /// <summary>
    /// With payments and RefreshOnReceive turned on, one detected receive sends "received" over the
    /// wallet's websocket, adds a notification linking to the wallet, and leads to a refresh row on
    /// the home page.
    /// </summary>
    [Fact]
    public async Task ReceivePushReachesThePageTheNotificationsAndTheRefresh()
    {
        var (client, storeId) = await NewWalletAsync("Push");
        using (var settings = await client.PostFormAsync($"{Bark(storeId)}/settings", $"{Bark(storeId)}/settings",
                   new() { ["PaymentsEnabled"] = "true", ["RefreshOnReceive"] = "true" }))
            Assert.Equal(HttpStatusCode.Redirect, settings.StatusCode);
        // The running hosted detection service is called by hand so that each receive is detected
        // at a known moment.
        var detection = host.App.Services.GetServices<IHostedService>().OfType<BarkReceiveDetectionService>().Single();
        // Any store's receive closes the socket ("unknown" for another store's): earlier tests' receives are announced first.
        foreach (var runningStoreId in host.App.Services.GetRequiredService<IElnevanApiFactory>().GetRunningStoreIds())
            try { await detection.DetectAsync(runningStoreId, CancellationToken.None); }
            catch (Exception) { } // a wallet another test left stopped, unapproved or mismatched
        using var socket = new ClientWebSocket();
        // This ConnectAsync overload sends the handshake through the client's HttpClient, so the
        // sign-in cookie goes with it.
        await socket.ConnectAsync(new Uri($"ws://{host.BaseAddress.Authority}{Bark(storeId)}/ws"), Http(client), CancellationToken.None);

        await host.PayAsync(storeId, await ArkAddressAsync(client, storeId), 7_000);
        await detection.DetectAsync(storeId, CancellationToken.None);

        // "received" fits in 64 bytes, and the read gives up after 10 seconds rather than hanging.
        var buffer = new byte[64];
        var message = await socket.ReceiveAsync(buffer, new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token);
        Assert.Equal("received", Encoding.UTF8.GetString(buffer, 0, message.Count));
        // The notification shows the 7,000 sats and links to the store's wallet.
        var notifications = await client.GetStringAsync("/notifications");
        Assert.Contains("7,000", notifications);
        Assert.Contains($"href=\"{Bark(storeId)}\"", notifications);
        // The arrived coins went into the next round.
        using (var shown = await client.PostFormAsync(Bark(storeId), $"{Bark(storeId)}/transactions/filters", new()))
            Assert.Equal(HttpStatusCode.Redirect, shown.StatusCode);
        // The service's own pass may have found the receive first; its refresh can still be under way.
        var home = await client.GetStringAsync(Bark(storeId));
        // Polls up to 20 more times a second apart, about 20 seconds in all, before the last
        // assertion decides.
        for (var i = 0; i < 20 && !home.Contains("data-tx-source=\"refresh\""); i++)
        {
            await Task.Delay(1000);
            home = await client.GetStringAsync(Bark(storeId));
        }
        Assert.Contains("data-tx-source=\"refresh\"", home);
    }

    /// <summary>
    /// 40,000 confirmed on-chain sats and 9,000 on Ark: one recorder pass leaves history from the
    /// empty snapshot at 0 up to 49,000 total with 40,000 on-chain, and stores one on-chain
    /// transaction.
    /// </summary>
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
        // The window from DateTimeOffset.MinValue to now takes in every snapshot so far.
        var history = await data.GetBalanceHistoryAsync(storeId, DateTimeOffset.MinValue, DateTimeOffset.UtcNow);
        Assert.Equal((0L, 49_000L, 40_000L), (history[0].TotalSat, history[^1].TotalSat, history[^1].OnchainSat));
        Assert.Single(await data.GetOnchainTransactionsAsync(storeId));
        // Nothing moved, so the next pass adds nothing.
        await recorder.RecordAsync(storeId, CancellationToken.None);
        Assert.Equal(history.Count, (await data.GetBalanceHistoryAsync(storeId, DateTimeOffset.MinValue, DateTimeOffset.UtcNow)).Count);
        // Pruning goes by age and returns how many it removed: a cutoff 730 days back removes
        // none, and one a minute ahead removes every snapshot.
        Assert.Equal(0, await data.PruneSnapshotsAsync(storeId, DateTimeOffset.UtcNow.AddDays(-730)));
        Assert.Equal(history.Count, await data.PruneSnapshotsAsync(storeId, DateTimeOffset.UtcNow.AddMinutes(1)));
    }

    /// <summary>
    /// Two Ark receives of 3,000 and 4,000 sats come out of the host's report query for the "Bark
    /// Wallet" view as BalanceChange cells in BTC, 0.00003 and 0.00004.
    /// </summary>
    [Fact]
    public async Task WalletReportListsTheMovementsThroughTheHostsReportQuery()
    {
        var (client, storeId) = await NewWalletAsync("Report");
        await host.PayAsync(storeId, await ArkAddressAsync(client, storeId), 3_000);
        await host.PayAsync(storeId, await ArkAddressAsync(client, storeId), 4_000);

        Assert.Contains("Bark Wallet", await client.GetStringAsync($"/stores/{storeId}/reports"));
        // The report JSON lists its columns under fields, each with a Name, and its rows under
        // data as arrays of cells holding their value in v.
        var report = JsonDocument.Parse(await client.GetStringAsync($"/stores/{storeId}/reports?viewName=Bark%20Wallet")).RootElement;
        var fields = report.GetProperty("fields").EnumerateArray().Select(f => f.GetProperty("Name").GetString()).ToList();
        var change = fields.IndexOf("BalanceChange");
        // Sorted because only the amounts are asserted, not the row order.
        var amounts = report.GetProperty("data").EnumerateArray().Select(row => row[change].GetProperty("v").GetDecimal()).Order().ToArray();
        Assert.Equal([0.00003m, 0.00004m], amounts);
    }

    /// <summary>
    /// The kind comes from the subsystem's name and kind together: bark.offboard gives SendOnchain
    /// or Offboard by kind, and an unknown name gives Unknown even for a receive.
    /// </summary>
    [Fact]
    public void LedgerNamesEachMovementsKindTransactionsAndKey()
    {
        // This time has no DateTimeKind, which CreatedAt is shown to read as UTC.
        var at = new DateTime(2026, 1, 2, 3, 4, 5);
        Assert.Equal(BarkLedgerKind.ArkReceive, BarkLedger.KindOf(Move(1, "bark.arkoor", "receive", 1, at)));
        Assert.Equal(BarkLedgerKind.SendOnchain, BarkLedger.KindOf(Move(1, "bark.offboard", "send_onchain", -1, at)));
        Assert.Equal(BarkLedgerKind.Offboard, BarkLedger.KindOf(Move(1, "bark.offboard", "offboard", -1, at)));
        Assert.Equal(BarkLedgerKind.Refresh, BarkLedger.KindOf(Move(1, "bark.round", "refresh", 0, at)));
        Assert.Equal(BarkLedgerKind.Unknown, BarkLedger.KindOf(Move(1, "bark.other", "receive", 1, at)));

        // 64 characters of 'a' pass as a txid, while "nope" does not.
        var txid = new string('a', 64);
        // A receive is anchored once on each transaction of its outputs; what is no txid is dropped.
        Assert.Equal([txid], BarkLedger.TxidsOf(Move(1, "bark.arkoor", "receive", 1, at, [$"{txid}:0", $"{txid}:1", "nope:0"])));
        // A refresh takes its txid from the funding_txid metadata instead of from outputs.
        Assert.Equal([txid], BarkLedger.TxidsOf(Move(2, "bark.round", "refresh", 0, at, metadata: new() { ["funding_txid"] = txid })));
        // A send yields no txid even when it has an output.
        Assert.Empty(BarkLedger.TxidsOf(Move(3, "bark.arkoor", "send", -1, at, [$"{txid}:0"])));
        // Ids restart with a new wallet: the time keeps two movements under one id apart, and it is read as UTC.
        Assert.NotEqual(BarkLedger.MovementKey(Move(1, "bark.arkoor", "receive", 1, at)), BarkLedger.MovementKey(Move(1, "bark.arkoor", "receive", 1, at.AddSeconds(1))));
        Assert.Equal(TimeSpan.Zero, BarkLedger.CreatedAt(Move(1, "bark.arkoor", "receive", 1, at)).Offset);
    }

    /// <summary>
    /// Movements 1 and 3 share a time and refresh 2 is an hour later; the extra rows are a fee tied
    /// to movement 2 and a row with no movement an hour earlier.
    /// </summary>
    [Fact]
    public void LedgerDisplayHidesRefreshesWithTheirRowsAndPutsTheNewestFirst()
    {
        var at = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc);
        // Builds a ledger row of 1 sat tied to the given movement id, or to none, at the given
        // time.
        BarkLedgerRow Row(string id, int? movementId, DateTime time) => new()
        {
            Id = id, Kind = BarkLedgerKind.Unknown, Label = id, MovementId = movementId, AmountSat = 1,
            Status = MovementStatus.Successful, IsFinal = true, Timestamp = time, Txid = new string('b', 64)
        };
        var ledger = new BarkLedgerResult(new BarkLedgerSources
        {
            Movements = [Move(1, "bark.arkoor", "receive", 5, at), Move(2, "bark.round", "refresh", 0, at.AddHours(1)), Move(3, "bark.arkoor", "send", -2, at)],
            Now = at
        }, [Row("fee", 2, at.AddHours(1)), Row("chain", null, at.AddHours(-1))]);

        // Hiding refreshes drops movement 2 together with its fee row, leaving 3 and 1, then the
        // movement-less row.
        var hidden = BarkLedgerDisplay.Group(ledger, hideRefreshes: true);
        // On one time the higher id comes first; a row without a movement stays.
        Assert.Equal<int?>([3, 1, null], hidden.Select(entry => entry.Movement?.Id));
        Assert.DoesNotContain(hidden, entry => entry.Rows.Any(row => row.Id == "fee"));
        var shown = BarkLedgerDisplay.Group(ledger, hideRefreshes: false);
        // Shown, the refresh leads as the newest, and its one row is the fee.
        Assert.Equal<int?>([2, 3, 1, null], shown.Select(entry => entry.Movement?.Id));
        Assert.Equal("fee", Assert.Single(shown[0].Rows).Id);
        // Four groups become four transactions, here with no tags.
        Assert.Equal(4, BarkLedgerDisplay.ToTransactions(shown, new Dictionary<int, TransactionTagViewModel[]>()).Count);
    }

    /// <summary>
    /// Rates are asked once for each distinct non-null invoice id; the currency columns are the
    /// store's tracked ones plus those an invoice's rate book carries, without BTC.
    /// </summary>
    [Fact]
    public async Task InvoiceRatesAreEachInvoicesOwnWithoutABitcoinColumn()
    {
        var source = new RateSource();
        // The null id and the repeated "one" add no lookups.
        var rates = await BarkInvoiceRates.LoadAsync(source, "store", ["one", null, "two", "one"]);
        Assert.Equal(["one", "two"], source.Asked.Order());
        // The tracked USD, the EUR that one invoice carries; BTC is the balance column itself.
        Assert.Equal(["EUR", "USD"], rates.Currencies);
        Assert.Equal(90_000m, rates.RateOf("one", "EUR"));
        Assert.Equal(50_000m, rates.RateOf("two", "USD"));
        // An invoice without a rate in a currency, or a null id, gives null.
        Assert.Null(rates.RateOf("two", "EUR"));
        Assert.Null(rates.RateOf(null, "USD"));
        // With includeInvoiceCurrencies off, only the tracked currencies remain, still without
        // BTC.
        Assert.Equal(["USD"], (await BarkInvoiceRates.LoadAsync(source, "store", ["one"], includeInvoiceCurrencies: false)).Currencies);
    }

    /// <summary>
    /// The store's rate here is 100,000 USD per BTC: 26,000 sats are 0.00026 BTC, so 26.00 USD, and
    /// -12,345 sats are 12.345 USD, shown as 12.34. No rate gives null, and an unknown store gives
    /// a null rate still paired with USD.
    /// </summary>
    [Fact]
    public async Task FiatValuesComeFromTheStoresRateAndRoundToTheCent()
    {
        using var client = await host.SignInAsync();
        var storeId = await client.CreateStoreAsync("Fiat");
        // The formatter comes from a scope of its own, disposed when the test ends.
        using var scope = host.App.Services.CreateScope();
        var formatter = scope.ServiceProvider.GetRequiredService<BarkFiatFormatter>();
        var (rate, currency) = await formatter.FetchFiatRateAsync(storeId);
        Assert.Equal((100_000m, "USD"), (rate, currency));
        Assert.Equal("26.00 USD", formatter.FormatFiat(26_000, rate, currency));
        // The sign is the row's to show; a half cent goes to the even cent.
        Assert.Equal("12.34 USD", formatter.FormatFiat(-12_345, rate, currency));
        Assert.Null(formatter.FormatFiat(26_000, null, currency));
        Assert.Equal((null, "USD"), await formatter.FetchFiatRateAsync("no-such-store"));
    }

    /// <summary>
    /// Builds a successful movement: the amount fills two positions, the outputs go in as the
    /// seventh argument, the subsystem is made kind first then name, and metadata is wrapped in an
    /// Option only when given, otherwise left as the default.
    /// </summary>
    private static Movement Move(int id, string name, string kind, long sat, DateTime at, string[]? outputs = null, Dictionary<string, object>? metadata = null) =>
        new(sat, [], id, [], sat, 0, [.. outputs ?? []], [], [], MovementStatus.Successful, new MovementSubsystem(kind, name),
            new MovementTimestamp(at, at), metadata is null ? default : new Option<Dictionary<string, object>>(metadata));

    /// <summary>
    /// Tracks USD and BTC, records in Asked every id it is asked for, and always answers with the
    /// same two rate books keyed by pair, so "two" has no EUR rate.
    /// </summary>
    private sealed class RateSource : IBarkInvoiceRateSource
    {
        public List<string> Asked { get; } = [];
        public Task<IReadOnlyCollection<string>> GetTrackedCurrenciesAsync(string storeId) => Task.FromResult<IReadOnlyCollection<string>>(["USD", "BTC"]);
        public Task<IReadOnlyDictionary<string, RateBook>> GetRatesOfInvoicesAsync(IReadOnlyCollection<string> invoiceIds)
        {
            Asked.AddRange(invoiceIds);
            return Task.FromResult<IReadOnlyDictionary<string, RateBook>>(new Dictionary<string, RateBook>
            {
                ["one"] = new(new Dictionary<string, decimal> { ["BTC_USD"] = 100_000m, ["BTC_EUR"] = 90_000m }),
                ["two"] = new(new Dictionary<string, decimal> { ["BTC_USD"] = 50_000m })
            });
        }
    }

    /// <summary>
    /// Route prefix of a store's Bark plugin pages.
    /// </summary>
    private static string Bark(string storeId) => $"/stores/{storeId}/plugins/bark";

    /// <summary>A signed-in client and a new store whose Bark wallet was set up as the Setup view posts it.</summary>
    private async Task<(HostClient Client, string StoreId)> NewWalletAsync(string name)
    {
        var client = await host.SignInAsync();
        return (client, await BarkSetup.NewWalletAsync(host, client, name));
    }

    /// <summary>
    /// Asks for an Ark-only address without an amount and returns its arkAddress.
    /// </summary>
    private static async Task<string> ArkAddressAsync(HostClient client, string storeId) =>
        (await PostJsonAsync(client, $"{Bark(storeId)}/receive/addresses", new { amountSat = 0, arkOnly = true })).GetProperty("arkAddress").GetString()!;

    /// <summary>The client's own HttpClient, with its sign-in cookie, for the JSON routes.</summary>
    private static HttpClient Http(HostClient client) =>
        client.Http;

    /// <summary>Posts JSON as the pages' scripts do, with the antiforgery token of the settings page in the header.</summary>
    private static Task<HttpResponseMessage> SendJsonAsync(HostClient client, string url, object body) =>
        client.PostJsonAsync($"{Bark(Regex.Match(url, "stores/([^/]+)").Groups[1].Value)}/settings", url, body);

    /// <summary>
    /// Fails the test with the URL, status and body when the post does not succeed; the element is
    /// cloned so it outlives the parsed document.
    /// </summary>
    private static async Task<JsonElement> PostJsonAsync(HostClient client, string url, object body)
    {
        using var response = await SendJsonAsync(client, url, body);
        var text = await response.Content.ReadAsStringAsync();
        Assert.True(response.IsSuccessStatusCode, $"POST {url}: {(int)response.StatusCode} {text}");
        return JsonDocument.Parse(text).RootElement.Clone();
    }
}
