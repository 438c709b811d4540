/*
 * Immutable result of checking a sweep destination: success carries the destination's values and
 * preview addresses, failure carries only an error.
 */
using System;
using System.Collections.Generic;

namespace BTCPayServer.Plugins.Bark.Services.AutoSweep;

public sealed record BarkSweepDestinationCheck(
    bool Ok,
    string Error,
    string Value,
    string Pin,
    string Display,
    string Full,
    IReadOnlyList<string> PreviewAddresses,
    string QuoteAddress,
    int? NextIndex = null,
    string WalletLabel = null,
    IReadOnlyList<string> Fingerprints = null)
{
    /// <summary>
    /// Display and PreviewAddresses get empty values rather than null, while the other fields stay
    /// null and Ok is false.
    /// </summary>
    public static BarkSweepDestinationCheck Fail(string error)
        => new(false, error, null, null, "", null, Array.Empty<string>(), null);
}
