using System;

namespace BTCPayServer.Plugins.Bark.ViewModels;

public sealed class BarkSeedViewModel : BarkBaseViewModel
{
    public required string Mnemonic { get; init; }
    public required string DataDirectory { get; init; }

    /// <summary>
    /// The BTCPay page to return to after confirmation. Used to return the user to the rotate or
    /// restore wallet surface they came from instead of always bouncing them to wallet.
    /// </summary>
    public required string ReturnUrl { get; init; }

    /// <summary>
    /// Splits on any whitespace and drops empty entries, so repeated or trailing spaces produce no
    /// blank words. The split is recomputed on every read.
    /// </summary>
    public string[] Words => Mnemonic.Split(default(char[]), StringSplitOptions.RemoveEmptyEntries);
}
