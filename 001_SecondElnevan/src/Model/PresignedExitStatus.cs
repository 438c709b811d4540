/*
 * Holds one of three alternative shapes of a presigned exit status, each in its own property, with
 * PresignedExitStatusJsonConverter deciding which one to fill when reading.
 */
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
    /// PresignedExitStatus
    /// </summary>
    public class PresignedExitStatus : IValidatableObject
    {
        /// <summary>
        /// Each internal constructor sets exactly one variant and leaves the other two null; the
        /// converter picks the constructor that matches the variant it read.
        /// </summary>
        internal PresignedExitStatus(PresignedExitStatusOneOf presignedExitStatusOneOf)
        {
            PresignedExitStatusOneOf = presignedExitStatusOneOf;
        }

        internal PresignedExitStatus(PresignedExitStatusOneOf1 presignedExitStatusOneOf1)
        {
            PresignedExitStatusOneOf1 = presignedExitStatusOneOf1;
        }

        internal PresignedExitStatus(PresignedExitStatusOneOf2 presignedExitStatusOneOf2)
        {
            PresignedExitStatusOneOf2 = presignedExitStatusOneOf2;
        }

        /// <summary>
        /// The public setters allow further variants to be set later, and the converter's Write
        /// emits the members of every one that is non-null.
        /// </summary>
        public PresignedExitStatusOneOf PresignedExitStatusOneOf { get; set; }

        public PresignedExitStatusOneOf1 PresignedExitStatusOneOf1 { get; set; }

        public PresignedExitStatusOneOf2 PresignedExitStatusOneOf2 { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Prints only the class name and braces, without any variant's contents.
            StringBuilder sb = new StringBuilder();
            sb.Append("class PresignedExitStatus {\n");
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
            // Nothing is validated at this level.
            yield break;
        }
    }
}
