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
    /// ExitErrorOneOf1
    /// </summary>
    public class ExitErrorOneOf1 : IValidatableObject
    {
        /// <summary>
        /// Defines Type
        /// </summary>
        public enum TypeEnum
        {
            /// <summary>
            /// Enum BlockRetrievalFailure for value: block-retrieval-failure
            /// </summary>
            BlockRetrievalFailure = 1

        }


        /// <summary>
        /// Returns a <see cref="TypeEnum"/>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static TypeEnum TypeEnumFromString(string value)
        {
            // The comparison is ordinal and case-sensitive. A null value throws before any
            // comparison is made.
            if (value.Equals("block-retrieval-failure"))
                return TypeEnum.BlockRetrievalFailure;

            // Callers of this method receive a NotImplementedException. The converter uses the
            // OrDefault form so it can raise a JsonException instead.
            throw new NotImplementedException($"Could not convert value to type TypeEnum: '{value}'");
        }

        /// <summary>
        /// Returns a <see cref="TypeEnum?"/>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static TypeEnum? TypeEnumFromStringOrDefault(string value)
        {
            if (value.Equals("block-retrieval-failure"))
                return TypeEnum.BlockRetrievalFailure;

            // Null marks an unrecognized wire value. The caller chooses the exception.
            return null;
        }

        /// <summary>
        /// Converts the <see cref="TypeEnum"/> to the json value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string TypeEnumToJsonValue(TypeEnum value)
        {
            if (value == TypeEnum.BlockRetrievalFailure)
                return "block-retrieval-failure";

            // The only member is 1, so default(TypeEnum), which is 0, always lands here.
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
        /// The height we could not get a block for.
        /// </summary>
        /// <value>The height we could not get a block for.</value>
        [JsonPropertyName("height")]
        public int Height { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExitErrorOneOf1" /> class.
        /// </summary>
        /// <param name="error">A human-readable error. (required).</param>
        /// <param name="height">The height we could not get a block for. (required).</param>
        /// <param name="type">type (required).</param>
        [JsonConstructor]
        public ExitErrorOneOf1(string error, int height, TypeEnum type)
        {
            // No range check here. A negative height is accepted until Validate runs.
            Error = error;
            Height = height;
            Type = type;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ExitErrorOneOf1 {\n");
            sb.Append("  Error: ").Append(Error).Append("\n");
            // Appends Type as the member name "BlockRetrievalFailure", not the wire value
            // "block-retrieval-failure".
            sb.Append("  Height: ").Append(Height).Append("\n");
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
            // Height (int) minimum
            if (this.Height < 0)
            {
                // Block heights start at 0. For example, -1 is reported here and 0 passes.
                // Deserialization does not apply this rule, so a negative height read from JSON
                // only shows up when validation runs.
                yield return new ValidationResult("Invalid value for Height, must be a value greater than or equal to 0.", new [] { "Height" });
            }
        }
    }
}
