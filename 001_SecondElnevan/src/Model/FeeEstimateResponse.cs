using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Model;

/// <summary>
/// Estimate result holding the fee, the gross and net amounts, and the IDs of the VTXOs that would
/// be spent. The JSON converter requires all four members.
/// </summary>
public class FeeEstimateResponse : System.ComponentModel.DataAnnotations.IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FeeEstimateResponse" /> class.
    /// </summary>
    /// <param name="feeSat">Estimated fee in satoshis. (required)</param>
    /// <param name="grossAmountSat">Gross amount in satoshis. (required)</param>
    /// <param name="netAmountSat">Net amount in satoshis. (required)</param>
    /// <param name="vtxosSpent">IDs of the VTXOs that would be spent. (required)</param>
    [JsonConstructor]
    public FeeEstimateResponse(long feeSat, long grossAmountSat, long netAmountSat, System.Collections.Generic.List<string> vtxosSpent)
    {
        // Values are stored as given. Nothing here ties gross, net and fee together.
        FeeSat = feeSat;
        GrossAmountSat = grossAmountSat;
        NetAmountSat = netAmountSat;
        VtxosSpent = vtxosSpent;
    }

    /// <summary>
    /// Estimated fee in satoshis.
    /// </summary>
    /// <value>Estimated fee in satoshis.</value>
    [JsonPropertyName("fee_sat")]
    public long FeeSat { get; set; }

    /// <summary>
    /// Gross amount in satoshis.
    /// </summary>
    /// <value>Gross amount in satoshis.</value>
    [JsonPropertyName("gross_amount_sat")]
    public long GrossAmountSat { get; set; }

    /// <summary>
    /// Net amount in satoshis.
    /// </summary>
    /// <value>Net amount in satoshis.</value>
    [JsonPropertyName("net_amount_sat")]
    public long NetAmountSat { get; set; }

    /// <summary>
    /// IDs of the VTXOs that would be spent.
    /// </summary>
    /// <value>IDs of the VTXOs that would be spent.</value>
    [JsonPropertyName("vtxos_spent")]
    public System.Collections.Generic.List<string> VtxosSpent { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("class FeeEstimateResponse {\n");
        sb.Append("  FeeSat: ").Append(FeeSat).Append("\n");
        sb.Append("  GrossAmountSat: ").Append(GrossAmountSat).Append("\n");
        sb.Append("  NetAmountSat: ").Append(NetAmountSat).Append("\n");
        sb.Append("  VtxosSpent: ").Append(VtxosSpent).Append("\n");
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
        // FeeSat (long) minimum
        if (FeeSat < 0)
        {
            // Each amount is checked against zero on its own. The relation between gross, net and
            // fee is not checked, and VtxosSpent is not checked at all, so an empty or null list
            // passes.
            yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for FeeSat, must be a value greater than or equal to 0.", new[] { "FeeSat" });
        }

        // GrossAmountSat (long) minimum
        if (GrossAmountSat < 0)
        {
            yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for GrossAmountSat, must be a value greater than or equal to 0.", new[] { "GrossAmountSat" });
        }

        // NetAmountSat (long) minimum
        if (NetAmountSat < 0)
        {
            yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for NetAmountSat, must be a value greater than or equal to 0.", new[] { "NetAmountSat" });
        }

        // Ends the sequence. No results means every amount is zero or more.
        yield break;
    }
}
