using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using FileParameter = Second.Elnevan.Client.FileParameter;
using OpenAPIDateConverter = Second.Elnevan.Client.OpenAPIDateConverter;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// Bip321UriQuery
    /// </summary>
    public class Bip321UriQuery : IValidatableObject
    {
        /// <summary>
        /// Gets or Sets UppercaseOption
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Client.Option<bool?> UppercaseOption { get; private set; }

        /// <summary>
        /// Gets or Sets Uppercase
        /// </summary>
        [JsonPropertyName("uppercase")]
        public bool? Uppercase { get { return this.UppercaseOption.Value; } set { this.UppercaseOption = new(value); } }

        /// <summary>
        /// Initializes a new instance of the <see cref="Bip321UriQuery" /> class.
        /// </summary>
        /// <param name="uppercase">uppercase (optional)</param>
        [JsonConstructor]
        public Bip321UriQuery(Client.Option<bool?> uppercase = default)
        {
            // A default Option is unset. The Uppercase setter always marks it set, even when given
            // null, so assigning null changes what is written.
            UppercaseOption = uppercase;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class Bip321UriQuery {\n");
            sb.Append("  Uppercase: ").Append(Uppercase).Append("\n");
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
            // No rules exist for this field; every state, including unset and null, is valid.
            yield break;
        }
    }

    /// <summary>
    /// A Json converter for type <see cref="Bip321UriQuery" />
    /// </summary>
    public class Bip321UriQueryJsonConverter : JsonConverter<Bip321UriQuery>
    {
        /// <summary>
        /// The Deserialize method of the <see cref="Bip321UriQueryJsonConverter" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        public override Bip321UriQuery Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth is recorded so only top-level names are read and the loop stops at the end
            // token matching the start.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Stays unset when the key is absent, so reading and then writing back omits it. An
            // explicit null is kept as set and written back as null.
            Client.Option<bool?> uppercase = default;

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
                        case "uppercase":
                            // GetBoolean accepts only true or false tokens; a string such as
                            // "true" or a number throws.
                            uppercase = new Client.Option<bool?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (bool?)null : utf8JsonReader.GetBoolean());
                            break;
                        default:
                            break;
                    }
                }
            }
            // No required or null checks apply, so an empty object yields a query with Uppercase
            // unset.
            return new Bip321UriQuery(uppercase);
        }

        /// <summary>
        /// The Write method of the <see cref="Bip321UriQueryJsonConverter" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="bip321UriQuery"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, Bip321UriQuery bip321UriQuery, JsonSerializerOptions jsonSerializerOptions)
        {
            // WriteProperties is separate so the field can also be added to an object a caller
            // already has open.
            writer.WriteStartObject();

            WriteProperties(writer, bip321UriQuery, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// The WriteProperties method of the <see cref="Bip321UriQueryJsonConverter" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="bip321UriQuery"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, Bip321UriQuery bip321UriQuery, JsonSerializerOptions jsonSerializerOptions)
        {
            // Three states map to three outputs. Unset omits the key, set to null writes
            // "uppercase": null, and set to a value writes the boolean.
            if (bip321UriQuery.UppercaseOption.IsSet)
                if (bip321UriQuery.UppercaseOption.Value != null)
                    writer.WriteBoolean("uppercase", bip321UriQuery.UppercaseOption.Value.Value);
                else
                    writer.WriteNull("uppercase");
        }
    }
}
