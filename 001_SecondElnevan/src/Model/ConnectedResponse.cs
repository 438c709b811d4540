using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;
using FileParameter = Second.Elnevan.Client.FileParameter;
using OpenAPIDateConverter = Second.Elnevan.Client.OpenAPIDateConverter;

namespace Second.Elnevan.Model;

/// <summary>
/// ConnectedResponse
/// </summary>
public class ConnectedResponse : IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ConnectedResponse" />.
    /// </summary>
    [JsonConstructor]
    public ConnectedResponse(bool connected)
    {
        Connected = connected;
    }

    /// <summary>
    /// Gets or Sets Connected
    /// </summary>
    [JsonPropertyName("connected")]
    public bool Connected { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("class ConnectedResponse {\n");
        sb.Append("  Connected: ").Append(Connected).Append("\n");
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
        yield break;
    }
}

/// <summary>
/// A Json converter for type <see cref="ConnectedResponse" />
/// </summary>
public class ConnectedResponseJsonConverter : JsonConverter<ConnectedResponse>
{
    /// <summary>
    /// Deserializes json to <see cref="ConnectedResponse" />
    /// </summary>
    /// <param name="utf8JsonReader"></param>
    /// <param name="typeToConvert"></param>
    /// <param name="jsonSerializerOptions"></param>
    /// <returns></returns>
    /// <exception cref="JsonException"></exception>
    public override ConnectedResponse Read(ref Utf8JsonReader utf8JsonReader, System.Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
    {
        int currentDepth = utf8JsonReader.CurrentDepth;

        if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
        {
            throw new JsonException();
        }

        JsonTokenType startingTokenType = utf8JsonReader.TokenType;

        // The inner bool? lets a JSON null be recorded as present but empty, so it reaches the
        // not-nullable check.
        Option<bool?> connected = default;

        while (utf8JsonReader.Read())
        {
            if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
            {
                break;
            }

            if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth) 
            {
                break;
            }

            if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
            {
                string? localVarPropertyName = utf8JsonReader.GetString();
                utf8JsonReader.Read();

                switch (localVarPropertyName)
                {
                    case "connected":
                        // GetBoolean accepts only true and false tokens. A string such as "true"
                        // or a number throws instead.
                        connected = new Option<bool?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (bool?)null : utf8JsonReader.GetBoolean());
                        break;
                    default:
                        break;
                }
            }
        }

        // An absent "connected" fails here and never defaults to false.
        if (!connected.IsSet)
            throw new JsonException("Property is required for class ConnectedResponse: connected.");

        // Reached only when the property was present, so this error always means an explicit null.
        if (connected.IsSet && connected.Value == null)
            throw new JsonException("Property is not nullable for class ConnectedResponse: connected.");

        // The first .Value unwraps the Option and the second unwraps the bool?. The checks above
        // guarantee both hold a value.
        return new ConnectedResponse(connected.Value.Value);
    }

    /// <summary>
    /// Serializes a <see cref="ConnectedResponse"/>
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="connectedResponse"></param>
    /// <param name="jsonSerializerOptions"></param>
    public override void Write(Utf8JsonWriter writer, ConnectedResponse connectedResponse, JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WriteStartObject();

        WriteProperties(writer, connectedResponse, jsonSerializerOptions);
        writer.WriteEndObject();
    }

    /// <summary>
    /// Serializes a <see cref="ConnectedResponse"/>'s properties
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="connectedResponse"></param>
    /// <param name="jsonSerializerOptions"></param>
    public void WriteProperties(Utf8JsonWriter writer, ConnectedResponse connectedResponse, JsonSerializerOptions jsonSerializerOptions)
    {
        // Connected is a plain bool, so it is always written, and false is sent as false rather
        // than omitted.
        writer.WriteBoolean("connected", connectedResponse.Connected);
    }
}
