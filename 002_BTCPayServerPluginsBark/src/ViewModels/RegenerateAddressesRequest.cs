namespace BTCPayServer.Plugins.Bark.ViewModels;

/// <summary>
/// Request to regenerate receive addresses for an amount, optionally
/// only the Ark address.
/// </summary>
public sealed class RegenerateAddressesRequest
{
    /// <summary>
    /// Whole satoshis, the same unit as CreateInvoiceRequest.AmountSat.
    /// </summary>
    public long AmountSat { get; set; }
    public bool ArkOnly { get; set; }
}
