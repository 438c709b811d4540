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
    /// VtxoStateInfoOneOf
    /// </summary>
    public class VtxoStateInfoOneOf : IValidatableObject
    {
        /// <summary>
        /// Defines Type
        /// </summary>
        public enum TypeEnum
        {
            /// <summary>
            /// Enum VtxoStateInfoOneOf for value: vtxo-state-info-one-of
            /// </summary>
            VtxoStateInfoOneOf = 1
        }

        /// <summary>
        /// Returns a <see cref="TypeEnum"/>
        /// </summary>
        /// <param name="value">The string value to convert.</param>
        /// <returns>A <see cref="TypeEnum"/></returns>
        public static TypeEnum TypeEnumFromString(string value)
        {
            if (value.Equals("vtxo-state-info-one-of"))
                return TypeEnum.VtxoStateInfoOneOf;

            throw new NotImplementedException($"Could not convert value to type TypeEnum: '{value}'");
        }

        /// <summary>
        /// Returns a <see cref="TypeEnum"/>
        /// </summary>
        /// <param name="value">The string value to convert.</param>
        /// <returns>A <see cref="TypeEnum"/></returns>
        public static TypeEnum? TypeEnumFromStringOrDefault(string value)
        {
            if (value.Equals("vtxo-state-info-one-of"))
                return TypeEnum.VtxoStateInfoOneOf;

            return null;
        }

        /// <summary>
        /// Returns the json value for a <see cref="TypeEnum"/>.
        /// </summary>
        /// <param name="value">The <see cref="TypeEnum"/> value to convert.</param>
        /// <returns>A Json string.</returns>
        public static string TypeEnumToJsonValue(TypeEnum value)
        {
            if (value == TypeEnum.VtxoStateInfoOneOf)
                return "vtxo-state-info-one-of";

            throw new NotImplementedException($"Value could not be handled: '{value}'");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VtxoStateInfoOneOf" /> class.
        /// </summary>
        /// <param name="type">type</param>
        /// <param name="movementId">movementId (optional)</param>
        [JsonConstructor]
        public VtxoStateInfoOneOf(TypeEnum type, Option<int?> movementId = default)
        {
            Type = type;
            MovementIdOption = movementId;
        }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [JsonPropertyName("type")]
        public TypeEnum Type { get; set; }

        /// <summary>
        /// Used to track the state of MovementId
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<int?> MovementIdOption { get; private set; }

        /// <summary>
        /// Gets or Sets MovementId
        /// </summary>
        [JsonPropertyName("movement_id")]
        public int? MovementId { get { return this.MovementIdOption.Value; } set { this.MovementIdOption = new Option<int?>(value); } }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class VtxoStateInfoOneOf {\n");
            sb.Append("  Type: ").Append(Type).Append("\n");
            sb.Append("  MovementId: ").Append(MovementId).Append("\n");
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
