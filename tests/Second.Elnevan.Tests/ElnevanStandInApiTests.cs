/*
 * ElnevanStandIn launches the elnevan build from the solution as a child process on a free
 * loopback port with its own temporary data directory. It waits for /ping, then registers the
 * generated client against it. A plain HttpClient calls the process's own pay and mine endpoints
 * to act as an outside payer and miner. Each test in ElnevanStandInApiTests starts its own process
 * and wallet, drives one API group through the client, and disposes the process, so no state
 * carries over between tests.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Second.Elnevan.Api;
using Second.Elnevan.Client;
using Second.Elnevan.Extensions;
using Second.Elnevan.Model;

namespace Second.Elnevan.Tests;

/// <summary>
/// Starts the elnevan stand-in (stubs/elnevan, built with the solution) on a free port with a
/// temporary data directory, and registers the client against it as a caller does.
/// </summary>
public sealed class ElnevanStandIn : IAsyncDisposable
{
    private readonly Process _process;
    private readonly string _dataDir;
    private readonly IHost _host;
    private readonly HttpClient _payer;

    /// <summary>
    /// Private, so instances come only from StartAsync, which has already launched the process. The
    /// client host uses a fixed bearer token and the process's URL as its base address.
    /// </summary>
    private ElnevanStandIn(Process process, string dataDir, Uri url)
    {
        _process = process;
        _dataDir = dataDir;
        var builder = Host.CreateApplicationBuilder();
        builder.ConfigureApi(options => options
            .AddTokens(new BearerToken("test"))
            .AddApiHttpClients(client => client.BaseAddress = url));
        _host = builder.Build();
        // _payer uses the same base URL but bypasses the generated client, so it sends no token.
        _payer = new HttpClient { BaseAddress = url };
    }

    /// <summary>
    /// Resolves any registered API interface from the client host, for example IWalletApi.
    /// </summary>
    public T Api<T>() where T : notnull => _host.Services.GetRequiredService<T>();

    public static async Task<ElnevanStandIn> StartAsync()
    {
        // The test runs from tests/Second.Elnevan.Tests/bin/<Configuration>/<tfm>/.
        var baseDir = new DirectoryInfo(AppContext.BaseDirectory);
        // The configuration name is the parent of the tfm directory, so a Release test run looks
        // for a Release build of elnevan.
        var configuration = baseDir.Parent!.Name;
        var root = baseDir;
        // Walks up the directories until it finds the one holding Bark.slnx; reaching the
        // filesystem root throws.
        while (!File.Exists(Path.Combine(root.FullName, "Bark.slnx")))
            root = root.Parent ?? throw new InvalidOperationException("Bark.slnx not found above " + AppContext.BaseDirectory);
        var dll = Path.Combine(root.FullName, "stubs", "elnevan", "bin", configuration, "net10.0", "elnevan.dll");
        if (!File.Exists(dll))
            throw new InvalidOperationException($"Build the elnevan stand-in first: {dll} is missing");

        // Binding port 0 lets the OS choose a free port, which is read and then released so the
        // process can take it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // CreateTempSubdirectory gives each process an empty data directory, which DisposeAsync
        // deletes again.
        var dataDir = Directory.CreateTempSubdirectory("elnevan-test-").FullName;
        var process = Process.Start(new ProcessStartInfo("dotnet")
        {
            ArgumentList = { dll, "--datadir", dataDir, "--port", port.ToString(), "--regtest", "--ark", "http://127.0.0.1:9", "--esplora", "http://127.0.0.1:9" },
            RedirectStandardOutput = true,
            RedirectStandardError = true
        })!;
        // Drained so a chatty daemon never blocks on a full pipe.
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        var standIn = new ElnevanStandIn(process, dataDir, new Uri($"http://127.0.0.1:{port}"));
        // Polls /ping up to 200 times, 100 ms apart, about 20 seconds in all. Connection failures
        // while the process starts are swallowed, and a process that has exited ends the wait at
        // once.
        for (var i = 0; i < 200; i++)
        {
            try
            {
                if ((await standIn._payer.GetAsync("/ping")).IsSuccessStatusCode)
                    return standIn;
            }
            catch (HttpRequestException)
            {
            }
            if (process.HasExited)
                break;
            await Task.Delay(100);
        }
        // On failure the process is killed and its data directory removed before the exception is
        // thrown.
        await standIn.DisposeAsync();
        throw new InvalidOperationException("The elnevan stand-in did not start");
    }

    /// <summary>Creates the wallet the way the plugin does, on regtest.</summary>
    public async Task CreateWalletAsync()
    {
        // The raw content is the assertion message, so a refusal shows the process's answer.
        using var created = await Api<IWalletApi>().CreateWalletAsync(new CreateWalletRequest(BarkNetwork.Regtest));
        Assert.True(created.IsOk, created.RawContent);
    }

    /// <summary>A payer outside the wallet: pays an address or settles an invoice the wallet issued.</summary>
    public async Task PayAsync(string destination, long? amountSat = null)
    {
        // amount_sat goes out as null when no amount is given, as the lightning test does when it
        // settles an invoice.
        using var response = await _payer.PostAsJsonAsync("/stand-in/pay", new { destination, amount_sat = amountSat });
        Assert.True(response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());
    }

    public async Task MineAsync(int blocks)
    {
        // EnsureSuccessStatusCode throws if mining fails.
        using var response = await _payer.PostAsJsonAsync("/stand-in/mine", new { blocks });
        response.EnsureSuccessStatusCode();
    }

    public async Task<string> ArkAddressAsync()
    {
        using var response = await Api<IWalletApi>().AddressAsync();
        // Ok() yields the typed body, and the ! relies on a success answer.
        return response.Ok()!.Address;
    }

    public async Task<string> OnchainAddressAsync()
    {
        using var response = await Api<IOnchainApi>().OnchainAddressAsync();
        return response.Ok()!.VarAddress;
    }

    public async Task<long> SpendableAsync()
    {
        using var response = await Api<IWalletApi>().BalanceAsync();
        return response.Ok()!.SpendableSat;
    }

    public async ValueTask DisposeAsync()
    {
        // Disposal runs in order: the client host and payer first, then the whole process tree is
        // killed and awaited. The data directory is deleted only after the process has exited.
        _host.Dispose();
        _payer.Dispose();
        if (!_process.HasExited)
            _process.Kill(entireProcessTree: true);
        await _process.WaitForExitAsync();
        _process.Dispose();
        Directory.Delete(_dataDir, recursive: true);
    }
}

/// <summary>One test per API group, through the client against the elnevan stand-in.</summary>
public class ElnevanStandInApiTests
{
    [Fact]
    public async Task Wallet_receives_and_sends_and_refuses_more_than_its_balance()
    {
        // Each test starts its own process and wallet, and await using stops the process when the
        // test ends.
        await using var elnevan = await ElnevanStandIn.StartAsync();
        await elnevan.CreateWalletAsync();
        var wallet = elnevan.Api<IWalletApi>();
        using (var mnemonic = await wallet.MnemonicAsync())
            Assert.Equal(12, mnemonic.Ok()!.Mnemonic.Split(' ').Length);

        var mine = await elnevan.ArkAddressAsync();
        var other = await elnevan.ArkAddressAsync();
        // Each AddressAsync call yields a new address, and both belong to the wallet, so 50,000 +
        // 7,000 = 57,000 becomes spendable.
        Assert.NotEqual(mine, other);
        Assert.StartsWith("tark1", mine);
        await elnevan.PayAsync(mine, 50_000);
        await elnevan.PayAsync(other, 7_000);
        Assert.Equal(57_000, await elnevan.SpendableAsync());

        // The payee is a second wallet in its own process, started and disposed inside
        // OtherWalletArkAddressAsync; only its address is kept.
        var payee = await OtherWalletArkAddressAsync();
        using (var sent = await wallet.SendAsync(new SendRequest(payee) { AmountSat = 20_000 }))
            Assert.True(sent.IsOk, sent.RawContent);
        // The test expects this send to cost no fee: 57,000 − 20,000 = 37,000.
        Assert.Equal(37_000, await elnevan.SpendableAsync());

        // 37,001 is one sat over the balance. The refusal is a 400 whose message contains
        // "Insufficient", and the balance stays unchanged.
        using var tooMuch = await wallet.SendAsync(new SendRequest(payee) { AmountSat = 37_001 });
        Assert.True(tooMuch.IsBadRequest);
        Assert.Contains("Insufficient", tooMuch.BadRequest()!.Message);
        Assert.Equal(37_000, await elnevan.SpendableAsync());
        using var vtxos = await wallet.VtxosAsync();
        // The remaining VTXOs add up to the spendable balance.
        Assert.Equal(37_000, vtxos.Ok()!.Sum(v => v.AmountSat));
    }

    private static async Task<string> OtherWalletArkAddressAsync()
    {
        await using var other = await ElnevanStandIn.StartAsync();
        await other.CreateWalletAsync();
        return await other.ArkAddressAsync();
    }

    [Fact]
    public async Task Onchain_coins_confirm_and_a_send_leaves_the_change()
    {
        await using var elnevan = await ElnevanStandIn.StartAsync();
        await elnevan.CreateWalletAsync();
        var onchain = elnevan.Api<IOnchainApi>();
        await elnevan.PayAsync(await elnevan.OnchainAddressAsync(), 100_000);
        await elnevan.PayAsync(await elnevan.OnchainAddressAsync(), 30_000);
        using (var pending = await onchain.OnchainBalanceAsync())
            Assert.Equal((0, 130_000L), (pending.Ok()!.ConfirmedSat, pending.Ok()!.UntrustedPendingSat));
        await elnevan.MineAsync(1);

        // Sending 110,000 of 130,000 needs both coins, since either alone is too small. The
        // returned txid is 64 characters long.
        using var send = await onchain.OnchainSendAsync(new OnchainSendRequest(110_000, "bcrt1qw508d6qejxtdg4y5r3zarvary0c5xw7kygt080"));
        Assert.Equal(64, send.Ok()!.Txid.Length);
        using var balance = await onchain.OnchainBalanceAsync();
        using var utxos = await onchain.OnchainUtxosAsync();
        var change = Assert.Single(utxos.Ok()!);
        // The single change output lies between 19,000 and 19,999, which means a fee of 1 to 1,000
        // sats out of the 20,000 left over.
        Assert.InRange(change.AmountSat, 19_000, 19_999);
        Assert.Equal(change.AmountSat, balance.Ok()!.TotalSat);
        using var transactions = await onchain.OnchainTransactionsAsync();
        // The last transaction's balance change is −(sent + fee). For example, change of 19,800
        // means a fee of 200 and a change of −110,200.
        Assert.Equal(-(110_000 + (130_000 - 110_000 - change.AmountSat)), transactions.Ok()!.Last().BalanceChangeSat);
    }

    [Fact]
    public async Task Lightning_receive_settles_only_the_paid_invoice_and_a_payment_finishes()
    {
        await using var elnevan = await ElnevanStandIn.StartAsync();
        await elnevan.CreateWalletAsync();
        var lightning = elnevan.Api<ILightningApi>();
        using var paid = await lightning.GenerateInvoiceAsync(new LightningInvoiceRequest(25_000, description: "paid"));
        using var unpaid = await lightning.GenerateInvoiceAsync(new LightningInvoiceRequest(40_000, description: "unpaid"));
        // In BOLT11 amounts, 250u is 250 micro-bitcoin, or 25,000 sats, and 400u is 40,000 sats;
        // lnbcrt is the regtest prefix.
        Assert.StartsWith("lnbcrt250u1", paid.Ok()!.Invoice);
        Assert.StartsWith("lnbcrt400u1", unpaid.Ok()!.Invoice);

        // PayAsync with no amount settles the invoice at the invoice's own amount.
        await elnevan.PayAsync(paid.Ok()!.Invoice);
        using var list = await lightning.ListReceiveStatusesAsync();
        var settled = list.Ok()!.Single(r => r.Invoice == paid.Ok()!.Invoice);
        Assert.Equal(LightningReceiveStateKind.Settled, settled.State);
        // The preimage hashes with SHA-256 to the payment hash, written as lowercase hex.
        Assert.Equal(settled.PaymentHash, Convert.ToHexStringLower(SHA256.HashData(Convert.FromHexString(settled.PaymentPreimage!))));
        // The unpaid invoice, looked up by its payment hash, is still awaiting payment.
        using var open = await lightning.GetReceiveStatusAsync(list.Ok()!.Single(r => r.Invoice == unpaid.Ok()!.Invoice).PaymentHash);
        Assert.Equal(LightningReceiveStateKind.AwaitingPayment, open.Ok()!.State);
        // Receiving 25,000 leaves 24,975 spendable, which is a receive fee of 25 sats.
        Assert.Equal(25_000 - 25, await elnevan.SpendableAsync());

        using var pay = await lightning.PayAsync(new LightningPayRequest("shop@example.com", amountSat: 5_000));
        using var status = await lightning.GetSendStatusAsync(pay.Ok()!.PaymentHash!);
        Assert.Equal(LightningSendStateKind.Finished, status.Ok()!.State);
        // Paying 5,000 more costs a 10-sat fee: 24,975 − 5,010 = 19,965.
        Assert.Equal(25_000 - 25 - 5_000 - 10, await elnevan.SpendableAsync());
    }

    [Fact]
    public async Task Exits_walk_to_claimed_and_an_unknown_vtxo_has_no_status()
    {
        await using var elnevan = await ElnevanStandIn.StartAsync();
        await elnevan.CreateWalletAsync();
        var exits = elnevan.Api<IExitsApi>();
        await elnevan.PayAsync(await elnevan.ArkAddressAsync(), 60_000);
        await elnevan.PayAsync(await elnevan.ArkAddressAsync(), 8_000);
        using var vtxos = await elnevan.Api<IWalletApi>().VtxosAsync();
        // The 60,000 coin is picked out by its amount to be the one that exits.
        var exiting = vtxos.Ok()!.Single(v => v.AmountSat == 60_000).Id;

        using (var start = await exits.ExitStartVtxosAsync(new ExitStartRequest(new List<string> { exiting })))
            Assert.True(start.IsOk, start.RawContent);
        // Once the exit starts, the exiting coin no longer counts as spendable, which leaves only
        // the 8,000 coin.
        Assert.Equal(8_000, await elnevan.SpendableAsync());
        await elnevan.MineAsync(2);
        using (var waiting = await exits.GetExitStatusByVtxoIdAsync(exiting))
            Assert.NotNull(waiting.Ok()!.State.ExitStateOneOf2);
        await elnevan.MineAsync(12);
        using (var claimable = await exits.GetExitStatusByVtxoIdAsync(exiting, history: true))
        {
            // Twelve more blocks move the status to the third variant, and the history then has
            // four entries.
            Assert.NotNull(claimable.Ok()!.State.ExitStateOneOf3);
            Assert.Equal(4, claimable.Ok()!.History!.Count);
        }

        var destination = await elnevan.OnchainAddressAsync();
        // The claim sends the exited coin to the wallet's own on-chain address. One block later
        // the state is the fifth variant.
        using (var claim = await exits.ExitClaimVtxosAsync(new ExitClaimVtxosRequest(destination, new List<string> { exiting })))
            Assert.True(claim.IsOk, claim.RawContent);
        await elnevan.MineAsync(1);
        using (var claimed = await exits.GetExitStatusByVtxoIdAsync(exiting))
            Assert.NotNull(claimed.Ok()!.State.ExitStateOneOf5);
        using var onchain = await elnevan.Api<IOnchainApi>().OnchainBalanceAsync();
        // Confirmed on-chain lies between 59,000 and 59,999: the 60,000 coin less up to 1,000 sats
        // of fees.
        Assert.InRange(onchain.Ok()!.ConfirmedSat, 59_000, 59_999);

        using var unknown = await exits.GetExitStatusByVtxoIdAsync(new string('a', 64) + ":0");
        // A well-formed id that the wallet never held answers 404.
        Assert.True(unknown.IsNotFound);
    }

    [Fact]
    public async Task Boards_turn_onchain_coins_into_a_vtxo_after_the_confirmations()
    {
        await using var elnevan = await ElnevanStandIn.StartAsync();
        await elnevan.CreateWalletAsync();
        var boards = elnevan.Api<IBoardsApi>();
        await elnevan.PayAsync(await elnevan.OnchainAddressAsync(), 100_000);
        await elnevan.MineAsync(1);

        using var first = await boards.BoardAmountAsync(new BoardRequest(40_000));
        using var second = await boards.BoardAmountAsync(new BoardRequest(20_000));
        // Each board is charged 100 sats, leaving 39,900 and 19,900.
        Assert.Equal((40_000 - 100, 20_000 - 100), (first.Ok()!.AmountSat, second.Ok()!.AmountSat));
        using (var pending = await boards.GetPendingBoardsAsync())
            Assert.Equal(2, pending.Ok()!.Count);
        // Coins in pending boards are not spendable yet.
        Assert.Equal(0, await elnevan.SpendableAsync());

        await elnevan.MineAsync(2);
        using (var pending = await boards.GetPendingBoardsAsync())
            Assert.Empty(pending.Ok()!);
        // Two more blocks complete both boards: 39,900 + 19,900 = 59,800.
        Assert.Equal(59_800, await elnevan.SpendableAsync());
    }

    [Fact]
    public async Task Fees_follow_the_schedule_that_ark_info_reports()
    {
        await using var elnevan = await ElnevanStandIn.StartAsync();
        await elnevan.CreateWalletAsync();
        var fees = elnevan.Api<IFeesApi>();
        using var info = await elnevan.Api<IWalletApi>().ArkInfoAsync();
        // The fee schedule is read from ArkInfo, so the expected fees follow whatever the process
        // reports.
        var receive = info.Ok()!.Fees.LightningReceive;
        var board = info.Ok()!.Fees.Board;

        foreach (var amount in new long[] { 100_000, 2_500_000 })
        {
            using var receiveFee = await fees.LightningReceiveFeeAsync(amount);
            // Fee = base + amount × ppm / 1,000,000 in integer arithmetic. For example, a ppm of
            // 1,000 on 2,500,000 adds 2,500 sats to the base.
            Assert.Equal(receive.BaseFeeSat + amount * receive.Ppm / 1_000_000, receiveFee.Ok()!.FeeSat);
            using var boardFee = await fees.BoardFeeAsync(amount);
            Assert.Equal(board.BaseFeeSat + amount * board.Ppm / 1_000_000, boardFee.Ok()!.FeeSat);
            // The net board amount is the amount less that fee.
            Assert.Equal(amount - boardFee.Ok()!.FeeSat, boardFee.Ok()!.NetAmountSat);
        }
        using var noAmount = await fees.BoardFeeAsync(0);
        // A zero amount is refused with a 400.
        Assert.True(noAmount.IsBadRequest);
    }

    [Fact]
    public async Task History_filters_by_payment_method_and_keeps_metadata()
    {
        await using var elnevan = await ElnevanStandIn.StartAsync();
        await elnevan.CreateWalletAsync();
        var history = elnevan.Api<IHistoryApi>();
        await elnevan.PayAsync(await elnevan.ArkAddressAsync(), 10_000);
        using (var invoice = await elnevan.Api<ILightningApi>().GenerateInvoiceAsync(new LightningInvoiceRequest(3_000)))
            await elnevan.PayAsync(invoice.Ok()!.Invoice);

        using var all = await history.ListAsync();
        // Movements come in order: the Ark payment under bark.arkoor, then the invoice under
        // bark.lightning_receive.
        Assert.Equal(new[] { "bark.arkoor", "bark.lightning_receive" }, all.Ok()!.Select(m => m.Subsystem.Name));
        using var lightning = await history.ListAsync(type: "invoice");
        var movement = Assert.Single(lightning.Ok()!);
        // 3,000 received less a 3-sat fee gives 2,997.
        Assert.Equal(2_997, movement.EffectiveBalanceSat);

        using (var update = await history.UpdateMetadataAsync(movement.Id, new Dictionary<string, object> { ["label"] = "coffee" }))
            Assert.True(update.IsOk);
        using var after = await history.ListAsync(type: "invoice");
        // Metadata values come back as JsonElement because the dictionary is typed as object, so
        // the label is read with GetString.
        Assert.Equal("coffee", ((JsonElement)after.Ok()!.Single().Metadata!["label"]).GetString());
    }

    [Fact]
    public async Task Bitcoin_tip_moves_with_each_block()
    {
        await using var elnevan = await ElnevanStandIn.StartAsync();
        await elnevan.CreateWalletAsync();
        var bitcoin = elnevan.Api<IBitcoinApi>();
        using var before = await bitcoin.TipAsync();
        await elnevan.MineAsync(3);
        using var after = await bitcoin.TipAsync();
        // Mining 3 blocks raises the reported tip by exactly 3.
        Assert.Equal(before.Ok()!.TipHeight + 3, after.Ok()!.TipHeight);
    }

    [Fact]
    public async Task Nwc_relays_and_connections_come_and_go()
    {
        await using var elnevan = await ElnevanStandIn.StartAsync();
        await elnevan.CreateWalletAsync();
        var nwc = elnevan.Api<INwcApi>();
        using (var early = await nwc.CreateConnectionAsync(new NwcConnectionRequest()))
            Assert.Equal(HttpStatusCode.UnprocessableContent, early.StatusCode);
        using (var one = await nwc.AddRelayAsync(new NwcRelayRequest("wss://relay.one.example/")))
            Assert.True(one.IsOk);
        using (var two = await nwc.AddRelayAsync(new NwcRelayRequest("wss://relay.two.example/")))
            Assert.Equal(2, two.Ok()!.Relays.Count);
        using (var removed = await nwc.RemoveRelayAsync("wss://relay.one.example/"))
            Assert.Equal(new[] { "wss://relay.two.example/" }, removed.Ok()!.Relays);
        // Removing a relay that is no longer there answers 404.
        using (var missing = await nwc.RemoveRelayAsync("wss://relay.one.example/"))
            Assert.True(missing.IsNotFound);

        using (var created = await nwc.CreateConnectionAsync(new NwcConnectionRequest()))
            Assert.True(created.IsOk);
        using var list = await nwc.ListConnectionsAsync();
        var connection = Assert.Single(list.Ok()!.Connections);
        // A connection is revoked by the client public key taken from the listing.
        using (var revoked = await nwc.RevokeConnectionAsync(connection.ClientPubkey))
            Assert.True(revoked.IsOk);
        using var empty = await nwc.ListConnectionsAsync();
        Assert.Empty(empty.Ok()!.Connections);
    }

    [Fact]
    public async Task Message_signatures_verify_only_for_their_own_message()
    {
        await using var elnevan = await ElnevanStandIn.StartAsync();
        await elnevan.CreateWalletAsync();
        var message = elnevan.Api<IMessageApi>();
        using var hello = await message.SignMessageAsync(new SignMessageRequest("hello"));
        using var bye = await message.SignMessageAsync(new SignMessageRequest("bye"));
        // Both signatures come from one key, yet they differ because the messages differ.
        Assert.Equal(hello.Ok()!.Pubkey, bye.Ok()!.Pubkey);
        Assert.NotEqual(hello.Ok()!.Signature, bye.Ok()!.Signature);

        using var valid = await message.VerifyMessageAsync(new VerifyMessageRequest("hello", hello.Ok()!.Signature, pubkey: hello.Ok()!.Pubkey));
        Assert.True(valid.IsOk);
        using var swapped = await message.VerifyMessageAsync(new VerifyMessageRequest("hello", bye.Ok()!.Signature, pubkey: hello.Ok()!.Pubkey));
        // A signature made over another message fails verification for "hello" with a 400.
        Assert.True(swapped.IsBadRequest);
    }

    [Fact]
    public async Task Notifications_report_what_happened_since_a_point()
    {
        await using var elnevan = await ElnevanStandIn.StartAsync();
        await elnevan.CreateWalletAsync();
        var notifications = elnevan.Api<INotificationsApi>();
        // UTC timestamps taken before each payment split the notifications: two since start, one
        // since middle.
        var start = DateTime.UtcNow;
        await elnevan.PayAsync(await elnevan.ArkAddressAsync(), 1_000);
        var middle = DateTime.UtcNow;
        await elnevan.PayAsync(await elnevan.ArkAddressAsync(), 2_000);

        using var sinceStart = await notifications.WaitNotificationAsync(start);
        using var sinceMiddle = await notifications.WaitNotificationAsync(middle);
        Assert.Equal(2, sinceStart.Ok()!.Notifications.Count);
        Assert.Single(sinceMiddle.Ok()!.Notifications);

        using var ticket = await notifications.WebsocketTicketAsync();
        using var another = await notifications.WebsocketTicketAsync();
        // Each websocket ticket request returns a different ticket.
        Assert.NotEqual(ticket.Ok(), another.Ok());
    }

    [Fact]
    public async Task Default_ping_answers()
    {
        await using var elnevan = await ElnevanStandIn.StartAsync();
        // Ping answers even though no wallet has been created.
        using var ping = await elnevan.Api<IDefaultApi>().PingAsync();
        Assert.True(ping.IsOk);
    }
}
