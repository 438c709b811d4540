using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model;

/// <summary>
/// A pending round
/// </summary>
public class PendingRoundInfo : IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PendingRoundInfo" /> class.
    /// </summary>
    /// <param name="id"></param>
    /// <param name="participation"></param>
    /// <param name="state"></param>
    /// <param name="status"></param>
    /// <param name="fundingTxHex">funding_tx_hex (optional)</param>
    /// <param name="fundingTxid">funding_txid (optional)</param>
    /// <param name="scheduledHeight">scheduled_height (optional)</param>
    /// <param name="unlockHash">unlock_hash (optional)</param>
    [JsonConstructor]
    public PendingRoundInfo(int id, RoundParticipationInfo participation, RoundFlowState state, RoundStatus status, Option<string?> fundingTxHex = default, string? fundingTxid = default, Option<int?> scheduledHeight = default, string? unlockHash = default)
    {
        // Nothing is checked here; the ranges are reported only by Validate.
        Id = id;
        Participation = participation;
        State = state;
        Status = status;
        // fundingTxHex and scheduledHeight arrive as Option, so "not given" differs from "given as
        // null". fundingTxid and unlockHash are plain nullables, where the two cases look the
        // same.
        FundingTxHexOption = fundingTxHex;
        FundingTxid = fundingTxid;
        // The ScheduledHeight setter wraps any value, including null, in a new Option, so
        // assigning null still marks it as set.
        ScheduledHeightOption = scheduledHeight;
        UnlockHash = unlockHash;
    }

    /// <summary>
    /// Gets or Sets State
    /// </summary>
    [JsonPropertyName("state")]
    public RoundFlowState State { get; set; }

    /// <summary>
    /// Gets or Sets Id
    /// </summary>
    [JsonPropertyName("id")]
    public int Id { get; set; }

    /// <summary>
    /// Gets or Sets Participation
    /// </summary>
    [JsonPropertyName("participation")]
    public RoundParticipationInfo Participation { get; set; }

    /// <summary>
    /// Gets or Sets Status
    /// </summary>
    [JsonPropertyName("status")]
    public RoundStatus Status { get; set; }

    /// <summary>
    /// Used to track if the property is set in the request.
    /// </summary>
    [JsonIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Option<string?> FundingTxHexOption { get; private set; }

    /// <summary>
    /// Gets or Sets FundingTxHex
    /// </summary>
    [JsonPropertyName("funding_tx_hex")]
    public string? FundingTxHex { get { return this.FundingTxHexOption.Value; } set { this.FundingTxHexOption = new(value); } }

    /// <summary>
    /// Gets or Sets FundingTxid
    /// </summary>
    [JsonPropertyName("funding_txid")]
    public string? FundingTxid { get; set; }

    /// <summary>
    /// Used to track if the property is set in the request.
    /// </summary>
    [JsonIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Option<int?> ScheduledHeightOption { get; private set; }

    /// <summary>
    /// Gets or Sets ScheduledHeight
    /// </summary>
    [JsonPropertyName("scheduled_height")]
    public int? ScheduledHeight { get { return this.ScheduledHeightOption.Value; } set { this.ScheduledHeightOption = new(value); } }

    /// <summary>
    /// Gets or Sets UnlockHash
    /// </summary>
    [JsonPropertyName("unlock_hash")]
    public string? UnlockHash { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("class PendingRoundInfo {\n");
        sb.Append("  Id: ").Append(Id).Append("\n");
        sb.Append("  Participation: ").Append(Participation).Append("\n");
        sb.Append("  State: ").Append(State).Append("\n");
        sb.Append("  Status: ").Append(Status).Append("\n");
        sb.Append("  FundingTxHex: ").Append(FundingTxHex).Append("\n");
        sb.Append("  FundingTxid: ").Append(FundingTxid).Append("\n");
        // A null height appends nothing, leaving only the label.
        sb.Append("  ScheduledHeight: ").Append(ScheduledHeight).Append("\n");
        sb.Append("  UnlockHash: ").Append(UnlockHash).Append("\n");
        sb.Append("}\n");
        return sb.ToString();
    }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // Id (int) minimum
        if (Id < 0)
        {
            // Zero is a valid id; only negatives fail.
            yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for Id, must be a value greater than or equal to 0.", [
"Id"
]);
        }

        // ScheduledHeight (int?) minimum
        if (ScheduledHeightOption.IsSet && ScheduledHeight < 0)
        {
            // Only a set height is checked. A set null compares false with <, so an explicit null
            // passes.
            yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for ScheduledHeight, must be a value greater than or equal to 0.", [
"ScheduledHeight"
]);
        }
    }
}
