/*
 * Pairs ledger rows with the sources they came from, passing the sources' missing list and
 * completeness straight through.
 */
using System.Collections.Generic;

namespace BTCPayServer.Plugins.Bark.Services.Ledger;

public sealed record BarkLedgerResult(
    BarkLedgerSources Sources,
    IReadOnlyList<BarkLedgerRow> Rows)
{
    public IReadOnlyList<string> Missing => Sources.Missing;
    public bool IsComplete => Sources.IsComplete;
}
