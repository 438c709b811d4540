/*
 * Maps the nine exit-state kind names to ExitStateKind values and back. Two System.Text.Json
 * converters use that mapping, one for the plain value and one for the nullable value. The names
 * match the "type" strings the shown alternatives carry, such as "start", "processing" and
 * "awaiting-delta". Reading accepts only a JSON string holding one of these exact names.
 */
using System;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    public static class ExitStateKindValueConverter
    {
        /// <summary>
        /// string.Equals here is ordinal and case-sensitive, so "Claimed" or " claimed" match
        /// nothing and reach the throw. A null value throws NullReferenceException on the first
        /// comparison.
        /// </summary>
        public static ExitStateKind FromString(string value)
        {
            if (value.Equals("start"))
                return ExitStateKind.Start;

            if (value.Equals("processing"))
                return ExitStateKind.Processing;

            if (value.Equals("awaiting-delta"))
                return ExitStateKind.AwaitingDelta;

            if (value.Equals("claimable"))
                return ExitStateKind.Claimable;

            if (value.Equals("claim-in-progress"))
                return ExitStateKind.ClaimInProgress;

            if (value.Equals("claimed"))
                return ExitStateKind.Claimed;

            if (value.Equals("vtxo-already-spent"))
                return ExitStateKind.VtxoAlreadySpent;

            if (value.Equals("vtxo-swept"))
                return ExitStateKind.VtxoSwept;

            if (value.Equals("canceled"))
                return ExitStateKind.Canceled;

            // Unknown names raise NotImplementedException, not JsonException. The converters below
            // call FromStringOrDefault instead, so bad input surfaces as a JsonException.
            throw new NotImplementedException($"Could not convert value to type ExitStateKind: '{value}'");
        }

        /// <summary>
        /// This runs the same checks as FromString, but an unrecognized name yields null instead of
        /// an exception.
        /// </summary>
        public static ExitStateKind? FromStringOrDefault(string value)
        {
            if (value.Equals("start"))
                return ExitStateKind.Start;

            if (value.Equals("processing"))
                return ExitStateKind.Processing;

            if (value.Equals("awaiting-delta"))
                return ExitStateKind.AwaitingDelta;

            if (value.Equals("claimable"))
                return ExitStateKind.Claimable;

            if (value.Equals("claim-in-progress"))
                return ExitStateKind.ClaimInProgress;

            if (value.Equals("claimed"))
                return ExitStateKind.Claimed;

            if (value.Equals("vtxo-already-spent"))
                return ExitStateKind.VtxoAlreadySpent;

            if (value.Equals("vtxo-swept"))
                return ExitStateKind.VtxoSwept;

            if (value.Equals("canceled"))
                return ExitStateKind.Canceled;

            return null;
        }

        /// <summary>
        /// Converts the ExitStateKind to the json value
        /// </summary>
        /// <param name="value"></param>
        /// <returns>String of the ExitStateKind</returns>
        public static string ToJsonValue(ExitStateKind value)
        {
             if (value == ExitStateKind.Start)
                return "start";
            
             if (value == ExitStateKind.Processing)
                return "processing";
            
             if (value == ExitStateKind.AwaitingDelta)
                return "awaiting-delta";
            
             if (value == ExitStateKind.Claimable)
                return "claimable";
            
             if (value == ExitStateKind.ClaimInProgress)
                return "claim-in-progress";
            
             if (value == ExitStateKind.Claimed)
                return "claimed";
            
             if (value == ExitStateKind.VtxoAlreadySpent)
                return "vtxo-already-spent";
            
             if (value == ExitStateKind.VtxoSwept)
                return "vtxo-swept";
            
             if (value == ExitStateKind.Canceled)
                return "canceled";
            
            // This is reached only for a value equal to none of the nine checked above, such as an
            // integer cast to ExitStateKind that matches none of them.
            throw new NotImplementedException($"Value could not be handled: '{value}'");
        }
    }

    /// <summary>
    /// A Json converter for type ExitStateKind
    /// </summary>
    public class ExitStateKindJsonConverter : JsonConverter<ExitStateKind>
    {
        public override ExitStateKind Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // GetString returns null for a JSON null token and throws InvalidOperationException
            // for non-string tokens such as numbers.
            string? rawValue = reader.GetString();

            ExitStateKind? result = rawValue == null
                ? null
                : ExitStateKindValueConverter.FromStringOrDefault(rawValue);

            if (result != null)
                return (ExitStateKind) result;
            
            // This covers both a JSON null and an unrecognized name, since this non-nullable
            // converter has no value to return for either.
            throw new JsonException();
        }

        public override void Write(Utf8JsonWriter writer, ExitStateKind exitStateKind, JsonSerializerOptions options)
        {
            writer.WriteStringValue(ExitStateKindValueConverter.ToJsonValue(exitStateKind).ToString());
        }
    }

    /// <summary>
    /// A Json converter for type ExitStateKind?
    /// </summary>
    public class ExitStateKindNullableJsonConverter : JsonConverter<ExitStateKind?>
    {
        public override ExitStateKind? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // JSON null is checked before GetString so that it maps to a null result rather than
            // the JsonException below.
            if (reader.TokenType == JsonTokenType.Null)
                return null;

            string? rawValue = reader.GetString();

            ExitStateKind? result = rawValue == null
                ? null
                : ExitStateKindValueConverter.FromStringOrDefault(rawValue);

            if (result != null)
                return result.Value;
            
            throw new JsonException();
        }

        public override void Write(Utf8JsonWriter writer, ExitStateKind? exitStateKind, JsonSerializerOptions options)
        {
            // A null value is written as JSON null, which matches what Read accepts.
            if (exitStateKind == null)
                writer.WriteNullValue();
            else
                writer.WriteStringValue(ExitStateKindValueConverter.ToJsonValue((ExitStateKind)exitStateKind).ToString());
        }
    }
}
