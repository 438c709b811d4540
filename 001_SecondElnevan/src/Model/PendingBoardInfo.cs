using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Model;

/// <summary>
/// A pending board
/// </summary>
public class PendingBoardInfo : IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PendingBoardInfo" /> class.
    /// </summary>
    /// <param name="amountSat"></param>
    /// <param name="fundingTx"></param>
    /// <param name="movementId"></param>
    /// <param name="vtxos"></param>
    [JsonConstructor]
    public PendingBoardInfo(long amountSat, TransactionInfo fundingTx, int movementId, List<string> vtxos)
    {
        // Nothing is checked here; the ranges are reported only by Validate.
        AmountSat = amountSat;
        FundingTx = fundingTx;
        MovementId = movementId;
        Vtxos = vtxos;
    }

    /// <summary>
    /// Gets or Sets AmountSat
    /// </summary>
    [JsonPropertyName("amount_sat")]
    public long AmountSat { get; set; }

    /// <summary>
    /// Gets or Sets FundingTx
    /// </summary>
    [JsonPropertyName("funding_tx")]
    public TransactionInfo FundingTx { get; set; }

    /// <summary>
    /// Gets or Sets MovementId
    /// </summary>
    [JsonPropertyName("movement_id")]
    public int MovementId { get; set; }

    /// <summary>
    /// Gets or Sets Vtxos
    /// </summary>
    [JsonPropertyName("vtxos")]
    public List<string> Vtxos { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("class PendingBoardInfo {\n");
        sb.Append("  AmountSat: ").Append(AmountSat).Append("\n");
        sb.Append("  FundingTx: ").Append(FundingTx).Append("\n");
        sb.Append("  MovementId: ").Append(MovementId).Append("\n");
        // Appending a List prints its type name, not its entries.
        sb.Append("  Vtxos: ").Append(Vtxos).Append("\n");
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
        // AmountSat (long) minimum
        if (AmountSat < 0)
        {
            // Zero is allowed and only negative amounts fail. Each check yields on its own, so one
            // call can report both properties.
            yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for AmountSat, must be a value greater than or equal to 0.", [
"AmountSat"
]);
        }

        // MovementId (int) minimum
        if (MovementId < 0)
        {
            // Zero is a valid movement id; only negatives fail.
            yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for MovementId, must be a value greater than or equal to 0.", [
"MovementId"
]);
        }
    }
}
