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
    /// ExitTxOrigin
    /// </summary>
    public class ExitTxOrigin : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExitTxOrigin" /> class.
        /// </summary>
        /// <param name="exitTxOriginOneOf"></param>
        internal ExitTxOrigin(ExitTxOriginOneOf exitTxOriginOneOf)
        {
            ExitTxOriginOneOf = exitTxOriginOneOf;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExitTxOrigin" /> class.
        /// </summary>
        /// <param name="exitTxOriginOneOf1"></param>
        internal ExitTxOrigin(ExitTxOriginOneOf1 exitTxOriginOneOf1)
        {
            ExitTxOriginOneOf1 = exitTxOriginOneOf1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExitTxOrigin" /> class.
        /// </summary>
        /// <param name="exitTxOriginOneOf2"></param>
        internal ExitTxOrigin(ExitTxOriginOneOf2 exitTxOriginOneOf2)
        {
            ExitTxOriginOneOf2 = exitTxOriginOneOf2;
        }

        /// <summary>
        /// Gets or Sets ExitTxOriginOneOf
        /// </summary>
        public ExitTxOriginOneOf? ExitTxOriginOneOf { get; set; }

        /// <summary>
        /// Gets or Sets ExitTxOriginOneOf1
        /// </summary>
        public ExitTxOriginOneOf1? ExitTxOriginOneOf1 { get; set; }

        /// <summary>
        /// Gets or Sets ExitTxOriginOneOf2
        /// </summary>
        public ExitTxOriginOneOf2? ExitTxOriginOneOf2 { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ExitTxOrigin {\n");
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
