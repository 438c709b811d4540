using Second.Elnevan.Client;
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A converter for handling the RoundFlowState enum values.
    /// </summary>
    public static class RoundFlowStateValueConverter
    {
        /// <summary>
        /// Converts the string value to a RoundFlowState.
        /// </summary>
        /// <param name="value">The string value to convert.</param>
        /// <returns>A RoundFlowState.</returns>
        /// <exception cref="NotImplementedException"></exception>
        public static RoundFlowState FromString(string value)
        {
            // Matching uses string.Equals, which is ordinal and case-sensitive, so "Pending" or "
            // pending" falls through to the throw. The names here must stay in step with
            // FromStringOrDefault and ToJsonValue below.
            if (value.Equals("delegated-pending"))
                return RoundFlowState.DelegatedPending;

            if (value.Equals("pending"))
                return RoundFlowState.Pending;

            if (value.Equals("ongoing"))
                return RoundFlowState.Ongoing;

            if (value.Equals("awaiting-confirmations"))
                return RoundFlowState.AwaitingConfirmations;

            if (value.Equals("failed"))
                return RoundFlowState.Failed;

            if (value.Equals("canceled"))
                return RoundFlowState.Canceled;

            // Unknown names raise NotImplementedException, not JsonException. The JSON converters
            // below call FromStringOrDefault instead and throw JsonException themselves.
            throw new NotImplementedException("Could not convert value to type RoundFlowState: '" + value + "'");
        }

        /// <summary>
        /// Converts the string value to a RoundFlowState?.
        /// </summary>
        /// <param name="value">The string value to convert.</param>
        /// <returns>A RoundFlowState?.</returns>
        public static RoundFlowState? FromStringOrDefault(string value)
        {
            // Same mapping as FromString, but an unknown name yields null instead of throwing. A
            // null argument throws NullReferenceException from the Equals call.
            if (value.Equals("delegated-pending"))
                return RoundFlowState.DelegatedPending;

            if (value.Equals("pending"))
                return RoundFlowState.Pending;

            if (value.Equals("ongoing"))
                return RoundFlowState.Ongoing;

            if (value.Equals("awaiting-confirmations"))
                return RoundFlowState.AwaitingConfirmations;

            if (value.Equals("failed"))
                return RoundFlowState.Failed;

            if (value.Equals("canceled"))
                return RoundFlowState.Canceled;

            return null;
        }

        /// <summary>
        /// Converts the RoundFlowState to the json value.
        /// </summary>
        /// <param name="value">The RoundFlowState value to convert.</param>
        /// <returns>A string.</returns>
        /// <exception cref="NotImplementedException"></exception>
        public static string ToJsonValue(RoundFlowState value)
        {
            if (value == RoundFlowState.DelegatedPending)
                return "delegated-pending";

            if (value == RoundFlowState.Pending)
                return "pending";

            if (value == RoundFlowState.Ongoing)
                return "ongoing";

            if (value == RoundFlowState.AwaitingConfirmations)
                return "awaiting-confirmations";

            if (value == RoundFlowState.Failed)
                return "failed";

            if (value == RoundFlowState.Canceled)
                return "canceled";

            // Reached for any value not listed above, such as an integer cast to RoundFlowState.
            throw new NotImplementedException($"Value could not be handled: '{value}'");
        }
    }

    /// <summary>
    /// A Json converter for type RoundFlowState
    /// </summary>
    public class RoundFlowStateJsonConverter : JsonConverter<RoundFlowState>
    {
        /// <summary>
        /// Returns a RoundFlowState from the Json object
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public override RoundFlowState Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // GetString returns null for a JSON null token and throws InvalidOperationException
            // for numbers, objects or arrays. Only string tokens can map to a state.
            string? rawValue = reader.GetString();

            RoundFlowState? value = (rawValue == null)
                ? null
                : RoundFlowStateValueConverter.FromStringOrDefault(rawValue);

            // A JSON null and an unknown name both end here as JsonException, so the property is
            // never silently left at a default.
            if (value == null)
                throw new JsonException();

            return (RoundFlowState)value;
        }

        /// <summary>
        /// Writes the RoundFlowState to the json writer
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="roundFlowState"></param>
        /// <param name="options"></param>
        /// <exception cref="NotImplementedException"></exception>
        public override void Write(Utf8JsonWriter writer, RoundFlowState roundFlowState, JsonSerializerOptions options)
        {
            writer.WriteStringValue(RoundFlowStateValueConverter.ToJsonValue(roundFlowState).ToString());
        }
    }

    /// <summary>
    /// A Json converter for type RoundFlowState?
    /// </summary>
    public class RoundFlowStateNullableJsonConverter : JsonConverter<RoundFlowState?>
    {
        /// <summary>
        /// Returns a RoundFlowState? from the Json object
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public override RoundFlowState? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // This check must come before GetString. Otherwise a JSON null would come back as null
            // and hit the JsonException below.
            if (reader.TokenType == JsonTokenType.Null)
                return null;

            string? rawValue = reader.GetString();

            RoundFlowState? value = (rawValue == null)
                ? null
                : RoundFlowStateValueConverter.FromStringOrDefault(rawValue);

            if (value == null)
                throw new JsonException();

            return value;
        }

        /// <summary>
        /// Writes the RoundFlowState? to the json writer
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="roundFlowState"></param>
        /// <param name="options"></param>
        /// <exception cref="NotImplementedException"></exception>
        public override void Write(Utf8JsonWriter writer, RoundFlowState? roundFlowState, JsonSerializerOptions options)
        {
            // No state is written as the JSON literal null, matching what Read accepts.
            if (roundFlowState.HasValue)
                writer.WriteStringValue(RoundFlowStateValueConverter.ToJsonValue((RoundFlowState)roundFlowState).ToString());
            else
                writer.WriteNullValue();
        }
    }
}
