using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Second.Elnevan.Client;
using Second.Elnevan.Model;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// ExitErrorOneOf
    /// </summary>
    public class ExitErrorOneOf : IValidatableObject
    {
        /// <summary>
        /// Defines Type
        /// </summary>
        public enum TypeEnum
        {
            /// <summary>
            /// Enum AncestorRetrievalFailure for value: ancestor-retrieval-failure
            /// </summary>
            AncestorRetrievalFailure = 1

        }


        /// <summary>
        /// Returns a <see cref="TypeEnum"/>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static TypeEnum TypeEnumFromString(string value)
        {
            // string.Equals(string) compares ordinally and is case-sensitive, so
            // "Ancestor-Retrieval-Failure" does not match. A null value throws before any
            // comparison is made.
            if (value.Equals("ancestor-retrieval-failure"))
                return TypeEnum.AncestorRetrievalFailure;

            // A NotImplementedException, not a JsonException, reaches callers that use this
            // method. The converter calls the OrDefault form instead so it can throw its own
            // JsonException.
            throw new NotImplementedException($"Could not convert value to type TypeEnum: '{value}'");
        }

        /// <summary>
        /// Returns a <see cref="TypeEnum?"/>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static TypeEnum? TypeEnumFromStringOrDefault(string value)
        {
            if (value.Equals("ancestor-retrieval-failure"))
                return TypeEnum.AncestorRetrievalFailure;

            // Null marks an unrecognized wire value and lets the caller decide how to fail.
            return null;
        }

        /// <summary>
        /// Converts the <see cref="TypeEnum"/> to the json value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string TypeEnumToJsonValue(TypeEnum value)
        {
            if (value == TypeEnum.AncestorRetrievalFailure)
                return "ancestor-retrieval-failure";

            // The only member starts at 1, so default(TypeEnum), which is 0, is not a named value
            // and ends up here.
            throw new NotImplementedException($"Value could not be handled: '{value}'");
        }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [JsonPropertyName("type")]
        public TypeEnum Type { get; set; }

        /// <summary>
        /// A human-readable error.
        /// </summary>
        /// <value>A human-readable error.</value>
        [JsonPropertyName("error")]
        public string Error { get; set; }

        /// <summary>
        /// The txid which we could not get an ancestors for.
        /// </summary>
        /// <value>The txid which we could not get an ancestors for.</value>
        [JsonPropertyName("txid")]
        public string Txid { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExitErrorOneOf" /> class.
        /// </summary>
        /// <param name="error">A human-readable error. (required).</param>
        /// <param name="txid">The txid which we could not get an ancestors for. (required).</param>
        /// <param name="type">type (required).</param>
        [JsonConstructor]
        public ExitErrorOneOf(string error, string txid, TypeEnum type)
        {
            // Nothing here rejects null strings. The non-null rules for error and txid are
            // enforced only when the converter reads JSON.
            Error = error;
            Txid = txid;
            Type = type;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ExitErrorOneOf {\n");
            sb.Append("  Error: ").Append(Error).Append("\n");
            sb.Append("  Txid: ").Append(Txid).Append("\n");
            // Appends the enum member name, for example "AncestorRetrievalFailure", rather than
            // the wire value "ancestor-retrieval-failure".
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
            // No checks beyond those made during deserialization, so any non-null string passes
            // for Error and Txid.
            yield break;
        }
    }
}
