using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// ExitTxOriginOneOf
    /// </summary>
    public class ExitTxOriginOneOf : IValidatableObject
    {
        /// <summary>
        /// Defines Type
        /// </summary>
        public enum TypeEnum
        {
            /// <summary>
            /// Enum ExitTxOriginOneOf for value: exit-tx-origin-one-of
            /// </summary>
            ExitTxOriginOneOf = 1
        }

        /// <summary>
        /// Returns a <see cref="TypeEnum"/>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static TypeEnum TypeEnumFromString(string value)
        {
            if (value.Equals("exit-tx-origin-one-of"))
                return TypeEnum.ExitTxOriginOneOf;

            throw new NotImplementedException($"Could not convert value to type TypeEnum: '{value}'");
        }

        /// <summary>
        /// Returns a <see cref="TypeEnum"/>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static TypeEnum? TypeEnumFromStringOrDefault(string value)
        {
            if (value.Equals("exit-tx-origin-one-of"))
                return TypeEnum.ExitTxOriginOneOf;

            return null;
        }

        /// <summary>
        /// Converts the <see cref="TypeEnum"/> to the json value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string TypeEnumToJsonValue(TypeEnum value)
        {
            if (value == TypeEnum.ExitTxOriginOneOf)
                return "exit-tx-origin-one-of";

            throw new NotImplementedException($"Value could not be handled: '{value}'");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExitTxOriginOneOf" /> class.
        /// </summary>
        /// <param name="type">type (required).</param>
        /// <param name="confirmedIn">confirmedIn (optional).</param>
        [JsonConstructor]
        public ExitTxOriginOneOf(TypeEnum type, Option<BlockRef?> confirmedIn = default)
        {
            Type = type;
            ConfirmedInOption = confirmedIn;
        }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [JsonPropertyName("type")]
        public TypeEnum Type { get; set; }

        /// <summary>
        /// Used to track the state of ConfirmedIn
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<BlockRef?> ConfirmedInOption { get; private set; }

        /// <summary>
        /// Gets or Sets ConfirmedIn
        /// </summary>
        [JsonPropertyName("confirmed_in")]
        public BlockRef? ConfirmedIn { get { return this.ConfirmedInOption.Value; } set { this.ConfirmedInOption = new(value); } }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ExitTxOriginOneOf {\n");
            sb.Append("  Type: ").Append(Type).Append("\n");
            sb.Append("  ConfirmedIn: ").Append(ConfirmedIn).Append("\n");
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
