using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// VtxoStateInfo
    /// </summary>
    public class VtxoStateInfo : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VtxoStateInfo" /> class.
        /// </summary>
        /// <param name="vtxoStateInfoOneOf"></param>
        internal VtxoStateInfo(VtxoStateInfoOneOf vtxoStateInfoOneOf)
        {
            VtxoStateInfoOneOf = vtxoStateInfoOneOf;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VtxoStateInfo" /> class.
        /// </summary>
        /// <param name="vtxoStateInfoOneOf1"></param>
        internal VtxoStateInfo(VtxoStateInfoOneOf1 vtxoStateInfoOneOf1)
        {
            VtxoStateInfoOneOf1 = vtxoStateInfoOneOf1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VtxoStateInfo" /> class.
        /// </summary>
        /// <param name="vtxoStateInfoOneOf2"></param>
        internal VtxoStateInfo(VtxoStateInfoOneOf2 vtxoStateInfoOneOf2)
        {
            VtxoStateInfoOneOf2 = vtxoStateInfoOneOf2;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VtxoStateInfo" /> class.
        /// </summary>
        /// <param name="vtxoStateInfoOneOf3"></param>
        internal VtxoStateInfo(VtxoStateInfoOneOf3 vtxoStateInfoOneOf3)
        {
            VtxoStateInfoOneOf3 = vtxoStateInfoOneOf3;
        }

        /// <summary>
        /// Gets or Sets VtxoStateInfoOneOf
        /// </summary>
        public VtxoStateInfoOneOf? VtxoStateInfoOneOf { get; set; }

        /// <summary>
        /// Gets or Sets VtxoStateInfoOneOf1
        /// </summary>
        public VtxoStateInfoOneOf1? VtxoStateInfoOneOf1 { get; set; }

        /// <summary>
        /// Gets or Sets VtxoStateInfoOneOf2
        /// </summary>
        public VtxoStateInfoOneOf2? VtxoStateInfoOneOf2 { get; set; }

        /// <summary>
        /// Gets or Sets VtxoStateInfoOneOf3
        /// </summary>
        public VtxoStateInfoOneOf3? VtxoStateInfoOneOf3 { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class VtxoStateInfo {\n");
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
