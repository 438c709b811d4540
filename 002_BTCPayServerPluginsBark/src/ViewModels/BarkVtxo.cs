namespace BTCPayServer.Plugins.Bark.ViewModels;


/// <summary>
/// Display row for one VTXO or exit entry in the Bark views, filled from API responses. UserLabels
/// defaults to an empty array, so views can iterate it without a null check.
/// </summary>
public sealed class BarkVtxo
{
    public string Id { get; init; } = string.Empty;
    public string State { get; init; } = string.Empty;
    public string Label { get; init; } = string.Empty;
    public (string Label, string Color, string TextColor)[] UserLabels { get; init; } = Array.Empty<(string, string, string)>();
    public long AmountSat { get; init; }
    public string? ExitStatus { get; init; }
    public string? ExitDetail { get; init; }
    public string? ExitTxid { get; init; }
    public bool IsExitRow { get; init; }
    public long ExpiryHeight { get; init; }
    public DateTimeOffset? CreatedAt { get; init; }
    public bool IsSelectable { get; init; }
}
