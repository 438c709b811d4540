namespace BTCPayServer.Plugins.Bark.ViewModels;

/// <summary>
/// How the store's wallet came to exist.
/// </summary>
public enum BarkWalletSource
{
    /// <summary>Elnevan generated a fresh wallet for this store.</summary>
    New,

    /// <summary>The operator restored this store from an existing mnemonic.</summary>
    Restore
}
