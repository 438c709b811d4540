using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model;

/// <summary>
/// Exit transaction origin for a transaction confirmed in a block. Both the block reference and the
/// type are required by the constructor.
/// </summary>
public class ExitTxOriginOneOf2 : IValidatableObject
{
    /// <summary>
    /// Defines Type
    /// </summary>
    public enum TypeEnum
    {
        /// <summary>
        /// Enum Block for value: block
        /// </summary>
        Block = 1
    }

    /// <summary>
    /// Returns a <see cref="TypeEnum"/>
    /// </summary>
    public static TypeEnum TypeEnumFromString(string value)
    {
        // The match is ordinal and case-sensitive. "Block" does not match.
        if (value.Equals("block"))
            return TypeEnum.Block;

        // Throws for unknown text. The converter uses the OrDefault form so that it fails with a
        // JsonException instead.
        throw new NotImplementedException("Could not convert value to type TypeEnum: '" + value + "'");
    }

    /// <summary>
    /// Returns a <see cref="TypeEnum"/>
    /// </summary>
    public static TypeEnum? TypeEnumFromStringOrDefault(string value)
    {
        if (value.Equals("block"))
            return TypeEnum.Block;

        // A null return tells the caller the text is not a known type name.
        return null;
    }

    /// <summary>
    /// Returns a <see cref="string"/>
    /// </summary>
    public static string TypeEnumToJsonValue(TypeEnum value)
    {
        if (value == TypeEnum.Block)
            return "block";

        // The enum starts at 1, so default(TypeEnum), which is 0, ends up here.
        throw new NotImplementedException($"Value could not be handled: '{value}'");
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ExitTxOriginOneOf2" /> class.
    /// </summary>
    /// <param name="confirmedIn">confirmedIn (required).</param>
    /// <param name="type">type (required).</param>
    [JsonConstructor]
    public ExitTxOriginOneOf2(BlockRef confirmedIn, TypeEnum type)
    {
        // The arguments are stored as given. The null checks for confirmed_in are made only in the
        // converter.
        ConfirmedIn = confirmedIn;
        Type = type;
    }

    /// <summary>
    /// Gets or Sets Type
    /// </summary>
    [JsonPropertyName("type")]
    public TypeEnum Type { get; set; }

    /// <summary>
    /// Gets or Sets ConfirmedIn
    /// </summary>
    [JsonPropertyName("confirmed_in")]
    public BlockRef ConfirmedIn { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("class ExitTxOriginOneOf2 {\n");
        // The text comes from BlockRef's own ToString.
        sb.Append("  ConfirmedIn: ").Append(ConfirmedIn).Append("\n");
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
