using System.Text.Json;
using System.Text.Json.Serialization;

namespace BTCPayServer.Plugins.Bark.Services.AutoSweep;

/// <summary>
/// Structured details for one auto-sweep event. Kind-specific fields are nullable
/// so each event kind only carries the values that are meaningful for it:
///   AutoSweep  : AmountSat, FeeSat, NetSat, VtxoCount?, Txid, Destination
///   Disabled   : Reason
///   Error      : Error
///   Refused    : Reason, Destination, PreviousDestination?
/// Serialized JSON lives in BarkAutoSweepEvent.DetailsJson.
/// </summary>
public sealed record BarkAutoSweepEventDetails
{
    /// <summary>
    /// The naming policy and null-skipping shape the stored DetailsJson. Reads use the same options
    /// with default case-sensitive matching, so changing the policy would leave older rows' fields
    /// null.
    /// </summary>
    private static readonly JsonSerializerOptions Json = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
    };

    public long? AmountSat { get; init; }
    public long? FeeSat { get; init; }
    public long? NetSat { get; init; }
    public int? VtxoCount { get; init; }
    public string? Txid { get; init; }
    public string? Destination { get; init; }
    public string? PreviousDestination { get; init; }
    public string? Reason { get; init; }
    public string? Trigger { get; init; }
    public string? Error { get; init; }
    public string? Actor { get; init; }

    public string ToJson() => JsonSerializer.Serialize(this, Json);

    public static BarkAutoSweepEventDetails FromJson(string? json)
    {
        // Null or blank input also yields empty details.
        if (string.IsNullOrWhiteSpace(json)) return new();
        try
        {
            return JsonSerializer.Deserialize<BarkAutoSweepEventDetails>(json, Json) ?? new();
        }
        catch (JsonException)
        {
            // Malformed JSON yields empty details, so callers never see an exception or null.
            return new();
        }
    }
}
