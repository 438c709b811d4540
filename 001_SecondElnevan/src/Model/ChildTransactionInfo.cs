/*
 * Holds a JSON object with required "info" and "origin" values and an optional "fee_info", plus a
 * System.Text.Json converter. The optional field is kept in an Option so that three states survive
 * a round trip: never set (key omitted on write), set to null (written as "fee_info": null) and
 * set to a value. Read fills both required fields and the Option from the object's top-level keys
 * and throws JsonException when a required one is missing or null. It passes the fee Option to the
 * constructor unchanged, and WriteProperties then uses its state to decide what to emit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;
using FileParameter = Second.Elnevan.Client.FileParameter;
using OpenAPIDateConverter = Second.Elnevan.Client.OpenAPIDateConverter;

namespace Second.Elnevan.Model;

/// <summary>
/// ChildTransactionInfo
/// </summary>
public class ChildTransactionInfo : IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ChildTransactionInfo" />.
    /// </summary>
    [JsonConstructor]
    public ChildTransactionInfo(TransactionInfo info, ExitTxOrigin origin, Option<FeeInfo?> feeInfo = default)
    {
        Info = info;
        Origin = origin;
        // The default argument leaves the fee state unset, so an instance built without it writes
        // no fee_info key at all, while assigning FeeInfo, even to null, marks it set.
        FeeInfoOption = feeInfo;
    }

    /// <summary>
    /// Gets or Sets Info
    /// </summary>
    [JsonPropertyName("info")]
    public TransactionInfo Info { get; set; }

    /// <summary>
    /// Gets or Sets Origin
    /// </summary>
    [JsonPropertyName("origin")]
    public ExitTxOrigin Origin { get; set; }

    /// <summary>
    /// Used to track the state of FeeInfo
    /// </summary>
    [JsonIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Option<FeeInfo?> FeeInfoOption { get; private set; }

    /// <summary>
    /// Gets or Sets FeeInfo
    /// </summary>
    [JsonPropertyName("fee_info")]
    public FeeInfo? FeeInfo { get { return this.FeeInfoOption.Value; } set { this.FeeInfoOption = new Option<FeeInfo?>(value); } }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("class ChildTransactionInfo {\n");
        sb.Append("  Info: ").Append(Info).Append("\n");
        sb.Append("  Origin: ").Append(Origin).Append("\n");
        // FeeInfo reads through the Option, so an unset fee and a null fee both append nothing
        // after the label.
        sb.Append("  FeeInfo: ").Append(FeeInfo).Append("\n");
        sb.Append("}\n");
        return sb.ToString();
    }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        yield break;
    }
}

/// <summary>
/// A Json converter for type <see cref="ChildTransactionInfo" />
/// </summary>
public class ChildTransactionInfoJsonConverter : JsonConverter<ChildTransactionInfo>
{
    /// <summary>
    /// Deserializes json to <see cref="ChildTransactionInfo" />
    /// </summary>
    /// <param name="utf8JsonReader"></param>
    /// <param name="typeToConvert"></param>
    /// <param name="jsonSerializerOptions"></param>
    /// <returns></returns>
    /// <exception cref="JsonException"></exception>
    public override ChildTransactionInfo Read(ref Utf8JsonReader utf8JsonReader, System.Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
    {
        // Depth of the opening token; the object's keys are one level deeper and its closing token
        // is back at this depth, e.g. 1 and 0 for a top-level object.
        int currentDepth = utf8JsonReader.CurrentDepth;

        if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
        {
            throw new JsonException();
        }

        JsonTokenType startingTokenType = utf8JsonReader.TokenType;

        Option<TransactionInfo> info = default;
        Option<ExitTxOrigin> origin = default;
        // Unlike the two required locals, this one may stay default; that unset state is handed to
        // the constructor as is.
        Option<FeeInfo?> feeInfo = default;

        while (utf8JsonReader.Read())
        {
            if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
            {
                break;
            }

            if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth) 
            {
                break;
            }

            // Keys of nested or unknown values sit deeper than one level and fail this test, so
            // only this object's own keys are matched.
            if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
            {
                string? localVarPropertyName = utf8JsonReader.GetString();
                utf8JsonReader.Read();

                switch (localVarPropertyName)
                {
                    case "info":
                        // Each nested value is read with the same options and leaves the reader on
                        // its last token, so the loop continues after it; a repeated key
                        // overwrites the earlier one.
                        info = new Option<TransactionInfo?>(JsonSerializer.Deserialize<TransactionInfo>(ref utf8JsonReader, jsonSerializerOptions));
                        break;
                    case "origin":
                        origin = new Option<ExitTxOrigin?>(JsonSerializer.Deserialize<ExitTxOrigin>(ref utf8JsonReader, jsonSerializerOptions));
                        break;
                    case "fee_info":
                        // An explicit JSON null yields a set Option holding null, distinct from
                        // the default left when the key is absent.
                        feeInfo = new Option<FeeInfo?>(JsonSerializer.Deserialize<FeeInfo?>(ref utf8JsonReader, jsonSerializerOptions));
                        break;
                    default:
                        break;
                }
            }
        }

        // Only info and origin are checked; fee_info may be absent or null without error, e.g.
        // {"info":{…},"origin":…} builds an instance whose fee state is unset.
        if (!info.IsSet)
            throw new JsonException("Property is required for class ChildTransactionInfo: info.");

        if (!origin.IsSet)
            throw new JsonException("Property is required for class ChildTransactionInfo: origin.");

        if (info.IsSet && info.Value == null)
            throw new JsonException("Property is not nullable for class ChildTransactionInfo: info.");

        if (origin.IsSet && origin.Value == null)
            throw new JsonException("Property is not nullable for class ChildTransactionInfo: origin.");

        // The whole Option is passed rather than its Value, so the absent-versus-null distinction
        // reaches WriteProperties unchanged.
        return new ChildTransactionInfo(info.Value, origin.Value, feeInfo);
    }

    /// <summary>
    /// Serializes a <see cref="ChildTransactionInfo"/>
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="childTransactionInfo"></param>
    /// <param name="jsonSerializerOptions"></param>
    public override void Write(Utf8JsonWriter writer, ChildTransactionInfo childTransactionInfo, JsonSerializerOptions jsonSerializerOptions)
    {
        // WriteProperties emits only the key/value pairs, so this wrapper adds the braces around
        // them.
        writer.WriteStartObject();

        WriteProperties(writer, childTransactionInfo, jsonSerializerOptions);
        writer.WriteEndObject();
    }

    /// <summary>
    /// Serializes a <see cref="ChildTransactionInfo"/>'s properties
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="childTransactionInfo"></param>
    /// <param name="jsonSerializerOptions"></param>
    public void WriteProperties(Utf8JsonWriter writer, ChildTransactionInfo childTransactionInfo, JsonSerializerOptions jsonSerializerOptions)
    {
        // The required fields are always written, in this order, each through the serializer so
        // that their own converters apply.
        writer.WritePropertyName("info");
        JsonSerializer.Serialize(writer, childTransactionInfo.Info, jsonSerializerOptions);
        writer.WritePropertyName("origin");
        JsonSerializer.Serialize(writer, childTransactionInfo.Origin, jsonSerializerOptions);
        // An unset Option skips the key entirely, matching an input that lacked it.
        if (childTransactionInfo.FeeInfoOption.IsSet)
        {
            // A set Option with a value writes the nested object, while one set to null, e.g.
            // after FeeInfo = null, writes an explicit "fee_info": null.
            if (childTransactionInfo.FeeInfoOption.Value != null)
            {
                writer.WritePropertyName("fee_info");
                JsonSerializer.Serialize(writer, childTransactionInfo.FeeInfo, jsonSerializerOptions);
            }
            else
                writer.WriteNull("fee_info");
        }
    }
}
