using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// MovementDestination
    /// </summary>
    public class MovementDestination : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MovementDestination" /> class.
        /// </summary>
        [JsonConstructor]
        public MovementDestination(long amountSat, PaymentMethod destination)
        {
            // A negative AmountSat is stored as given here and by the converter, and only Validate
            // reports it. The converter refuses a null Destination, but this constructor does not.
            AmountSat = amountSat;
            Destination = destination;
        }

        /// <summary>
        /// Gets or Sets AmountSat
        /// </summary>
        [JsonPropertyName("amount_sat")]
        public long AmountSat { get; set; }

        /// <summary>
        /// Gets or Sets Destination
        /// </summary>
        [JsonPropertyName("destination")]
        public PaymentMethod Destination { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class MovementDestination {\n");
            sb.Append("  AmountSat: ").Append(AmountSat).Append("\n");
            // Destination is printed through its own ToString.
            sb.Append("  Destination: ").Append(Destination).Append("\n");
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
            // AmountSat (long) minimum
            if (AmountSat < 0)
            {
                // Zero is allowed. The result names AmountSat so callers can tie the error to that
                // field.
                yield return new ValidationResult("Invalid value for AmountSat, must be a value greater than or equal to 0.", new[] { "AmountSat" });
            }

            // This is the only rule on the type, so Destination is never validated here.
            yield break;
        }
    }
}
