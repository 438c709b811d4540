/*
 * Wait states of an auto-sweep; None comes first, so it is the default value.
 */
namespace BTCPayServer.Plugins.Bark.Services.AutoSweep;

public enum BarkSweepWait
{
    None,
    BelowAmount,
    WaitingForBand,
    Collecting
}
