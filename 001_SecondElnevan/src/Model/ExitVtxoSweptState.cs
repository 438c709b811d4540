using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Model;

/// <summary>
/// Result describing exited funds once swept: the outpoints spent by the confirmed outspend
/// transaction and the current chain tip height. The JSON converter requires both members, but the
/// constructor accepts a null list.
/// </summary>
public class ExitVtxoSweptState : System.ComponentModel.DataAnnotations.IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ExitVtxoSweptState" /> class.
    /// </summary>
    /// <param name="spentInputs">Outpoints of inputs spent by the confirmed outspend transaction. (required)</param>
    /// <param name="tipHeight">Current chain tip height. (required)</param>
    [JsonConstructor]
    public ExitVtxoSweptState(System.Collections.Generic.List<string> spentInputs, int tipHeight)
    {
        // Values are stored as given, with no checks; a negative height shows up only through
        // Validate.
        SpentInputs = spentInputs;
        TipHeight = tipHeight;
    }

    /// <summary>
    /// Outpoints of inputs spent by the confirmed outspend transaction.
    /// </summary>
    /// <value>Outpoints of inputs spent by the confirmed outspend transaction.</value>
    [JsonPropertyName("spent_inputs")]
    public System.Collections.Generic.List<string> SpentInputs { get; set; }

    /// <summary>
    /// Current chain tip height.
    /// </summary>
    /// <value>Current chain tip height.</value>
    [JsonPropertyName("tip_height")]
    public int TipHeight { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("class ExitVtxoSweptState {\n");
        sb.Append("  SpentInputs: ").Append(SpentInputs).Append("\n");
        sb.Append("  TipHeight: ").Append(TipHeight).Append("\n");
        sb.Append("}\n");
        return sb.ToString();
    }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    System.Collections.Generic.IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> System.ComponentModel.DataAnnotations.IValidatableObject.Validate(System.ComponentModel.DataAnnotations.ValidationContext validationContext)
    {
        // TipHeight (int) minimum
        if (TipHeight < 0)
        {
            // Only TipHeight is range-checked, and zero passes. SpentInputs may be empty, and a
            // null list is not reported here.
            yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TipHeight, must be a value greater than or equal to 0.", new[] { "TipHeight" });
        }

        yield break;
    }
}
