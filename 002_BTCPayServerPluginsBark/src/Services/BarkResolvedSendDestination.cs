namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// A send destination resolved for elnevan's send operation, together with its validation result.
/// </summary>
public sealed record BarkResolvedSendDestination(
    string OriginalDestination,
    string Destination,
    string Source,
    long? AmountSat,
    BarkSendDestinationKind Kind,
    bool RequiresAmount,
    bool SupportsInsufficientBalanceReceipt,
    string? ValidationError = null,
    string? ValidationField = null)
{
    /// <summary>
    /// Validity depends only on the error message; a field name without a message still counts as
    /// valid.
    /// </summary>
    public bool IsValid => ValidationError is null;
}
