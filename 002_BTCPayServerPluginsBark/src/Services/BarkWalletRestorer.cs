using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NBitcoin;
using Second.Elnevan;
using Second.Elnevan.Model;
using BTCPayServer.Plugins.Bark.Services.AutoSweep;
using BTCPayServer.Plugins.Bark.Services.Data;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// A null from GetWalletProblem means neither case applies, which its comment ties to first-time
/// setup.
/// </summary>
public enum BarkWalletProblem
{
    // The store has a persisted wallet, but no elnevan executable can currently open it.
    Missing,
    // elnevan can open a wallet, but its fingerprint does not match the persisted wallet.
    Mismatch
}

/// <summary>
/// RecoverWalletAsync scans with the wallet's mnemonic, while ReplaceWalletAsync swaps the
/// runtime's mnemonic first; choose by whether the runtime mnemonic should change.
/// </summary>
public interface IBarkWalletRestorer
{
    // Creates a fresh seed or restores an existing one for the store's wallet.
    Task RestoreWalletAsync(string storeId, string mnemonic, CancellationToken cancellationToken = default);

    // Distinguishes first-time setup from a persisted wallet that the current runtime cannot open.
    BarkWalletProblem? GetWalletProblem(string storeId, BarkStoreSettings settings);

    // Runs bark's recovery scan to restore historic funds from the wallet's mnemonic.
    Task RecoverWalletAsync(string storeId, string mnemonic, CancellationToken cancellationToken = default);

    // Replaces the runtime's mnemonic and reruns bark's recovery scan.
    Task ReplaceWalletAsync(string storeId, string mnemonic, CancellationToken cancellationToken = default);
}
