/*
 * Reads and writes the request body with a required list of strings, vtxos, and three optional
 * settings: allow_partial, gap_limit and skip_status_check. Read collects each direct child
 * property into an Option, so an absent property stays unset rather than becoming a default value.
 * It then passes the Options themselves to the ImportVtxoRequest constructor. Write reverses this,
 * emitting optional properties only when their Option is set, so a request read without gap_limit
 * is written back without it. Range limits on gap_limit are not enforced here but by the model's
 * Validate method.
 */
using Second.Elnevan.Client;
using OpenAPIDateConverter = Second.Elnevan.Client.OpenAPIDateConverter;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Custom JsonConverter for the ImportVtxoRequest class
    /// </summary>
    public class ImportVtxoRequestJsonConverter : JsonConverter<ImportVtxoRequest>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public ImportVtxoRequestJsonConverter()
        {
        }

        /// <summary>
        /// Returns a ImportVtxoRequest from the Json object
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        public override ImportVtxoRequest Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Only PropertyName tokens exactly one level below this depth belong to this object,
            // and only an end token at this depth finishes it.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<List<string>> vtxos = default;
            Option<bool?> allowPartial = default;
            Option<int?> gapLimit = default;
            Option<bool?> skipStatusCheck = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "vtxos":
                            // A JSON null here gives a set Option holding null, which the
                            // not-nullable check below rejects.
                            vtxos = new Option<List<string>?>(JsonSerializer.Deserialize<List<string>>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "allow_partial":
                            // A null token is kept as an explicit null so the check below can
                            // reject it; any other non-boolean token makes GetBoolean throw.
                            allowPartial = new Option<bool?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (bool?)null : utf8JsonReader.GetBoolean());
                            break;
                        case "gap_limit":
                            // gap_limit is the one optional property that may be null. GetInt32
                            // throws for non-numbers and values outside Int32, but a value such as
                            // 200000 is accepted here and only flagged later by Validate, which
                            // allows 0 to 100000.
                            gapLimit = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "skip_status_check":
                            skipStatusCheck = new Option<bool?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (bool?)null : utf8JsonReader.GetBoolean());
                            break;
                        default:
                            break;
                    }
                }
            }
            // vtxos is the only required property; the other three may be missing entirely.
            if (!vtxos.IsSet)
                throw new JsonException("Property is required for class ImportVtxoRequest: vtxos.");

            if (vtxos.IsSet && vtxos.Value == null)
                throw new JsonException("Property is not nullable for class ImportVtxoRequest: vtxos.");

            // No matching check exists for gap_limit, since an explicit null is allowed for it.
            if (allowPartial.IsSet && allowPartial.Value == null)
                throw new JsonException("Property is not nullable for class ImportVtxoRequest: allow_partial.");

            if (skipStatusCheck.IsSet && skipStatusCheck.Value == null)
                throw new JsonException("Property is not nullable for class ImportVtxoRequest: skip_status_check.");

            // Passing the Options rather than their values keeps the difference between absent and
            // set on the new object.
            return new ImportVtxoRequest(vtxos.Value, allowPartial, gapLimit, skipStatusCheck);
        }

        /// <summary>
        /// Serializes a ImportVtxoRequest
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="importVtxoRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ImportVtxoRequest importVtxoRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, importVtxoRequest, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of ImportVtxoRequest
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="importVtxoRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ImportVtxoRequest importVtxoRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            // These null checks run before any property is written, so a bad value fails without
            // emitting part of the property list. An optional assigned null through its setter is
            // still IsSet and ends up here.
            if (importVtxoRequest.AllowPartialOption.IsSet)
                if (importVtxoRequest.AllowPartial == null)
                    throw new JsonException("Cannot write null property ImportVtxoRequest.AllowPartial to non-nullable JSON property 'allow_partial'.");

            if (importVtxoRequest.SkipStatusCheckOption.IsSet)
                if (importVtxoRequest.SkipStatusCheck == null)
                    throw new JsonException("Cannot write null property ImportVtxoRequest.SkipStatusCheck to non-nullable JSON property 'skip_status_check'.");

            writer.WritePropertyName("vtxos");
            JsonSerializer.Serialize(writer, importVtxoRequest.Vtxos, jsonSerializerOptions);

            // The check above guarantees a value, so .Value! cannot meet a null here.
            if (importVtxoRequest.AllowPartialOption.IsSet)
                writer.WriteBoolean("allow_partial", importVtxoRequest.AllowPartialOption.Value!.Value);

            // Unlike the two booleans, a set but null gap_limit is written as JSON null rather
            // than rejected, matching what Read accepts.
            if (importVtxoRequest.GapLimitOption.IsSet)
                if (importVtxoRequest.GapLimitOption.Value != null)
                    writer.WriteNumber("gap_limit", importVtxoRequest.GapLimitOption.Value.Value);
                else
                    writer.WriteNull("gap_limit");

            if (importVtxoRequest.SkipStatusCheckOption.IsSet)
                writer.WriteBoolean("skip_status_check", importVtxoRequest.SkipStatusCheckOption.Value!.Value);
        }
    }
}
