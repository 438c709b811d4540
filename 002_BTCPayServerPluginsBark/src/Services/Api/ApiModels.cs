/*
 * Defines the plain request and response shapes exchanged with the Bark HTTP API. Request types
 * are serialized outbound and response types are filled by System.Text.Json deserialization, and
 * none of them holds logic. Properties carrying JsonPropertyName have their wire names pinned to
 * snake_case whatever the serializer options. The remaining properties map according to the
 * options used at the call site. Nullable members let a missing or null JSON value be told apart
 * from zero.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BTCPayServer.Plugins.Bark.Services.Api;


internal sealed class LightningInvoiceRequest
{
    [JsonPropertyName("amount_sat")]
    public long AmountSat { get; init; }
}

internal sealed class InvoiceInfoResponse
{
    public string Invoice { get; init; } = string.Empty;
}

internal sealed class LightningReceiveInfoResponse
{
    public string Invoice { get; init; } = string.Empty;
    public string PaymentHash { get; init; } = string.Empty;
    public string PaymentPreimage { get; init; } = string.Empty;
    public long AmountSat { get; init; }
    public DateTimeOffset? FinishedAt { get; init; }
}

internal sealed class BalanceResponse
{
    public long SpendableSat { get; init; }
    /// <summary>
    /// Nullable, unlike the other pending amounts, so an absent value stays null instead of reading
    /// as 0.
    /// </summary>
    public long? PendingExitSat { get; init; }
    public long PendingBoardSat { get; init; }
    public long PendingInRoundSat { get; init; }
    public long PendingLightningSendSat  { get; init; } = 0;
    public long ClaimableLightningReceiveSat { get; init; } = 0;
}

internal sealed class SendRequest
{
    /// <summary>
    /// Being required, any object initializer for SendRequest must set this or compilation fails.
    /// </summary>
    [JsonPropertyName("destination")]
    public required string Destination { get; init; }

    /// <summary>
    /// Null leaves the amount unspecified, as opposed to an explicit 0.
    /// </summary>
    [JsonPropertyName("amount_sat")]
    public long? AmountSat { get; init; }

    [JsonPropertyName("comment")]
    public string? Comment { get; init; }
}

internal sealed class SendResponse
{
    [JsonPropertyName("message")]
    public string Message { get; init; } = string.Empty;
}

internal sealed class ErrorResponse
{
    [JsonPropertyName("message")]
    public string Message { get; init; } = string.Empty;
}

internal sealed class AddressResponse
{
    public string Address { get; init; } = string.Empty;
}

internal sealed class TransactionInfoResponse
{
    public string Txid { get; init; } = string.Empty;
    public string Tx { get; init; } = string.Empty;
}

public sealed class ArkInfoResponse
{
    public string RoundInterval { get; init; } = string.Empty;
}

internal sealed class OnchainBalanceResponse
{
    public long TotalSat { get; init; }
    public long TrustedSpendableSat { get; init; }
    public long ImmatureSat { get; init; }
    public long TrustedPendingSat { get; init; }
    public long UntrustedPendingSat { get; init; }
    public long ConfirmedSat { get; init; }
}

internal sealed class TipResponse
{
    public int TipHeight { get; init; }
}

public sealed class NextRoundResponse
{
    public DateTimeOffset StartTime { get; init; }
}

internal sealed class MovementResponse
{
    public int Id { get; init; }
    public string Status { get; init; } = string.Empty;
    /// <summary>
    /// The null! initializer only silences nullability warnings. If the payload lacks this key or
    /// the ones below marked the same way, the property remains null at runtime.
    /// </summary>
    public MovementSubsystemResponse Subsystem { get; init; } = null!;
    public long IntendedBalanceSat { get; init; }
    public long EffectiveBalanceSat { get; init; }
    public long OffchainFeeSat { get; init; }
    public MovementTimestampResponse Time { get; init; } = null!;
    public List<MovementDestinationResponse> ReceivedOn { get; init; } = null!;
    public List<MovementDestinationResponse> SentTo { get; init; } = null!;
    /// <summary>
    /// Optional: null when the movement carries no payment hash or preimage data.
    /// </summary>
    public MovementMetadataResponse? Metadata { get; init; }
}

internal sealed class MovementSubsystemResponse
{
    public string Name { get; init; } = string.Empty;
    public string Kind { get; init; } = string.Empty;
}

internal sealed class MovementTimestampResponse
{
    public DateTimeOffset? CreatedAt { get; init; }
    public DateTimeOffset? UpdatedAt { get; init; }
}

internal sealed class PaymentMethodResponse
{
    public string Type { get; init; } = string.Empty;
    public string Value { get; init; } = string.Empty;
}

internal sealed class MovementDestinationResponse
{
    public long AmountSat { get; init; }
    public PaymentMethodResponse Destination { get; init; } = null!;
}

internal sealed class MovementMetadataResponse
{
    public string? PaymentHash { get; init; }
    public string? PaymentPreimage { get; init; }
}

internal sealed class UtxoInfoResponse
{
    public string Outpoint { get; init; } = string.Empty;
    public long AmountSat { get; init; }
    /// <summary>
    /// Null when the output has no confirmation height.
    /// </summary>
    public int? ConfirmationHeight { get; init; }
}

internal sealed class VtxoResponse
{
    public string Id { get; init; } = string.Empty;
    /// <summary>
    /// Holds the state's type name and, when present, the id of the movement tied to it.
    /// </summary>
    public VtxoStateResponse State { get; init; } = null!;
    public long AmountSat { get; init; }
    public long ExpiryHeight { get; init; }
    public string PolicyType { get; init; } = string.Empty;
    public string UserPubkey { get; init; } = string.Empty;
    public string ServerPubkey { get; init; } = string.Empty;
    public string ChainAnchor { get; init; } = string.Empty;
    public int ExitDelta { get; init; }
    public int ExitDepth { get; init; }
}

internal sealed class VtxoStateResponse
{
    public string Type { get; init; } = string.Empty;
    public int? MovementId { get; init; }
}

public sealed class ExitProgressRequest
{
    /// <summary>
    /// Both fields are nullable so the request can leave the fee rate or the wait flag unset.
    /// </summary>
    public long? FeeRate { get; set; }
    public bool? Wait { get; set; }
}

public sealed class ExitClaimAllRequest
{
    public long? FeeRate { get; set; }
    /// <summary>
    /// Defaults to an empty string rather than null, so serialization always emits a string value.
    /// </summary>
    public string Destination { get; set; } = "";
}

public sealed class ExitProgressStatus
{
    public string VtxoId { get; set; } = "";
    /// Externally-tagged enum value; may be a bare string or an
    /// object with one key (the tag name). Use
    /// <see cref="JsonElement.ValueKind"/> to discriminate.
    public JsonElement State { get; set; }
    /// <summary>
    /// Null when this exit has no error. Otherwise the message explains why it stalled.
    /// </summary>
    public ExitError? Error { get; set; }
}

public sealed class ExitError
{
    public string Message { get; set; } = "";
}

public sealed class ExitProgressResponse
{
    public List<ExitProgressStatus> Exits { get; set; } = new();
    public bool Done { get; set; }
    /// <summary>
    /// Null when no claimable height is reported. Done signals that progress has finished.
    /// </summary>
    public int? ClaimableHeight { get; set; }
}
