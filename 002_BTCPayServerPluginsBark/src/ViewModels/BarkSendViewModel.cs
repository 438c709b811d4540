using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace BTCPayServer.Plugins.Bark.ViewModels;

public sealed class BarkSendViewModel : BarkBaseViewModel
{
    public string? Destination { get; set; }
    /// <summary>
    /// Nullable, so an empty amount field binds as null rather than 0.
    /// </summary>
    public long? AmountSat { get; set; }
    public long AvailableBalance { get; set; }
    public long OnchainAvailableBalance { get; set; }
    public string? FiatAmount { get; set; }

    /// <summary>
    /// Keeps "ark" when the form posts no source.
    /// </summary>
    public string SendSource { get; set; } = "ark";

    /// <summary>
    /// Currently selected fiat currency code; equals the store default on first render and
    /// is only overridden when the user picks a different option in the UI selector.
    /// </summary>
    public string FiatCurrency { get; set; } = "USD";

    /// <summary>Current exchange rate, used for fiat-to-sats equivalence preview. Null when unavailable.</summary>
    public decimal? FiatRate { get; set; }

    /// <summary>
    /// Both label lists start empty rather than null.
    /// </summary>
    public List<string> SelectedLabels { get; set; } = new();
    public List<string> AvailableLabels { get; set; } = new();
}
