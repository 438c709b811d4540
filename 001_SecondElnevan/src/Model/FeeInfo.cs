using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Model;

/// <summary>
/// A fee rate and an estimated total fee. The rate is per 1000 virtual bytes: 2000 sat/kvB is 2 sat
/// per vbyte, so 150 vbytes at that rate come to 300 sat.
/// </summary>
public class FeeInfo : System.ComponentModel.DataAnnotations.IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FeeInfo" /> class.
    /// </summary>
    /// <param name="feeRateSatPerKvb">Fee rate in satoshis per 1000 virtual bytes. (required)</param>
    /// <param name="totalFeeSat">Estimated total fee in satoshis. (required)</param>
    [JsonConstructor]
    public FeeInfo(long feeRateSatPerKvb, long totalFeeSat)
    {
        // Both values are stored unchecked and are not compared with each other.
        FeeRateSatPerKvb = feeRateSatPerKvb;
        TotalFeeSat = totalFeeSat;
    }

    /// <summary>
    /// Fee rate in satoshis per 1000 virtual bytes.
    /// </summary>
    /// <value>Fee rate in satoshis per 1000 virtual bytes.</value>
    [JsonPropertyName("fee_rate_sat_per_kvb")]
    public long FeeRateSatPerKvb { get; set; }

    /// <summary>
    /// Estimated total fee in satoshis.
    /// </summary>
    /// <value>Estimated total fee in satoshis.</value>
    [JsonPropertyName("total_fee_sat")]
    public long TotalFeeSat { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("class FeeInfo {\n");
        sb.Append("  FeeRateSatPerKvb: ").Append(FeeRateSatPerKvb).Append("\n");
        sb.Append("  TotalFeeSat: ").Append(TotalFeeSat).Append("\n");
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
        // FeeRateSatPerKvb (long) minimum
        if (FeeRateSatPerKvb < 0)
        {
            // Zero passes for both values. A negative rate and a negative total each yield their
            // own result, so both can be reported at once.
            yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for FeeRateSatPerKvb, must be a value greater than or equal to 0.", new[] { "FeeRateSatPerKvb" });
        }

        // TotalFeeSat (long) minimum
        if (TotalFeeSat < 0)
        {
            yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for TotalFeeSat, must be a value greater than or equal to 0.", new[] { "TotalFeeSat" });
        }

        yield break;
    }
}
