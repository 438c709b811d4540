/*
 * Converts ExitProgressResponse to and from JSON with System.Text.Json. Read walks the tokens of
 * one object, keeps only its direct properties in Option holders, then rejects missing or null
 * required fields before calling the constructor. Write opens an object and hands off to
 * WriteProperties, which emits claimable_height only when its Option was set, so an absent field
 * stays absent on a round trip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="ExitProgressResponse" />
    /// </summary>
    public class ExitProgressResponseJsonConverter : JsonConverter<ExitProgressResponse>
    {
        /// <summary>
        /// Deserializes json to <see cref="ExitProgressResponse" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ExitProgressResponse Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token; the loop uses it to find the matching closing token and
            // to tell direct properties, one level deeper, from nested ones.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // An array start is also accepted, but an array has no property names at depth plus
            // one, so for input such as [{"done":true}] nothing is captured and the required check
            // for done throws.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Each holder starts at default, which the checks after the loop treat as not present;
            // a repeated property overwrites the earlier value.
            Option<bool?> done = default;
            Option<List<ExitProgressStatus>?> exits = default;
            Option<int?> claimableHeight = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Names inside nested values, such as those of each exits element or of an unknown
                // property's object, fail this depth test and are passed over.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves from the property name onto its value token, which the cases below
                    // read.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "claimable_height":
                            // A JSON null is kept as a set holder with no value; GetInt32 throws
                            // for a non-number token or a number outside Int32 range.
                            claimableHeight = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "done":
                            // GetBoolean accepts only true or false tokens; a null is recorded
                            // here and rejected after the loop.
                            done = new Option<bool?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (bool?)null : utf8JsonReader.GetBoolean());
                            break;
                        case "exits":
                            // The serializer reads the whole array with the same options and
                            // leaves the reader on its closing bracket, so the loop carries on
                            // after it.
                            exits = new Option<List<ExitProgressStatus>?>(JsonSerializer.Deserialize<List<ExitProgressStatus>>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        default:
                            break;
                    }
                }
            }

            // Missing fields are reported before null ones; {"exits":[]} fails here on done.
            if (!done.IsSet)
                throw new JsonException("Property is required for class ExitProgressResponse: done.");

            if (!exits.IsSet)
                throw new JsonException("Property is required for class ExitProgressResponse: exits.");

            if (done.IsSet && done.Value == null)
                throw new JsonException("Property is not nullable for class ExitProgressResponse: done.");

            if (exits.IsSet && exits.Value == null)
                throw new JsonException("Property is not nullable for class ExitProgressResponse: exits.");

            // claimableHeight is passed as its Option so Write can later tell an omitted value
            // from an explicit null.
            return new ExitProgressResponse(done.Value!.Value, exits.Value!, claimableHeight);
        }

        /// <summary>
        /// Serializes a <see cref="ExitProgressResponse" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitProgressResponse"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ExitProgressResponse exitProgressResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, exitProgressResponse, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ExitProgressResponse" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitProgressResponse"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitProgressResponse exitProgressResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteBoolean("done", exitProgressResponse.Done);
            writer.WritePropertyName("exits");
            JsonSerializer.Serialize(writer, exitProgressResponse.Exits, jsonSerializerOptions);

            // Three cases: an unset Option writes nothing, a set null writes "claimable_height":
            // null, and a set value such as 12 writes the number 12.
            if (exitProgressResponse.ClaimableHeightOption.IsSet)
                if (exitProgressResponse.ClaimableHeightOption.Value != null)
                    writer.WriteNumber("claimable_height", exitProgressResponse.ClaimableHeightOption.Value!.Value);
                else
                    writer.WriteNull("claimable_height");
        }
    }
}
