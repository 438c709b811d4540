using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// Movement
    /// </summary>
    public class Movement : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Movement" /> class.
        /// </summary>
        [JsonConstructor]
        public Movement(long effectiveBalanceSat, List<string> exitedVtxos, int id, List<string> inputVtxos, long intendedBalanceSat, long offchainFeeSat, List<string> outputVtxos, List<MovementDestination> receivedOn, List<MovementDestination> sentTo, MovementStatus status, MovementSubsystem subsystem, MovementTimestamp time, Option<Dictionary<string, Object>> metadata = default)
        {
            // Values are stored as given, with no null or range check. Only Validate reports the
            // minimums afterwards.
            EffectiveBalanceSat = effectiveBalanceSat;
            ExitedVtxos = exitedVtxos;
            Id = id;
            InputVtxos = inputVtxos;
            IntendedBalanceSat = intendedBalanceSat;
            OffchainFeeSat = offchainFeeSat;
            OutputVtxos = outputVtxos;
            ReceivedOn = receivedOn;
            SentTo = sentTo;
            Status = status;
            Subsystem = subsystem;
            Time = time;
            // Metadata stays an Option so that absent and explicitly null remain distinct.
            // Assigning through the Metadata setter always marks it as set, even when the value is
            // null.
            MetadataOption = metadata;
        }

        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [JsonPropertyName("status")]
        public MovementStatus Status { get; set; }

        /// <summary>
        /// Gets or Sets EffectiveBalanceSat
        /// </summary>
        [JsonPropertyName("effective_balance_sat")]
        public long EffectiveBalanceSat { get; set; }

        /// <summary>
        /// Gets or Sets ExitedVtxos
        /// </summary>
        [JsonPropertyName("exited_vtxos")]
        public List<string> ExitedVtxos { get; set; }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [JsonPropertyName("id")]
        public int Id { get; set; }

        /// <summary>
        /// Gets or Sets InputVtxos
        /// </summary>
        [JsonPropertyName("input_vtxos")]
        public List<string> InputVtxos { get; set; }

        /// <summary>
        /// Gets or Sets IntendedBalanceSat
        /// </summary>
        [JsonPropertyName("intended_balance_sat")]
        public long IntendedBalanceSat { get; set; }

        /// <summary>
        /// Gets or Sets OffchainFeeSat
        /// </summary>
        [JsonPropertyName("offchain_fee_sat")]
        public long OffchainFeeSat { get; set; }

        /// <summary>
        /// Gets or Sets OutputVtxos
        /// </summary>
        [JsonPropertyName("output_vtxos")]
        public List<string> OutputVtxos { get; set; }

        /// <summary>
        /// Gets or Sets ReceivedOn
        /// </summary>
        [JsonPropertyName("received_on")]
        public List<MovementDestination> ReceivedOn { get; set; }

        /// <summary>
        /// Gets or Sets SentTo
        /// </summary>
        [JsonPropertyName("sent_to")]
        public List<MovementDestination> SentTo { get; set; }

        /// <summary>
        /// Gets or Sets Subsystem
        /// </summary>
        [JsonPropertyName("subsystem")]
        public MovementSubsystem Subsystem { get; set; }

        /// <summary>
        /// Gets or Sets Time
        /// </summary>
        [JsonPropertyName("time")]
        public MovementTimestamp Time { get; set; }

        /// <summary>
        /// Used to track the state when a nullable property is sent to the server.
        /// Only the properties where <see cref="Option{T}.IsSet"/> is true will be sent to the server.
        /// </summary>
        [JsonIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Option<Dictionary<string, Object>> MetadataOption { get; private set; }

        /// <summary>
        /// Gets or Sets Metadata
        /// </summary>
        [JsonPropertyName("metadata")]
        public Dictionary<string, Object> Metadata { get { return this.MetadataOption.Value; } set { this.MetadataOption = new Option<Dictionary<string, Object>>(value); } }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // The lists and Metadata go through StringBuilder.Append(object), which prints their
            // type name rather than their items. A null value appends nothing.
            StringBuilder sb = new StringBuilder();
            sb.Append("class Movement {\n");
            sb.Append("  EffectiveBalanceSat: ").Append(EffectiveBalanceSat).Append("\n");
            sb.Append("  ExitedVtxos: ").Append(ExitedVtxos).Append("\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  InputVtxos: ").Append(InputVtxos).Append("\n");
            sb.Append("  IntendedBalanceSat: ").Append(IntendedBalanceSat).Append("\n");
            sb.Append("  OffchainFeeSat: ").Append(OffchainFeeSat).Append("\n");
            sb.Append("  OutputVtxos: ").Append(OutputVtxos).Append("\n");
            sb.Append("  ReceivedOn: ").Append(ReceivedOn).Append("\n");
            sb.Append("  SentTo: ").Append(SentTo).Append("\n");
            sb.Append("  Status: ").Append(Status).Append("\n");
            sb.Append("  Subsystem: ").Append(Subsystem).Append("\n");
            sb.Append("  Time: ").Append(Time).Append("\n");
            sb.Append("  Metadata: ").Append(Metadata).Append("\n");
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
            // Id must be zero or more. The JSON reader already confines it to the int range, so
            // only the sign is checked here.
            if (Id < 0)
            {
                yield return new ValidationResult("Invalid value for Id, must be a value greater than or equal to 0.", new[] { "Id" });
            }

            // OffchainFeeSat (long) minimum
            if (OffchainFeeSat < 0)
            {
                // Zero is allowed. The result names OffchainFeeSat so callers can tie the error to
                // that field.
                yield return new ValidationResult("Invalid value for OffchainFeeSat, must be a value greater than or equal to 0.", new[] { "OffchainFeeSat" });
            }

            // Only Id and OffchainFeeSat are bounded. Both balances may be negative and still
            // pass, and the lists are checked neither for null nor for duplicates.
            yield break;
        }
    }
}
