/*
 * Converts CreateWalletRequest to and from a JSON object in which network is required and seven
 * other fields are optional. Read collects each direct property into an Option, so a field left
 * out, a field sent as null and a field with a value stay distinct. Only network is checked; the
 * rest are passed to the constructor still wrapped. WriteProperties mirrors this: network is
 * always written as a string produced by BarkNetworkValueConverter, and each optional field is
 * written with its value, written as null, or left out, according to its Option.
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
    /// A Json converter for type <see cref="CreateWalletRequest" />
    /// </summary>
    public class CreateWalletRequestJsonConverter : JsonConverter<CreateWalletRequest>
    {
        /// <summary>
        /// Deserializes json to <see cref="CreateWalletRequest" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override CreateWalletRequest Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Opening token depth; the loop ends at the end token on this depth and reads only
            // names one level deeper.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Any start other than an object or array opening token is rejected.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // All eight start unset; reading a field sets its Option even when the JSON value is
            // null.
            Option<BarkNetwork?> network = default;
            Option<string?> arkServer = default;
            Option<string?> arkServerAccessToken = default;
            Option<int?> birthdayHeight = default;
            Option<ChainSourceConfig?> chainSource = default;
            Option<bool?> force = default;
            Option<int?> gapLimit = default;
            Option<string?> mnemonic = default;

            while (utf8JsonReader.Read())
            {
                // Stopping on the matching end token leaves the reader where the caller expects it
                // after the converter returns.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Names inside nested values such as chain_source sit more than one level below
                // the start and are skipped here.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Advances onto the value for the switch to read.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "ark_server":
                            // GetString returns null for a JSON null token, so an explicit null is
                            // kept as a set Option holding null; a number or other non-string
                            // token makes GetString throw.
                            arkServer = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "ark_server_access_token":
                            arkServerAccessToken = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "birthday_height":
                            // Null becomes a set Option with no value; otherwise GetInt32 throws
                            // for a non-number or a value outside the int range.
                            birthdayHeight = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "chain_source":
                            // The serializer reads the whole nested object through the converter
                            // the options hold for ChainSourceConfig and leaves the reader on its
                            // last token, so the loop continues after it; a JSON null gives a set
                            // Option holding null.
                            chainSource = new Option<ChainSourceConfig?>(JsonSerializer.Deserialize<ChainSourceConfig>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "force":
                            // Accepts only true, false or null; GetBoolean throws on any other
                            // token.
                            force = new Option<bool?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (bool?)null : utf8JsonReader.GetBoolean());
                            break;
                        case "gap_limit":
                            gapLimit = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "mnemonic":
                            mnemonic = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "network":
                            // Network is parsed through the options as a nullable BarkNetwork, so
                            // a JSON null yields null, which the check below rejects.
                            network = new Option<BarkNetwork?>(JsonSerializer.Deserialize<BarkNetwork?>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        default:
                            // Unknown names are ignored.
                            break;
                    }
                }
            }

            // Only network is required; an object holding only network builds a request with the
            // other seven Options unset.
            if (!network.IsSet)
                throw new JsonException("Property is required for class CreateWalletRequest: network.");

            // An explicit null network fails here with its own message.
            if (network.IsSet && network.Value == null)
                throw new JsonException("Property is not nullable for class CreateWalletRequest: network.");

            // Network is unwrapped to its non-null value; the optional fields go in as Options,
            // preserving whether each was present.
            return new CreateWalletRequest(network.Value!.Value, arkServer, arkServerAccessToken, birthdayHeight, chainSource, force, gapLimit, mnemonic);
        }

        /// <summary>
        /// Serializes a <see cref="CreateWalletRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="createWalletRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, CreateWalletRequest createWalletRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, createWalletRequest, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="CreateWalletRequest" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="createWalletRequest"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, CreateWalletRequest createWalletRequest, JsonSerializerOptions jsonSerializerOptions)
        {
            // The enum value is turned into its JSON string by BarkNetworkValueConverter, and
            // network is written unconditionally.
            var networkRawValue = BarkNetworkValueConverter.ToJsonValue(createWalletRequest.Network);
            writer.WriteString("network", networkRawValue);

            // This pattern repeats below: an unset Option writes nothing, a set Option holding
            // null writes "ark_server":null, and a set Option with a value writes that value.
            if (createWalletRequest.ArkServerOption.IsSet)
                if (createWalletRequest.ArkServerOption.Value != null)
                    writer.WriteString("ark_server", createWalletRequest.ArkServer);
                else
                    writer.WriteNull("ark_server");

            if (createWalletRequest.ArkServerAccessTokenOption.IsSet)
                if (createWalletRequest.ArkServerAccessTokenOption.Value != null)
                    writer.WriteString("ark_server_access_token", createWalletRequest.ArkServerAccessTokenOption.Value);
                else
                    writer.WriteNull("ark_server_access_token");

            // The nullable int is unwrapped before WriteNumber; a set value of 850000 writes
            // "birthday_height":850000.
            if (createWalletRequest.BirthdayHeightOption.IsSet)
                if (createWalletRequest.BirthdayHeightOption.Value != null)
                    writer.WriteNumber("birthday_height", createWalletRequest.BirthdayHeightOption.Value!.Value);
                else
                    writer.WriteNull("birthday_height");

            // Needs braces because two calls write the member: first the name, then the value
            // serialized through the options.
            if (createWalletRequest.ChainSourceOption.IsSet)
                if (createWalletRequest.ChainSourceOption.Value != null)
                {
                    writer.WritePropertyName("chain_source");
                    // JsonSerializer.Serialize uses the converter registered for
                    // ChainSourceConfig, such as ChainSourceConfigJsonConverter, whose Write opens
                    // and closes an object after the name.
                    JsonSerializer.Serialize(writer, createWalletRequest.ChainSource, jsonSerializerOptions);
                }
                else
                    writer.WriteNull("chain_source");

            // A set false is still written, as "force":false; only an unset Option omits the
            // member.
            if (createWalletRequest.ForceOption.IsSet)
                if (createWalletRequest.ForceOption.Value != null)
                    writer.WriteBoolean("force", createWalletRequest.ForceOption.Value!.Value);
                else
                    writer.WriteNull("force");

            // A set gap limit of 0 writes "gap_limit":0, since only IsSet and null decide whether
            // the member appears.
            if (createWalletRequest.GapLimitOption.IsSet)
                if (createWalletRequest.GapLimitOption.Value != null)
                    writer.WriteNumber("gap_limit", createWalletRequest.GapLimitOption.Value!.Value);
                else
                    writer.WriteNull("gap_limit");

            // The last optional field follows the same pattern: omitted when unset, written as
            // null when set without a value.
            if (createWalletRequest.MnemonicOption.IsSet)
                if (createWalletRequest.MnemonicOption.Value != null)
                    writer.WriteString("mnemonic", createWalletRequest.Mnemonic);
                else
                    writer.WriteNull("mnemonic");
        }
    }
}
