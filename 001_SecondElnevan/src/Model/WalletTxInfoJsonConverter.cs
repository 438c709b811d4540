/*
 * Reads and writes WalletTxInfo JSON with explicit token handling. Read walks one object and
 * collects each known top-level property into an Option slot. It rejects the payload unless the
 * four required fields are present and non-null. The two optional slots go straight to the
 * constructor, so their set-or-absent state survives. Write and WriteProperties always emit the
 * required fields and emit the optional ones only when their Option is set, writing a JSON null
 * when set to null. As a result, a value that is read and written again keeps absent and null
 * apart.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    public class WalletTxInfoJsonConverter : JsonConverter<WalletTxInfo>
    {
        public WalletTxInfoJsonConverter()
        {
        
        }
        /// <summary>
        /// Deserializes json to <see cref="WalletTxInfo"/>
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override WalletTxInfo Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            int currentDepth = utf8JsonReader.CurrentDepth;
        
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
            {
                throw new JsonException();
            }
        
            JsonTokenType startingTokenType = utf8JsonReader.TokenType;
        
            // Each slot stays at default unless its property is met, and IsSet then separates a
            // missing property from one given as JSON null. Value types use nullable slots so that
            // a JSON null can be held and reported.
            Option<long?> balanceChangeSat = default;
            Option<bool?> isCpfp = default;
            Option<string?> tx = default;
            Option<string?> txid = default;
            Option<BlockRef?> confirmation = default;
            Option<long?> onchainFeeSat = default;
        
            while (utf8JsonReader.Read())
            {
                // Ends at the closing token of the starting container; deeper end tokens are
                // passed over.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Names inside nested values fail this depth test, so only direct members are
                // matched; unknown names fall to the default case.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "balance_change_sat":
                            // GetInt64 throws for a non-numeric token or for a number outside the
                            // long range. Negative values such as -1500 are accepted here.
                            balanceChangeSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? null : utf8JsonReader.GetInt64());
                            break;
                        case "is_cpfp":
                            isCpfp = new Option<bool?>(utf8JsonReader.TokenType == JsonTokenType.Null ? null : utf8JsonReader.GetBoolean());
                            break;
                        case "tx":
                            // A JSON null gives a set slot holding null, which is later reported
                            // as not nullable; a non-string token makes GetString throw.
                            tx = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "txid":
                            txid = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "confirmation":
                            // The nested value is read through the serializer with the same
                            // options, so any converter registered there for BlockRef applies. The
                            // call leaves the reader on the value's last token, and the loop
                            // resumes after it.
                            confirmation = new Option<BlockRef?>(JsonSerializer.Deserialize<BlockRef?>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "onchain_fee_sat":
                            // The converter does not apply the non-negative rule; WalletTxInfo's
                            // Validate reports a negative fee only when it is called.
                            onchainFeeSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? null : utf8JsonReader.GetInt64());
                            break;
                        default:
                            break;
                    }
                }
            }
        
            // All presence checks run before any null checks. So {"balance_change_sat": null} with
            // is_cpfp missing fails because is_cpfp is required, not because of the null.
            if (!balanceChangeSat.IsSet)
                throw new JsonException("Property is required for class WalletTxInfo: balance_change_sat.");
        
            if (!isCpfp.IsSet)
                throw new JsonException("Property is required for class WalletTxInfo: is_cpfp.");
        
            if (!tx.IsSet)
                throw new JsonException("Property is required for class WalletTxInfo: tx.");
        
            if (!txid.IsSet)
                throw new JsonException("Property is required for class WalletTxInfo: txid.");

            if (balanceChangeSat.IsSet)
                if (balanceChangeSat.Value == null)
                    throw new JsonException("Property is not nullable for class WalletTxInfo: balance_change_sat.");

            if (isCpfp.IsSet)
                if (isCpfp.Value == null)
                    throw new JsonException("Property is not nullable for class WalletTxInfo: is_cpfp.");

            if (tx.IsSet && tx.Value == null)
                throw new JsonException("Property is not nullable for class WalletTxInfo: tx.");

            if (txid.IsSet && txid.Value == null)
                throw new JsonException("Property is not nullable for class WalletTxInfo: txid.");

            // Only set, non-null required slots get here, so each unwrap holds. Confirmation and
            // onchainFeeSat are passed as Options, which keeps whether they were present.
            return new WalletTxInfo(balanceChangeSat.Value.Value, isCpfp.Value.Value, tx.Value!, txid.Value!, confirmation, onchainFeeSat);
        }

        /// <summary>
        /// Serializes a <see cref="WalletTxInfo"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="walletTxInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, WalletTxInfo walletTxInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();
        
            WriteProperties(writer, walletTxInfo, jsonSerializerOptions);
            writer.WriteEndObject();
        }
        
        /// <summary>
        /// Serializes the properties of <see cref="WalletTxInfo"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="walletTxInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, WalletTxInfo walletTxInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteNumber("balance_change_sat", walletTxInfo.BalanceChangeSat);
            writer.WriteBoolean("is_cpfp", walletTxInfo.IsCpfp);
            writer.WriteString("tx", walletTxInfo.Tx);
            writer.WriteString("txid", walletTxInfo.Txid);
            // An unset Option omits the property, while a set Option holding null writes an
            // explicit null, mirroring what Read accepted.
            if (walletTxInfo.ConfirmationOption.IsSet)
              if (walletTxInfo.ConfirmationOption.Value != null)
              {
                writer.WritePropertyName("confirmation");
                JsonSerializer.Serialize(writer, walletTxInfo.Confirmation, jsonSerializerOptions);
              }
              else
              {
                writer.WriteNull("confirmation");
              }
            if (walletTxInfo.OnchainFeeSatOption.IsSet)
                if (walletTxInfo.OnchainFeeSatOption.Value != null)
                    writer.WriteNumber("onchain_fee_sat", walletTxInfo.OnchainFeeSatOption.Value.Value);
                else
                    writer.WriteNull("onchain_fee_sat");
        }
    }
}
