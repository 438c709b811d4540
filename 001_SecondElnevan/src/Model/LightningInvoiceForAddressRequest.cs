using Second.Elnevan.Client;
using OpenAPIDateConverter = Second.Elnevan.Client.OpenAPIDateConverter;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// LightningInvoiceForAddressRequest
    /// </summary>
    public class LightningInvoiceForAddressRequest : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LightningInvoiceForAddressRequest" /> class.
        /// </summary>
        [JsonConstructor]
        public LightningInvoiceForAddressRequest(string address, long amountSat, Option<string> description = default, Option<long?> expirySecs = default)
        {
            // address and amountSat are positional and always present. description and expirySecs
            // are Options, so an omitted value is told apart from a supplied one.
            Address = address;
            AmountSat = amountSat;
            // A default Option means "not supplied". Assigning through the Description setter
            // marks it supplied, even when the value is null.
            DescriptionOption = description;
            ExpirySecsOption = expirySecs;
        }

        /// <summary>
        /// Gets or Sets Address
        /// </summary>
        [JsonPropertyName("address")]
        public string Address { get; set; }

        /// <summary>
        /// Gets or Sets AmountSat
        /// </summary>
        [JsonPropertyName("amount_sat")]
        public long AmountSat { get; set; }

        /// <summary>
        /// Used to track the state of Description
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<string> DescriptionOption { get; private set; }

        /// <summary>
        /// Gets or Sets Description
        /// </summary>
        [JsonPropertyName("description")]
        public string Description { get { return this.DescriptionOption.Value; } set { this.DescriptionOption = new(value); } }

        /// <summary>
        /// Used to track the state of ExpirySecs
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<long?> ExpirySecsOption { get; private set; }

        /// <summary>
        /// Gets or Sets ExpirySecs
        /// </summary>
        [JsonPropertyName("expiry_secs")]
        public long? ExpirySecs { get { return this.ExpirySecsOption.Value; } set { this.ExpirySecsOption = new(value); } }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Unset or null optional values append nothing after their labels.
            StringBuilder sb = new StringBuilder();
            sb.Append("class LightningInvoiceForAddressRequest {\n");
            sb.Append("  Address: ").Append(Address).Append("\n");
            sb.Append("  AmountSat: ").Append(AmountSat).Append("\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("  ExpirySecs: ").Append(ExpirySecs).Append("\n");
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
            // AmountSat is checked even when zero. 0 passes and only negative amounts fail.
            if (this.AmountSat < 0)
            {
                yield return new ValidationResult("Invalid value for AmountSat, must be a value greater than or equal to 0.", new [] { "AmountSat" });
            }

            // ExpirySecs must be at least 1 when supplied. For example, 0 fails and 1 passes. A
            // supplied null compares false and passes.
            if (this.ExpirySecsOption.IsSet && this.ExpirySecs < 1)
            {
                yield return new ValidationResult("Invalid value for ExpirySecs, must be a value greater than or equal to 1.", new [] { "ExpirySecs" });
            }
        }
    }
}
