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
    /// ExitErrorOneOf10
    /// </summary>
    public class ExitErrorOneOf10 : IValidatableObject
    {
        /// <summary>
        /// Defines Type
        /// </summary>
        public enum TypeEnum
        {
            /// <summary>
            /// Enum DatabaseChildStoreFailure for value: database-child-store-failure
            /// </summary>
            DatabaseChildStoreFailure = 1

        }


        /// <summary>
        /// Returns a <see cref="TypeEnum"/>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static TypeEnum TypeEnumFromString(string value)
        {
            // An ordinal, case-sensitive match on the exact wire string. A null value throws.
            if (value.Equals("database-child-store-failure"))
                return TypeEnum.DatabaseChildStoreFailure;

            // Throws NotImplementedException rather than JsonException. Parsing code that needs a
            // JsonException should call the OrDefault form and throw on null.
            throw new NotImplementedException($"Could not convert value to type TypeEnum: '{value}'");
        }

        /// <summary>
        /// Returns a <see cref="TypeEnum?"/>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static TypeEnum? TypeEnumFromStringOrDefault(string value)
        {
            if (value.Equals("database-child-store-failure"))
                return TypeEnum.DatabaseChildStoreFailure;

            // Null means the string is not this variant's type value.
            return null;
        }

        /// <summary>
        /// Converts the <see cref="TypeEnum"/> to the json value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string TypeEnumToJsonValue(TypeEnum value)
        {
            if (value == TypeEnum.DatabaseChildStoreFailure)
                return "database-child-store-failure";

            // Because the only member is 1, default(TypeEnum), which is 0, is rejected here.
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
        /// Initializes a new instance of the <see cref="ExitErrorOneOf10" /> class.
        /// </summary>
        /// <param name="error">A human-readable error. (required).</param>
        /// <param name="type">type (required).</param>
        [JsonConstructor]
        public ExitErrorOneOf10(string error, TypeEnum type)
        {
            // No null check here. Only the converter enforces that error is present and non-null.
            Error = error;
            Type = type;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ExitErrorOneOf10 {\n");
            sb.Append("  Error: ").Append(Error).Append("\n");
            // Shows the enum member name "DatabaseChildStoreFailure", not the wire value
            // "database-child-store-failure".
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
            // This variant adds no rules beyond the required, non-null fields checked during
            // deserialization.
            yield break;
        }
    }
}
