/*
 * Names the two accepted sweep destination kinds; IsKnown matches them exactly and
 * case-sensitively.
 */
namespace BTCPayServer.Plugins.Bark.Services.AutoSweep
{
    public static class BarkSweepDestinationKinds
    {
        public const string BtcpayWallet = "btcpay_wallet";
        public const string Xpub = "xpub";

        public static bool IsKnown(string kind) => kind == BtcpayWallet || kind == Xpub;
    }
}
