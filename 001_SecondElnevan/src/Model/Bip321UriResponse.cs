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
    /// Bip321UriResponse
    /// </summary>
    public class Bip321UriResponse : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Bip321UriResponse" /> class.
        /// </summary>
        /// <param name="uri">uri (required).</param>
        [JsonConstructor]
        public Bip321UriResponse(string uri)
        {
            Uri = uri;
        }

        /// <summary>
        /// Gets or Sets Uri
        /// </summary>
        [JsonPropertyName("uri")]
        public string Uri { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class Bip321UriResponse {\n");
            sb.Append("  Uri: ").Append(Uri).Append("\n");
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
