/*
 * Runs end-to-end sends between two real store wallets and unit-checks BarkSendDestinationResolver
 * directly. StoresAsync makes a payer and a payee once per fixture, funds the payer's Ark and
 * on-chain balances through the host, and caches both in a static field under a semaphore so every
 * test in the class reuses them. Tests post the send form with PostSendAsync and read balances
 * from the page HTML. They call each store's daemon REST API directly through DaemonAsync for
 * addresses and invoices. Because the stores are shared, balance checks compare the page before
 * and after within one test.
 */
using System.Net;
using System.Text.Json;
using System.Text.RegularExpressions;
using BTCPayServer.Plugins.Bark.Services;
using Branta;
using Microsoft.Extensions.DependencyInjection;

namespace BTCPayServer.Plugins.Bark.Tests;

/// <summary>
/// Belongs to the host collection, so xUnit runs it on the same BarkHostFixture as the other
/// classes and never in parallel with them.
/// </summary>
[Collection("host")]
public class SendTests(BarkHostFixture host)
{
    /// <summary>
    /// Satoshi amounts used to fund the payer. The over-balance test sends ten times ArkFunds so
    /// the amount is certainly more than what is left.
    /// </summary>
    private const long ArkFunds = 1_000_000, OnchainFunds = 500_000;
    /// <summary>
    /// Lets only one caller at a time check and fill _stores.
    /// </summary>
    private static readonly SemaphoreSlim Gate = new(1);
    /// <summary>
    /// The funded stores, tagged with the fixture that made them. A different fixture instance
    /// leads StoresAsync to make new stores.
    /// </summary>
    private static (BarkHostFixture Host, string Payer, string Payee)? _stores;

    [Fact]
    public async Task SendsToArkLightningAndOnchainDestinations()
    {
        using var client = await host.SignInAsync();
        var (payer, payee) = await StoresAsync(client);
        var page = await client.GetStringAsync(SendUrl(payer));
        // The balances before the sends let the assertions below check differences instead of
        // absolute figures.
        var (ark, onchain) = Balances(page);

        // The payee's daemon makes a 2,000 sat invoice that expires in 600 seconds. Its send row
        // leaves the amount null, so the amount comes from the invoice.
        var invoice = (await DaemonAsync(payee, "lightning/receives/invoice", new { amount_sat = 2_000, expiry_secs = 600 })).GetProperty("invoice").GetString()!;
        // Each row gives a destination, an amount (null when the destination carries one), the
        // source balance and comma-separated labels. The last row pays an on-chain address from
        // the Ark balance, and "supplier, march" becomes two labels.
        var sends = new (string Destination, long? Amount, string Source, string Labels)[]
        {
            (await ArkAddressAsync(payee), 3_000, "ark", "rent"),
            (invoice, null, "ark", ""),
            ("shop@example.com", 1_500, "ark", ""),
            (await OnchainAddressAsync(payee), 20_000, "onchain", "supplier, march"),
            (await OnchainAddressAsync(payee), 30_000, "ark", "payroll")
        };
        foreach (var (destination, amount, source, labels) in sends)
        {
            using var response = await PostSendAsync(client, payer, destination, amount, source, labels);
            // A successful send answers with a redirect. The assertion message is the body, which
            // shows the form's errors when the form comes back instead.
            Assert.True(response.StatusCode == HttpStatusCode.Redirect, await response.Content.ReadAsStringAsync());
            // The outcome is only shown on the redirect target, so following it is how success is
            // confirmed.
            var shown = await client.GetStringAsync(response.Headers.Location!.ToString());
            Assert.Contains("alert-success", shown);
        }

        // The Ark balance paid the Ark, Lightning and Ark-to-on-chain sends (with fees), the on-chain wallet the other.
        page = await client.GetStringAsync(SendUrl(payer));
        var (arkAfter, onchainAfter) = Balances(page);
        // The Ark balance must fall by at least 3,000 + 2,000 + 1,500 + 30,000 = 36,500 sat and by
        // at most 5,000 sat more, which bounds the fees.
        Assert.InRange(ark - arkAfter, 3_000 + 2_000 + 1_500 + 30_000, 3_000 + 2_000 + 1_500 + 30_000 + 5_000);
        // On-chain only a lower bound is checked, as the on-chain fee is not known in advance.
        Assert.True(onchain - onchainAfter >= 20_000, $"on-chain {onchain} -> {onchainAfter}");
        // Send records keep their labels: the form offers them next time.
        foreach (var label in new[] { "rent", "supplier", "march", "payroll" })
            Assert.Contains($"value=\"{label}\"", page);
    }

    [Fact]
    public async Task InvalidSendShowsItsErrors()
    {
        using var client = await host.SignInAsync();
        var (payer, payee) = await StoresAsync(client);

        // An unparseable destination and an expired invoice: the form comes back with the errors.
        using (var response = await PostSendAsync(client, payer, "bitcoin:?amount=abc", 1_000, "ark", ""))
        {
            // A destination that fails to resolve returns the form with status 200 and the
            // resolver's message, without redirecting.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("Payment link amount is invalid", await response.Content.ReadAsStringAsync());
        }
        // A one-second expiry followed by a 1.5-second wait makes the invoice expired by the time
        // it is posted.
        var expiring = (await DaemonAsync(payee, "lightning/receives/invoice", new { amount_sat = 1_000, expiry_secs = 1 })).GetProperty("invoice").GetString()!;
        await Task.Delay(1_500);
        using (var response = await PostSendAsync(client, payer, expiring, null, "ark", ""))
            Assert.Contains("Lightning invoice has expired", await response.Content.ReadAsStringAsync());

        // An amount above the balance is refused by the wallet: the redirect carries its error.
        using (var response = await PostSendAsync(client, payer, await ArkAddressAsync(payee), ArkFunds * 10, "ark", ""))
        {
            // This amount passes the form's checks and is refused only by the wallet. Unlike the
            // cases above, the send redirects and the error appears on the followed page.
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.Contains("Insufficient balance", await client.GetStringAsync(response.Headers.Location!.ToString()));
        }
    }

    [Fact]
    public async Task DestinationCheckResolvesAndVerifies()
    {
        using var client = await host.SignInAsync();
        var (payer, payee) = await StoresAsync(client);
        var ark = await ArkAddressAsync(payee);

        var resolved = await GetJsonAsync(client, $"{SendUrl(payer)}/resolve-destination?destination={ark}&amountSat=1000");
        Assert.True(resolved.GetProperty("isValid").GetBoolean());
        Assert.Equal("Ark", resolved.GetProperty("kind").GetString());
        var onchain = await OnchainAddressAsync(payee);
        resolved = await GetJsonAsync(client, $"{SendUrl(payer)}/resolve-destination?destination=bitcoin:{onchain}?amount=0.0001&sendSource=onchain");
        // The link's 0.0001 BTC comes back as 10,000 sat, and with sendSource onchain the kind is
        // Onchain.
        Assert.Equal(("Onchain", 10_000), (resolved.GetProperty("kind").GetString(), resolved.GetProperty("amountSat").GetInt64()));

        // Branta on (the store's default): a published destination is verified, another is not.
        await host.App.Services.GetRequiredService<IBrantaClient>().AddPaymentAsync(new BrantaPayment
        {
            Platform = "Example shop",
            Destinations = [new BrantaDestination { Value = ark }]
        });
        // AddPaymentAsync on the host's IBrantaClient publishes the Ark address under a platform
        // name. The verify endpoint then reports it as verified and echoes that name, while the
        // on-chain address, never added, is not verified.
        var verified = await GetJsonAsync(client, $"{SendUrl(payer)}/verify-destination?destination={ark}&amountSat=1000");
        Assert.True(verified.GetProperty("enabled").GetBoolean() && verified.GetProperty("verified").GetBoolean());
        Assert.Equal("Example shop", verified.GetProperty("platform").GetString());
        verified = await GetJsonAsync(client, $"{SendUrl(payer)}/verify-destination?destination={onchain}&amountSat=1000");
        Assert.False(verified.GetProperty("verified").GetBoolean());

        // Branta off: nothing is looked up.
        using (await client.PostFormAsync($"/stores/{payee}/plugins/bark/settings", $"/stores/{payee}/plugins/bark/settings",
                   new() { ["PaymentsEnabled"] = "false", ["RefreshOnReceive"] = "false", ["BrantaVerificationEnabled"] = "false" })) { }
        // The settings post turned Branta off on the payee store, so its own verify endpoint
        // reports enabled false.
        verified = await GetJsonAsync(client, $"/stores/{payee}/plugins/bark/send/verify-destination?destination={ark}&amountSat=1000");
        Assert.False(verified.GetProperty("enabled").GetBoolean());
    }

    [Fact]
    public async Task FeePreviewForOnchainAndLightning()
    {
        using var client = await host.SignInAsync();
        var (payer, payee) = await StoresAsync(client);

        var onchain = await GetJsonAsync(client, $"/stores/{payer}/plugins/bark/send-fee?destination={await OnchainAddressAsync(payee)}&amountSat=10000");
        Assert.Equal("Onchain", onchain.GetProperty("kind").GetString());
        Assert.True(onchain.GetProperty("feeSat").GetInt64() > 0);
        // The on-chain preview's gross must be the 10,000 sat amount plus the reported fee.
        Assert.Equal(10_000 + onchain.GetProperty("feeSat").GetInt64(), onchain.GetProperty("grossAmountSat").GetInt64());

        var lightning = await GetJsonAsync(client, $"/stores/{payer}/plugins/bark/send-fee?destination=shop@example.com&amountSat=10000");
        Assert.Equal("LightningAddress", lightning.GetProperty("kind").GetString());
        // For a Lightning address only a positive fee is required; its gross is not checked.
        Assert.True(lightning.GetProperty("feeSat").GetInt64() > 0);
    }

    /// <summary>
    /// Each row gives the destination, amount and chosen source, then the expected kind, the source
    /// the resolver settles on, and its error or null. The rows cover source names in other case or
    /// with spaces, an unknown source name, and a link with both Ark and on-chain addresses that
    /// picks by source. They also cover link amounts below one sat or far too large, a link amount
    /// that disagrees with the typed one, and an unrecognised string that resolves as Unknown with
    /// no error.
    /// </summary>
    [Theory]
    [InlineData("tark1qexample", 1_000L, "ark", "Ark", "ark", null)]
    [InlineData("Shop@Example.com", 1_000L, "onchain", "LightningAddress", "ark", "This must be an on-chain address.")]
    [InlineData("shop@example.com", null, "ark", "LightningAddress", "ark", "Amount must be greater than 0")]
    [InlineData("bcrt1qw508d6qejxtdg4y5r3zarvary0c5xw7kygt080", 1_000L, "onchain", "Onchain", "onchain", null)]
    [InlineData("bcrt1qw508d6qejxtdg4y5r3zarvary0c5xw7kygt080", 1_000L, "ONCHAIN ", "Onchain", "onchain", null)]
    [InlineData("bcrt1qw508d6qejxtdg4y5r3zarvary0c5xw7kygt080", 1_000L, "savings", "Onchain", "ark", "Payment source is invalid")]
    [InlineData("bitcoin:bcrt1qw508d6qejxtdg4y5r3zarvary0c5xw7kygt080?ark=tark1qexample&amount=0.00002", null, "ark", "Ark", "ark", null)]
    [InlineData("bitcoin:bcrt1qw508d6qejxtdg4y5r3zarvary0c5xw7kygt080?ark=tark1qexample&amount=0.00002", null, "onchain", "Onchain", "onchain", null)]
    [InlineData("bitcoin:bcrt1qw508d6qejxtdg4y5r3zarvary0c5xw7kygt080?amount=0.00002", 3_000L, "ark", "Unknown", "ark", "Payment link amount does not match the entered amount")]
    [InlineData("bitcoin:?amount=0.000000001", null, "ark", "Unknown", "ark", "Payment link amount is invalid")]
    [InlineData("bitcoin:?amount=100000000000000000000000", null, "ark", "Unknown", "ark", "Payment link amount is invalid")]
    [InlineData("bitcoin:?amount=0.00002", null, "ark", "Unknown", "ark", "Payment link does not contain an Ark, Lightning, or on-chain destination")]
    [InlineData("  ", 1_000L, "ark", "Unknown", "ark", "Destination is required")]
    [InlineData("something else", 1_000L, "ark", "Unknown", "ark", null)]
    public void ResolverRules(string destination, long? amount, string source, string kind, string resolvedSource, string? error)
    {
        // regtest is the network of the bcrt1 address used in the rows.
        var resolved = BarkSendDestinationResolver.Resolve(destination, amount, source, "regtest");
        // Kind, chosen source and error are compared as one tuple, so a failing row shows all
        // three.
        Assert.Equal((kind, resolvedSource, error), (resolved.Kind.ToString(), resolved.Source, resolved.ValidationError));
    }

    [Fact]
    public void ResolverTakesAmountsFromLinksAndInvoices()
    {
        var link = BarkSendDestinationResolver.Resolve("bitcoin:bcrt1qw508d6qejxtdg4y5r3zarvary0c5xw7kygt080?ark=tark1qexample&amount=0.00002", null, "ark", "regtest");
        // With the Ark source, the link's ark= address becomes the destination and 0.00002 BTC
        // becomes 2,000 sat.
        Assert.Equal(("tark1qexample", 2_000L), (link.Destination, link.AmountSat!.Value));
        Assert.True(BarkSendDestinationResolver.Resolve("bcrt1qw508d6qejxtdg4y5r3zarvary0c5xw7kygt080", 1, "ark", "regtest").SupportsInsufficientBalanceReceipt);
    }

    /// <summary>
    /// Reads both balances from the send page's elements. When an id is missing the match captures
    /// an empty string and long.Parse throws.
    /// </summary>
    private static (long Ark, long Onchain) Balances(string sendPage)
        => (long.Parse(Regex.Match(sendPage, "id=\"AvailableBalance\">(\\d+)<").Groups[1].Value),
            long.Parse(Regex.Match(sendPage, "id=\"OnchainAvailableBalance\">(\\d+)<").Groups[1].Value));

    private static string SendUrl(string storeId) => $"/stores/{storeId}/plugins/bark/send";

    /// <summary>
    /// Posts the send form as the page does: the first URL is the page the token comes from, the
    /// second the form's action. A null amount is sent as an empty field.
    /// </summary>
    private Task<HttpResponseMessage> PostSendAsync(HostClient client, string storeId, string destination, long? amount, string source, string labels)
        => client.PostFormAsync(SendUrl(storeId), SendUrl(storeId), new()
        {
            ["StoreId"] = storeId,
            ["Destination"] = destination,
            ["AmountSat"] = amount?.ToString() ?? "",
            ["SendSource"] = source,
            ["SelectedLabels"] = labels
        });

    /// <summary>
    /// Deserializing straight to a JsonElement gives an element that owns its data, so no Clone is
    /// needed.
    /// </summary>
    private static async Task<JsonElement> GetJsonAsync(HostClient client, string url)
        => JsonSerializer.Deserialize<JsonElement>(await client.GetStringAsync(url));

    /// <summary>Two set-up stores, made once for the class: a funded payer and a payee.</summary>
    private async Task<(string Payer, string Payee)> StoresAsync(HostClient client)
    {
        // The check, creation and funding all happen inside the gate, so a second caller waits and
        // then finds the cached stores.
        await Gate.WaitAsync();
        try
        {
            // The cache is used only when this same fixture instance made it; otherwise new stores
            // are made on the current host.
            if (_stores is { } known && known.Host == host)
                return (known.Payer, known.Payee);
            var payer = await SetUpWalletAsync(client, "Send payer");
            var payee = await SetUpWalletAsync(client, "Send payee");
            await host.PayAsync(payer, await ArkAddressAsync(payer), ArkFunds);
            await host.PayAsync(payer, await OnchainAddressAsync(payer), OnchainFunds);
            // One block is mined after the on-chain payment so it confirms before the tests spend
            // from it.
            await host.MineAsync(payer, 1);
            // _stores is set only after funding succeeds, so an exception leaves it empty and the
            // next test tries again.
            _stores = (host, payer, payee);
            return (payer, payee);
        }
        finally
        {
            // Released in finally so a failed setup does not leave later tests waiting forever.
            Gate.Release();
        }
    }

    /// <summary>A new store with a new wallet, set up as the Setup page posts it; the send page starts its daemon.</summary>
    private async Task<string> SetUpWalletAsync(HostClient client, string name)
    {
        var storeId = await client.CreateStoreAsync(name);
        var setup = $"/stores/{storeId}/plugins/bark/setup";
        // Unlike BarkSetup, the server addresses come from the BARK_ARK_SERVER and
        // BARK_ESPLORA_SERVER environment variables, and Ark checkout is left off.
        using var response = await client.PostFormAsync(setup, setup, new()
        {
            ["BarkServerAddress"] = Environment.GetEnvironmentVariable("BARK_ARK_SERVER")!,
            ["BitcoinNodeAddress"] = Environment.GetEnvironmentVariable("BARK_ESPLORA_SERVER")!,
            ["WalletSource"] = "New",
            ["PaymentsEnabled"] = "false"
        });
        Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
        // Fetching the send page starts the store's daemon, which DaemonAsync needs before it can
        // ask for addresses or invoices.
        await client.GetStringAsync(SendUrl(storeId));
        return storeId;
    }

    private async Task<string> ArkAddressAsync(string storeId)
        => (await DaemonAsync(storeId, "wallet/addresses/next", new { })).GetProperty("address").GetString()!;

    private async Task<string> OnchainAddressAsync(string storeId)
        => (await DaemonAsync(storeId, "onchain/addresses/next", new { })).GetProperty("address").GetString()!;

    /// <summary>The store's own wallet daemon: a GET, or a POST when a body is given.</summary>
    private async Task<JsonElement> DaemonAsync(string storeId, string path, object? body = null)
    {
        // Each call builds its own HttpClient on the port the fixture reports for the store. Paths
        // are relative to the api/v1/ base, so they must not start with a slash or the base path
        // would be dropped.
        using var http = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{host.DaemonPort(storeId)}/api/v1/") };
        // ArkAddressAsync and OnchainAddressAsync pass an empty object, so their calls are POSTs
        // with a {} body.
        using var response = body is null
            ? await http.GetAsync(path)
            : await http.PostAsync(path, new StringContent(JsonSerializer.Serialize(body), System.Text.Encoding.UTF8, "application/json"));
        var text = await response.Content.ReadAsStringAsync();
        // A failed daemon call stops the test with its path and response body.
        Assert.True(response.IsSuccessStatusCode, $"{path}: {text}");
        return JsonSerializer.Deserialize<JsonElement>(text);
    }
}
