using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;
using Second.Elnevan.Model;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="MovementStatus" />
    /// </summary>
    public static class MovementStatusValueConverter
    {
        /// <summary>
        /// Returns a MovementStatus from the Json string
        /// </summary>
        /// <param name="value">The value to convert</param>
        public static MovementStatus FromString(string value)
        {
            // Matching is ordinal and case-sensitive, so "Pending" fails. A null value throws
            // NullReferenceException, and an unknown string throws NotImplementedException rather
            // than JsonException.
            if (value.Equals("pending"))
                return MovementStatus.Pending;
            if (value.Equals("successful"))
                return MovementStatus.Successful;
            if (value.Equals("failed"))
                return MovementStatus.Failed;
            if (value.Equals("canceled"))
                return MovementStatus.Canceled;

            throw new NotImplementedException($"Could not convert value to type MovementStatus: '{value}'");
        }

        /// <summary>
        /// Returns a MovementStatus? from the Json string
        /// </summary>
        /// <param name="value">The value to convert</param>
        public static MovementStatus? FromStringOrDefault(string value)
        {
            // This uses the same strings as FromString, but an unknown value gives null so the
            // JSON converters can raise JsonException. These strings and ToJsonValue must change
            // together when a status is added.
            if (value.Equals("pending"))
                return MovementStatus.Pending;
            if (value.Equals("successful"))
                return MovementStatus.Successful;
            if (value.Equals("failed"))
                return MovementStatus.Failed;
            if (value.Equals("canceled"))
                return MovementStatus.Canceled;

            return null;
        }

        /// <summary>
        /// Returns the value as a raw string, suitable for use in json
        /// </summary>
        /// <param name="value">The value to convert</param>
        public static string ToJsonValue(MovementStatus value)
        {
            // Values outside the four named members, such as a cast integer, reach the throw
            // below.
            if (value == MovementStatus.Pending)
                return "pending";
            if (value == MovementStatus.Successful)
                return "successful";
            if (value == MovementStatus.Failed)
                return "failed";
            if (value == MovementStatus.Canceled)
                return "canceled";

            throw new NotImplementedException($"Value could not be handled: '{value}'");
        }
    }

    /// <summary>
    /// A Json converter for type <see cref="MovementStatus" />
    /// </summary>
    public class MovementStatusJsonConverter : JsonConverter<MovementStatus>
    {
        /// <summary>
        /// Returns a MovementStatus from the Json object
        /// </summary>
        /// <param name="reader">An instance of <see cref="Utf8JsonReader"></see> with the current state</param>
        /// <param name="typeToConvert">The <see cref="Type"/> to convert. Should be <see cref="MovementStatus" /></param>
        /// <param name="options">An instance of <see cref="JsonSerializerOptions"/> to use for serialization</param>
        /// <returns></returns>
        public override MovementStatus Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // GetString throws InvalidOperationException for a non-string token. For a JSON null
            // it returns null, which ends in JsonException because this type cannot hold null.
            string rawValue = reader.GetString();

            MovementStatus? result = rawValue == null
                ? null
                : MovementStatusValueConverter.FromStringOrDefault(rawValue);

            if (result != null)
                return (MovementStatus)result;

            throw new JsonException();
        }

        /// <summary>
        /// Serializes the instance of <see cref="MovementStatus" /> to JSON
        /// </summary>
        /// <param name="writer">Represents a writer, capable of outputting JSON</param>
        /// <param name="movementStatus">The value to write</param>
        /// <param name="options">An instance of <see cref="JsonSerializerOptions"/> to use for serialization</param>
        public override void Write(Utf8JsonWriter writer, MovementStatus movementStatus, JsonSerializerOptions options)
        {
            writer.WriteStringValue(MovementStatusValueConverter.ToJsonValue(movementStatus).ToString());
        }
    }

    /// <summary>
    /// A Json converter for type <see cref="MovementStatus" />
    /// </summary>
    public class MovementStatusNullableJsonConverter : JsonConverter<MovementStatus?>
    {
        /// <summary>
        /// Returns a MovementStatus? from the Json object
        /// </summary>
        /// <param name="reader">An instance of <see cref="Utf8JsonReader"></see> with the current state</param>
        /// <param name="typeToConvert">The <see cref="Type"/> to convert. Should be <see cref="MovementStatus" /></param>
        /// <param name="options">An instance of <see cref="JsonSerializerOptions"/> to use for serialization</param>
        /// <returns></returns>
        public override MovementStatus? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Only a JSON null token maps to null. An unknown string still throws JsonException.
            if (reader.TokenType == JsonTokenType.Null)
                return null;

            string rawValue = reader.GetString();

            MovementStatus? result = rawValue == null
                ? null
                : MovementStatusValueConverter.FromStringOrDefault(rawValue);

            if (result != null)
                return (MovementStatus)result;

            throw new JsonException();
        }

        /// <summary>
        /// Serializes the instance of <see cref="MovementStatus" /> to JSON
        /// </summary>
        /// <param name="writer">Represents a writer, capable of outputting JSON</param>
        /// <param name="movementStatus">The value to write</param>
        /// <param name="options">An instance of <see cref="JsonSerializerOptions"/> to use for serialization</param>
        public override void Write(Utf8JsonWriter writer, MovementStatus? movementStatus, JsonSerializerOptions options)
        {
            // A null status is written as JSON null rather than omitted.
            if (movementStatus != null)
                writer.WriteStringValue(MovementStatusValueConverter.ToJsonValue((MovementStatus)movementStatus).ToString());
            else
                writer.WriteNullValue();
        }
    }
}
