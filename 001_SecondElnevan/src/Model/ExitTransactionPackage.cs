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
    /// ExitTransactionPackage
    /// </summary>
    public class ExitTransactionPackage : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExitTransactionPackage" /> class.
        /// </summary>
        /// <param name="exit">exit (required).</param>
        /// <param name="child">child (optional).</param>
        [JsonConstructor]
        public ExitTransactionPackage(TransactionInfo exit, Option<ChildTransactionInfo?> child = default)
        {
            Exit = exit;
            ChildOption = child;
        }

        /// <summary>
        /// Gets or Sets Exit
        /// </summary>
        [JsonPropertyName("exit")]
        public TransactionInfo Exit { get; set; }

        /// <summary>
        /// Used to track the state of Child
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<ChildTransactionInfo?> ChildOption { get; private set; }

        /// <summary>
        /// Gets or Sets Child
        /// </summary>
        [JsonPropertyName("child")]
        public ChildTransactionInfo? Child { get { return this.ChildOption.Value; } set { this.ChildOption = new(value); } }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ExitTransactionPackage {\n");
            sb.Append("  Exit: ").Append(Exit).Append("\n");
            sb.Append("  Child: ").Append(Child).Append("\n");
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
