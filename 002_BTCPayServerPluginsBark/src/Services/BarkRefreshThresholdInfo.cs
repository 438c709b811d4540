using System.Collections.Generic;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// The Ark server's refresh fee table, sorted by threshold, and the largest lead time in blocks
/// that does not make a freshly refreshed VTXO due for refresh again at once.
/// </summary>
public sealed record BarkRefreshThresholdInfo(
    IReadOnlyList<PpmExpiryFeeEntry> SortedPpmExpiryTable,
    int LoopSafeMaxBlocks);
