/*
 * Drives the store's VTXO page and its background services end to end against a shared host.
 * StoreWithVtxosAsync sets up a Bark wallet for a new store and pays it one VTXO per amount.
 * PostActionAsync submits a command for a list of ids and reads back the page it redirects to, and
 * Selectable scrapes the ids that page still offers. Blocks mined through the host close rounds
 * and age VTXOs, while the hosted refresh, expiry and exit-claim services are called directly for
 * one store rather than waited for. Notification rows are matched by store id, so tests sharing
 * the host see only their own.
 */
using System.Net;
using System.Text.Json;
using System.Text.RegularExpressions;
using BTCPayServer.Plugins.Bark.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace BTCPayServer.Plugins.Bark.Tests;

/// <summary>The VTXO page, the actions on a selection, offboard, emergency exit and the background refresh.</summary>
[Collection("host")]
public class VtxoTests(BarkHostFixture host)
{
    /// <summary>A store with a new Bark wallet (set up as the Setup view posts it), paid one VTXO per amount.</summary>
    private async Task<(HostClient Client, string StoreId, string Page)> StoreWithVtxosAsync(string name, params long[] amounts)
    {
        // Each call signs in a new client, which the caller disposes; the new store id keeps its
        // data apart from other tests on the shared host.
        var client = await host.SignInAsync();
        var storeId = await client.CreateStoreAsync(name);
        var setup = $"/stores/{storeId}/plugins/bark/setup";
        // The fields are the ones the Setup view posts, and the test requires a redirect, so a
        // failed setup stops here before any payment is made.
        using (var response = await client.PostFormAsync(setup, setup, new()
               {
                   ["BarkServerAddress"] = $"http://127.0.0.1:{host.ArkPort}",
                   ["BitcoinNodeAddress"] = $"http://127.0.0.1:{host.ArkPort + 1}",
                   ["WalletSource"] = "New"
               }))
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
        // The store's API set is disposed once the payments are made. Each amount goes to a
        // freshly requested Ark address, giving one VTXO per amount; for example, (20_000, 30_000)
        // yields two coins and a 50,000 sat balance.
        await using (var apis = await Factory.GetApisAsync(storeId))
        {
            foreach (var amount in amounts)
                await host.PayAsync(storeId, (await apis.Wallet.AddressAsync()).Ok()!.Address, amount);
        }
        // The VTXO page URL. PostActionAsync derives the action endpoint from it by replacing its
        // "tools/vtxos" part.
        return (client, storeId, $"/stores/{storeId}/plugins/bark/tools/vtxos");
    }

    /// <summary>
    /// Resolved from the host's container on each access, it hands out the client APIs bound to one
    /// store's wallet.
    /// </summary>
    private IElnevanApiFactory Factory => host.App.Services.GetRequiredService<IElnevanApiFactory>();

    /// <summary>
    /// Single throws unless exactly one hosted service of type T is registered, so a missing or
    /// doubled registration fails the test at once.
    /// </summary>
    private T Hosted<T>() => host.App.Services.GetServices<IHostedService>().OfType<T>().Single();

    /// <summary>
    /// Collects the values of the selectedItems checkboxes in page order. The tests expect a VTXO
    /// that is locked in a round or exiting to have no checkbox, so this list is how they tell what
    /// is still spendable.
    /// </summary>
    private static List<string> Selectable(string page) =>
        Regex.Matches(page, "name=\"selectedItems\" value=\"([^\"]+)\"").Select(m => m.Groups[1].Value).ToList();

    /// <summary>The notification rows (body and link) of one store.</summary>
    private static async Task<List<string>> NotificationsAsync(HostClient client, string storeId) =>
        Regex.Matches(await client.GetStringAsync("/notifications"), "<tr.*?</tr>", RegexOptions.Singleline)
            .Select(m => m.Value).Where(row => row.Contains(storeId)).ToList();

    /// <summary>
    /// Polls the notifications page up to 100 times, 100 ms apart, giving a notification raised by
    /// a background task about ten seconds to appear. It returns all of the store's rows, not only
    /// the matching one.
    /// </summary>
    private static async Task<List<string>> WaitForNotificationAsync(HostClient client, string storeId, string text)
    {
        for (var i = 0; i < 100; i++)
        {
            var rows = await NotificationsAsync(client, storeId);
            if (rows.Any(row => row.Contains(text)))
                return rows;
            await Task.Delay(100);
        }
        throw new TimeoutException($"No notification \"{text}\" for store {storeId}");
    }

    /// <summary>
    /// Sends one VTXO action form. Ids become indexed selectedItems fields, an empty id list posts
    /// only the command, and offboardAddress is added only when an address is given.
    /// </summary>
    private static async Task<string> PostActionAsync(HostClient client, string page, string command, IEnumerable<string> ids, string? address = null)
    {
        // selectedItems[i] binds to the same list as repeated selectedItems fields.
        var fields = ids.Select((id, i) => (id, i)).ToDictionary(x => $"selectedItems[{x.i}]", x => x.id);
        fields["command"] = command;
        if (address is not null)
            fields["offboardAddress"] = address;
        // The action endpoint is the page path with "tools/vtxos" swapped for "vtxos/action".
        using var response = await client.PostFormAsync(page, page.Replace("tools/vtxos", "vtxos/action"), fields);
        Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
        // Every action, refused or accepted, redirects back to the VTXO page, so an outcome can
        // only be read from the page text and never from the status code.
        Assert.EndsWith("/tools/vtxos", response.Headers.Location!.ToString());
        // The outcome is shown on the page the action redirects to.
        return await client.GetStringAsync(page);
    }

    /// <summary>
    /// Gives the wallet on-chain coins by paying its on-chain address and then mining one block
    /// after the payment.
    /// </summary>
    private async Task FundOnchainAsync(string storeId, long amountSat)
    {
        await using var apis = await Factory.GetApisAsync(storeId);
        await host.PayAsync(storeId, (await apis.Onchain.OnchainAddressAsync()).Ok()!.VarAddress, amountSat);
        await host.MineAsync(storeId, 1);
    }

    [Fact]
    public async Task VtxoPageListsTheCoinsWithTotals()
    {
        // Two coins of 20,000 and 30,000 sats give two selectable rows and a balance of 20,000 +
        // 30,000 = 50,000.
        var (client, _, page) = await StoreWithVtxosAsync("Vtxo page", 20_000, 30_000);
        using var _c = client;
        var html = await client.GetStringAsync(page);
        Assert.Equal(2, Selectable(html).Count);
        Assert.Contains("Ark balance: 50000 sats", html);
        Assert.Contains("Next round: ", html);
    }

    [Fact]
    public async Task RefreshOfASelectionGoesIntoTheNextRound()
    {
        var (client, storeId, page) = await StoreWithVtxosAsync("Vtxo refresh", 20_000, 30_000, 40_000);
        using var _c = client;
        var ids = Selectable(await client.GetStringAsync(page));

        // Refreshing the first two of three coins locks them into the next round, which leaves
        // only the 40,000 coin selectable.
        var html = await PostActionAsync(client, page, "refresh", ids.Take(2));
        Assert.Contains("2 VTXOs queued for refresh in next round.", html);
        Assert.Equal([ids[2]], Selectable(html));

        // A VTXO already locked in the round is not spendable: the whole selection is refused.
        html = await PostActionAsync(client, page, "refresh", ids);
        Assert.Contains("Only spendable VTXOs can be selected.", html);
        Assert.Equal([ids[2]], Selectable(html));

        // The round ends with the next block: one new VTXO for the two, less the refresh fee.
        await host.MineAsync(storeId, 1);
        // After the block, the selectable rows are the untouched third coin plus one new coin. The
        // test expects 20,000 + 30,000 = 50,000 in and 49,975 out, which is a refresh fee of 25
        // sats.
        html = await client.GetStringAsync(page);
        Assert.Equal(2, Selectable(html).Count);
        Assert.DoesNotContain(ids[0], Selectable(html));
        Assert.Matches("<td>49975</td>", html);
    }

    [Fact]
    public async Task OffboardSendsTheSelectionToTheWalletsOwnAddress()
    {
        var (client, storeId, page) = await StoreWithVtxosAsync("Vtxo offboard", 20_000, 30_000, 40_000);
        using var _c = client;
        var ids = Selectable(await client.GetStringAsync(page));

        // An empty selection is refused before anything else.
        var html = await PostActionAsync(client, page, "offboard", []);
        Assert.Contains("No VTXOs selected.", html);

        // The offboard-address and offboard-fee endpoints sit under the vtxos path, beside the
        // action endpoint.
        var baseUrl = $"/stores/{storeId}/plugins/bark/vtxos";
        // Asks the Bark wallet itself for an address. The JSON answer carries it under "address",
        // and the bcrt1 prefix marks a regtest bech32 address.
        using var addressResponse = await client.PostFormAsync(page, $"{baseUrl}/offboard-address", new() { ["source"] = "bark" });
        var address = JsonDocument.Parse(await addressResponse.Content.ReadAsStringAsync()).RootElement.GetProperty("address").GetString()!;
        Assert.StartsWith("bcrt1", address);
        // The host here has no on-chain wallet of its own for the store.
        using var btcpay = await client.PostFormAsync(page, $"{baseUrl}/offboard-address", new() { ["source"] = "btcpay" });
        Assert.Equal(HttpStatusCode.BadRequest, btcpay.StatusCode);

        // Both ids are passed as repeated vtxoIds parameters. The quote's gross is their sum,
        // 20,000 + 30,000 = 50,000, and its net is gross minus feeSat.
        var fee = JsonDocument.Parse(await client.GetStringAsync($"{baseUrl}/offboard-fee?address={address}&vtxoIds={Uri.EscapeDataString(ids[0])}&vtxoIds={Uri.EscapeDataString(ids[1])}")).RootElement;
        Assert.Equal(50_000, fee.GetProperty("grossAmountSat").GetInt64());
        Assert.Equal(50_000 - fee.GetProperty("feeSat").GetInt64(), fee.GetProperty("netAmountSat").GetInt64());

        // A mainnet address is not on the store's network.
        html = await PostActionAsync(client, page, "offboard", ids.Take(2), "bc1qar0srrr7xfkvy5l643lydnw9re59gtzzwf5mdq");
        Assert.Contains("This is not a valid on-chain address for the current network.", html);

        // With a valid regtest address the two coins leave the page at once. The finished offboard
        // is reported later by a notification, so the test waits for it.
        html = await PostActionAsync(client, page, "offboard", ids.Take(2), address);
        Assert.Contains("Offboard started for 2 VTXOs", html);
        var rows = await WaitForNotificationAsync(client, storeId, "VTXOs offboarded to");
        // The same store also holds a notification row saying that the offboard to the address was
        // started.
        Assert.Contains(rows, row => row.Contains("offboard to") && row.Contains("started"));
        html = await client.GetStringAsync(page);
        Assert.Equal([ids[2]], Selectable(html));
    }

    [Fact]
    public async Task EmergencyExitOfASelectionNeedsOnchainFeesAndShowsExitRows()
    {
        var (client, storeId, page) = await StoreWithVtxosAsync("Vtxo exit", 20_000, 30_000, 40_000);
        using var _c = client;
        var ids = Selectable(await client.GetStringAsync(page));

        // Without on-chain coins for the exit's fees nothing starts.
        var html = await PostActionAsync(client, page, "emergency-exit", ids.Take(2));
        Assert.Contains("Emergency exit requires at least", html);
        Assert.Equal(3, Selectable(html).Count);

        // 50,000 sats on-chain then lets the same request start the exit.
        await FundOnchainAsync(storeId, 50_000);
        await PostActionAsync(client, page, "emergency-exit", ids.Take(2));
        await WaitForNotificationAsync(client, storeId, "Emergency exit started");
        // The exit starts in the background, so the page is polled up to 50 times, 100 ms apart,
        // until at most one coin is still selectable; html keeps the last page that was read.
        for (var i = 0; i < 50 && Selectable(html = await client.GetStringAsync(page)).Count > 1; i++)
            await Task.Delay(100);
        Assert.Equal([ids[2]], Selectable(html));
        // The two exiting coins are listed as rows marked "exiting", together with the
        // ExitInProgress state text.
        Assert.Equal(2, Regex.Matches(html, "<td>exiting</td>").Count);
        Assert.Contains("ExitInProgress", html);
    }

    [Fact]
    public async Task EmergencyExitOfTheWholeWalletIsClaimedOnceClaimable()
    {
        var (client, storeId, page) = await StoreWithVtxosAsync("Wallet exit", 20_000, 30_000);
        using var _c = client;
        await FundOnchainAsync(storeId, 50_000);
        var settings = $"/stores/{storeId}/plugins/bark/settings";
        // The wallet-wide exit is posted to the store's emergency-exit endpoint with an empty form
        // and redirects to the settings page; no VTXO selection is involved.
        using (var response = await client.PostFormAsync(settings, $"/stores/{storeId}/plugins/bark/emergency-exit", new()))
            Assert.EndsWith("/settings", response.Headers.Location!.ToString());
        await WaitForNotificationAsync(client, storeId, "Emergency exit started");
        // Waits until the page offers no coin at all, that is, until both coins are exiting.
        for (var i = 0; i < 50 && Selectable(await client.GetStringAsync(page)).Count > 0; i++)
            await Task.Delay(100);

        // ClaimAsync is called directly for this store instead of waiting for the service's own
        // schedule.
        var claim = Hosted<BarkExitClaimService>();
        // After only 2 blocks the exit is not yet claimable, so a claim attempt must not produce
        // the completion notification.
        await host.MineAsync(storeId, 2);
        await claim.ClaimAsync(storeId, CancellationToken.None);
        Assert.DoesNotContain(await NotificationsAsync(client, storeId), row => row.Contains("Emergency exit complete"));

        // Claimable once the exit transactions have the exit delta on top of them.
        await host.MineAsync(storeId, 12);
        await claim.ClaimAsync(storeId, CancellationToken.None);
        await WaitForNotificationAsync(client, storeId, "Emergency exit complete");
        // One more block is mined after the claim before the on-chain balance is read.
        await host.MineAsync(storeId, 1);
        await using var apis = await Factory.GetApisAsync(storeId);
        var onchain = (await apis.Onchain.OnchainBalanceAsync()).Ok()!;
        // The balance must exceed the 50,000 sats of funding plus 40,000, so exiting the 50,000
        // sats in VTXOs must return more than 40,000 after fees.
        Assert.True(onchain.TotalSat > 50_000 + 40_000, $"on-chain {onchain.TotalSat}");
    }

    /// <summary>Sets the store's auto-refresh threshold and refresh-on-receive as the Settings view posts them.</summary>
    private static async Task SaveSettingsAsync(HostClient client, string storeId, int? thresholdHours, bool refreshOnReceive)
    {
        // A null threshold posts an empty AutoRefreshThresholdHours. RefreshOnReceive is left out
        // rather than sent as false, as with an unchecked checkbox.
        var settings = $"/stores/{storeId}/plugins/bark/settings";
        var fields = new Dictionary<string, string> { ["AutoRefreshThresholdHours"] = thresholdHours?.ToString() ?? "" };
        if (refreshOnReceive)
            fields["RefreshOnReceive"] = "true";
        using var response = await client.PostFormAsync(settings, settings, fields);
        Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
    }

    [Fact]
    public async Task AutoRefreshTakesTheVtxosWithinTheStoresThreshold()
    {
        var (client, storeId, page) = await StoreWithVtxosAsync("Auto refresh", 20_000);
        using var _c = client;
        // The 100 blocks between the two payments make the first coin expire 100 blocks before the
        // second.
        await host.MineAsync(storeId, 100);
        await using (var apis = await Factory.GetApisAsync(storeId))
            await host.PayAsync(storeId, (await apis.Wallet.AddressAsync()).Ok()!.Address, 30_000);
        var refresh = Hosted<BarkAutoRefreshService>();

        // Off until the store picks a threshold.
        foreach (var blocks in new[] { 1000, 1000, 1000, 1000, 76 })
            await host.MineAsync(storeId, blocks);
        // After 4,076 more blocks, and with no threshold saved, a refresh run leaves both coins
        // selectable.
        await refresh.RefreshAsync(storeId, CancellationToken.None);
        Assert.Equal(2, Selectable(await client.GetStringAsync(page)).Count);

        // 24 hours is 144 blocks: the first VTXO is 144 blocks from expiry, the second 244.
        await SaveSettingsAsync(client, storeId, 24, false);
        await refresh.RefreshAsync(storeId, CancellationToken.None);
        var html = await client.GetStringAsync(page);
        Assert.Single(Selectable(html));
        Assert.Contains("<td>30000</td>", html);
        Assert.DoesNotContain("<td>20000</td>", html);
    }

    [Fact]
    public async Task ExpiryMonitorAlertsOnceForOverdueVtxos()
    {
        var (client, storeId, _) = await StoreWithVtxosAsync("Expiry monitor", 20_000, 30_000);
        using var _c = client;
        var monitor = Hosted<BarkVtxoExpiryMonitorService>();
        // A fresh wallet's coins are far from expiry, so the first check raises no alert.
        await monitor.CheckAsync(storeId, CancellationToken.None);
        Assert.DoesNotContain(await NotificationsAsync(client, storeId), row => row.Contains("bark-vtxo-expiry"));

        // Without a threshold the default 24 hours hold; half of it, 72 blocks, is overdue.
        foreach (var blocks in new[] { 1000, 1000, 1000, 1000, 248 })
            await host.MineAsync(storeId, blocks);
        // Two checks in a row must still leave a single alert row, because the second check finds
        // the alert already recorded as active.
        await monitor.CheckAsync(storeId, CancellationToken.None);
        await monitor.CheckAsync(storeId, CancellationToken.None);
        var rows = (await NotificationsAsync(client, storeId)).Where(row => row.Contains("bark-vtxo-expiry")).ToList();
        Assert.Single(rows);
        // 72 blocks is about 12 hours at 6 blocks an hour, and the two coins add up to 20,000 +
        // 30,000 = 50,000 sats.
        Assert.Contains("2 VTXOs (50,000 sats) expire in ~12 hours and automatic refresh has not completed", rows[0]);
        // OverdueAlertActive is kept by the plugin's data service and is read back here for this
        // store.
        var state = await host.App.Services.GetRequiredService<IBarkDataService>().GetRefreshMonitorStateAsync(storeId);
        Assert.True(state.OverdueAlertActive);
    }

    [Fact]
    public async Task CounterpartyRefreshTakesReceivedVtxosWhenRefreshOnReceiveIsOn()
    {
        var (client, storeId, page) = await StoreWithVtxosAsync("Counterparty refresh", 20_000, 30_000);
        using var _c = client;
        var refresh = Hosted<BarkCounterpartyRefreshService>();
        // Refresh-on-receive is off until the settings turn it on, so this run leaves both
        // received coins alone.
        await refresh.RefreshAsync(storeId, CancellationToken.None);
        Assert.Equal(2, Selectable(await client.GetStringAsync(page)).Count);

        // With no threshold and refresh-on-receive on, the next run queues both received coins
        // into the round. No coin is selectable until a block closes the round and one new coin
        // appears.
        await SaveSettingsAsync(client, storeId, null, true);
        await refresh.RefreshAsync(storeId, CancellationToken.None);
        Assert.Empty(Selectable(await client.GetStringAsync(page)));
        await host.MineAsync(storeId, 1);
        Assert.Single(Selectable(await client.GetStringAsync(page)));
    }

    [Fact]
    public async Task SelectionCheckRefusesIdsTheWalletDoesNotHold()
    {
        var (client, _, page) = await StoreWithVtxosAsync("Vtxo selection", 20_000, 30_000);
        using var _c = client;
        var ids = Selectable(await client.GetStringAsync(page));

        // A well-formed id beside a real one: the whole selection is refused and nothing moves.
        var html = await PostActionAsync(client, page, "refresh", [ids[0], new string('a', 64) + ":0"]);
        Assert.Contains("Only spendable VTXOs can be selected.", html);
        // Both coins stay selectable, so the valid id beside the unknown one was not acted on
        // either.
        Assert.Equal(2, Selectable(html).Count);
        // A malformed id gets the same refusal as a well-formed id the wallet does not hold.
        html = await PostActionAsync(client, page, "emergency-exit", [ids[0], "not-a-vtxo"]);
        Assert.Contains("Only spendable VTXOs can be selected.", html);

        // An unrecognised command is refused on its own even with a real id selected, and nothing
        // moves.
        html = await PostActionAsync(client, page, "sweep", [ids[0]]);
        Assert.Contains("Unknown action.", html);
        Assert.Equal(2, Selectable(html).Count);
    }

    [Fact]
    public void RefreshThresholdIsTheStoresHoursInBlocksWithinTheServersLimit()
    {
        // The fee table of the elnevan stand-in's Ark server: free up to 144 blocks before expiry.
        var info = new BarkRefreshThresholdInfo([new(144, 0), new(1008, 500), new(4320, 1000)], 4319);

        // Both null and 0 give the default of 144 blocks.
        Assert.Equal(144, BarkRefreshThresholdHelper.ResolveThresholdBlocks(null, info));
        Assert.Equal(144, BarkRefreshThresholdHelper.ResolveThresholdBlocks(0, info));
        // 12 hours is 12 × 6 = 72 blocks.
        Assert.Equal(72, BarkRefreshThresholdHelper.ResolveThresholdBlocks(12, info));
        // 1000 hours would be 6,000 blocks, which is capped at the info's limit of 4,319. With no
        // info at all, the 6,000 stand uncapped.
        Assert.Equal(4319, BarkRefreshThresholdHelper.ResolveThresholdBlocks(1000, info));
        Assert.Equal(6000, BarkRefreshThresholdHelper.ResolveThresholdBlocks(1000, null));
        // 719 is 4,319 / 6 rounded down to whole hours.
        Assert.Equal(719, BarkRefreshThresholdHelper.GetMaxHours(info));

        // One choice a table row (its buffer rounded down to whole hours, paying the row before),
        // the free 24 hours below the first paid row, and a saved value that is no row.
        var options = BarkRefreshThresholdHelper.GetOptions(info, 30);
        // The saved 30 appears as its own option between the free 24 and the table rows. The rows
        // at 24, 30 and 167 hours are free, and the 719-hour row costs 500 ppm.
        Assert.Equal([24, 30, 167, 719], options.Select(o => o.Hours));
        Assert.Equal([0L, 0L, 0L, 500L], options.Select(o => o.Ppm));
        // 24 and 30 hours would both read "1 day", so both are shown in hours.
        Assert.Equal("24 hours before expiry · free", options[0].Label);
        Assert.Equal("30 hours before expiry · free", options[1].Label);
        // 500 ppm is 500 / 1,000,000 = 0.05%, and 719 hours, just under 30 days, is labelled as 30
        // days.
        Assert.Equal("30 days before expiry · 0.05% fee", options[3].Label);
        // A saved value past the server's limit is not offered.
        Assert.DoesNotContain(BarkRefreshThresholdHelper.GetOptions(info, 800), o => o.Hours == 800);
        // A table with no tier rows falls back to the fixed choices within the limit.
        Assert.Equal([6, 12, 24], BarkRefreshThresholdHelper.GetOptions(new([new(144, 0)], 150)).Select(o => o.Hours));
        // Without any threshold info there are no options at all.
        Assert.Empty(BarkRefreshThresholdHelper.GetOptions(null));
    }
}
