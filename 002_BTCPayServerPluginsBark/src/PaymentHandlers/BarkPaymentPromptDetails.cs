/*
 * JSON details of an Ark payment prompt, written by ConfigurePrompt.
 */
namespace BTCPayServer.Plugins.Bark.PaymentHandlers
{
    public sealed class BarkPaymentPromptDetails
    {
        /// <summary>
        /// When empty, GetPaymentLink returns null.
        /// </summary>
        public string? ArkAddress { get; set; }
        public string? OnchainAddress { get; set; }
    }
}
