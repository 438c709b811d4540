namespace BTCPayServer.Plugins.Bark.Controllers;

/// <summary>
/// Positional record; Action is one of enable, disable or resume, checked by the service.
/// </summary>
public sealed record AutoSweepStateRequest(string? Action);
