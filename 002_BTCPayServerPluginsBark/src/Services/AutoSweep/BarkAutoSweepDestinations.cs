/*
 * Resolves where automatic sweeps send funds, either the store's BTCPay Server wallet or an xpub
 * or descriptor, for two uses. ValidateAsync checks a chosen destination and builds the check
 * result: a SHA-256 pin of the destination, a display text, preview addresses, a quote address and
 * key fingerprints. CheckStoredAsync runs that validation on a saved sweep and also fails when the
 * stored pin differs. NextAddressAsync produces the real sweep address. For the wallet it reserves
 * a new address. For an xpub it advances the index fields on the sweep object, which the caller
 * must then save. ParseXpub and AddressAt derive addresses for both paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Plugins.Bark.Services.Data;
using BTCPayServer.Services.Invoices;
using BTCPayServer.Services.Stores;
using BTCPayServer.Services.Wallets;
using NBitcoin;
using NBXplorer.DerivationStrategy;

namespace BTCPayServer.Plugins.Bark.Services.AutoSweep;

/// <summary>
/// Where sweeps go: the store's BTCPay Server wallet, whose next unused address is reserved for
/// each sweep, or an xpub (or its output descriptor) whose receive addresses are walked one index per sweep.
/// </summary>
public sealed class BarkAutoSweepDestinations : IBarkAutoSweepDestinations
{
    internal const string WalletDisplay = "BTCPay Server wallet";
    /// <summary>
    /// Consecutive receive addresses shown from the start index. A start index of 10 previews
    /// indexes 10 to 14.
    /// </summary>
    private const int PreviewCount = 5;

    private readonly StoreRepository _storeRepository;
    private readonly PaymentMethodHandlerDictionary _handlers;
    /// <summary>
    /// When no provider is given, the wallet kind always fails as not available.
    /// </summary>
    private readonly BTCPayWalletProvider? _walletProvider;

    public BarkAutoSweepDestinations(StoreRepository storeRepository, PaymentMethodHandlerDictionary handlers,
        BTCPayWalletProvider? walletProvider = null)
    {
        _storeRepository = storeRepository;
        _handlers = handlers;
        _walletProvider = walletProvider;
    }

    public async Task<BarkSweepDestinationCheck> ValidateAsync(string storeId, string kind, string input, int startIndex,
        string network, CancellationToken cancellationToken = default)
    {
        if (kind == BarkSweepDestinationKinds.BtcpayWallet)
        {
            var (wallet, derivation, label, error) = await GetWalletAsync(storeId, network);
            if (error is not null)
                return BarkSweepDestinationCheck.Fail(error);
            // Nothing is reserved here: the quote only needs an address of the wallet's type.
            var quoteAddress = AddressAt(derivation!, 0, wallet!.Network.NBitcoinNetwork);
            // The pin covers the wallet's derivation string, so a wallet replaced by a different
            // derivation no longer matches a stored pin.
            return new BarkSweepDestinationCheck(true, null, null, Pin(derivation!.ToString()), WalletDisplay,
                WalletDisplay, Array.Empty<string>(), quoteAddress, null, label, Fingerprints(derivation));
        }
        if (kind != BarkSweepDestinationKinds.Xpub)
            return BarkSweepDestinationCheck.Fail("Choose where sweeps go: the store's BTCPay Server wallet or an xpub.");
        // The start index is checked only for the xpub kind. The wallet kind ignores it.
        if (startIndex < 0)
            return BarkSweepDestinationCheck.Fail("The start index must be a whole number, 0 or more.");
        if (string.IsNullOrWhiteSpace(input))
            return BarkSweepDestinationCheck.Fail("Enter an xpub.");
        if (ParseXpub(input.Trim(), network) is not { } parsed)
            return BarkSweepDestinationCheck.Fail("This is not an xpub or output descriptor of the Bark wallet's network.");

        // The pin and description are taken from the parsed strategy's string, not from the raw
        // input.
        var value = parsed.Strategy.ToString();
        // The first preview address also serves as the quote address.
        var preview = Enumerable.Range(startIndex, PreviewCount)
            .Select(i => AddressAt(parsed.Strategy, i, parsed.Network))
            .ToList();
        return new BarkSweepDestinationCheck(true, null, value, Pin(value), BarkOffboardOrchestrator.DescribeDestination(value),
            value, preview, preview[0], startIndex, null, Fingerprints(parsed.Strategy));
    }

    public async Task<BarkSweepDestinationCheck> CheckStoredAsync(BarkAutoSweep sweep, string network,
        CancellationToken cancellationToken = default)
    {
        if (!BarkSweepDestinationKinds.IsKnown(sweep.DestinationKind))
            return BarkSweepDestinationCheck.Fail("No sweep destination is set. Choose one in the automatic sweep settings.");
        // A missing destination becomes an empty string, which fails as "Enter an xpub" for the
        // xpub kind. The next index is the preview start, so the preview begins at the address the
        // next sweep would use.
        var check = await ValidateAsync(sweep.StoreId, sweep.DestinationKind, sweep.Destination ?? "",
            sweep.XpubNextIndex, network, cancellationToken);
        // The pin is what the merchant confirmed: a wallet replaced since then is not that destination.
        if (check.Ok && sweep.DestinationPin is { } pin && pin != check.Pin)
            return BarkSweepDestinationCheck.Fail(sweep.DestinationKind == BarkSweepDestinationKinds.BtcpayWallet
                ? "The store's BTCPay Server wallet was replaced after the automatic sweep was set up. Review the destination."
                : "The sweep destination is not the one that was confirmed. Review the destination.");
        // A sweep with no stored pin passes on validation alone.
        return check;
    }

    public async Task<string> NextAddressAsync(BarkAutoSweep sweep, string network, CancellationToken cancellationToken = default)
    {
        if (sweep.DestinationKind == BarkSweepDestinationKinds.BtcpayWallet)
        {
            var (wallet, derivation, _, error) = await GetWalletAsync(sweep.StoreId, network);
            if (error is not null)
                throw new InvalidOperationException(error);
            // Each call reserves a new wallet address, so calling this without sending still uses
            // one up.
            var reserved = await wallet!.ReserveAddressAsync(sweep.StoreId, derivation!, "bark-auto-sweep");
            // When the reservation carries no address, one is derived from its script on the
            // wallet's network.
            return reserved.Address?.ToString()
                   ?? reserved.ScriptPubKey.GetDestinationAddress(wallet.Network.NBitcoinNetwork)!.ToString();
        }

        // Any kind other than the wallet is read as an xpub here.
        if (ParseXpub(sweep.Destination ?? "", network) is not { } parsed)
            throw new InvalidOperationException("The sweep destination is not a valid xpub.");
        // Entries that are not numbers become -1. For example, "0, 2,x" gives {0, 2, -1}.
        var used = (sweep.XpubUsedIndexes ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(s => int.TryParse(s, out var i) ? i : -1)
            .ToHashSet();
        var index = Math.Max(0, sweep.XpubNextIndex);
        // With next index 0 and used {0, 1, 3}, index 2 is chosen. The next index becomes 3, and
        // the following call skips 3 and takes 4.
        while (used.Contains(index))
            index++;
        // The caller saves the sweep, so the next sweep starts one index further, and a start index
        // set back later still skips this one.
        sweep.XpubNextIndex = index + 1;
        // The -1 entries are dropped on write, so bad text does not survive a save.
        sweep.XpubUsedIndexes = string.Join(',', used.Where(i => i >= 0).Append(index));
        return AddressAt(parsed.Strategy, index, parsed.Network);
    }

    /// <summary>
    /// Checks run in order: the store has a BTC derivation, the provider has a BTC wallet, and that
    /// wallet's network is one of the Bark network's candidates. The first failure returns its
    /// message with null parts.
    /// </summary>
    private async Task<(BTCPayWallet? Wallet, DerivationStrategyBase? Derivation, string? Label, string? Error)> GetWalletAsync(string storeId, string network)
    {
        var store = await _storeRepository.FindStore(storeId);
        var settings = store?.GetDerivationSchemeSettings(_handlers, "BTC");
        if (settings?.AccountDerivation is not { } derivation)
            return (null, null, null, "This store has no BTCPay Server Bitcoin wallet. Set one up, or sweep to an xpub.");
        if (_walletProvider?.GetWallet("BTC") is not { } wallet)
            return (null, null, null, "The store's BTCPay Server wallet is not available right now.");
        if (!BarkNetworks.GetCandidateNetworks(network).Contains(wallet.Network.NBitcoinNetwork))
            return (null, null, null, $"The BTCPay Server wallet is on {wallet.Network.NBitcoinNetwork.Name}, which is not the Bark network.");
        return (wallet, derivation, settings.Label, null);
    }

    private static (DerivationStrategyBase Strategy, Network Network)? ParseXpub(string input, string network)
    {
        // A descriptor's receive line, /0/*, is read as the receive half of /<0;1>/*.
        input = input.Replace("/0/*", "/<0;1>/*", StringComparison.Ordinal);
        // The first candidate network that parses the input wins. Null means no candidate could
        // read it.
        foreach (var candidate in BarkNetworks.GetCandidateNetworks(network))
        {
            try
            {
                return (new DerivationStrategyFactory(candidate).Parse(input), candidate);
            }
            catch (Exception ex) when (ex is FormatException or ArgumentException or NotSupportedException)
            {
                // Not a key of this network; the next candidate may read it.
            }
        }
        return null;
    }

    /// <summary>
    /// Derives from the deposit line. Callers pass only indexes of 0 or more, so the cast to uint
    /// does not wrap.
    /// </summary>
    private static string AddressAt(DerivationStrategyBase strategy, int index, Network network)
        => strategy.GetLineFor(DerivationFeature.Deposit).Derive((uint)index).ScriptPubKey.GetDestinationAddress(network)!.ToString();

    /// <summary>The master fingerprint of each key: a descriptor's key origin, else the key itself, as its own root.</summary>
    private static IReadOnlyList<string> Fingerprints(DerivationStrategyBase strategy)
        => (strategy is PolicyDerivationStrategy policy
                ? policy.Policy.KeyInformationVector.Select(k => k.RootedKeyPath?.MasterFingerprint ?? k.Key.GetPublicKey().GetHDFingerPrint())
                : strategy.GetExtPubKeys().Select(k => k.PubKey.GetHDFingerPrint()))
            .Select(f => f.ToString()).Distinct().ToList();

    /// <summary>32 hex characters of the destination's SHA-256: what a later check compares.</summary>
    private static string Pin(string value)
        => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(value)))[..32].ToLowerInvariant();
}
