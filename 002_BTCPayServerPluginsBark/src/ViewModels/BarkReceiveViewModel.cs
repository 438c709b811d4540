using System.Collections.Generic;

namespace BTCPayServer.Plugins.Bark.ViewModels;

public sealed class BarkReceiveViewModel : BarkBaseViewModel
{
    /// <summary>
    /// Either address can be null on its own. ArkOnlyActive marks the case where only the Ark
    /// address came back.
    /// </summary>
    public string? ArkAddress { get; set; }
    public string? OnchainAddress { get; set; }

    /// <summary>
    /// Unified BIP21 URI embedding both ark: and bitcoin: addresses, suitable for auto-pay
    /// detection by BTCPay Server. Null when addresses could not be safely combined.
    /// </summary>
    public string? PaymentLink { get; set; }

    /// <summary>
    /// BIP21 URI for the Ark wallet address alone. Populated when the BIP21 address fetch
    /// succeeds but the on-chain counterpart fails, so the user can still receive via Ark.
    /// </summary>
    public string? ArkPaymentLink { get; set; }

    /// <summary>
    /// True when the BIP21 addresses endpoint returned only an Ark address (no on-chain).
    /// The view uses this to show an honest "Ark-only" indicator near the QR.
    /// </summary>
    public bool ArkOnlyActive { get; set; }

    /// <summary>
    /// Live fiat exchange rate for the receive view's optional amount-in-fiat display.
    /// Null when the rate source has no rate for the selected currency, which causes the
    /// view to hide the fiat row rather than render a stale or zero value.
    /// </summary>
    public decimal? FiatRate { get; set; }

    /// <summary>
    /// Both label lists start empty rather than null, so views can enumerate them without null
    /// checks.
    /// </summary>
    public List<string> SelectedLabels { get; set; } = new();
    public List<string> AvailableLabels { get; set; } = new();

    /// <summary>
    /// Fiat currency used both for the optional amount denomination selector and the parallel
    /// fiat display beneath each balance card. Initialised to "USD" as a safety default so the
    /// view+JS resolve gracefully on first render even before BTCPay has populated the
    /// server-side rate cache.
    /// </summary>
    public string FiatCurrency { get; set; } = "USD";
}
