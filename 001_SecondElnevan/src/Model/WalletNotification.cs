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
    /// WalletNotification
    /// </summary>
    public class WalletNotification : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WalletNotification" /> class.
        /// </summary>
        /// <param name="walletNotificationOneOf"></param>
        internal WalletNotification(WalletNotificationOneOf walletNotificationOneOf)
        {
            WalletNotificationOneOf = walletNotificationOneOf;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WalletNotification" /> class.
        /// </summary>
        /// <param name="walletNotificationOneOf1"></param>
        internal WalletNotification(WalletNotificationOneOf1 walletNotificationOneOf1)
        {
            WalletNotificationOneOf1 = walletNotificationOneOf1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WalletNotification" /> class.
        /// </summary>
        /// <param name="walletNotificationOneOf2"></param>
        internal WalletNotification(WalletNotificationOneOf2 walletNotificationOneOf2)
        {
            WalletNotificationOneOf2 = walletNotificationOneOf2;
        }

        /// <summary>
        /// Gets or Sets WalletNotificationOneOf
        /// </summary>
        public WalletNotificationOneOf? WalletNotificationOneOf { get; set; }

        /// <summary>
        /// Gets or Sets WalletNotificationOneOf1
        /// </summary>
        public WalletNotificationOneOf1? WalletNotificationOneOf1 { get; set; }

        /// <summary>
        /// Gets or Sets WalletNotificationOneOf2
        /// </summary>
        public WalletNotificationOneOf2? WalletNotificationOneOf2 { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class WalletNotification {\n");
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
