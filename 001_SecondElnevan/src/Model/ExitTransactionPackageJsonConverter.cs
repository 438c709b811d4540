/*
 * Converts ExitTransactionPackage to and from JSON with a required exit object and an optional
 * child object. Read collects the two direct properties and hands each value to JsonSerializer
 * with the same options, so whatever converters those options hold for TransactionInfo and
 * ChildTransactionInfo do the nested work. It then insists that exit is present and non-null.
 * WriteProperties always writes exit, and writes child only when its Option is set, either as null
 * or as an object.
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
    /// A Json converter for type <see cref="ExitTransactionPackage" />
    /// </summary>
    public class ExitTransactionPackageJsonConverter : JsonConverter<ExitTransactionPackage>
    {
        /// <summary>
        /// Deserializes json to <see cref="ExitTransactionPackage" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ExitTransactionPackage Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Only property names one level below this depth are read, and the end token at this
            // same depth stops the loop.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<TransactionInfo?> exit = default;
            Option<ChildTransactionInfo?> child = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves onto the value so that JsonSerializer.Deserialize below starts at its
                    // first token.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "child":
                            // Deserialize consumes the whole nested value and leaves the reader on
                            // its last token, so the next Read in the loop continues after it. A
                            // child that comes back null is kept as set-but-null and passed
                            // through unchanged.
                            child = new Option<ChildTransactionInfo?>(JsonSerializer.Deserialize<ChildTransactionInfo>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "exit":
                            // Property order in the JSON does not matter; exit may come before or
                            // after child.
                            exit = new Option<TransactionInfo?>(JsonSerializer.Deserialize<TransactionInfo>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        default:
                            break;
                    }
                }
            }

            if (!exit.IsSet)
                throw new JsonException("Property is required for class ExitTransactionPackage: exit.");

            // Reached when the exit value deserializes to null, as distinct from the key being
            // missing, which the check above reports.
            if (exit.IsSet && exit.Value == null)
                throw new JsonException("Property is not nullable for class ExitTransactionPackage: exit.");

            // child is passed as the Option itself, keeping absent apart from null so that
            // WriteProperties can reproduce the input.
            return new ExitTransactionPackage(exit.Value!, child);
        }

        /// <summary>
        /// Serializes a <see cref="ExitTransactionPackage" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitTransactionPackage"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ExitTransactionPackage exitTransactionPackage, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, exitTransactionPackage, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ExitTransactionPackage" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitTransactionPackage"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitTransactionPackage exitTransactionPackage, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WritePropertyName("exit");
            // exit has no Option wrapper and is written unconditionally, nested through
            // JsonSerializer with the same options.
            JsonSerializer.Serialize(writer, exitTransactionPackage.Exit, jsonSerializerOptions);

            // An unset child is omitted, while a set child that is null is written as "child":
            // null.
            if (exitTransactionPackage.ChildOption.IsSet)
                if (exitTransactionPackage.ChildOption.Value != null)
                {
                    writer.WritePropertyName("child");
                    JsonSerializer.Serialize(writer, exitTransactionPackage.Child, jsonSerializerOptions);
                }
                else
                    writer.WriteNull("child");
        }
    }
}
