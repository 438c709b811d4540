/*
 * Converts WaitNotificationResponse to and from a JSON object whose "notifications" array is
 * required and may not be null. Read finds that property among the object's direct members and
 * passes its value to JsonSerializer with the same options. Each element therefore goes through
 * whatever those options resolve for WalletNotification. A missing or null list is rejected before
 * the response is constructed, and Write emits the braces while WriteProperties writes the list
 * back through the serializer.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="WaitNotificationResponse" />
    /// </summary>
    public class WaitNotificationResponseJsonConverter : JsonConverter<WaitNotificationResponse>
    {
        /// <summary>
        /// Deserializes json to <see cref="WaitNotificationResponse" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override WaitNotificationResponse Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The start depth tells the loop where this object closes and which property names
            // belong to it.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Array input passes this check yet finds no property at the expected depth, so it
            // ends in the required-property error below.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<List<WalletNotification>?> notifications = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Names inside nested values, such as those within each notification, sit deeper
                // and are skipped here.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "notifications":
                            // Deserialize reads the whole array from its start token and leaves
                            // the reader on its end token, so the loop resumes after it; a JSON
                            // null gives a set Option holding null.
                            notifications = new Option<List<WalletNotification>?>(JsonSerializer.Deserialize<List<WalletNotification>>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        default:
                            break;
                    }
                }
            }

            // A key never seen leaves the Option at its default, which is reported here as
            // missing.
            if (!notifications.IsSet)
                throw new JsonException("Property is required for class WaitNotificationResponse: notifications.");

            // {"notifications":null} reaches this branch rather than the one above, so the two
            // messages tell absent and null apart.
            if (notifications.IsSet && notifications.Value == null)
                throw new JsonException("Property is not nullable for class WaitNotificationResponse: notifications.");

            // Both checks passed, so the list handed to the constructor is not null.
            return new WaitNotificationResponse(notifications.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="WaitNotificationResponse" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="waitNotificationResponse"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, WaitNotificationResponse waitNotificationResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, waitNotificationResponse, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="WaitNotificationResponse" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="waitNotificationResponse"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, WaitNotificationResponse waitNotificationResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WritePropertyName("notifications");
            // The list goes through the serializer with the caller's options, the same path
            // reading took, so elements are written by the converter that read them.
            JsonSerializer.Serialize(writer, waitNotificationResponse.Notifications, jsonSerializerOptions);
        }
    }
}
