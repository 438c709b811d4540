using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// The exit process is currently processing its transactions
    /// </summary>
    public class ExitStateOneOf1 : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExitStateOneOf1" /> class.
        /// </summary>
        /// <param name="tipHeight">The height of the chain-tip that we know</param>
        /// <param name="transactions">The transactions that we need to get confirmed on chain</param>
        /// <param name="type">type</param>
        [JsonConstructor]
        public ExitStateOneOf1(int tipHeight, List<ExitTx> transactions, TypeEnum type)
        {
            // The list is stored as given, with no null or emptiness check. Only the JSON
            // converter rejects a null list.
            TipHeight = tipHeight;
            Transactions = transactions;
            Type = type;
        }

        /// <summary>
        /// Defines Type
        /// </summary>
        public enum TypeEnum
        {
            /// <summary>
            /// Enum Processing for "processing"
            /// </summary>
            Processing = 1
        }

        /// <summary>
        /// Returns a TypeEnum
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>
        public static TypeEnum TypeEnumFromString(string value)
        {
            // Only the exact, case-sensitive string "processing" is accepted. Anything else throws
            // NotImplementedException rather than JsonException.
            if (value.Equals("processing"))
                return TypeEnum.Processing;
    
            throw new NotImplementedException($"Could not convert value to type TypeEnum: '{value}'");
        }

        /// <summary>
        /// Returns a TypeEnum?
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static TypeEnum? TypeEnumFromStringOrDefault(string value)
        {
            if (value.Equals("processing"))
                return TypeEnum.Processing;
    
            return null;
        }

        /// <summary>
        /// Converts the TypeEnum to the json value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>
        public static string TypeEnumToJsonValue(TypeEnum value)
        {
            // TypeEnum has no member for 0, so a Type of 0 throws here and, through
            // WriteProperties, on serialization.
            if (value == TypeEnum.Processing)
                return "processing";

            throw new NotImplementedException($"Value could not be handled: '{value}'");
        }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [JsonPropertyName("type")]
        public TypeEnum Type { get; set; }

        /// <summary>
        /// The height of the chain-tip that we know
        /// </summary>
        /// <example>832940</example>
        [JsonPropertyName("tip_height")]
        public int TipHeight { get; set; }

        /// <summary>
        /// The transactions that we need to get confirmed on chain
        /// </summary>
        [JsonPropertyName("transactions")]
        public List<ExitTx> Transactions { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ExitStateOneOf1 {\n");
            sb.Append("  TipHeight: ").Append(TipHeight).Append("\n");
            // List<T> does not override ToString, so this prints the list's type name, not its
            // items.
            sb.Append("  Transactions: ").Append(Transactions).Append("\n");
            sb.Append("  Type: ").Append(Type).Append("\n");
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
            // TipHeight (int) minimum
            if (TipHeight < 0)
            {
                // Zero passes. The converter never calls Validate, and no ExitTx in Transactions
                // is checked here.
                yield return new ValidationResult("Invalid value for TipHeight, must be a value greater than or equal to 0.", new [] { "TipHeight" });
            }
            yield break;
        }
    }

    /// <summary>
    /// A Json converter for type ExitStateOneOf1
    /// </summary>
    public class ExitStateOneOf1JsonConverter : JsonConverter<ExitStateOneOf1>
    {
        /// <summary>
        /// Deserializes json to <see cref="ExitStateOneOf1"/>
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        public override ExitStateOneOf1 Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // IsSet false means the property never appeared, while a null Value means it appeared
            // as JSON null. The checks below report these differently.
            Option<int?> tipHeight = default;
            Option<List<ExitTx>?> transactions = default;
            Option<ExitStateOneOf1.TypeEnum?> type = default;

            while (utf8JsonReader.Read())
            {
                if ((startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth) ||
                    (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth))
                    break;

                // Only property names one level below the opening token are matched. An unknown
                // property's nested tokens are walked by the loop and ignored here.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    // If a property appears twice, the last occurrence wins.
                    switch (propertyName)
                    {
                        case "tip_height":
                            // GetInt32 throws if the token is not a number or does not fit in an
                            // int.
                            tipHeight = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "transactions":
                            // The list is read with the caller's options, so each ExitTx goes
                            // through whatever converter those options register. A JSON null gives
                            // null and is rejected below, while an empty array is accepted.
                            transactions = new Option<List<ExitTx>?>(JsonSerializer.Deserialize<List<ExitTx>>(ref utf8JsonReader, jsonSerializerOptions)!);
                            break;
                        case "type":
                            string? typeRawValue = utf8JsonReader.GetString();
                            // A JSON null type leaves type unset, so it is reported as missing,
                            // not as null.
                            if (typeRawValue != null)
                            {
                                ExitStateOneOf1.TypeEnum? typeParsedValue = ExitStateOneOf1.TypeEnumFromStringOrDefault(typeRawValue);
                                // Any string other than "processing" throws, so a value of another
                                // state never parses as this shape.
                                if (typeParsedValue == null)
                                    throw new JsonException();
                                type = new Option<ExitStateOneOf1.TypeEnum?>(typeParsedValue);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            // Missing properties are reported before null ones.
            if (tipHeight.IsSet == false)
                throw new JsonException("Property is required for class ExitStateOneOf1: tip_height.");    

            if (transactions.IsSet == false)
                throw new JsonException("Property is required for class ExitStateOneOf1: transactions.");    

            if (type.IsSet == false)
                throw new JsonException("Property is required for class ExitStateOneOf1: type.");    

            if (tipHeight.IsSet && tipHeight.Value == null)
                throw new JsonException("Property is not nullable for class ExitStateOneOf1: tip_height.");

            if (transactions.IsSet && transactions.Value == null)
                throw new JsonException("Property is not nullable for class ExitStateOneOf1: transactions.");

            if (type.IsSet && type.Value == null)
                throw new JsonException("Property is not nullable for class ExitStateOneOf1: type.");

            #pragma warning disable CS8629 // Nullable value type may be null.
            // The checks above guarantee all three values are present, which is why the nullable
            // warning can be suppressed.
            ExitStateOneOf1 exitStateOneOf1 = new ExitStateOneOf1(tipHeight.Value.Value, transactions.Value!, type.Value.Value);
            #pragma warning restore CS8629 // Nullable value type may be null.

            return exitStateOneOf1;
        }

        /// <summary>
        /// Serializes a <see cref="ExitStateOneOf1"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitStateOneOf1"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ExitStateOneOf1 exitStateOneOf1, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, exitStateOneOf1, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ExitStateOneOf1"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitStateOneOf1"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitStateOneOf1 exitStateOneOf1, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteNumber("tip_height", exitStateOneOf1.TipHeight);
            writer.WritePropertyName("transactions");
            // The list is written with the caller's options. A null list is written as JSON null,
            // which Read then rejects.
            JsonSerializer.Serialize(writer, exitStateOneOf1.Transactions, jsonSerializerOptions);
            string? typeRawValue = ExitStateOneOf1.TypeEnumToJsonValue(exitStateOneOf1.Type);
            writer.WriteString("type", typeRawValue);
        }
    }
}
