using System.Collections.Generic;
using BTCPayServer.Plugins.Bark.ViewModels;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// The tags of a transaction list, keyed by movement id, and the invoices each movement was
/// received through. Rows without a movement are tagged through their transaction key instead.
/// </summary>
public sealed record BarkMovementTags(
    IReadOnlyDictionary<int, TransactionTagViewModel[]> Tags,
    IReadOnlyDictionary<int, string[]> InvoiceIds)
{
    public static readonly BarkMovementTags Empty = new(
        new Dictionary<int, TransactionTagViewModel[]>(),
        new Dictionary<int, string[]>());

    public IReadOnlyDictionary<string, TransactionTagViewModel[]> TransactionTags { get; init; } =
        new Dictionary<string, TransactionTagViewModel[]>();
}
