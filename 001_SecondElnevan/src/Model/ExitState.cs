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
    /// ExitState
    /// </summary>
    public class ExitState : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExitState" /> class.
        /// </summary>
        /// <param name="exitStateOneOf"></param>
        internal ExitState(ExitStateOneOf exitStateOneOf)
        {
            ExitStateOneOf = exitStateOneOf;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExitState" /> class.
        /// </summary>
        /// <param name="exitStateOneOf1"></param>
        internal ExitState(ExitStateOneOf1 exitStateOneOf1)
        {
            ExitStateOneOf1 = exitStateOneOf1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExitState" /> class.
        /// </summary>
        /// <param name="exitStateOneOf2"></param>
        internal ExitState(ExitStateOneOf2 exitStateOneOf2)
        {
            ExitStateOneOf2 = exitStateOneOf2;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExitState" /> class.
        /// </summary>
        /// <param name="exitStateOneOf3"></param>
        internal ExitState(ExitStateOneOf3 exitStateOneOf3)
        {
            ExitStateOneOf3 = exitStateOneOf3;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExitState" /> class.
        /// </summary>
        /// <param name="exitStateOneOf4"></param>
        internal ExitState(ExitStateOneOf4 exitStateOneOf4)
        {
            ExitStateOneOf4 = exitStateOneOf4;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExitState" /> class.
        /// </summary>
        /// <param name="exitStateOneOf5"></param>
        internal ExitState(ExitStateOneOf5 exitStateOneOf5)
        {
            ExitStateOneOf5 = exitStateOneOf5;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExitState" /> class.
        /// </summary>
        /// <param name="exitStateOneOf6"></param>
        internal ExitState(ExitStateOneOf6 exitStateOneOf6)
        {
            ExitStateOneOf6 = exitStateOneOf6;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExitState" /> class.
        /// </summary>
        /// <param name="exitStateOneOf7"></param>
        internal ExitState(ExitStateOneOf7 exitStateOneOf7)
        {
            ExitStateOneOf7 = exitStateOneOf7;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExitState" /> class.
        /// </summary>
        /// <param name="exitStateOneOf8"></param>
        internal ExitState(ExitStateOneOf8 exitStateOneOf8)
        {
            ExitStateOneOf8 = exitStateOneOf8;
        }

        /// <summary>
        /// Gets or Sets ExitStateOneOf
        /// </summary>
        public ExitStateOneOf? ExitStateOneOf { get; set; }

        /// <summary>
        /// Gets or Sets ExitStateOneOf1
        /// </summary>
        public ExitStateOneOf1? ExitStateOneOf1 { get; set; }

        /// <summary>
        /// Gets or Sets ExitStateOneOf2
        /// </summary>
        public ExitStateOneOf2? ExitStateOneOf2 { get; set; }

        /// <summary>
        /// Gets or Sets ExitStateOneOf3
        /// </summary>
        public ExitStateOneOf3? ExitStateOneOf3 { get; set; }

        /// <summary>
        /// Gets or Sets ExitStateOneOf4
        /// </summary>
        public ExitStateOneOf4? ExitStateOneOf4 { get; set; }

        /// <summary>
        /// Gets or Sets ExitStateOneOf5
        /// </summary>
        public ExitStateOneOf5? ExitStateOneOf5 { get; set; }

        /// <summary>
        /// Gets or Sets ExitStateOneOf6
        /// </summary>
        public ExitStateOneOf6? ExitStateOneOf6 { get; set; }

        /// <summary>
        /// Gets or Sets ExitStateOneOf7
        /// </summary>
        public ExitStateOneOf7? ExitStateOneOf7 { get; set; }

        /// <summary>
        /// Gets or Sets ExitStateOneOf8
        /// </summary>
        public ExitStateOneOf8? ExitStateOneOf8 { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ExitState {\n");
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
