/*
 * Extends the on-chain wallet transaction model with Bark identifiers, a kind, optional references
 * and an optional fee.
 */
using BTCPayServer.Client.Models;
using BTCPayServer.JsonConverters;
using Newtonsoft.Json;

namespace BTCPayServer.Plugins.Bark.Services.Models;

public class BarkWalletTransactionData : OnChainWalletTransactionData
{
    public required string Id { get; set; }

    public required string Kind { get; set; }

    public int? MovementId { get; set; } = null;

    public string? Outpoint { get; set; } = null;

    public string? PaymentHash { get; set; } = null;

    /// <summary>
    /// The converter serializes Fee as a numeric string in JSON; it stays null unless set.
    /// </summary>
    [JsonConverter(typeof(NumericStringJsonConverter))]
    public decimal? Fee { get; set; } = null;
}
