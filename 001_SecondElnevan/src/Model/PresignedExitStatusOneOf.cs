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
    /// PresignedExitStatusOneOf
    /// </summary>
    public class PresignedExitStatusOneOf : IValidatableObject
    {
        /// <summary>
        /// Defines Type
        /// </summary>
        public enum TypeEnum
        {
            /// <summary>
            /// Enum FullySigned for value: fully-signed
            /// </summary>
            FullySigned = 1
        }

        /// <summary>
        /// Returns a <see cref="TypeEnum"/>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>
        public static TypeEnum TypeEnumFromString(string value)
        {
            // string.Equals is ordinal and case-sensitive, so "Fully-Signed" does not match. A
            // null value throws NullReferenceException; the converter checks for null before
            // calling.
            if (value.Equals("fully-signed"))
                return TypeEnum.FullySigned;

            // This throws NotImplementedException rather than JsonException. The converter
            // therefore uses the OrDefault variant and raises its own JsonException.
            throw new NotImplementedException($"Could not convert value to type TypeEnum: '{value}'");
        }

        /// <summary>
        /// Returns a <see cref="TypeEnum"/>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static TypeEnum? TypeEnumFromStringOrDefault(string value)
        {
            if (value.Equals("fully-signed"))
                return TypeEnum.FullySigned;

            return null;
        }

        /// <summary>
        /// Converts the <see cref="TypeEnum"/> to the json value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string TypeEnumToJsonValue(TypeEnum value)
        {
            // FullySigned is 1, so a Type holding 0, the enum default, reaches the throw and fails
            // when written.
            if (value == TypeEnum.FullySigned)
                return "fully-signed";

            throw new NotImplementedException($"Value could not be handled: '{value}'");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PresignedExitStatusOneOf" /> class.
        /// </summary>
        /// <param name="feeInfo"></param>
        /// <param name="type"></param>
        /// <param name="exitedInWave"></param>
        [JsonConstructor]
        public PresignedExitStatusOneOf(FeeInfo feeInfo, TypeEnum type, Option<int?> exitedInWave = default)
        {
            FeeInfo = feeInfo;
            Type = type;
            // This records whether exited_in_wave was given at all, apart from its value, so the
            // converter can omit it or write null. Any assignment through ExitedInWave, even null,
            // marks it as set.
            ExitedInWaveOption = exitedInWave;
        }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [JsonPropertyName("type")]
        public TypeEnum Type { get; set; }

        /// <summary>
        /// Gets or Sets FeeInfo
        /// </summary>
        [JsonPropertyName("fee_info")]
        public FeeInfo FeeInfo { get; set; }

        /// <summary>
        /// Used to track the state of ExitedInWave
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [JsonIgnore]
        public Option<int?> ExitedInWaveOption { get; private set; }

        /// <summary>
        /// Gets or Sets ExitedInWave
        /// </summary>
        [JsonPropertyName("exited_in_wave")]
        public int? ExitedInWave { get { return this.ExitedInWaveOption.Value; } set { this.ExitedInWaveOption = new Option<int?>(value); } }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class PresignedExitStatusOneOf {\n");
            sb.Append("  FeeInfo: ").Append(FeeInfo).Append("\n");
            sb.Append("  Type: ").Append(Type).Append("\n");
            sb.Append("  ExitedInWave: ").Append(ExitedInWave).Append("\n");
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
            // Only a set value is checked. A set null compares false with 0 and passes, so -1
            // fails while null and 0 pass.
            if (this.ExitedInWaveOption.IsSet && this.ExitedInWave < 0)
            {
                yield return new ValidationResult("Invalid value for ExitedInWave, must be a value greater than or equal to 0.", new[] { "ExitedInWave" });
            }
        }
    }
}
