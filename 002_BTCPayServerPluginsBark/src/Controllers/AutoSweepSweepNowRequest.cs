/*
 * Immutable record holding VTXO ids, a version string, and optional satoshi fee and amount.
 */
using System.Collections.Generic;

namespace BTCPayServer.Plugins.Bark.Controllers;

/// <summary>
/// FeeSat must be supplied, though possibly null; AmountSat may be omitted, defaulting to null.
/// </summary>
public sealed record AutoSweepSweepNowRequest(
    List<string> VtxoIds,
    string Version,
    long? FeeSat,
    long? AmountSat = null);
