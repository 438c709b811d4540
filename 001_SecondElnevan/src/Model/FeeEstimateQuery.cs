using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Model;

/// <summary>
/// Request body for a fee estimate, holding only the amount in satoshis. The constructor stores it
/// unchecked, and negatives are reported only by Validate.
/// </summary>
public class FeeEstimateQuery : System.ComponentModel.DataAnnotations.IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FeeEstimateQuery" /> class.
    /// </summary>
    /// <param name="amountSat">Requested amount in satoshis. (required)</param>
    [JsonConstructor]
    public FeeEstimateQuery(long amountSat)
    {
        AmountSat = amountSat;
    }

    /// <summary>
    /// Requested amount in satoshis.
    /// </summary>
    /// <value>Requested amount in satoshis.</value>
    [JsonPropertyName("amount_sat")]
    public long AmountSat { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("class FeeEstimateQuery {\n");
        sb.Append("  AmountSat: ").Append(AmountSat).Append("\n");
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
        // AmountSat (long) minimum
        if (AmountSat < 0)
        {
            // Zero is allowed; only values below zero yield a result. An empty result sequence
            // means the query is valid.
            yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for AmountSat, must be a value greater than or equal to 0.", new[] { "AmountSat" });
        }

        yield break;
    }
}
