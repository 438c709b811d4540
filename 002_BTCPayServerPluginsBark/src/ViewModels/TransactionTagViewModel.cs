using BTCPayServer.Plugins.Bark.Services;

namespace BTCPayServer.Plugins.Bark.ViewModels;

/// <summary>
/// One colored chip rendered alongside a transaction's label.
/// </summary>
public sealed record TransactionTagViewModel(
    string Text,
    string Color,
    string TextColor,
    string Link = null,
    string Tooltip = null,
    bool IsUserLabel = false)
{
    /// <summary>
    /// Builds a user-label chip from a label / color / text-color tuple.
    /// </summary>
    public static TransactionTagViewModel FromUserLabel((string Label, string Color, string TextColor) label)
        => new(
            Text: label.Label,
            Color: label.Color,
            TextColor: label.TextColor,
            IsUserLabel: true);
}
