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
    /// OffboardResult
    /// </summary>
    public class OffboardResult : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OffboardResult" /> class.
        /// </summary>
        /// <param name="movementId">movementId</param>
        /// <param name="offboardTxid">offboardTxid</param>
        [JsonConstructor]
        public OffboardResult(int movementId, string offboardTxid)
        {
            MovementId = movementId;
            OffboardTxid = offboardTxid;
        }

        /// <summary>
        /// Gets or Sets MovementId
        /// </summary>
        [JsonPropertyName("movement_id")]
        public int MovementId { get; set; }

        /// <summary>
        /// Gets or Sets OffboardTxid
        /// </summary>
        [JsonPropertyName("offboard_txid")]
        public string OffboardTxid { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class OffboardResult {\n");
            sb.Append("  MovementId: ").Append(MovementId).Append("\n");
            sb.Append("  OffboardTxid: ").Append(OffboardTxid).Append("\n");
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
