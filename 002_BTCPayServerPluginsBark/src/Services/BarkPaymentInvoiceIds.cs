namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Lookup tables for mapping a Bark VTXO/movement back to a BTCPay
/// invoice. Three independent dictionaries — VtxoId for Ark receives,
/// (subsystem, transaction, output) for multi-output movements, and the
/// LN payment hash for Lightning receives.
/// </summary>
public sealed record BarkPaymentInvoiceIds(
    IReadOnlyDictionary<string, string> ByVtxoId,
    IReadOnlyDictionary<(int Subsystem, string Txid, long Output), string> ByMovementOutput,
    IReadOnlyDictionary<string, string> ByPaymentHash)
{
    /// <summary>
    /// Shared instance. Its dictionaries use default case-sensitive comparers, unlike the
    /// case-insensitive maps built by the invoice index.
    /// </summary>
    public static readonly BarkPaymentInvoiceIds Empty = new(
        new Dictionary<string, string>(),
        new Dictionary<(int, string, long), string>(),
        new Dictionary<string, string>());
}
