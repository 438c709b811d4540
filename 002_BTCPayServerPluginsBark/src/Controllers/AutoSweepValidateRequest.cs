namespace BTCPayServer.Plugins.Bark.Controllers;

/// <summary>
/// Positional record; StartIndex is only read for an xpub destination and defaults to 0.
/// </summary>
public sealed record AutoSweepValidateRequest(
    string? Kind,
    string? Destination,
    int StartIndex = 0);
