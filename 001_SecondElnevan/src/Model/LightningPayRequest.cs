using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Versioning;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model;

/// <summary>
///     LightningPayRequest
/// </summary>
public class LightningPayRequest : IValidatableObject
{
    /// <summary>
    ///     Used to create a <see cref="LightningPayRequest" />.
    /// </summary>
    [JsonConstructor]
    public LightningPayRequest
    (
        string destination,
        Option<long?> amountSat = default,
        Option<string?> comment = default,
        Option<long?> retryForSecs = default
    )
    {
        // Only the destination is required. The other values stay unset unless given, and unset
        // ones are not serialised.
        Destination = destination;
        AmountSatOption = amountSat;
        CommentOption = comment;
        RetryForSecsOption = retryForSecs;
    }

    /// <summary>
    ///     Gets or Sets Destination
    /// </summary>
    [JsonPropertyName("destination")]
    public string Destination { get; set; }

    /// <summary>
    ///     Used to track the state of {@link AmountSatOption}
    /// </summary>
    [JsonIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Option<long?> AmountSatOption { get; private set; }

    /// <summary>
    ///     Gets or Sets AmountSat
    /// </summary>
    [JsonPropertyName("amount_sat")]
    public long? AmountSat { get => AmountSatOption; set => AmountSatOption = new(value); }

    /// <summary>
    ///     Used to track the state of {@link CommentOption}
    /// </summary>
    [JsonIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Option<string?> CommentOption { get; private set; }

    /// <summary>
    ///     Gets or Sets Comment
    /// </summary>
    [JsonPropertyName("comment")]
    public string? Comment { get => CommentOption; set => CommentOption = new(value); }

    /// <summary>
    ///     Used to track the state of {@link RetryForSecsOption}
    /// </summary>
    [JsonIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Option<long?> RetryForSecsOption { get; private set; }

    /// <summary>
    ///     Gets or Sets RetryForSecs
    /// </summary>
    [JsonPropertyName("retry_for_secs")]
    public long? RetryForSecs { get => RetryForSecsOption; set => RetryForSecsOption = new(value); }

    /// <summary>
    ///     Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        // Unset and null values print as nothing after their label.
        StringBuilder sb = new StringBuilder();
        sb.Append("class LightningPayRequest {\n");
        sb.Append("  Destination: ").Append(Destination).Append("\n");
        sb.Append("  AmountSat: ").Append(AmountSat).Append("\n");
        sb.Append("  Comment: ").Append(Comment).Append("\n");
        sb.Append("  RetryForSecs: ").Append(RetryForSecs).Append("\n");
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
        // The amount is checked only when set. Zero passes and a set null passes, since comparing
        // null gives false.
        if (AmountSatOption.IsSet)
            if (AmountSat < 0.0)
                yield return new ValidationResult("Invalid value for AmountSat, must be a value greater than or equal to 0.", ["AmountSat"]);

        // Zero is allowed for RetryForSecs. Any negative value fails.
        if (RetryForSecsOption.IsSet)
            if (RetryForSecs < 0.0)
                yield return new ValidationResult("Invalid value for RetryForSecs, must be a value greater than or equal to 0.", ["RetryForSecs"]);
    }
}
