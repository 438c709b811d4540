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
///     LightningInvoiceRequest
/// </summary>
public class LightningInvoiceRequest : IValidatableObject
{
    /// <summary>
    ///     Used to create a <see cref="LightningInvoiceRequest" />.
    /// </summary>
    [JsonConstructor]
    public LightningInvoiceRequest
    (
        long amountSat,
        Option<string?> description = default,
        Option<long?> expirySecs = default,
        Option<string?> token = default
    )
    {
        // Optional values are kept as options, so an omitted field stays apart from one set to
        // null. The converter writes only the set ones.
        AmountSat = amountSat;
        DescriptionOption = description;
        ExpirySecsOption = expirySecs;
        TokenOption = token;
    }

    /// <summary>
    ///     Gets or Sets AmountSat
    /// </summary>
    [JsonPropertyName("amount_sat")]
    public long AmountSat { get; set; }

    /// <summary>
    ///     Used to track the state of {@link DescriptionOption}
    /// </summary>
    [JsonIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Option<string?> DescriptionOption { get; private set; }

    /// <summary>
    ///     Gets or Sets Description
    /// </summary>
    [JsonPropertyName("description")]
    public string? Description { get => DescriptionOption; set => DescriptionOption = new(value); }

    /// <summary>
    ///     Used to track the state of {@link ExpirySecsOption}
    /// </summary>
    [JsonIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Option<long?> ExpirySecsOption { get; private set; }

    /// <summary>
    ///     Gets or Sets ExpirySecs
    /// </summary>
    [JsonPropertyName("expiry_secs")]
    public long? ExpirySecs { get => ExpirySecsOption; set => ExpirySecsOption = new(value); }

    /// <summary>
    ///     Used to track the state of {@link TokenOption}
    /// </summary>
    [JsonIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Option<string?> TokenOption { get; private set; }

    /// <summary>
    ///     Gets or Sets Token
    /// </summary>
    [JsonPropertyName("token")]
    public string? Token { get => TokenOption; set => TokenOption = new(value); }

    /// <summary>
    ///     Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        // Unset and null values print as nothing after their label.
        StringBuilder sb = new StringBuilder();
        sb.Append("class LightningInvoiceRequest {\n");
        sb.Append("  AmountSat: ").Append(AmountSat).Append("\n");
        sb.Append("  Description: ").Append(Description).Append("\n");
        sb.Append("  ExpirySecs: ").Append(ExpirySecs).Append("\n");
        sb.Append("  Token: ").Append(Token).Append("\n");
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
        // Zero is accepted and only negative amounts fail. AmountSat is always checked because it
        // is required.
        if (AmountSat < 0.0)
            yield return new ValidationResult("Invalid value for AmountSat, must be a value greater than or equal to 0.", ["AmountSat"]);

        // Expiry is checked only when set, with a minimum of 1, so 0 fails. A value set to null
        // passes, because a comparison with null is false.
        if (ExpirySecsOption.IsSet)
            if (ExpirySecs < 1)
                yield return new("Invalid value for ExpirySecs, must be a value greater than or equal to 1.", new[] { "ExpirySecs" });
    }
}
