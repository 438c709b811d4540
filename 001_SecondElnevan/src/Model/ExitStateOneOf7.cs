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
    /// ExitStateOneOf7
    /// </summary>
    public class ExitStateOneOf7 : IValidatableObject
    {
        /// <summary>
        /// Defines Type
        /// </summary>
        public enum TypeEnum
        {
            /// <summary>
            /// Enum VtxoSwept for value: vtxo-swept
            /// </summary>
            VtxoSwept = 1
        }

        /// <summary>
        /// Returns a <see cref="TypeEnum"/>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static TypeEnum TypeEnumFromString(string value)
        {
            if (value.Equals("vtxo-swept"))
                return TypeEnum.VtxoSwept;

            throw new NotImplementedException($"Could not convert value to type TypeEnum: '{value}'");
        }

        /// <summary>
        /// Returns a <see cref="TypeEnum"/>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static TypeEnum? TypeEnumFromStringOrDefault(string value)
        {
            if (value.Equals("vtxo-swept"))
                return TypeEnum.VtxoSwept;

            return null;
        }

        /// <summary>
        /// Converts the <see cref="TypeEnum"/> to the json value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string TypeEnumToJsonValue(TypeEnum value)
        {
            if (value == TypeEnum.VtxoSwept)
                return "vtxo-swept";

            throw new NotImplementedException($"Value could not be handled: '{value}'");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExitStateOneOf7" /> class.
        /// </summary>
        /// <param name="spentInputs">spentInputs (required).</param>
        /// <param name="tipHeight">tipHeight (required).</param>
        /// <param name="type">type (required).</param>
        [JsonConstructor]
        public ExitStateOneOf7(List<string> spentInputs, int tipHeight, TypeEnum type)
        {
            SpentInputs = spentInputs;
            TipHeight = tipHeight;
            Type = type;
        }

        /// <summary>
        /// Gets or Sets SpentInputs
        /// </summary>
        [JsonPropertyName("spent_inputs")]
        public List<string> SpentInputs { get; set; }

        /// <summary>
        /// Gets or Sets TipHeight
        /// </summary>
        [JsonPropertyName("tip_height")]
        public int TipHeight { get; set; }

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
            sb.Append("class ExitStateOneOf7 {\n");
            sb.Append("  SpentInputs: ").Append(SpentInputs).Append("\n");
            sb.Append("  TipHeight: ").Append(TipHeight).Append("\n");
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
            if (this.TipHeight < 0)
            {
                yield return new ValidationResult("Invalid value for TipHeight, must be a value greater than or equal to 0.", new [] { "TipHeight" });
            }

            yield break;
        }
    }
}
