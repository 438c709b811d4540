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
///     LightningPayResponse
/// </summary>
public class LightningPayResponse : IValidatableObject
{
    /// <summary>
    ///     Used to create a <see cref="LightningPayResponse" />.
    /// </summary>
    [JsonConstructor]
    public LightningPayResponse
    (
        string message,
        Option<string?> paymentHash = default
    )
    {
        // Message is required. PaymentHash keeps apart "absent" and "set to null", and only a set
        // value is written.
        Message = message;
        PaymentHashOption = paymentHash;
    }

    /// <summary>
    ///     Gets or Sets Message
    /// </summary>
    [JsonPropertyName("message")]
    public string Message { get; set; }

    /// <summary>
    ///     Used to track the state of {@link PaymentHashOption}
    /// </summary>
    [JsonIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Option<string?> PaymentHashOption { get; private set; }

    /// <summary>
    ///     Gets or Sets PaymentHash
    /// </summary>
    [JsonPropertyName("payment_hash")]
    public string? PaymentHash { get => PaymentHashOption; set => PaymentHashOption = new(value); }

    /// <summary>
    ///     Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        // An unset or null PaymentHash prints as nothing.
        StringBuilder sb = new StringBuilder();
        sb.Append("class LightningPayResponse {\n");
        sb.Append("  Message: ").Append(Message).Append("\n");
        sb.Append("  PaymentHash: ").Append(PaymentHash).Append("\n");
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
        // No rules apply, so validation always succeeds.
        yield break;
    }
}
