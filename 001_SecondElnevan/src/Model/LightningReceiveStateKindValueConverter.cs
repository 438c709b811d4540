/*
 * Translates between LightningReceiveStateKind values and their hyphenated JSON strings.
 * FromString and FromStringOrDefault share one mapping and differ only on unknown text: the first
 * throws, the second returns null so callers can raise their own error. ToJsonValue is the reverse
 * mapping and has to stay in step with both.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Runtime.CompilerServices;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// Converts <see cref="LightningReceiveStateKind"/> to and from its json value
    /// </summary>
    public static class LightningReceiveStateKindValueConverter
    {
        /// <summary>
        /// Parses a given value to LightningReceiveStateKind
        /// </summary>
        public static LightningReceiveStateKind FromString(string value)
        {
            // Matching uses string.Equals, which is ordinal and case-sensitive, so "Settled"
            // matches nothing.
            if (value.Equals("awaiting-payment"))
                return LightningReceiveStateKind.AwaitingPayment;
            if (value.Equals("htlcs-ready"))
                return LightningReceiveStateKind.HtlcsReady;
            if (value.Equals("preimage-revealed"))
                return LightningReceiveStateKind.PreimageRevealed;
            if (value.Equals("delivering"))
                return LightningReceiveStateKind.Delivering;
            if (value.Equals("settled"))
                return LightningReceiveStateKind.Settled;
            if (value.Equals("other"))
                return LightningReceiveStateKind.Other;
            // Unknown text raises NotImplementedException rather than a JSON error.
            throw new NotImplementedException($"Could not convert value to type LightningReceiveStateKind: '{value}'");
        }

        /// <summary>
        /// Parses a given value to LightningReceiveStateKind
        /// </summary>
        public static LightningReceiveStateKind? FromStringOrDefault(string value)
        {
            if (value.Equals("awaiting-payment"))
                return LightningReceiveStateKind.AwaitingPayment;
            if (value.Equals("htlcs-ready"))
                return LightningReceiveStateKind.HtlcsReady;
            if (value.Equals("preimage-revealed"))
                return LightningReceiveStateKind.PreimageRevealed;
            if (value.Equals("delivering"))
                return LightningReceiveStateKind.Delivering;
            if (value.Equals("settled"))
                return LightningReceiveStateKind.Settled;
            if (value.Equals("other"))
                return LightningReceiveStateKind.Other;
            // Null signals unknown text; the JSON converters for this enum turn that null into a
            // JsonException.
            return null;
        }

        /// <summary>
        /// Parses the <see cref="LightningReceiveStateKind"/> to a json value.
        /// </summary>
        public static string ToJsonValue(LightningReceiveStateKind value)
        {
            // Each of the six cases maps back to the same string the parsers accept, so a parsed
            // value writes back unchanged.
            if (value == LightningReceiveStateKind.AwaitingPayment)
                return "awaiting-payment";
            if (value == LightningReceiveStateKind.HtlcsReady)
                return "htlcs-ready";
            if (value == LightningReceiveStateKind.PreimageRevealed)
                return "preimage-revealed";
            if (value == LightningReceiveStateKind.Delivering)
                return "delivering";
            if (value == LightningReceiveStateKind.Settled)
                return "settled";
            if (value == LightningReceiveStateKind.Other)
                return "other";

            // Reached only for a value outside the six named cases, such as an integer cast to the
            // enum.
            throw new NotImplementedException($"Value could not be handled: '{value}'");
        }
    }
}
