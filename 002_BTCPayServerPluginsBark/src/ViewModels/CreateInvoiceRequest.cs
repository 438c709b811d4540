/*
 * Carries a sat amount and on-chain and Ark addresses for an invoice.
 */
namespace BTCPayServer.Plugins.Bark.ViewModels;

public sealed class CreateInvoiceRequest
{
    public long AmountSat { get; set; }
    public string OnchainAddress { get; set; }
    public string ArkAddress { get; set; }
}
