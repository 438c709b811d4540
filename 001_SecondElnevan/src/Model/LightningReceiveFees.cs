using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Versioning;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model;

/// <summary>
///     LightningReceiveFees
/// </summary>
public class LightningReceiveFees : IValidatableObject
{
    /// <summary>
    ///     Used to create a <see cref="LightningReceiveFees" />.
    /// </summary>
    [JsonConstructor]
    public LightningReceiveFees
    (
        long baseFeeSat,
        long ppm
    )
    {
        // Both values are plain longs, so neither can be unset or null. Zero is a valid value for
        // each.
        BaseFeeSat = baseFeeSat;
        Ppm = ppm;
    }

    /// <summary>
    ///     Gets or Sets BaseFeeSat
    /// </summary>
    [JsonPropertyName("base_fee_sat")]
    public long BaseFeeSat { get; set; }

    /// <summary>
    ///     Gets or Sets Ppm
    /// </summary>
    [JsonPropertyName("ppm")]
    public long Ppm { get; set; }

    /// <summary>
    ///     Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("class LightningReceiveFees {\n");
        sb.Append("  BaseFeeSat: ").Append(BaseFeeSat).Append("\n");
        sb.Append("  Ppm: ").Append(Ppm).Append("\n");
        sb.Append("}\n");
        return sb.ToString();
    }

    /// <summary>
    ///     To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // Negative values fail. Both checks always run, so one instance can yield two results.
        if (BaseFeeSat < 0.0)
            yield return new ValidationResult("Invalid value for BaseFeeSat, must be a value greater than or equal to 0.", ["BaseFeeSat"]);

        if (Ppm < 0.0)
            yield return new ValidationResult("Invalid value for Ppm, must be a value greater than or equal to 0.", ["Ppm"]);
    }
}
