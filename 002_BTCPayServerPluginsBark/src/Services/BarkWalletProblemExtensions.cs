namespace BTCPayServer.Plugins.Bark.Services;

public static class BarkWalletProblemExtensions
{
    extension(BarkWalletProblem problem)
    {
        /// <summary>The text shown when a wallet call is refused because of the problem.</summary>
        public string Message => problem == BarkWalletProblem.Missing
            ? "The Bark wallet data of this store is missing. Restore the wallet from its seed phrase."
            : "The Bark wallet data does not belong to this store's wallet. Restore the wallet from its seed phrase.";
    }
}
