using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// ExitStateOneOf5
    /// </summary>
    public class ExitStateOneOf5 : IValidatableObject
    {
        /// <summary>
        /// Defines Type
        /// </summary>
        public enum TypeEnum
        {

            /// <summary>
            /// Enum Claimed for value: claimed
            /// </summary>
            Claimed = 1
        }

        /// <summary>
        /// Returns a <see cref="TypeEnum"/>
        /// </summary>
        public static TypeEnum TypeEnumFromString(string value)
        {
            // Ordinal, case-sensitive match: "claimed" maps and "Claimed" does not. A null value
            // throws NullReferenceException, so check for null first.
            if (value.Equals("claimed"))
                return TypeEnum.Claimed;
            // Unknown names throw NotImplementedException. TypeEnumFromStringOrDefault is the form
            // that returns null instead.
            throw new NotImplementedException("Could not convert value to type TypeEnum: '" + value + "'");
        }

        /// <summary>
        /// Returns a <see cref="TypeEnum"/>
        /// </summary>
        public static TypeEnum? TypeEnumFromStringOrDefault(string value)
        {
            // Returns null for anything but the exact lowercase name, letting the caller choose
            // the error.
            if (value.Equals("claimed"))
                return TypeEnum.Claimed;
            return null;
        }

        /// <summary>
        /// Converts the TypeEnum to the json value
        /// </summary>
        public static string TypeEnumToJsonValue(TypeEnum value)
        {
            // Claimed is 1, so default(TypeEnum), which is 0, is not handled and throws.
            if (value == TypeEnum.Claimed)
                return "claimed";

            throw new NotImplementedException($"Value could not be handled: '{value}'");
        }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [JsonPropertyName("type")]
        public TypeEnum Type { get; set; }

        /// <summary>
        /// Gets or Sets Block
        /// </summary>
        [JsonPropertyName("block")]
        public BlockRef Block { get; set; }

        /// <summary>
        /// Gets or Sets TipHeight
        /// </summary>
        [JsonPropertyName("tip_height")]
        public int TipHeight { get; set; }

        /// <summary>
        /// Gets or Sets Txid
        /// </summary>
        [JsonPropertyName("txid")]
        public string Txid { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExitStateOneOf5" /> class.
        /// </summary>
        /// <param name="block">block (required).</param>
        /// <param name="tipHeight">tipHeight (required).</param>
        /// <param name="txid">txid (required).</param>
        /// <param name="type">type (required).</param>
        [JsonConstructor]
        public ExitStateOneOf5(BlockRef block, int tipHeight, string txid, TypeEnum type)
        {
            // Nothing is checked on construction: Block and Txid may be null and TipHeight
            // negative until Validate is run.
            Block = block;
            TipHeight = tipHeight;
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
            sb.Append("class ExitStateOneOf5 {\n");
            sb.Append("  Block: ").Append(Block).Append("\n");
            sb.Append("  TipHeight: ").Append(TipHeight).Append("\n");
            // A null Txid appends nothing after the label.
            sb.Append("  Txid: ").Append(Txid).Append("\n");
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
            // Only TipHeight is range-checked: 0 is valid and -1 yields one result. Block and Txid
            // are not checked. Results appear only when the sequence is enumerated.
            if (this.TipHeight < 0)
            {
                yield return new ValidationResult("Invalid value for TipHeight, must be a value greater than or equal to 0.", new [] { "TipHeight" });
            }
        }
    }
}
