using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// PresignedExitStatusOneOf2
    /// </summary>
    public class PresignedExitStatusOneOf2 : IValidatableObject
    {
        /// <summary>
        /// Defines Type
        /// </summary>
        public enum TypeEnum
        {
            /// <summary>
            /// Enum PresignedExitStatusOneOf2 for value: presigned-exit-status-one-of2
            /// </summary>
            PresignedExitStatusOneOf2 = 1
        }

        /// <summary>
        /// Returns a <see cref="TypeEnum"/>
        /// </summary>
        /// <param name="value">The string value to convert.</param>
        /// <returns>A <see cref="TypeEnum"/></returns>
        public static TypeEnum TypeEnumFromString(string value)
        {
            if (value.Equals("presigned-exit-status-one-of2"))
                return TypeEnum.PresignedExitStatusOneOf2;

            throw new NotImplementedException($"Could not convert value to type TypeEnum: '{value}'");
        }

        /// <summary>
        /// Returns a <see cref="TypeEnum"/>
        /// </summary>
        /// <param name="value">The string value to convert.</param>
        /// <returns>A <see cref="TypeEnum"/></returns>
        public static TypeEnum? TypeEnumFromStringOrDefault(string value)
        {
            if (value.Equals("presigned-exit-status-one-of2"))
                return TypeEnum.PresignedExitStatusOneOf2;

            return null;
        }

        /// <summary>
        /// Returns the json value for a <see cref="TypeEnum"/>.
        /// </summary>
        /// <param name="value">The <see cref="TypeEnum"/> value to convert.</param>
        /// <returns>A Json string.</returns>
        public static string TypeEnumToJsonValue(TypeEnum value)
        {
            if (value == TypeEnum.PresignedExitStatusOneOf2)
                return "presigned-exit-status-one-of2";

            throw new NotImplementedException($"Value could not be handled: '{value}'");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PresignedExitStatusOneOf2" /> class.
        /// </summary>
        /// <param name="type">type</param>
        [JsonConstructor]
        public PresignedExitStatusOneOf2(TypeEnum type)
        {
            Type = type;
        }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [JsonPropertyName("type")]
        public TypeEnum Type { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class PresignedExitStatusOneOf2 {\n");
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
            yield break;
        }
    }
}
