/*
 * End-to-end tests that drive the shared host over HTTP and through its services to check the Bark
 * plugin's Ark and Lightning checkout, settlement, payment recording and store repair. Each test
 * signs in as admin, creates its own store through SetUpStoreAsync, and creates USD invoices
 * through CreateInvoiceAsync. It then pays into the store's wallet through the fixture and polls
 * the invoice repository with WaitAsync until the expected state appears. Some tests call the
 * plugin's recorder, index, migration and repair services directly, and they build Movement values
 * with Received and Vtxo so that no real payment has to happen.
 */
using System.Net;
using System.Text.RegularExpressions;
using BTCPayServer.Plugins.Bark.PaymentHandlers;
using BTCPayServer.Plugins.Bark.Services;
using BTCPayServer.Plugins.Bark.Services.Data;
using BTCPayServer.Abstractions.Contracts;
using BTCPayServer.Client.Models;
using BTCPayServer.Lightning;
using BTCPayServer.Payments;
using BTCPayServer.Payments.Lightning;
using BTCPayServer.Plugins.Bark.Lightning;
using BTCPayServer.Services.Invoices;
using BTCPayServer.Services.Stores;
using Microsoft.Extensions.DependencyInjection;
using Second.Elnevan.Client;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Tests;

/// <summary>
/// Every test in this class gets the same BarkHostFixture, so they all share one running host and
/// one database, which is why each test makes a store under its own name.
/// </summary>
[Collection("host")]
public class CheckoutTests(BarkHostFixture host)
{
    [Fact]
    public async Task ArkCheckoutShowsPromptLinkAndView()
    {
        using var client = await host.SignInAsync();
        var storeId = await SetUpStoreAsync(client, "Ark checkout");
        var invoiceId = await CreateInvoiceAsync(client, storeId, 10m);
        // Asking for the BTC-ARK method makes the checkout page render the Ark prompt, whose
        // address sits in the code element with id "address".
        var page = await client.GetStringAsync($"/i/{invoiceId}?paymentMethodId=BTC-ARK");
        var address = Regex.Match(page, "<code id=\"address\">([^<]+)</code>").Groups[1].Value;
        Assert.StartsWith("tark1", address);
        Assert.Contains("data-component=\"BarkCheckout\"", page);
        Assert.Contains("Vue.component(", page);
        // One BIP-21 carries the Ark address and the invoice's Lightning prompt, whose own tab is then hidden.
        var link = Regex.Match(page, "<a id=\"payment-link\" href=\"([^\"]+)\"").Groups[1].Value;
        // The href is HTML-encoded, so the separators between query parameters appear as entities
        // until HtmlDecode restores them; only after decoding can the pattern find ark= followed
        // by lightning=.
        Assert.Matches("^bitcoin:\\?.*ark=" + address + ".*lightning=lnbcrt", WebUtility.HtmlDecode(link));
        // No link to the BTC-LN method may appear, because the Lightning prompt travels inside the
        // combined link instead of having its own tab.
        Assert.DoesNotContain("paymentMethodId=BTC-LN", page);
    }

    [Fact]
    public async Task StoppedDaemonSkipsArkNotInvoice()
    {
        using var client = await host.SignInAsync();
        // Set up, its daemon not yet started: the Ark method is left out, Lightning starts the daemon.
        var storeId = await SetUpStoreAsync(client, "Stopped", startDaemon: false);
        var invoice = await GetInvoiceAsync(await CreateInvoiceAsync(client, storeId, 10m));
        // Prompts are read straight from the stored invoice rather than from the page, so this
        // checks which methods the invoice itself was given.
        Assert.DoesNotContain(invoice.Prompts, p => BarkPlugin.IsArkPaymentMethod(p.PaymentMethodId));
        Assert.Contains(invoice.Prompts, p => p.PaymentMethodId.ToString() == "BTC-LN");
    }

    [Fact]
    public async Task ArkPaymentsSettleTheirInvoices()
    {
        using var client = await host.SignInAsync();
        var storeId = await SetUpStoreAsync(client, "Settle");
        // At the fixture's configured rate of 100000 USD per BTC, a 10 USD invoice costs 0.0001
        // BTC, which is 10,000 sat.
        var full = await CreateInvoiceAsync(client, storeId, 10m);
        var part = await CreateInvoiceAsync(client, storeId, 10m);
        var fullAddress = await ArkAddressAsync(client, full);
        var partAddress = await ArkAddressAsync(client, part);
        // The tracker knows which addresses belong to open checkouts; a fully paid invoice's
        // address is expected to drop out of it.
        var tracker = host.App.Services.GetRequiredService<CheckoutDestinationTracker>();
        Assert.True(tracker.IsCheckoutDestination(fullAddress));
        string untracked;
        // A fresh wallet address that no invoice was given, used to show that payments to it
        // credit no invoice.
        using (var apis = await host.App.Services.GetRequiredService<IElnevanApiFactory>().GetApisAsync(storeId))
            untracked = (await apis.Wallet.AddressAsync()).Ok()!.Address;

        // The payment to the untracked address goes first; the later Assert.Single on the full
        // invoice shows it was not counted there.
        await host.PayAsync(storeId, untracked, 10_000);
        await host.PayAsync(storeId, fullAddress, 10_000);
        // 4,000 sat of the 10,000 due leaves 6,000 sat, which is 0.00006 BTC, and both the
        // prompt's Due and the checkout page must show that.
        await host.PayAsync(storeId, partAddress, 4_000);

        await WaitAsync(async () => (await GetInvoiceAsync(full)).Status == InvoiceStatus.Settled);
        // A part payment does not change the status, so the test waits on the payment count
        // instead.
        await WaitAsync(async () => (await GetInvoiceAsync(part)).Payments.Count == 1);
        var partly = await GetInvoiceAsync(part);
        Assert.Equal(InvoiceStatus.New, partly.Status);
        Assert.Equal(0.00006m, partly.GetPaymentPrompt(BarkPlugin.ArkPaymentMethodId)!.Calculate().Due);
        Assert.Single((await GetInvoiceAsync(full)).Payments);
        Assert.Contains("Due: 0.00006 BTC", await client.GetStringAsync($"/i/{part}"));
        Assert.False(tracker.IsCheckoutDestination(fullAddress));
        // The partly paid invoice is still open and so stays tracked, while the settled one no
        // longer is.
        Assert.True(tracker.IsCheckoutDestination(partAddress));
    }

    [Fact]
    public async Task LegacyBarkIdBecomesArk()
    {
        using var client = await host.SignInAsync();
        var storeId = await SetUpStoreAsync(client, "Legacy");
        var create = $"/stores/{storeId}/invoices/create";
        // "BARK" is the plugin's old payment method id; the created invoice must carry the Ark id
        // as its default instead.
        using (var response = await client.PostFormAsync(create, create, new() { ["Amount"] = "5", ["Currency"] = "USD", ["Checkout.DefaultPaymentMethod"] = "BARK" }))
        {
            var invoiceId = Regex.Match(response.Headers.Location!.ToString(), "i/([^/?]+)").Groups[1].Value;
            Assert.Equal(BarkPlugin.ArkPaymentMethodId, (await GetInvoiceAsync(invoiceId)).DefaultPaymentMethod);
        }

        // A store saved under the old id, as an older version of the plugin left it.
        var stores = host.App.Services.GetRequiredService<StoreRepository>();
        // The store is rewritten by hand so that its config and its default both sit under the
        // legacy id, the same as a store saved before the rename.
        var store = (await stores.FindStore(storeId))!;
        var config = store.GetPaymentMethodConfig(BarkPlugin.ArkPaymentMethodId)!;
        store.SetPaymentMethodConfig(BarkPlugin.ArkPaymentMethodId, null);
        store.SetPaymentMethodConfig(BarkPlugin.LegacyPaymentMethodId, config);
        store.SetDefaultPaymentId(BarkPlugin.LegacyPaymentMethodId);
        await stores.UpdateStore(store);

        // Runs the migration's startup task directly, without restarting the host; Single also
        // checks that exactly one such task is registered.
        await host.App.Services.GetServices<IStartupTask>().OfType<BarkPaymentMethodIdMigration>().Single().ExecuteAsync();
        store = (await stores.FindStore(storeId))!;
        Assert.Null(store.GetPaymentMethodConfig(BarkPlugin.LegacyPaymentMethodId));
        Assert.NotNull(store.GetPaymentMethodConfig(BarkPlugin.ArkPaymentMethodId));
        Assert.Equal(BarkPlugin.ArkPaymentMethodId, store.GetDefaultPaymentId());
    }

    [Fact]
    public async Task LightningInvoiceThroughStoreWalletIsPaid()
    {
        using var client = await host.SignInAsync();
        var storeId = await SetUpStoreAsync(client, "Lightning");
        var lightningPage = $"/stores/{storeId}/lightning/BTC";
        var page = await client.GetStringAsync(lightningPage);
        // The connection string the page offers must also be the value already filled into the
        // form, which shows the store is bound to it.
        var connectionString = Regex.Match(page, "<code id=\"BarkConnectionString\">([^<]+)</code>").Groups[1].Value;
        Assert.Contains($"value=\"{connectionString}\"", page);

        // A string whose capability is not this server's is refused, and the store keeps its own.
        using (var refused = await client.PostFormAsync(lightningPage, lightningPage, new() { ["ConnectionString"] = "type=bark;capability=" + storeId + ".v2.forged" }))
            Assert.Contains("capability is invalid", await refused.Content.ReadAsStringAsync());
        // After the refused post the page still shows the original string, so a failed save leaves
        // the stored config unchanged.
        Assert.Contains($"value=\"{connectionString}\"", await client.GetStringAsync(lightningPage));

        var invoiceId = await CreateInvoiceAsync(client, storeId, 10m);
        var checkout = await client.GetStringAsync($"/i/{invoiceId}?paymentMethodId=BTC-LN");
        var bolt11 = Regex.Match(checkout, "<code id=\"address\">([^<]+)</code>").Groups[1].Value;
        Assert.StartsWith("lnbcrt", bolt11);
        // The fixture pays the BOLT11 invoice through the payee daemon's own route, which settles
        // the invoice.
        await host.PayAsync(storeId, bolt11, 10_000);
        await WaitAsync(async () => (await GetInvoiceAsync(invoiceId)).Status == InvoiceStatus.Settled);
        Assert.Contains("Settled", await client.GetStringAsync($"/i/{invoiceId}/status"));
    }

    [Fact]
    public async Task LightningClientPaysAndReports()
    {
        using var client = await host.SignInAsync();
        var payer = await SetUpStoreAsync(client, "Payer");
        var payee = await SetUpStoreAsync(client, "Payee");
        // The payer's wallet is funded with 50,000 sat first so that it can afford the 10,000 sat
        // invoice.
        using (var apis = await host.App.Services.GetRequiredService<IElnevanApiFactory>().GetApisAsync(payer))
            await host.PayAsync(payer, (await apis.Wallet.AddressAsync()).Ok()!.Address, 50_000);
        var invoiceId = await CreateInvoiceAsync(client, payee, 10m);
        var bolt11 = Regex.Match(await client.GetStringAsync($"/i/{invoiceId}?paymentMethodId=BTC-LN"), "<code id=\"address\">([^<]+)</code>").Groups[1].Value;

        // As BTCPay builds a store's node: from the connection string the store holds.
        var factory = host.App.Services.GetRequiredService<LightningClientFactoryService>();
        var network = NBitcoin.Network.RegTest;
        // Each node is built from the connection string stored in its store's Lightning config, so
        // this exercises the plugin's ILightningClient.
        var payerNode = factory.Create(await ConnectionStringAsync(payer), network);
        var payeeNode = factory.Create(await ConnectionStringAsync(payee), network);
        // The payment hash is taken from the parsed BOLT11 and is later used to look the payment
        // up on the payer side.
        var hash = BOLT11PaymentRequest.Parse(bolt11, network).PaymentHash!.ToString();
        // Before payment the payee node must list this exact BOLT11 as unpaid.
        Assert.Contains(await payeeNode.ListInvoices(), i => i.BOLT11 == bolt11 && i.Status == LightningInvoiceStatus.Unpaid);

        var paid = await payerNode.Pay(bolt11);
        Assert.Equal(PayResult.Ok, paid.Result);
        var payment = await payerNode.GetPayment(hash);
        Assert.Equal(LightningPaymentStatus.Complete, payment.Status);
        Assert.Equal(LightMoney.Satoshis(10_000), payment.Amount);
        Assert.Contains(await payerNode.ListPayments(), p => p.PaymentHash == hash);
        var balance = await payerNode.GetBalance();
        // 50,000 sat funded minus 10,000 sat paid leaves at most 40,000 sat, or 40,000,000 msat;
        // the check uses <= so that any fees still pass.
        Assert.True(balance.OffchainBalance!.Local!.MilliSatoshi <= 40_000_000);
    }

    [Fact]
    public async Task LightningConnectionsStayWithTheirStore()
    {
        using var client = await host.SignInAsync();
        var owner = await SetUpStoreAsync(client, "Owner");
        var other = await SetUpStoreAsync(client, "Other");
        var stores = host.App.Services.GetRequiredService<StoreRepository>();
        var handlers = host.App.Services.GetRequiredService<PaymentMethodHandlerDictionary>();
        var lightning = PaymentTypes.LN.GetPaymentMethodId("BTC");

        // Another store's string, written past the page that refuses it, is removed at start.
        var store = (await stores.FindStore(other))!;
        // The owner's connection string is written into the other store's config directly, going
        // around the page check that would refuse it.
        store.SetPaymentMethodConfig(handlers[lightning], new LightningPaymentMethodConfig { ConnectionString = await ConnectionStringAsync(owner) });
        await stores.UpdateStore(store);
        // The boundary service's ExecuteAsync clears the foreign string from the other store and
        // keeps the owner's.
        await host.App.Services.GetRequiredService<BarkLightningStoreBoundaryService>().ExecuteAsync();
        Assert.Null((await stores.FindStore(other))!.GetPaymentMethodConfig(lightning));
        Assert.NotNull((await stores.FindStore(owner))!.GetPaymentMethodConfig(lightning));

        // The store's own string in the legacy form is re-issued in the current one.
        store = (await stores.FindStore(owner))!;
        var current = await ConnectionStringAsync(owner);
        // A string in the legacy store-id form replaces the current one, and the repair service is
        // expected to restore the current value.
        store.SetPaymentMethodConfig(handlers[lightning], new LightningPaymentMethodConfig { ConnectionString = $"type=bark;store-id={owner}" });
        await stores.UpdateStore(store);
        // The repair service is built outside the container and started by hand; it works in the
        // background, so WaitAsync polls until the string matches again.
        var repair = ActivatorUtilities.CreateInstance<BarkLightningConnectionRepairService>(host.App.Services);
        await repair.StartAsync(CancellationToken.None);
        await WaitAsync(async () => await ConnectionStringAsync(owner) == current);
        await repair.StopAsync(CancellationToken.None);
    }

    [Fact]
    public async Task RecorderCreditsEachOutputOnceWhileTheInvoiceIsOpen()
    {
        using var client = await host.SignInAsync();
        var storeId = await SetUpStoreAsync(client, "Recorder");
        var invoiceId = await CreateInvoiceAsync(client, storeId, 10m);
        var address = await ArkAddressAsync(client, invoiceId);
        var prompt = new BarkArkInvoicePrompt { StoreId = storeId, InvoiceId = invoiceId, ArkAddress = address };
        var recorder = host.App.Services.GetRequiredService<IBarkArkInvoicePaymentRecorder>();
        string v1 = Vtxo(), v2 = Vtxo(), v3 = Vtxo(), v4 = Vtxo();
        // The wallet's VTXO amounts are fixed here, so the recorder sees v1 to v4 as held and any
        // other VTXO as not held.
        var amounts = new BarkVtxoAmounts(_ => Task.FromResult<IReadOnlyDictionary<string, long>>(
            new Dictionary<string, long> { [v1] = 3_000, [v2] = 3_000, [v3] = 4_000, [v4] = 1_000 }));

        // Two outputs of one amount in one movement are two VTXOs, each credited once.
        var twoOutputs = Received(1, MovementStatus.Pending, address, (3_000, v1), (3_000, v2));
        // A pending movement is deferred, not credited; once the same movement is marked
        // successful its output is added.
        Assert.Equal(BarkArkSettlementResult.Deferred, await recorder.RecordAsync(prompt, twoOutputs, 3_000, 0, amounts));
        twoOutputs.Status = MovementStatus.Successful;
        Assert.Equal(BarkArkSettlementResult.Added, await recorder.RecordAsync(prompt, twoOutputs, 3_000, 0, amounts));
        // Recording the same output a second time reports AlreadyRecorded, but the movement's
        // second output (the fourth argument changed to 1) is a separate VTXO and is added.
        Assert.Equal(BarkArkSettlementResult.AlreadyRecorded, await recorder.RecordAsync(prompt, twoOutputs, 3_000, 0, amounts));
        Assert.Equal(BarkArkSettlementResult.Added, await recorder.RecordAsync(prompt, twoOutputs, 3_000, 1, amounts));
        var invoice = await GetInvoiceAsync(invoiceId);
        var handler = host.App.Services.GetRequiredService<PaymentMethodHandlerDictionary>()[BarkPlugin.ArkPaymentMethodId];
        // Each recorded payment's details are parsed by the Ark handler, and the VTXO ids found
        // must be exactly v1 and v2.
        Assert.Equal(new[] { v1, v2 }.Order(), invoice.Payments.Select(p => ((BarkPaymentData)handler.ParsePaymentDetails(p.Details!)).VtxoId).Order().ToArray());

        // A VTXO the wallet does not hold waits; an address the invoice was not given is no match.
        Assert.Equal(BarkArkSettlementResult.Deferred, await recorder.RecordAsync(prompt, Received(2, MovementStatus.Successful, address, (4_000, Vtxo())), 4_000, 0, amounts));
        var stranger = new BarkArkInvoicePrompt { StoreId = storeId, InvoiceId = invoiceId, ArkAddress = "tark1notthisinvoice" };
        // The stranger prompt's address belongs to no invoice, so the recorder reports the invoice
        // as missing.
        Assert.Equal(BarkArkSettlementResult.InvoiceMissing, await recorder.RecordAsync(stranger, Received(3, MovementStatus.Successful, stranger.ArkAddress, (4_000, v3)), 4_000, 0, amounts));

        // The rest settles the invoice, which then takes no more.
        Assert.Equal(BarkArkSettlementResult.Added, await recorder.RecordAsync(prompt, Received(4, MovementStatus.Successful, address, (4_000, v3)), 4_000, 0, amounts));
        await WaitAsync(async () => (await GetInvoiceAsync(invoiceId)).Status == InvoiceStatus.Settled);
        // Once the invoice is settled it is closed, so v4 is refused even though the wallet holds
        // it.
        Assert.Equal(BarkArkSettlementResult.InvoiceClosed, await recorder.RecordAsync(prompt, Received(5, MovementStatus.Successful, address, (1_000, v4)), 1_000, 0, amounts));
        Assert.True(await recorder.IsInvoiceClosedAsync(prompt));

        // The index finds the invoice from its confirmed VTXOs, outputs and Lightning hash, each per method.
        var index = host.App.Services.GetRequiredService<IBarkInvoiceIndex>();
        invoice = await GetInvoiceAsync(invoiceId);
        var hash = invoice.GetPaymentPrompt(PaymentTypes.LN.GetPaymentMethodId("BTC"))!.TrackedDestination!;
        // The tracked Lightning hash is passed in upper case together with a second hash; only one
        // entry comes back, so the tracked hash is matched despite its case.
        var ids = await index.GetPaymentInvoiceIdsAsync(storeId, [hash.ToUpperInvariant(), new string('0', 64)]);
        Assert.Equal(invoiceId, ids.ByVtxoId[v2]);
        // The movement-output key is built from the part of v2 before the colon and output index
        // 1, as the index stores it.
        Assert.Equal(invoiceId, ids.ByMovementOutput[(-1, v2.Split(':')[0], 1)]);
        Assert.Equal(invoiceId, Assert.Single(ids.ByPaymentHash).Value);
        Assert.Equal(invoiceId, (await index.GetInvoiceFromAddressAsync(BarkPlugin.ArkPaymentMethodId, address))?.Id);
        // An address lookup is tied to its payment method, so the Ark address finds nothing under
        // Lightning.
        Assert.Null(await index.GetInvoiceFromAddressAsync(PaymentTypes.LN.GetPaymentMethodId("BTC"), address));
    }

    [Fact]
    public async Task ExpiredInvoiceTakesOnlyTheRestOfAPartPayment()
    {
        using var client = await host.SignInAsync();
        var storeId = await SetUpStoreAsync(client, "Expiry");
        var create = $"/stores/{storeId}/invoices/create";
        var prompts = new List<BarkArkInvoicePrompt>();
        for (var i = 0; i < 2; i++)
        {
            // 0.1 minutes is six seconds, so both invoices expire well inside WaitAsync's limit of
            // about thirty seconds.
            using var response = await client.PostFormAsync(create, create, new() { ["Amount"] = "10", ["Currency"] = "USD", ["Checkout.ExpirationMinutes"] = "0.1" });
            var invoiceId = Regex.Match(response.Headers.Location!.ToString(), "i/([^/?]+)").Groups[1].Value;
            prompts.Add(new BarkArkInvoicePrompt { StoreId = storeId, InvoiceId = invoiceId, ArkAddress = await ArkAddressAsync(client, invoiceId) });
        }
        var (unpaid, part) = (prompts[0], prompts[1]);
        var recorder = host.App.Services.GetRequiredService<IBarkArkInvoicePaymentRecorder>();
        string v1 = Vtxo(), v2 = Vtxo(), v3 = Vtxo();
        var amounts = new BarkVtxoAmounts(_ => Task.FromResult<IReadOnlyDictionary<string, long>>(
            new Dictionary<string, long> { [v1] = 4_000, [v2] = 4_000, [v3] = 4_000 }));
        // 4,000 of the 10,000 sat is recorded while the invoice is still open, leaving it partly
        // paid.
        Assert.Equal(BarkArkSettlementResult.Added, await recorder.RecordAsync(part, Received(1, MovementStatus.Successful, part.ArkAddress, (4_000, v1)), 4_000, 0, amounts));

        await WaitAsync(async () => (await GetInvoiceAsync(part.InvoiceId)).Status == InvoiceStatus.Expired &&
                                    (await GetInvoiceAsync(unpaid.InvoiceId)).Status == InvoiceStatus.Expired);
        // An expired invoice that got nothing takes no late payment.
        Assert.Equal(BarkArkSettlementResult.InvoiceClosed, await recorder.RecordAsync(unpaid, Received(2, MovementStatus.Successful, unpaid.ArkAddress, (4_000, v2)), 4_000, 0, amounts));
        // The partly paid one still accepts the payment after expiring, and it is reported as a
        // partial addition after expiration.
        Assert.Equal(BarkArkSettlementResult.AddedPartialAfterExpiration, await recorder.RecordAsync(part, Received(3, MovementStatus.Successful, part.ArkAddress, (4_000, v3)), 4_000, 0, amounts));
    }

    /// <summary>
    /// A random 256-bit value followed by ":0", so each call gives a distinct id shaped like an
    /// outpoint.
    /// </summary>
    private static string Vtxo() => $"{NBitcoin.RandomUtils.GetUInt256()}:0";

    /// <summary>
    /// Builds a receive movement whose total is the sum of the given outputs; each output becomes
    /// an Ark destination at the same address, and the VTXO ids keep the order of the outputs.
    /// </summary>
    private static Movement Received(int id, MovementStatus status, string address, params (long Sat, string Vtxo)[] outputs)
    {
        var now = DateTime.UtcNow;
        var total = outputs.Sum(o => o.Sat);
        return new Movement(total, [], id, [], total, 0, outputs.Select(o => o.Vtxo).ToList(),
            outputs.Select(o => new MovementDestination(o.Sat, new PaymentMethod(PaymentMethod.TypeEnum.Ark, address))).ToList(),
            [], status, new MovementSubsystem("bark.arkoor", "receive"), new MovementTimestamp(now, now, new Option<DateTime?>(now)));
    }

    /// <summary>
    /// Returns the store's BTC Lightning connection string, or null when the store has no Lightning
    /// config.
    /// </summary>
    private async Task<string?> ConnectionStringAsync(string storeId)
        => (await host.App.Services.GetRequiredService<StoreRepository>().FindStore(storeId))!
            .GetPaymentMethodConfig<LightningPaymentMethodConfig>(PaymentTypes.LN.GetPaymentMethodId("BTC"), host.App.Services.GetRequiredService<PaymentMethodHandlerDictionary>())?.ConnectionString;

    private Task<InvoiceEntity> GetInvoiceAsync(string invoiceId)
        => host.App.Services.GetRequiredService<InvoiceRepository>().GetInvoice(invoiceId)!;

    private static async Task<string> ArkAddressAsync(HostClient client, string invoiceId)
        => Regex.Match(await client.GetStringAsync($"/i/{invoiceId}?paymentMethodId=BTC-ARK"), "<code id=\"address\">([^<]+)</code>").Groups[1].Value;

    /// <summary>
    /// Polls up to 60 times, 500 ms apart, for about thirty seconds in all, then checks once more
    /// so a timeout fails the test instead of passing silently.
    /// </summary>
    private static async Task WaitAsync(Func<Task<bool>> done)
    {
        for (var i = 0; i < 60 && !await done(); i++)
            await Task.Delay(500);
        Assert.True(await done());
    }

    /// <summary>
    /// Sets the store up with a new Bark wallet and payments turned on; a redirect means the setup
    /// was saved, and anything else puts the response body into the failure message.
    /// </summary>
    private async Task<string> SetUpStoreAsync(HostClient client, string name, bool startDaemon = true)
    {
        var storeId = await client.CreateStoreAsync(name);
        var setup = $"/stores/{storeId}/plugins/bark/setup";
        using var response = await client.PostFormAsync(setup, setup, new()
        {
            ["WalletSource"] = "New",
            ["PaymentsEnabled"] = "true"
        });
        Assert.True(response.StatusCode == HttpStatusCode.Redirect, await response.Content.ReadAsStringAsync());
        // The daemon starts on the first call for the store's wallet, as any wallet page makes it.
        if (startDaemon)
            (await host.App.Services.GetRequiredService<IElnevanApiFactory>().GetApisAsync(storeId)).Dispose();
        return storeId;
    }

    private static async Task<string> CreateInvoiceAsync(HostClient client, string storeId, decimal amountUsd)
    {
        var create = $"/stores/{storeId}/invoices/create";
        using var response = await client.PostFormAsync(create, create, new()
        {
            ["Amount"] = amountUsd.ToString(System.Globalization.CultureInfo.InvariantCulture),
            ["Currency"] = "USD"
        });
        Assert.True(response.StatusCode == HttpStatusCode.Redirect, await response.Content.ReadAsStringAsync());
        // The invoice id is read from the redirect target, taken from the text after "i/" up to
        // the next '/' or '?'.
        return Regex.Match(response.Headers.Location!.ToString(), "i/([^/?]+)").Groups[1].Value;
    }
}
