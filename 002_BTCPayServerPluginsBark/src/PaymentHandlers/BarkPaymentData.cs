/*
 * Holds an Ark payment's details, read from JSON by BarkPaymentMethodHandler.ParsePaymentDetails
 * with its blob serializer; its StripDetailsForNonOwner removes nothing from them.
 */
namespace BTCPayServer.Plugins.Bark.PaymentHandlers
{
    public sealed class BarkPaymentData
    {
        public string? ArkAddress { get; set; }
        public int MovementId { get; set; }
        public long AmountSat { get; set; }
        public string? VtxoId { get; set; }
        public string? Status { get; set; }
        public DateTimeOffset? ConfirmedAt { get; set; }
        public string? TransactionId { get; set; }
        public int? OutputIndex { get; set; }
    }
}
