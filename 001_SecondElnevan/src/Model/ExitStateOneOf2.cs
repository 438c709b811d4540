using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// The exit transactions have been confirmed, but we still need to wait to reach exit delta before being able to claim
    /// </summary>
    public class ExitStateOneOf2 : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExitStateOneOf2" /> class.
        /// </summary>
        /// <param name="claimableHeight">The height at which funds can be claimed</param>
        /// <param name="confirmedBlock">confirmedBlock</param>
        /// <param name="tipHeight">The height of the chain-tip that we know</param>
        /// <param name="type">type</param>
        [JsonConstructor]
        public ExitStateOneOf2(int claimableHeight, BlockRef confirmedBlock, int tipHeight, TypeEnum type)
        {
            // No check happens here. Negative heights and a null ConfirmedBlock are accepted, and
            // Validate later checks only the heights.
            ClaimableHeight = claimableHeight;
            ConfirmedBlock = confirmedBlock;
            TipHeight = tipHeight;
            Type = type;
        }

        /// <summary>
        /// Defines Type
        /// </summary>
        public enum TypeEnum
        {
            /// <summary>
            /// Enum AwaitingDelta for "awaiting-delta"
            /// </summary>
            AwaitingDelta = 1
        }

        /// <summary>
        /// Returns a TypeEnum
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>
        public static TypeEnum TypeEnumFromString(string value)
        {
            // Only the exact, case-sensitive string "awaiting-delta" is accepted. Anything else
            // throws NotImplementedException.
            if (value.Equals("awaiting-delta"))
                return TypeEnum.AwaitingDelta;
    
            throw new NotImplementedException($"Could not convert value to type TypeEnum: '{value}'");
        }

        /// <summary>
        /// Returns a TypeEnum?
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static TypeEnum? TypeEnumFromStringOrDefault(string value)
        {
            if (value.Equals("awaiting-delta"))
                return TypeEnum.AwaitingDelta;
    
            return null;
        }

        /// <summary>
        /// Converts the TypeEnum to the json value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>
        public static string TypeEnumToJsonValue(TypeEnum value)
        {
            // TypeEnum has no member for 0, so a Type of 0 throws here.
            if (value == TypeEnum.AwaitingDelta)
                return "awaiting-delta";

            throw new NotImplementedException($"Value could not be handled: '{value}'");
        }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [JsonPropertyName("type")]
        public TypeEnum Type { get; set; }

        /// <summary>
        /// The height at which funds can be claimed
        /// </summary>
        /// <example>832940</example>
        [JsonPropertyName("claimable_height")]
        public int ClaimableHeight { get; set; }

        /// <summary>
        /// Validate checks neither this reference nor anything inside it.
        /// </summary>
        [JsonPropertyName("confirmed_block")]
        public BlockRef ConfirmedBlock { get; set; }

        /// <summary>
        /// The height of the chain-tip that we know
        /// </summary>
        /// <example>832940</example>
        [JsonPropertyName("tip_height")]
        public int TipHeight { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ExitStateOneOf2 {\n");
            sb.Append("  ClaimableHeight: ").Append(ClaimableHeight).Append("\n");
            sb.Append("  ConfirmedBlock: ").Append(ConfirmedBlock).Append("\n");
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
            // ClaimableHeight (int) minimum
            if (ClaimableHeight < 0)
            {
                // Each bound is checked separately, so both errors can be returned together.
                // Nothing compares ClaimableHeight with TipHeight.
                yield return new ValidationResult("Invalid value for ClaimableHeight, must be a value greater than or equal to 0.", new [] { "ClaimableHeight" });
            }

            // TipHeight (int) minimum
            if (TipHeight < 0)
            {
                yield return new ValidationResult("Invalid value for TipHeight, must be a value greater than or equal to 0.", new [] { "TipHeight" });
            }
            yield break;
        }
    }
}
