/*
 * Balance holds nine satoshi amounts as 64-bit integers, and BalanceJsonConverter maps them to and
 * from a JSON object with snake_case keys. On reading, Read walks the tokens of one object and
 * collects each known key into an Option, which records whether the key appeared at all as well as
 * its value. It then requires every key to be present and non-null before it calls the
 * constructor. Range checking is separate: neither the constructor nor Read rejects negative
 * amounts, so callers must run the IValidatableObject check to catch them. Write always emits all
 * nine keys as plain numbers in a fixed order.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel.DataAnnotations;
using FileParameter = Second.Elnevan.Client.FileParameter;
using OpenAPIDateConverter = Second.Elnevan.Client.OpenAPIDateConverter;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// Balance
    /// </summary>
    public class Balance : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Balance" /> class.
        /// </summary>
        /// <param name="claimableLightningReceiveSat">claimableLightningReceiveSat (required)</param>
        /// <param name="needsRefreshSat">needsRefreshSat (required)</param>
        /// <param name="pendingArkoorSendSat">pendingArkoorSendSat (required)</param>
        /// <param name="pendingBoardSat">pendingBoardSat (required)</param>
        /// <param name="pendingExitSat">pendingExitSat (required)</param>
        /// <param name="pendingInRoundSat">pendingInRoundSat (required)</param>
        /// <param name="pendingLightningSendSat">pendingLightningSendSat (required)</param>
        /// <param name="pendingOffboardSat">pendingOffboardSat (required)</param>
        /// <param name="spendableSat">spendableSat (required)</param>
        [JsonConstructor]
        public Balance(long claimableLightningReceiveSat, long needsRefreshSat, long pendingArkoorSendSat, long pendingBoardSat, long pendingExitSat, long pendingInRoundSat, long pendingLightningSendSat, long pendingOffboardSat, long spendableSat)
        {
            // Values are stored as given, with no range check, so a negative amount is accepted
            // here and is only reported later by Validate.
            ClaimableLightningReceiveSat = claimableLightningReceiveSat;
            NeedsRefreshSat = needsRefreshSat;
            PendingArkoorSendSat = pendingArkoorSendSat;
            PendingBoardSat = pendingBoardSat;
            PendingExitSat = pendingExitSat;
            PendingInRoundSat = pendingInRoundSat;
            PendingLightningSendSat = pendingLightningSendSat;
            PendingOffboardSat = pendingOffboardSat;
            SpendableSat = spendableSat;
        }

        /// <summary>
        /// Gets or Sets ClaimableLightningReceiveSat
        /// </summary>
        [JsonPropertyName("claimable_lightning_receive_sat")]
        public long ClaimableLightningReceiveSat { get; set; }

        /// <summary>
        /// Gets or Sets NeedsRefreshSat
        /// </summary>
        [JsonPropertyName("needs_refresh_sat")]
        public long NeedsRefreshSat { get; set; }

        /// <summary>
        /// Gets or Sets PendingArkoorSendSat
        /// </summary>
        [JsonPropertyName("pending_arkoor_send_sat")]
        public long PendingArkoorSendSat { get; set; }

        /// <summary>
        /// Gets or Sets PendingBoardSat
        /// </summary>
        [JsonPropertyName("pending_board_sat")]
        public long PendingBoardSat { get; set; }

        /// <summary>
        /// Gets or Sets PendingExitSat
        /// </summary>
        [JsonPropertyName("pending_exit_sat")]
        public long PendingExitSat { get; set; }

        /// <summary>
        /// Gets or Sets PendingInRoundSat
        /// </summary>
        [JsonPropertyName("pending_in_round_sat")]
        public long PendingInRoundSat { get; set; }

        /// <summary>
        /// Gets or Sets PendingLightningSendSat
        /// </summary>
        [JsonPropertyName("pending_lightning_send_sat")]
        public long PendingLightningSendSat { get; set; }

        /// <summary>
        /// Gets or Sets PendingOffboardSat
        /// </summary>
        [JsonPropertyName("pending_offboard_sat")]
        public long PendingOffboardSat { get; set; }

        /// <summary>
        /// Gets or Sets SpendableSat
        /// </summary>
        [JsonPropertyName("spendable_sat")]
        public long SpendableSat { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Produces one "Name: value" line per property, each ending in "\n", wrapped in "class
            // Balance {" and "}". For example, a SpendableSat of 1500 gives the line "
            // SpendableSat: 1500".
            StringBuilder sb = new StringBuilder();
            sb.Append("class Balance {\n");
            sb.Append("  ClaimableLightningReceiveSat: ").Append(ClaimableLightningReceiveSat).Append("\n");
            sb.Append("  NeedsRefreshSat: ").Append(NeedsRefreshSat).Append("\n");
            sb.Append("  PendingArkoorSendSat: ").Append(PendingArkoorSendSat).Append("\n");
            sb.Append("  PendingBoardSat: ").Append(PendingBoardSat).Append("\n");
            sb.Append("  PendingExitSat: ").Append(PendingExitSat).Append("\n");
            sb.Append("  PendingInRoundSat: ").Append(PendingInRoundSat).Append("\n");
            sb.Append("  PendingLightningSendSat: ").Append(PendingLightningSendSat).Append("\n");
            sb.Append("  PendingOffboardSat: ").Append(PendingOffboardSat).Append("\n");
            sb.Append("  SpendableSat: ").Append(SpendableSat).Append("\n");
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
            // Each of the nine checks runs on its own and does not stop the others. Two negative
            // fields therefore yield two results, each naming its property as the member. Zero
            // passes every check, because only values below 0 are rejected.
            if (this.ClaimableLightningReceiveSat < 0)
            {
                yield return new ValidationResult("Invalid value for ClaimableLightningReceiveSat, must be a value greater than or equal to 0.", new [] { "ClaimableLightningReceiveSat" });
            }

            if (this.NeedsRefreshSat < 0)
            {
                yield return new ValidationResult("Invalid value for NeedsRefreshSat, must be a value greater than or equal to 0.", new [] { "NeedsRefreshSat" });
            }

            if (this.PendingArkoorSendSat < 0)
            {
                yield return new ValidationResult("Invalid value for PendingArkoorSendSat, must be a value greater than or equal to 0.", new [] { "PendingArkoorSendSat" });
            }

            if (this.PendingBoardSat < 0)
            {
                yield return new ValidationResult("Invalid value for PendingBoardSat, must be a value greater than or equal to 0.", new [] { "PendingBoardSat" });
            }

            if (this.PendingExitSat < 0)
            {
                yield return new ValidationResult("Invalid value for PendingExitSat, must be a value greater than or equal to 0.", new [] { "PendingExitSat" });
            }

            if (this.PendingInRoundSat < 0)
            {
                yield return new ValidationResult("Invalid value for PendingInRoundSat, must be a value greater than or equal to 0.", new [] { "PendingInRoundSat" });
            }

            if (this.PendingLightningSendSat < 0)
            {
                yield return new ValidationResult("Invalid value for PendingLightningSendSat, must be a value greater than or equal to 0.", new [] { "PendingLightningSendSat" });
            }

            if (this.PendingOffboardSat < 0)
            {
                yield return new ValidationResult("Invalid value for PendingOffboardSat, must be a value greater than or equal to 0.", new [] { "PendingOffboardSat" });
            }

            if (this.SpendableSat < 0)
            {
                yield return new ValidationResult("Invalid value for SpendableSat, must be a value greater than or equal to 0.", new [] { "SpendableSat" });
            }

            // If every amount is zero or more, the sequence ends here with no results, which
            // validators treat as success.
            yield break;
        }
    }

    /// <summary>
    /// A Json converter for type <see cref="Balance" />
    /// </summary>
    public class BalanceJsonConverter : JsonConverter<Balance>
    {
        /// <summary>
        /// The Deserialize method of the <see cref="BalanceJsonConverter" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        public override Balance Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The depth of the opening token is recorded so the loop can tell this object's own
            // keys and closing token apart from those of nested values.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Read must be called with the reader positioned on the opening token. Any other
            // token, such as a bare number or null, is rejected here.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            // An array start is also let through. Its elements sit one level down but are never
            // property names at that depth, so nothing is collected and the first required-key
            // check below throws.
            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // A default Option has IsSet false. This lets the checks after the loop tell a missing
            // key (never assigned) apart from one sent as JSON null (assigned with a null value).
            Client.Option<long?> claimableLightningReceiveSat = default;
            Client.Option<long?> needsRefreshSat = default;
            Client.Option<long?> pendingArkoorSendSat = default;
            Client.Option<long?> pendingBoardSat = default;
            Client.Option<long?> pendingExitSat = default;
            Client.Option<long?> pendingInRoundSat = default;
            Client.Option<long?> pendingLightningSendSat = default;
            Client.Option<long?> pendingOffboardSat = default;
            Client.Option<long?> spendableSat = default;

            // The loop reads until the matching end token at the starting depth. If the input runs
            // out first, Read returns false and the loop stops, and the required-key checks then
            // report whatever was not seen.
            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only keys exactly one level below the start count. In {"a":{"spendable_sat":1}},
                // the inner key sits two levels down and is skipped, so it cannot fill the outer
                // field.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // This advances from the key to its value, so the switch below reads the value
                    // token. For an unknown key whose value is an object or array, the outer loop
                    // then walks through its tokens, and the depth test keeps its keys from being
                    // picked up.
                    utf8JsonReader.Read();

                    // A repeated key overwrites the earlier Option, so the last occurrence wins.
                    // Keys are matched case-sensitively by the switch, and unknown keys fall to
                    // the default case and are ignored.
                    switch (propertyName)
                    {
                        case "claimable_lightning_receive_sat":
                            // A JSON null is stored as a set Option holding null, which is
                            // rejected later with the "not nullable" message. A non-null value
                            // goes through GetInt64, which throws if the token is not a number,
                            // for example the string "5", or if the number is not an integer that
                            // fits in a long, such as 1.5.
                            claimableLightningReceiveSat = new Client.Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "needs_refresh_sat":
                            needsRefreshSat = new Client.Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "pending_arkoor_send_sat":
                            pendingArkoorSendSat = new Client.Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "pending_board_sat":
                            pendingBoardSat = new Client.Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "pending_exit_sat":
                            pendingExitSat = new Client.Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "pending_in_round_sat":
                            pendingInRoundSat = new Client.Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "pending_lightning_send_sat":
                            pendingLightningSendSat = new Client.Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "pending_offboard_sat":
                            pendingOffboardSat = new Client.Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "spendable_sat":
                            spendableSat = new Client.Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        // Unrecognised keys are skipped, so extra fields added by a newer server
                        // payload do not cause failures.
                        default:
                            break;
                    }
                }
            }

            // Missing-key checks run before the null checks. When a key is absent, the error names
            // it as required rather than as null. The first missing key in this fixed order is the
            // only one reported.
            if (!claimableLightningReceiveSat.IsSet)
                throw new JsonException("Property is required for class Balance: claimable_lightning_receive_sat.");

            if (!needsRefreshSat.IsSet)
                throw new JsonException("Property is required for class Balance: needs_refresh_sat.");

            if (!pendingArkoorSendSat.IsSet)
                throw new JsonException("Property is required for class Balance: pending_arkoor_send_sat.");

            if (!pendingBoardSat.IsSet)
                throw new JsonException("Property is required for class Balance: pending_board_sat.");

            if (!pendingExitSat.IsSet)
                throw new JsonException("Property is required for class Balance: pending_exit_sat.");

            if (!pendingInRoundSat.IsSet)
                throw new JsonException("Property is required for class Balance: pending_in_round_sat.");

            if (!pendingLightningSendSat.IsSet)
                throw new JsonException("Property is required for class Balance: pending_lightning_send_sat.");

            if (!pendingOffboardSat.IsSet)
                throw new JsonException("Property is required for class Balance: pending_offboard_sat.");

            if (!spendableSat.IsSet)
                throw new JsonException("Property is required for class Balance: spendable_sat.");

            // By this point every Option is known to be set, so these checks only separate an
            // explicit JSON null from a real number. For example, {"spendable_sat":null,...} with
            // all other keys present fails here.
            if (claimableLightningReceiveSat.IsSet && claimableLightningReceiveSat.Value == null)
                throw new JsonException("Property is not nullable for class Balance: claimable_lightning_receive_sat.");

            if (needsRefreshSat.IsSet && needsRefreshSat.Value == null)
                throw new JsonException("Property is not nullable for class Balance: needs_refresh_sat.");

            if (pendingArkoorSendSat.IsSet && pendingArkoorSendSat.Value == null)
                throw new JsonException("Property is not nullable for class Balance: pending_arkoor_send_sat.");

            if (pendingBoardSat.IsSet && pendingBoardSat.Value == null)
                throw new JsonException("Property is not nullable for class Balance: pending_board_sat.");

            if (pendingExitSat.IsSet && pendingExitSat.Value == null)
                throw new JsonException("Property is not nullable for class Balance: pending_exit_sat.");

            if (pendingInRoundSat.IsSet && pendingInRoundSat.Value == null)
                throw new JsonException("Property is not nullable for class Balance: pending_in_round_sat.");

            if (pendingLightningSendSat.IsSet && pendingLightningSendSat.Value == null)
                throw new JsonException("Property is not nullable for class Balance: pending_lightning_send_sat.");

            if (pendingOffboardSat.IsSet && pendingOffboardSat.Value == null)
                throw new JsonException("Property is not nullable for class Balance: pending_offboard_sat.");

            if (spendableSat.IsSet && spendableSat.Value == null)
                throw new JsonException("Property is not nullable for class Balance: spendable_sat.");

            // Because the checks above ensure each Option is set and holds a number, each
            // Value!.Value unwraps to a long. Amounts are passed through as read, negatives
            // included.
            return new Balance(claimableLightningReceiveSat.Value!.Value, needsRefreshSat.Value!.Value, pendingArkoorSendSat.Value!.Value, pendingBoardSat.Value!.Value, pendingExitSat.Value!.Value, pendingInRoundSat.Value!.Value, pendingLightningSendSat.Value!.Value, pendingOffboardSat.Value!.Value, spendableSat.Value!.Value);
        }

        /// <summary>
        /// The Write method of the <see cref="BalanceJsonConverter" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="balance"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, Balance balance, JsonSerializerOptions jsonSerializerOptions)
        {
            // Write opens the object itself and WriteProperties adds only the name/value pairs.
            // WriteProperties therefore needs an object already open on the writer, and Write must
            // close it afterwards.
            writer.WriteStartObject();

            WriteProperties(writer, balance, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// The WriteProperties method of the <see cref="BalanceJsonConverter" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="balance"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, Balance balance, JsonSerializerOptions jsonSerializerOptions)
        {
            // All nine keys are written on every call, with no null or range handling, because the
            // properties are non-nullable longs. The output keeps the same key names Read expects,
            // so a written Balance reads back to equal values.
            writer.WriteNumber("claimable_lightning_receive_sat", balance.ClaimableLightningReceiveSat);
            writer.WriteNumber("needs_refresh_sat", balance.NeedsRefreshSat);
            writer.WriteNumber("pending_arkoor_send_sat", balance.PendingArkoorSendSat);
            writer.WriteNumber("pending_board_sat", balance.PendingBoardSat);
            writer.WriteNumber("pending_exit_sat", balance.PendingExitSat);
            writer.WriteNumber("pending_in_round_sat", balance.PendingInRoundSat);
            writer.WriteNumber("pending_lightning_send_sat", balance.PendingLightningSendSat);
            writer.WriteNumber("pending_offboard_sat", balance.PendingOffboardSat);
            writer.WriteNumber("spendable_sat", balance.SpendableSat);
        }
    }
}
