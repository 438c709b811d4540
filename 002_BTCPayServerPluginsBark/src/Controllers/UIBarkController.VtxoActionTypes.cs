using BTCPayServer.Abstractions.Constants;
using BTCPayServer.Client;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace BTCPayServer.Plugins.Bark.Controllers;

public partial class UIBarkController : Controller
{
    /// <summary>
    /// Constants for the offboard form, nested here so the partial controller's other files can
    /// share them.
    /// </summary>
    internal static class OffboardAddressSource
    {
        // Source labels for addresses used by the offboard form.
        public const string Bark = "bark";
        public const string Btcpay = "btcpay";

        // Wallet label of addresses minted by BTCPay Server's own wallet.
        public const string BtcpayWalletLabel = "BTCPay Server wallet";
        public const string CryptoCode = "BTC";
        public const string ReservationTag = "bark-offboard";
    }

    /// <summary>
    /// Three outcomes rather than a bool, so a selection that could not be checked stays apart from
    /// one found wrong.
    /// </summary>
    private enum SelectionCheck
    {
        Valid,
        Invalid,
        Unavailable
    }
}
