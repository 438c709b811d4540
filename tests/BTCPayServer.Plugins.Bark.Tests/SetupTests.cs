/*
 * Sets up Bark wallets through the plugin's setup form, then checks what follows from that setup:
 * the seed page, saved settings, server approval, and restoring or replacing a wallet whose
 * fingerprint no longer matches. It also covers startup, the guard that redirects unfinished
 * stores, endpoint validation and the wallet-problem check. BarkSetup is the shared entry point
 * other test classes use to get a store with a wallet. Many tests change state behind the web
 * layer, writing the store's config.toml, editing BarkStoreSettings rows through the DbContext, or
 * deleting wallet files and killing the daemon. They then assert on the redirects and pages the
 * app produces.
 */
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;
using BTCPayServer.Plugins.Bark.Controllers;
using BTCPayServer.Plugins.Bark.Services;
using BTCPayServer.Plugins.Bark.Services.Data;
using BTCPayServer.Services.Stores;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using NBitcoin;

namespace BTCPayServer.Plugins.Bark.Tests;

/// <summary>Wallet setup through the plugin's own POST setup, for any test class that needs a store with a Bark wallet.</summary>
public static class BarkSetup
{
    /// <summary>
    /// Creates a store and sets up its Bark wallet (a new one, or the one of <paramref name="mnemonic"/>) with the
    /// fixture's Ark and Esplora servers and Ark checkout on; returns the store id. The daemon starts on the store's
    /// first wallet request.
    /// </summary>
    public static async Task<string> NewWalletAsync(BarkHostFixture host, HostClient client, string storeName, string? mnemonic = null)
    {
        var storeId = await client.CreateStoreAsync(storeName);
        // A mnemonic is split on single spaces into seed words; null sets up a new wallet.
        using var response = await PostSetupAsync(host, client, storeId, mnemonic?.Split(' '));
        // Setup must redirect to the wallet's main page; any other outcome fails here.
        Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
        Assert.EndsWith($"/stores/{storeId}/plugins/bark", response.Headers.Location!.ToString());
        return storeId;
    }

    /// <summary>
    /// Posts the setup form with the fixture's Ark server on ArkPort and its Esplora server on the
    /// next port. It does not check the result, so tests can also send input that is refused.
    /// </summary>
    public static Task<HttpResponseMessage> PostSetupAsync(BarkHostFixture host, HostClient client, string storeId, string[]? words)
    {
        var fields = new Dictionary<string, string>
        {
            ["BarkServerAddress"] = $"http://127.0.0.1:{host.ArkPort}",
            ["BitcoinNodeAddress"] = $"http://127.0.0.1:{host.ArkPort + 1}",
            ["WalletSource"] = words is null ? "New" : "Restore",
            ["PaymentsEnabled"] = "true"
        };
        // Words are posted as SeedWords[0], SeedWords[1] and so on, in order; when words is null
        // the loop does nothing.
        for (var i = 0; words is not null && i < words.Length; i++)
            fields[$"SeedWords[{i}]"] = words[i];
        var setup = $"/stores/{storeId}/plugins/bark/setup";
        return client.PostFormAsync(setup, setup, fields);
    }
}

/// <summary>
/// Runs in the host collection on the shared fixture.
/// </summary>
[Collection("host")]
public class SetupTests(BarkHostFixture host)
{
    /// <summary>
    /// A random twelve-word English BIP39 mnemonic, used wherever a wallet other than the store's
    /// is needed.
    /// </summary>
    private static string NewMnemonic() => new Mnemonic(Wordlist.English, WordCount.Twelve).ToString();
    private static string Bark(string storeId, string page = "") => $"/stores/{storeId}/plugins/bark{page}";
    private T Service<T>() where T : notnull => host.App.Services.GetRequiredService<T>();

    /// <summary>
    /// Scrapes the seed page for each code element of lowercase letters, which is how the words are
    /// shown.
    /// </summary>
    private async Task<string[]> SeedWordsAsync(HostClient client, string storeId) =>
        Regex.Matches(await client.GetStringAsync(Bark(storeId, "/settings/seed")), @"<code>([a-z]+)</code>")
            .Select(m => m.Groups[1].Value).ToArray();

    /// <summary>
    /// Returns a redirect's Location or null for any other status, so tests can assert where a
    /// guard sends them. This works because the client does not follow redirects itself.
    /// </summary>
    private async Task<string?> RedirectOf(HostClient client, string url)
    {
        using var response = await client.GetAsync(url);
        return response.StatusCode == HttpStatusCode.Redirect ? response.Headers.Location!.ToString() : null;
    }

    /// <summary>
    /// Edits the store's settings row directly in the database to put the store into a state the
    /// forms would not produce. SingleAsync throws unless exactly one row has the store id.
    /// </summary>
    private async Task UpdateSettingsAsync(string storeId, Action<BarkStoreSettings> change)
    {
        await using var db = await Service<IDbContextFactory<BarkDbContext>>().CreateDbContextAsync();
        change(await db.StoreSettings.SingleAsync(s => s.StoreId == storeId));
        await db.SaveChangesAsync();
    }

    /// <summary>
    /// Polls every 200 ms and fails once the timeout, 30 seconds by default, passes without the
    /// condition holding.
    /// </summary>
    private static async Task Eventually(Func<bool> condition, int seconds = 30)
    {
        var until = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(until.Elapsed.TotalSeconds < seconds, "condition not met in time");
            await Task.Delay(200);
        }
    }

    [Fact]
    public async Task SetupCreatesOrRestoresTheWalletAndTurnsOnArkCheckout()
    {
        using var client = await host.SignInAsync();
        var mnemonic = NewMnemonic();
        // The first pass sets up a new wallet; the second restores a known mnemonic whose words
        // must come back unchanged.
        foreach (var given in new[] { null, mnemonic })
        {
            var storeId = await BarkSetup.NewWalletAsync(host, client, "Setup", given);
            // Requesting the wallet page starts the daemon, after which the fixture reports a port
            // for it.
            await client.GetStringAsync(Bark(storeId));
            Assert.True(host.DaemonPort(storeId) > 0);
            Assert.True(UIBarkController.IsArkPaymentEnabled((await Service<StoreRepository>().FindStore(storeId))!));
            var words = await SeedWordsAsync(client, storeId);
            Assert.Equal(12, words.Length);
            if (given is not null)
                Assert.Equal(given, string.Join(' ', words));
            // Set up once: the setup page now leads to the wallet.
            Assert.EndsWith(Bark(storeId), await RedirectOf(client, Bark(storeId, "/setup")));
        }
    }

    [Fact]
    public async Task SetupRefusesABadSeedPhraseOrAPrivateEndpoint()
    {
        using var client = await host.SignInAsync();
        var storeId = await client.CreateStoreAsync("Bad seed");
        // Twelve known words, but their checksum fails.
        using (var response = await BarkSetup.PostSetupAsync(host, client, storeId, Enumerable.Repeat("abandon", 12).ToArray()))
            Assert.Contains("Invalid seed phrase", await response.Content.ReadAsStringAsync());
        var setup = Bark(storeId, "/setup");
        // A private-network Ark address is refused before setup saves anything, as the null
        // settings at the end confirm.
        using (var response = await client.PostFormAsync(setup, setup, new()
               {
                   ["BarkServerAddress"] = "http://192.168.1.10:3700", ["BitcoinNodeAddress"] = $"http://127.0.0.1:{host.ArkPort + 1}",
                   ["WalletSource"] = "New"
               }))
            Assert.Contains("Ark server URL cannot point to a local or private network address.", await response.Content.ReadAsStringAsync());
        Assert.Null(await Service<IBarkDataService>().GetStoreSettingsAsync(storeId));
    }

    [Fact]
    public async Task SettingsSaveTheStoresChoices()
    {
        using var client = await host.SignInAsync();
        var storeId = await BarkSetup.NewWalletAsync(host, client, "Settings");
        var settings = Bark(storeId, "/settings");
        // The two rounds flip every choice, so each saved value is seen both true and false.
        foreach (var (payments, refresh, branta) in new[] { (false, true, false), (true, false, true) })
        {
            using var response = await client.PostFormAsync(settings, settings, new()
            {
                ["PaymentsEnabled"] = payments.ToString(), ["RefreshOnReceive"] = refresh.ToString(),
                ["BrantaVerificationEnabled"] = branta.ToString(), ["AutoRefreshThresholdHours"] = ""
            });
            // Saving redirects back to the settings page, which then shows the status message.
            Assert.EndsWith(settings, response.Headers.Location!.ToString());
            var page = await client.GetStringAsync(settings);
            Assert.Contains("Bark settings saved.", page);
            Assert.Equal(payments, UIBarkController.IsArkPaymentEnabled((await Service<StoreRepository>().FindStore(storeId))!));
            var saved = (await Service<IBarkDataService>().GetStoreSettingsAsync(storeId))!;
            Assert.Equal((refresh, branta), (saved.RefreshOnReceive, saved.BrantaVerificationEnabled));
            // The Ark server from setup is unchanged, since the settings form does not post it.
            Assert.Equal($"http://127.0.0.1:{host.ArkPort}", saved.ArkServer);
        }
    }

    [Fact]
    public async Task UnapprovedServersStopTheWalletUntilAnAdminApproves()
    {
        using var client = await host.SignInAsync();
        var storeId = await BarkSetup.NewWalletAsync(host, client, "Servers");
        await client.GetStringAsync(Bark(storeId));
        var config = Path.Combine(host.BarkDataDir, "stores", storeId, "config.toml");
        // Writes the daemon's config with an outside Ark server and then marks the endpoints
        // unapproved in the database. After that the wallet page redirects to /servers.
        await File.WriteAllTextAsync(config, $"ark = \"https://ark.example.com\"\nesplora = \"http://127.0.0.1:{host.ArkPort + 1}\"\n");
        await UpdateSettingsAsync(storeId, s => s.EndpointsApproved = false);

        Assert.EndsWith(Bark(storeId, "/servers"), await RedirectOf(client, Bark(storeId)));
        var servers = await client.GetStringAsync(Bark(storeId, "/servers"));
        Assert.Contains("https://ark.example.com", servers);
        Assert.DoesNotContain($"127.0.0.1:{host.ArkPort + 1}", servers);
        // Approving is a field-less post to /servers/approve using the servers page's token. It
        // leads back to the wallet, and /servers then redirects there too.
        using var response = await client.PostFormAsync(Bark(storeId, "/servers"), Bark(storeId, "/servers/approve"), new());
        Assert.EndsWith(Bark(storeId), response.Headers.Location!.ToString());
        Assert.EndsWith(Bark(storeId), await RedirectOf(client, Bark(storeId, "/servers")));
        Assert.True((await Service<IBarkDataService>().GetStoreSettingsAsync(storeId))!.EndpointsApproved);
    }

    [Fact]
    public async Task SeedPageShowsTheNewWalletsWordsUncached()
    {
        using var client = await host.SignInAsync();
        var storeId = await BarkSetup.NewWalletAsync(host, client, "Seed");
        using var response = await client.GetAsync(Bark(storeId, "/settings/seed"));
        // no-store keeps the page showing the phrase out of any cache.
        Assert.Contains("no-store", response.Headers.CacheControl!.ToString());
        var words = await SeedWordsAsync(client, storeId);
        Assert.True(BarkSeedPhrase.TryParse(words, out _));
    }

    [Fact]
    public async Task RestoreAndReplaceMendAMismatchedWallet()
    {
        using var client = await host.SignInAsync();
        var storeId = await BarkSetup.NewWalletAsync(host, client, "Restore");
        var own = string.Join(' ', await SeedWordsAsync(client, storeId));
        var restore = Bark(storeId, "/settings/restore");
        // While the store's own wallet is in place the restore page has nothing to do and
        // redirects to the wallet.
        Assert.EndsWith(Bark(storeId), await RedirectOf(client, restore));

        // The store's saved wallet is another one than the daemon holds.
        var saved = NewMnemonic();
        // Saving another mnemonic's fingerprint makes the stored wallet and the daemon's wallet
        // disagree, so the wallet page now sends the user to restore.
        await UpdateSettingsAsync(storeId, s => s.WalletFingerprint = Fingerprint(saved));
        Assert.EndsWith(restore, await RedirectOf(client, Bark(storeId)));
        Assert.Contains("The Bark wallet data does not belong to this store", await client.GetStringAsync(restore));

        // The daemon's current words are refused because they do not match the saved fingerprint.
        // The saved mnemonic's words are accepted and become the wallet's seed.
        using (var foreign = await client.PostFormAsync(restore, restore, Words(own)))
            Assert.Contains("belongs to another wallet", await foreign.Content.ReadAsStringAsync());
        using (var restored = await client.PostFormAsync(restore, restore, Words(saved)))
            Assert.EndsWith(Bark(storeId), restored.Headers.Location!.ToString());
        Assert.Equal(saved, string.Join(' ', await SeedWordsAsync(client, storeId)));

        // Replace with a brand-new wallet: the store name has to be typed to confirm.
        await UpdateSettingsAsync(storeId, s => s.WalletFingerprint = Fingerprint(own));
        // The fingerprint was set back to the first wallet's, so the store is mismatched again.
        // Replacing is refused for Other and accepted for Restore, the name the store was created
        // with.
        using (var unconfirmed = await client.PostFormAsync(restore, restore + "/replace", new() { ["ConfirmStoreName"] = "Other" }))
            Assert.Contains("Type the store name exactly as shown.", await unconfirmed.Content.ReadAsStringAsync());
        using (var replaced = await client.PostFormAsync(restore, restore + "/replace", new() { ["ConfirmStoreName"] = "Restore" }))
            Assert.EndsWith(Bark(storeId, "/settings/seed"), replaced.Headers.Location!.ToString());
        // The replacement wallet must differ from the restored one, and its fingerprint must be
        // what the store settings now keep.
        var fresh = string.Join(' ', await SeedWordsAsync(client, storeId));
        Assert.NotEqual(saved, fresh);
        Assert.Equal(Fingerprint(fresh), (await Service<IBarkDataService>().GetStoreSettingsAsync(storeId))!.WalletFingerprint);
    }

    [Fact]
    public async Task StartupMigratesStartsSetUpStoresDaemonsAndShowsTheNavEntry()
    {
        await using (var db = await Service<IDbContextFactory<BarkDbContext>>().CreateDbContextAsync())
        {
            // No migration may be pending, and counting rows in both tables requires those tables
            // to exist.
            Assert.Empty(await db.Database.GetPendingMigrationsAsync());
            await db.BalanceSnapshots.CountAsync();
            await db.VtxoLabels.CountAsync();
        }
        using var client = await host.SignInAsync();
        // No request for the wallet follows the setup: the plugin's own store scan starts the daemon.
        var storeId = await BarkSetup.NewWalletAsync(host, client, "Startup");
        // Waits up to 30 seconds for the process manager to report the daemon running.
        await Eventually(() => Service<BarkProcessManager>().IsRunning(storeId));
        // The store's page must link to the plugin's wallet page.
        Assert.Contains($"href=\"{Bark(storeId)}\"", await client.GetStringAsync($"/stores/{storeId}"));
    }

    [Fact]
    public async Task SetupGuardSendsToSetupThenServersThenRestore()
    {
        using var client = await host.SignInAsync();
        var fresh = await client.CreateStoreAsync("Guard fresh");
        // A store that never ran setup is sent to /setup from both the seed and the settings
        // pages.
        Assert.EndsWith(Bark(fresh, "/setup"), await RedirectOf(client, Bark(fresh, "/settings/seed")));
        Assert.EndsWith(Bark(fresh, "/setup"), await RedirectOf(client, Bark(fresh, "/settings")));

        var storeId = await BarkSetup.NewWalletAsync(host, client, "Guard");
        await client.GetStringAsync(Bark(storeId));
        var config = Path.Combine(host.BarkDataDir, "stores", storeId, "config.toml");
        await File.WriteAllTextAsync(config, "ark = \"https://ark.example.com\"\n");
        // The store now has both problems at once: unapproved servers and the fingerprint of an
        // unrelated mnemonic.
        await UpdateSettingsAsync(storeId, s => (s.EndpointsApproved, s.WalletFingerprint) = (false, Fingerprint(NewMnemonic())));
        // Servers come before the wallet problem; the settings page shows either way.
        Assert.EndsWith(Bark(storeId, "/servers"), await RedirectOf(client, Bark(storeId, "/settings/seed")));
        Assert.EndsWith(Bark(storeId, "/servers"), await RedirectOf(client, Bark(storeId, "/settings/restore")));
        // The settings page stays reachable while servers are unapproved, so no redirect is
        // returned.
        Assert.Null(await RedirectOf(client, Bark(storeId, "/settings")));
        await UpdateSettingsAsync(storeId, s => s.EndpointsApproved = true);
        // With the servers approved, the remaining mismatch sends the seed page to restore.
        Assert.EndsWith(Bark(storeId, "/settings/restore"), await RedirectOf(client, Bark(storeId, "/settings/seed")));
    }

    [Fact]
    public async Task EndpointTrust()
    {
        // Only the server's own endpoints may be private; anything else typed in is judged before it is probed.
        var trusted = new BarkEndpointValidator(new ElnevanConfiguration(name => name switch
        {
            "BARK_NETWORK" => "signet",
            "BARK_ARK_SERVER" => $"http://127.0.0.1:{host.ArkPort}",
            "BARK_ESPLORA_SERVER" => $"http://127.0.0.1:{host.ArkPort + 1}",
            _ => null
        }), Service<IHttpClientFactory>(), NullLogger<BarkEndpointValidator>.Instance);
        // The configuration claims signet while the fixture's servers are on regtest. Both URLs
        // are the configured ones and so may be private, but each fails the network check with its
        // own message.
        var wrongNetwork = await trusted.ValidateSetupEndpointsAsync($"http://127.0.0.1:{host.ArkPort}", $"http://127.0.0.1:{host.ArkPort + 1}");
        Assert.Equal("Ark server is on regtest, but Bark is configured for signet. Check the URL or revert to the default.", wrongNetwork.ArkError);
        Assert.Equal("Esplora server is not on the configured signet network. Check the URL or revert to the default.", wrongNetwork.EsploraError);

        // Typed URLs that are not the configured ones are judged by address first: a 10.x host and
        // localhost without a scheme are both refused.
        var typed = await trusted.ValidateSetupEndpointsAsync("http://10.1.2.3:3700", "localhost:3001");
        Assert.StartsWith("Ark server URL cannot point to a local or private network address.", typed.ArkError);
        Assert.StartsWith("Esplora URL cannot point to a local or private network address.", typed.EsploraError);
        Assert.StartsWith("Ark server URL is invalid: scheme must be http or https",
            (await trusted.ValidateSetupEndpointsAsync("ftp://ark.example.com", $"http://127.0.0.1:{host.ArkPort + 1}")).ArkError);

        // Loopback, private, shared, link-local, benchmarking, multicast, IPv6 loopback,
        // link-local and unique-local, and IPv4-mapped private addresses must all count as not
        // public.
        foreach (var address in new[] { "127.0.0.1", "10.0.0.1", "100.64.0.1", "169.254.1.1", "172.16.0.1", "192.168.1.1", "198.18.0.1", "224.0.0.1", "::1", "fe80::1", "fd00::1", "::ffff:192.168.1.1" })
            Assert.False(BarkPublicEndpointGuard.IsPublic(IPAddress.Parse(address)), address);
        foreach (var address in new[] { "8.8.8.8", "172.32.0.1", "100.128.0.1", "2001:4860::8888", "::ffff:8.8.8.8" })
            Assert.True(BarkPublicEndpointGuard.IsPublic(IPAddress.Parse(address)), address);

        // A public-looking name that resolves to a private address is refused at connect time.
        using var http = new HttpClient(BarkPublicEndpointGuard.CreateHandler());
        // The guarded handler checks the resolved address when it connects. localhost resolves to
        // loopback, so the request fails with BarkUnsafeEndpointException inside the
        // HttpRequestException.
        var refused = await Assert.ThrowsAnyAsync<HttpRequestException>(() => http.GetAsync($"http://localhost:{host.ArkPort + 1}/block-height/0"));
        Assert.IsType<BarkUnsafeEndpointException>(refused.InnerException);
    }

    [Fact]
    public async Task WalletProblemsAreAMissingOrAForeignWallet()
    {
        using var client = await host.SignInAsync();
        var storeId = await BarkSetup.NewWalletAsync(host, client, "Problems");
        await client.GetStringAsync(Bark(storeId));
        var manager = Service<BarkProcessManager>();
        var settings = (await Service<IBarkDataService>().GetStoreSettingsAsync(storeId))!;
        // A matching fingerprint and an unknown store id both give null; a different fingerprint
        // gives Mismatch, and a null fingerprint is not reported as a problem.
        Assert.Null(manager.GetWalletProblem(storeId, settings));
        Assert.Null(manager.GetWalletProblem("no-such-store", settings));
        var own = settings.WalletFingerprint;
        settings.WalletFingerprint = Fingerprint(NewMnemonic());
        Assert.Equal(BarkWalletProblem.Mismatch, manager.GetWalletProblem(storeId, settings));
        settings.WalletFingerprint = null;
        Assert.Null(manager.GetWalletProblem(storeId, settings));

        // The wallet's files are gone when the daemon comes back after a crash.
        settings.WalletFingerprint = own;
        var dataDir = Path.Combine(host.BarkDataDir, "stores", storeId);
        // Finds this store's daemon by its /proc command line, where arguments are NUL-separated.
        // Matching the data directory followed by NUL excludes longer paths that merely start with
        // it.
        var daemon = Process.GetProcessesByName("elnevan").Single(p => CommandLine(p).Contains(dataDir + "\0"));
        File.Delete(Path.Combine(dataDir, "wallet.json"));
        daemon.Kill();
        // Polling is needed because the daemon comes back on its own some time after the kill;
        // until then the check can still return null.
        await Eventually(() => manager.GetWalletProblem(storeId, settings) == BarkWalletProblem.Missing);
    }

    /// <summary>
    /// Reads a process's command line from /proc, which exists only on Linux. A process that exits
    /// in between gives an empty string instead of an exception.
    /// </summary>
    private static string CommandLine(Process process)
    {
        try { return File.ReadAllText($"/proc/{process.Id}/cmdline"); }
        catch (IOException) { return ""; }
    }

    /// <summary>
    /// The HD fingerprint of the mnemonic's root key without a passphrase, in the string form the
    /// store settings compare against.
    /// </summary>
    private static string Fingerprint(string mnemonic) =>
        new Mnemonic(mnemonic).DeriveExtKey().GetPublicKey().GetHDFingerPrint().ToString();

    /// <summary>
    /// Turns a mnemonic into the SeedWords[i] form fields of the restore form, one per word in
    /// order.
    /// </summary>
    private static Dictionary<string, string> Words(string mnemonic) =>
        mnemonic.Split(' ').Select((word, i) => (word, i)).ToDictionary(w => $"SeedWords[{w.i}]", w => w.word);
}
