/*
 * Maps LightningSendStateKind to and from the eleven hyphenated lower-case strings used in JSON.
 * FromString and FromStringOrDefault accept the same strings and differ only on an unrecognised
 * value: the first throws NotImplementedException, the second returns null, which the JSON
 * converters turn into a JsonException. ToJsonValue is the reverse mapping, so
 * ToJsonValue(InputsLocked) gives "inputs-locked" and FromString("inputs-locked") gives back
 * InputsLocked.
 */
using System;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// Converts <see cref="LightningSendStateKind"/> to and from its json value
    /// </summary>
    public static class LightningSendStateKindValueConverter
    {
        /// <summary>
        /// Parses a given value to LightningSendStateKind
        /// </summary>
        public static LightningSendStateKind FromString(string value)
        {
            // string.Equals compares ordinally and case-sensitively, so "PAID" or " paid" match
            // nothing; value must not be null, since calling Equals on null throws
            // NullReferenceException.
            if (value.Equals("unknown"))
                return LightningSendStateKind.Unknown;
            if (value.Equals("start"))
                return LightningSendStateKind.Start;
            if (value.Equals("inputs-locked"))
                return LightningSendStateKind.InputsLocked;
            if (value.Equals("htlc-received"))
                return LightningSendStateKind.HtlcReceived;
            if (value.Equals("payment-initiated"))
                return LightningSendStateKind.PaymentInitiated;
            if (value.Equals("revocable-htlcs"))
                return LightningSendStateKind.RevocableHtlcs;
            if (value.Equals("revocation-stuck"))
                return LightningSendStateKind.RevocationStuck;
            if (value.Equals("paid"))
                return LightningSendStateKind.Paid;
            if (value.Equals("other"))
                return LightningSendStateKind.Other;
            if (value.Equals("failed"))
                return LightningSendStateKind.Failed;
            if (value.Equals("finished"))
                return LightningSendStateKind.Finished;
            // Any string outside the list above ends here, for example "pending", and the message
            // includes the rejected value.
            throw new NotImplementedException($"Could not convert value to type LightningSendStateKind: '{value}'");
        }

        /// <summary>
        /// Parses a given value to LightningSendStateKind
        /// </summary>
        public static LightningSendStateKind? FromStringOrDefault(string value)
        {
            // Same list and order as FromString; a new enum member has to be added here, in
            // FromString and in ToJsonValue to keep the three mappings in step.
            if (value.Equals("unknown"))
                return LightningSendStateKind.Unknown;
            if (value.Equals("start"))
                return LightningSendStateKind.Start;
            if (value.Equals("inputs-locked"))
                return LightningSendStateKind.InputsLocked;
            if (value.Equals("htlc-received"))
                return LightningSendStateKind.HtlcReceived;
            if (value.Equals("payment-initiated"))
                return LightningSendStateKind.PaymentInitiated;
            if (value.Equals("revocable-htlcs"))
                return LightningSendStateKind.RevocableHtlcs;
            if (value.Equals("revocation-stuck"))
                return LightningSendStateKind.RevocationStuck;
            if (value.Equals("paid"))
                return LightningSendStateKind.Paid;
            if (value.Equals("other"))
                return LightningSendStateKind.Other;
            if (value.Equals("failed"))
                return LightningSendStateKind.Failed;
            if (value.Equals("finished"))
                return LightningSendStateKind.Finished;
            // Null signals an unrecognised string rather than an error and leaves the caller to
            // decide; both JSON converters treat it as invalid input.
            return null;
        }

        /// <summary>
        /// Parses the <see cref="LightningSendStateKind"/> to a json value.
        /// </summary>
        public static string ToJsonValue(LightningSendStateKind value)
        {
            if (value == LightningSendStateKind.Unknown)
                return "unknown";
            if (value == LightningSendStateKind.Start)
                return "start";
            if (value == LightningSendStateKind.InputsLocked)
                return "inputs-locked";
            if (value == LightningSendStateKind.HtlcReceived)
                return "htlc-received";
            if (value == LightningSendStateKind.PaymentInitiated)
                return "payment-initiated";
            if (value == LightningSendStateKind.RevocableHtlcs)
                return "revocable-htlcs";
            if (value == LightningSendStateKind.RevocationStuck)
                return "revocation-stuck";
            if (value == LightningSendStateKind.Paid)
                return "paid";
            if (value == LightningSendStateKind.Other)
                return "other";
            if (value == LightningSendStateKind.Failed)
                return "failed";
            if (value == LightningSendStateKind.Finished)
                return "finished";

            // Only reached for a value that equals none of the eleven named members, such as an
            // integer cast to the enum; the message shows that value.
            throw new NotImplementedException($"Value could not be handled: '{value}'");
        }
    }
}
