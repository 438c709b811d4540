using System;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Diagnostics.CodeAnalysis;
using Second.Elnevan.Client;
using FileParameter = Second.Elnevan.Client.FileParameter;
using OpenAPIDateConverter = Second.Elnevan.Client.OpenAPIDateConverter;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// An enumeration of BarkNetwork
    /// </summary>
    public static class BarkNetworkValueConverter
    {
        /// <summary>
        /// Parses a given value to BarkNetwork
        /// </summary>
        public static BarkNetwork FromString(string value)
        {
            // string.Equals here is ordinal and case-sensitive, so "Mainnet" or "MAINNET" does not
            // match. A null value throws before any comparison.
            if (value.Equals("mainnet"))
                return BarkNetwork.Mainnet;

            if (value.Equals("signet"))
                return BarkNetwork.Signet;

            if (value.Equals("mutinynet"))
                return BarkNetwork.Mutinynet;

            if (value.Equals("regtest"))
                return BarkNetwork.Regtest;

            // An unknown name throws NotImplementedException, not JsonException. Callers wanting
            // null instead use FromStringOrDefault.
            throw new NotImplementedException($"Could not convert value to type BarkNetwork: '{value}'");
        }

        /// <summary>
        /// Parses a given value to a nullable BarkNetwork
        /// </summary>
        public static BarkNetwork? FromStringOrDefault(string value)
        {
            if (value.Equals("mainnet"))
                return BarkNetwork.Mainnet;

            if (value.Equals("signet"))
                return BarkNetwork.Signet;

            if (value.Equals("mutinynet"))
                return BarkNetwork.Mutinynet;

            if (value.Equals("regtest"))
                return BarkNetwork.Regtest;

            // Same four names and matching rules as FromString; only the unknown case differs.
            return null;
        }

        /// <summary>
        /// Converts the BarkNetwork to the json value
        /// </summary>
        public static string ToJsonValue(BarkNetwork value)
        {
            if (value == BarkNetwork.Mainnet)
                return "mainnet";

            if (value == BarkNetwork.Signet)
                return "signet";

            if (value == BarkNetwork.Mutinynet)
                return "mutinynet";

            if (value == BarkNetwork.Regtest)
                return "regtest";

            // Reached only for a BarkNetwork cast from a number that names none of the four
            // members.
            throw new NotImplementedException($"Value could not be handled: '{value}'");
        }
    }

    /// <summary>
    /// A Json converter for type <see cref="BarkNetwork" />
    /// </summary>
    public class BarkNetworkJsonConverter : JsonConverter<BarkNetwork>
    {
        /// <summary>
        /// The Deserialize method of the <see cref="BarkNetworkJsonConverter"/>
        /// </summary>
        public override BarkNetwork Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // A JSON null gives a null rawValue and ends in JsonException, so this converter
            // rejects null. A number or other non-string token makes GetString throw instead.
            string? rawValue = reader.GetString();
            // FromStringOrDefault is used so an unknown name surfaces as JsonException rather than
            // NotImplementedException.
            BarkNetwork? result = rawValue == null ? null : BarkNetworkValueConverter.FromStringOrDefault(rawValue);

            if (result != null)
                return result.Value;

            throw new JsonException();
        }

        /// <summary>
        /// The Serialize method of the <see cref="BarkNetworkJsonConverter"/>
        /// </summary>
        public override void Write(Utf8JsonWriter writer, BarkNetwork barkNetwork, JsonSerializerOptions options)
        {
            writer.WriteStringValue(BarkNetworkValueConverter.ToJsonValue(barkNetwork).ToString());
        }
    }

    /// <summary>
    /// A Json converter for type <see cref="Nullable{BarkNetwork}" />
    /// </summary>
    public class BarkNetworkNullableJsonConverter : JsonConverter<BarkNetwork?>
    {
        /// <summary>
        /// The Deserialize method of the <see cref="BarkNetworkNullableJsonConverter"/>
        /// </summary>
        public override BarkNetwork? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Null is tested before GetString so a JSON null reads as null. An empty or unknown
            // string still throws JsonException.
            if (reader.TokenType == JsonTokenType.Null)
                return null;

            string? rawValue = reader.GetString();
            BarkNetwork? result = rawValue == null ? null : BarkNetworkValueConverter.FromStringOrDefault(rawValue);

            if (result != null)
                return result.Value;

            throw new JsonException();
        }

        /// <summary>
        /// The Serialize method of the <see cref="BarkNetworkNullableJsonConverter"/>
        /// </summary>
        public override void Write(Utf8JsonWriter writer, BarkNetwork? barkNetwork, JsonSerializerOptions options)
        {
            // A null value is written as a JSON null, matching what Read accepts.
            if (barkNetwork == null)
                writer.WriteNullValue();

            else
                writer.WriteStringValue(BarkNetworkValueConverter.ToJsonValue((BarkNetwork)barkNetwork).ToString());
        }
    }
}
