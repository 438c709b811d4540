/*
 * Carries a sweep actor: an optional user id plus a required name.
 */
#nullable enable
namespace BTCPayServer.Plugins.Bark.Services.AutoSweep;

public sealed record BarkAutoSweepActor(string? UserId, string Name);
