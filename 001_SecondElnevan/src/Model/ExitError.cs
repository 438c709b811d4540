/*
 * Holds one of 35 alternative error shapes, ExitErrorOneOf and ExitErrorOneOf1 through
 * ExitErrorOneOf34, each in its own nullable property. Each constructor takes one alternative and
 * stores it in the matching property. Because the constructors are internal, only code in the same
 * assembly can create an instance. The class keeps no separate marker of which case was chosen, so
 * the held alternative can only be found by testing the properties for null. Since the properties
 * are public and settable, nothing here keeps just one of them non-null after construction.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// ExitError
    /// </summary>
    public class ExitError : IValidatableObject
    {
        /// <summary>
        /// The compiler picks the constructor by the static type of the argument. A value typed
        /// ExitErrorOneOf lands here and sets only ExitErrorOneOf, while the other 34 properties
        /// keep their default of null.
        /// </summary>
        internal ExitError(ExitErrorOneOf exitErrorOneOf)
        {
            ExitErrorOneOf = exitErrorOneOf;
        }

        /// <summary>
        /// Same pattern as above: each numbered constructor fills the property with the same
        /// number.
        /// </summary>
        internal ExitError(ExitErrorOneOf1 exitErrorOneOf1)
        {
            ExitErrorOneOf1 = exitErrorOneOf1;
        }

        internal ExitError(ExitErrorOneOf2 exitErrorOneOf2)
        {
            ExitErrorOneOf2 = exitErrorOneOf2;
        }

        internal ExitError(ExitErrorOneOf3 exitErrorOneOf3)
        {
            ExitErrorOneOf3 = exitErrorOneOf3;
        }

        internal ExitError(ExitErrorOneOf4 exitErrorOneOf4)
        {
            ExitErrorOneOf4 = exitErrorOneOf4;
        }

        internal ExitError(ExitErrorOneOf5 exitErrorOneOf5)
        {
            ExitErrorOneOf5 = exitErrorOneOf5;
        }

        internal ExitError(ExitErrorOneOf6 exitErrorOneOf6)
        {
            ExitErrorOneOf6 = exitErrorOneOf6;
        }

        internal ExitError(ExitErrorOneOf7 exitErrorOneOf7)
        {
            ExitErrorOneOf7 = exitErrorOneOf7;
        }

        internal ExitError(ExitErrorOneOf8 exitErrorOneOf8)
        {
            ExitErrorOneOf8 = exitErrorOneOf8;
        }

        internal ExitError(ExitErrorOneOf9 exitErrorOneOf9)
        {
            ExitErrorOneOf9 = exitErrorOneOf9;
        }

        internal ExitError(ExitErrorOneOf10 exitErrorOneOf10)
        {
            ExitErrorOneOf10 = exitErrorOneOf10;
        }

        internal ExitError(ExitErrorOneOf11 exitErrorOneOf11)
        {
            ExitErrorOneOf11 = exitErrorOneOf11;
        }

        internal ExitError(ExitErrorOneOf12 exitErrorOneOf12)
        {
            ExitErrorOneOf12 = exitErrorOneOf12;
        }

        internal ExitError(ExitErrorOneOf13 exitErrorOneOf13)
        {
            ExitErrorOneOf13 = exitErrorOneOf13;
        }

        internal ExitError(ExitErrorOneOf14 exitErrorOneOf14)
        {
            ExitErrorOneOf14 = exitErrorOneOf14;
        }

        internal ExitError(ExitErrorOneOf15 exitErrorOneOf15)
        {
            ExitErrorOneOf15 = exitErrorOneOf15;
        }

        internal ExitError(ExitErrorOneOf16 exitErrorOneOf16)
        {
            ExitErrorOneOf16 = exitErrorOneOf16;
        }

        internal ExitError(ExitErrorOneOf17 exitErrorOneOf17)
        {
            ExitErrorOneOf17 = exitErrorOneOf17;
        }

        internal ExitError(ExitErrorOneOf18 exitErrorOneOf18)
        {
            ExitErrorOneOf18 = exitErrorOneOf18;
        }

        internal ExitError(ExitErrorOneOf19 exitErrorOneOf19)
        {
            ExitErrorOneOf19 = exitErrorOneOf19;
        }

        internal ExitError(ExitErrorOneOf20 exitErrorOneOf20)
        {
            ExitErrorOneOf20 = exitErrorOneOf20;
        }

        internal ExitError(ExitErrorOneOf21 exitErrorOneOf21)
        {
            ExitErrorOneOf21 = exitErrorOneOf21;
        }

        internal ExitError(ExitErrorOneOf22 exitErrorOneOf22)
        {
            ExitErrorOneOf22 = exitErrorOneOf22;
        }

        internal ExitError(ExitErrorOneOf23 exitErrorOneOf23)
        {
            ExitErrorOneOf23 = exitErrorOneOf23;
        }

        internal ExitError(ExitErrorOneOf24 exitErrorOneOf24)
        {
            ExitErrorOneOf24 = exitErrorOneOf24;
        }

        internal ExitError(ExitErrorOneOf25 exitErrorOneOf25)
        {
            ExitErrorOneOf25 = exitErrorOneOf25;
        }

        internal ExitError(ExitErrorOneOf26 exitErrorOneOf26)
        {
            ExitErrorOneOf26 = exitErrorOneOf26;
        }

        internal ExitError(ExitErrorOneOf27 exitErrorOneOf27)
        {
            ExitErrorOneOf27 = exitErrorOneOf27;
        }

        internal ExitError(ExitErrorOneOf28 exitErrorOneOf28)
        {
            ExitErrorOneOf28 = exitErrorOneOf28;
        }

        internal ExitError(ExitErrorOneOf29 exitErrorOneOf29)
        {
            ExitErrorOneOf29 = exitErrorOneOf29;
        }

        internal ExitError(ExitErrorOneOf30 exitErrorOneOf30)
        {
            ExitErrorOneOf30 = exitErrorOneOf30;
        }

        internal ExitError(ExitErrorOneOf31 exitErrorOneOf31)
        {
            ExitErrorOneOf31 = exitErrorOneOf31;
        }

        internal ExitError(ExitErrorOneOf32 exitErrorOneOf32)
        {
            ExitErrorOneOf32 = exitErrorOneOf32;
        }

        internal ExitError(ExitErrorOneOf33 exitErrorOneOf33)
        {
            ExitErrorOneOf33 = exitErrorOneOf33;
        }

        /// <summary>
        /// This is the last of the 35 overloads. ToString and Validate below read none of the
        /// properties, so their output does not depend on which constructor was used.
        /// </summary>
        internal ExitError(ExitErrorOneOf34 exitErrorOneOf34)
        {
            ExitErrorOneOf34 = exitErrorOneOf34;
        }

        /// <summary>
        /// Unlike the other models, these properties carry no JsonPropertyName attribute. A
        /// constructor sets one of them, but the setters allow any number of them to be assigned
        /// later.
        /// </summary>
        public ExitErrorOneOf? ExitErrorOneOf { get; set; }
        public ExitErrorOneOf1? ExitErrorOneOf1 { get; set; }
        public ExitErrorOneOf2? ExitErrorOneOf2 { get; set; }
        public ExitErrorOneOf3? ExitErrorOneOf3 { get; set; }
        public ExitErrorOneOf4? ExitErrorOneOf4 { get; set; }
        public ExitErrorOneOf5? ExitErrorOneOf5 { get; set; }
        public ExitErrorOneOf6? ExitErrorOneOf6 { get; set; }
        public ExitErrorOneOf7? ExitErrorOneOf7 { get; set; }
        public ExitErrorOneOf8? ExitErrorOneOf8 { get; set; }
        public ExitErrorOneOf9? ExitErrorOneOf9 { get; set; }
        public ExitErrorOneOf10? ExitErrorOneOf10 { get; set; }
        public ExitErrorOneOf11? ExitErrorOneOf11 { get; set; }
        public ExitErrorOneOf12? ExitErrorOneOf12 { get; set; }
        public ExitErrorOneOf13? ExitErrorOneOf13 { get; set; }
        public ExitErrorOneOf14? ExitErrorOneOf14 { get; set; }
        public ExitErrorOneOf15? ExitErrorOneOf15 { get; set; }
        public ExitErrorOneOf16? ExitErrorOneOf16 { get; set; }
        public ExitErrorOneOf17? ExitErrorOneOf17 { get; set; }
        public ExitErrorOneOf18? ExitErrorOneOf18 { get; set; }
        public ExitErrorOneOf19? ExitErrorOneOf19 { get; set; }
        public ExitErrorOneOf20? ExitErrorOneOf20 { get; set; }
        public ExitErrorOneOf21? ExitErrorOneOf21 { get; set; }
        public ExitErrorOneOf22? ExitErrorOneOf22 { get; set; }
        public ExitErrorOneOf23? ExitErrorOneOf23 { get; set; }
        public ExitErrorOneOf24? ExitErrorOneOf24 { get; set; }
        public ExitErrorOneOf25? ExitErrorOneOf25 { get; set; }
        public ExitErrorOneOf26? ExitErrorOneOf26 { get; set; }
        public ExitErrorOneOf27? ExitErrorOneOf27 { get; set; }
        public ExitErrorOneOf28? ExitErrorOneOf28 { get; set; }
        public ExitErrorOneOf29? ExitErrorOneOf29 { get; set; }
        public ExitErrorOneOf30? ExitErrorOneOf30 { get; set; }
        public ExitErrorOneOf31? ExitErrorOneOf31 { get; set; }
        public ExitErrorOneOf32? ExitErrorOneOf32 { get; set; }
        public ExitErrorOneOf33? ExitErrorOneOf33 { get; set; }
        /// <summary>
        /// Nothing ties the 35 properties together. Setting ExitErrorOneOf34 on an instance built
        /// from ExitErrorOneOf2 leaves both non-null, so a test that stops at the first non-null
        /// property gets a result that depends on the order it checks them.
        /// </summary>
        public ExitErrorOneOf34? ExitErrorOneOf34 { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // This prints only the class name and its braces, not the held alternative, so two
            // ExitError values with different contents print the same text.
            StringBuilder sb = new StringBuilder();
            sb.Append("class ExitError {\n");
            // The header and closing brace end in \n on every platform, the same as the other
            // models' ToString output.
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // This yields no results, so validating an ExitError reports nothing. The held
            // alternative's own validation, if it has any, is not called from here.
            yield break;
        }
    }
}
