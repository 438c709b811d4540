using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// PresignedExitStatusOneOf1
    /// </summary>
    public class PresignedExitStatusOneOf1 : IValidatableObject
    {
        /// <summary>
        /// Defines Type
        /// </summary>
        public enum TypeEnum
        {
            /// <summary>
            /// Enum PartiallySigned for value: partially-signed
            /// </summary>
            PartiallySigned = 1
        }

        /// <summary>
        /// Returns a <see cref="TypeEnum"/>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>
        public static TypeEnum TypeEnumFromString(string value)
        {
            // This is an ordinal, case-sensitive match on the exact wire string. A null value
            // throws NullReferenceException.
            if (value.Equals("partially-signed"))
                return TypeEnum.PartiallySigned;

            // Callers wanting a JsonException on bad input use the OrDefault variant instead.
            throw new NotImplementedException($"Could not convert value to type TypeEnum: '{value}'");
        }

        /// <summary>
        /// Returns a <see cref="TypeEnum"/>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static TypeEnum? TypeEnumFromStringOrDefault(string value)
        {
            if (value.Equals("partially-signed"))
                return TypeEnum.PartiallySigned;

            return null;
        }

        /// <summary>
        /// Converts the <see cref="TypeEnum"/> to the json value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string TypeEnumToJsonValue(TypeEnum value)
        {
            // PartiallySigned is 1, so a Type holding 0, the enum default, throws here.
            if (value == TypeEnum.PartiallySigned)
                return "partially-signed";

            throw new NotImplementedException($"Value could not be handled: '{value}'");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PresignedExitStatusOneOf1" /> class.
        /// </summary>
        /// <param name="lastWave"></param>
        /// <param name="type"></param>
        [JsonConstructor]
        public PresignedExitStatusOneOf1(int lastWave, TypeEnum type)
        {
            // Nothing checks the range here. A negative lastWave is stored, and only Validate
            // reports it.
            LastWave = lastWave;
            Type = type;
        }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [JsonPropertyName("type")]
        public TypeEnum Type { get; set; }

        /// <summary>
        /// Gets or Sets LastWave
        /// </summary>
        [JsonPropertyName("last_wave")]
        public int LastWave { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class PresignedExitStatusOneOf1 {\n");
            sb.Append("  LastWave: ").Append(LastWave).Append("\n");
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
            // Zero is valid and -1 is not. Unlike ExitedInWave, LastWave is always checked,
            // because it cannot be absent.
            if (this.LastWave < 0)
            {
                yield return new ValidationResult("Invalid value for LastWave, must be a value greater than or equal to 0.", new[] { "LastWave" });
            }
        }
    }
}
