using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model;

/// <summary>
/// Exit status for the verify-inputs stage. It holds only its type.
/// </summary>
public class ExitTxStatusOneOf : IValidatableObject
{
    /// <summary>
    /// Defines Type
    /// </summary>
    public enum TypeEnum
    {
        /// <summary>
        /// Enum VerifyInputs for value: verify-inputs
        /// </summary>
        VerifyInputs = 1
    }

    /// <summary>
    /// Returns a <see cref="TypeEnum"/>
    /// </summary>
    public static TypeEnum TypeEnumFromString(string value)
    {
        // The match is ordinal and case-sensitive against the hyphenated form.
        if (value.Equals("verify-inputs"))
            return TypeEnum.VerifyInputs;

        // Throws for unknown text. The converter uses the OrDefault form so that it fails with a
        // JsonException instead.
        throw new NotImplementedException("Could not convert value to type TypeEnum: '" + value + "'");
    }

    /// <summary>
    /// Returns a <see cref="TypeEnum"/>
    /// </summary>
    public static TypeEnum? TypeEnumFromStringOrDefault(string value)
    {
        if (value.Equals("verify-inputs"))
            return TypeEnum.VerifyInputs;

        // A null return tells the caller the text is not a known type name.
        return null;
    }

    /// <summary>
    /// Returns a <see cref="string"/>
    /// </summary>
    public static string TypeEnumToJsonValue(TypeEnum value)
    {
        if (value == TypeEnum.VerifyInputs)
            return "verify-inputs";

        // The enum starts at 1, so default(TypeEnum), which is 0, reaches this throw.
        throw new NotImplementedException($"Value could not be handled: '{value}'");
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ExitTxStatusOneOf" /> class.
    /// </summary>
    [JsonConstructor]
    public ExitTxStatusOneOf(TypeEnum type)
    {
        Type = type;
    }

    /// <summary>
    /// Gets or Sets Type
    /// </summary>
    [JsonPropertyName("type")]
    public TypeEnum Type { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("class ExitTxStatusOneOf {\n");
        sb.Append("  Type: ").Append(Type).Append("\n");
        sb.Append("}\n");
        return sb.ToString();
    }

    /// <summary>
    /// To validate
    /// </summary>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // This shape has no validation rules.
        yield break;
    }
}
