/*
 * Carries a separate error per endpoint; a null error means that endpoint passed, and Valid has
 * both null.
 */
namespace BTCPayServer.Plugins.Bark.Services;

public sealed record BarkEndpointValidationResult(
    string? ArkError,
    string? EsploraError)
{
    public static BarkEndpointValidationResult Valid { get; } = new(null, null);

    public bool IsValid => ArkError == null && EsploraError == null;
}
