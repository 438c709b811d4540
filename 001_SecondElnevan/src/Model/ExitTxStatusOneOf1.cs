using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model;

/// <summary>
/// Exit status for the awaiting-input-confirmation stage. The constructor requires both txids and
/// the type.
/// </summary>
public class ExitTxStatusOneOf1 : IValidatableObject
{
    /// <summary>
    /// Defines Type
    /// </summary>
    public enum TypeEnum
    {
        /// <summary>
        /// Enum AwaitingInputConfirmation for value: awaiting-input-confirmation
        /// </summary>
        AwaitingInputConfirmation = 1
    }

    /// <summary>
    /// Returns a <see cref="TypeEnum"/>
    /// </summary>
    public static TypeEnum TypeEnumFromString(string value)
    {
        // The match is ordinal and case-sensitive against the hyphenated form.
        if (value.Equals("awaiting-input-confirmation"))
            return TypeEnum.AwaitingInputConfirmation;

        // Throws for unknown text. The OrDefault form below returns null instead.
        throw new NotImplementedException("Could not convert value to type TypeEnum: '" + value + "'");
    }

    /// <summary>
    /// Returns a <see cref="TypeEnum"/>
    /// </summary>
    public static TypeEnum? TypeEnumFromStringOrDefault(string value)
    {
        if (value.Equals("awaiting-input-confirmation"))
            return TypeEnum.AwaitingInputConfirmation;

        // A null return tells the caller the text is not a known type name.
        return null;
    }

    /// <summary>
    /// Returns a <see cref="string"/>
    /// </summary>
    public static string TypeEnumToJsonValue(TypeEnum value)
    {
        if (value == TypeEnum.AwaitingInputConfirmation)
            return "awaiting-input-confirmation";

        // The enum starts at 1, so default(TypeEnum), which is 0, reaches this throw.
        throw new NotImplementedException($"Value could not be handled: '{value}'");
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ExitTxStatusOneOf1" /> class.
    /// </summary>
    /// <param name="txids">txids (required).</param>
    /// <param name="type">type (required).</param>
    [JsonConstructor]
    public ExitTxStatusOneOf1(List<string> txids, TypeEnum type)
    {
        // The caller's list is stored by reference, so later changes to it show through Txids.
        Txids = txids;
        Type = type;
    }

    /// <summary>
    /// Gets or Sets Type
    /// </summary>
    [JsonPropertyName("type")]
    public TypeEnum Type { get; set; }

    /// <summary>
    /// Gets or Sets Txids
    /// </summary>
    [JsonPropertyName("txids")]
    public List<string> Txids { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("class ExitTxStatusOneOf1 {\n");
        // List<string> does not override ToString, so this prints the list's type name rather than
        // the ids.
        sb.Append("  Txids: ").Append(Txids).Append("\n");
        sb.Append("  Type: ").Append(Type).Append("\n");
        sb.Append("}\n");
        return sb.ToString();
    }

    /// <summary>
    /// To validate
    /// </summary>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        // This shape has no validation rules. An empty txids list is accepted.
        yield break;
    }
}
