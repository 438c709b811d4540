using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Model;

/// <summary>
/// A payment method
/// </summary>
public class PaymentMethod : IValidatableObject
{
    /// <summary>
    /// Defines Type
    /// </summary>
    public enum TypeEnum
    {
        /// <summary>
        /// Enum Ark for value: ark
        /// </summary>
        Ark = 1,

        /// <summary>
        /// Enum Bitcoin for value: bitcoin
        /// </summary>
        Bitcoin = 2,

        /// <summary>
        /// Enum OutputScript for value: output-script
        /// </summary>
        OutputScript = 3,

        /// <summary>
        /// Enum Invoice for value: invoice
        /// </summary>
        Invoice = 4,

        /// <summary>
        /// Enum Offer for value: offer
        /// </summary>
        Offer = 5,

        /// <summary>
        /// Enum LightningAddress for value: lightning-address
        /// </summary>
        LightningAddress = 6,

        /// <summary>
        /// Enum Lnurl for value: lnurl
        /// </summary>
        Lnurl = 7,

        /// <summary>
        /// Enum Custom for value: custom
        /// </summary>
        Custom = 8
    }


    /// <summary>
    /// Returns a <see cref="TypeEnum"/>
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static TypeEnum TypeEnumFromString(string value)
    {
        // The comparison is ordinal and case-sensitive, so "Ark" does not match; a null value
        // throws NullReferenceException.
        if (value.Equals("ark"))
            return TypeEnum.Ark;

        if (value.Equals("bitcoin"))
            return TypeEnum.Bitcoin;

        if (value.Equals("output-script"))
            return TypeEnum.OutputScript;

        if (value.Equals("invoice"))
            return TypeEnum.Invoice;

        if (value.Equals("offer"))
            return TypeEnum.Offer;

        if (value.Equals("lightning-address"))
            return TypeEnum.LightningAddress;

        if (value.Equals("lnurl"))
            return TypeEnum.Lnurl;

        if (value.Equals("custom"))
            return TypeEnum.Custom;

        // Unknown text throws NotImplementedException, not JsonException. The JSON converter uses
        // the OrDefault variant so it can raise its own error.
        throw new NotImplementedException($"Could not convert value to type TypeEnum: '{value}'");
    }

    /// <summary>
    /// Returns a <see cref="TypeEnum"/>
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static TypeEnum? TypeEnumFromStringOrDefault(string value)
    {
        // This uses the same mapping as TypeEnumFromString and TypeEnumToJsonValue. Adding a
        // member means updating all three.
        if (value.Equals("ark"))
            return TypeEnum.Ark;

        if (value.Equals("bitcoin"))
            return TypeEnum.Bitcoin;

        if (value.Equals("output-script"))
            return TypeEnum.OutputScript;

        if (value.Equals("invoice"))
            return TypeEnum.Invoice;

        if (value.Equals("offer"))
            return TypeEnum.Offer;

        if (value.Equals("lightning-address"))
            return TypeEnum.LightningAddress;

        if (value.Equals("lnurl"))
            return TypeEnum.Lnurl;

        if (value.Equals("custom"))
            return TypeEnum.Custom;

        // Returns null instead of throwing, so the caller decides how an unknown value fails.
        return null;
    }

    /// <summary>
    /// Converts the <see cref="TypeEnum"/> to the json value
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string TypeEnumToJsonValue(TypeEnum value)
    {
        if (value == TypeEnum.Ark)
            return "ark";

        if (value == TypeEnum.Bitcoin)
            return "bitcoin";

        if (value == TypeEnum.OutputScript)
            return "output-script";

        if (value == TypeEnum.Invoice)
            return "invoice";

        if (value == TypeEnum.Offer)
            return "offer";

        if (value == TypeEnum.LightningAddress)
            return "lightning-address";

        if (value == TypeEnum.Lnurl)
            return "lnurl";

        if (value == TypeEnum.Custom)
            return "custom";

        // The members start at 1, so default(TypeEnum), which is 0, matches none of them and ends
        // here.
        throw new NotImplementedException($"Value could not be handled: '{value}'");
    }

    /// <summary>
    /// Gets or Sets Type
    /// </summary>
    [JsonPropertyName("type")]
    public TypeEnum Type { get; set; }
    /// <summary>
    /// Initializes a new instance of the <see cref="PaymentMethod" /> class.
    /// </summary>
    /// <param name="type"></param>
    /// <param name="value"></param>
    [JsonConstructor]
    public PaymentMethod(TypeEnum type, string value)
    {
        // Nothing is checked here; Type may hold an unnamed number and Value may be null.
        Type = type;
        Value = value;
    }
    /// <summary>
    /// Gets or Sets Value
    /// </summary>
    [JsonPropertyName("value")]
    public string Value { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("class PaymentMethod {\n");
        // Appends the member name, such as "OutputScript", not the JSON text "output-script".
        sb.Append("  Type: ").Append(Type).Append("\n");
        sb.Append("  Value: ").Append(Value).Append("\n");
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
        // No property has a rule, so validation always yields nothing.
        yield break;
    }
}
