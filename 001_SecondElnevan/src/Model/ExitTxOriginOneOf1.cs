using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model;

/// <summary>
/// Exit transaction origin for the mempool case. It holds only its type and has no block reference.
/// </summary>
public class ExitTxOriginOneOf1 : IValidatableObject
{
    /// <summary>
    /// Defines Type
    /// </summary>
    public enum TypeEnum
    {
        /// <summary>
        /// Enum Mempool for value: mempool
        /// </summary>
        Mempool = 1
    }

    /// <summary>
    /// Returns a <see cref="TypeEnum"/>
    /// </summary>
    public static TypeEnum TypeEnumFromString(string value)
    {
        // The match is ordinal and case-sensitive, so "Mempool" is not accepted.
        if (value.Equals("mempool"))
            return TypeEnum.Mempool;

        // Throws for unknown text. The converter calls the OrDefault variant so it can raise
        // JsonException instead.
        throw new NotImplementedException("Could not convert value to type TypeEnum: '" + value + "'");
    }

    /// <summary>
    /// Returns a <see cref="TypeEnum"/>
    /// </summary>
    public static TypeEnum? TypeEnumFromStringOrDefault(string value)
    {
        if (value.Equals("mempool"))
            return TypeEnum.Mempool;

        // A null return tells the caller the text is not a known type name.
        return null;
    }

    /// <summary>
    /// Returns a <see cref="string"/>
    /// </summary>
    public static string TypeEnumToJsonValue(TypeEnum value)
    {
        if (value == TypeEnum.Mempool)
            return "mempool";

        // The enum starts at 1, so default(TypeEnum), which is 0, is not a member and reaches this
        // throw.
        throw new NotImplementedException($"Value could not be handled: '{value}'");
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ExitTxOriginOneOf1" /> class.
    /// </summary>
    [JsonConstructor]
    public ExitTxOriginOneOf1(TypeEnum type)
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
        sb.Append("class ExitTxOriginOneOf1 {\n");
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
