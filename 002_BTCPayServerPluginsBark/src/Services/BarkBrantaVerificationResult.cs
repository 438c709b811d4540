namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// What Branta knows of a destination. Verified means a platform published the paid destination;
/// Tampered and Incomplete are reported over Verified.
/// </summary>
public sealed record BarkBrantaVerificationResult
{
    public bool Verified { get; init; }

    // Another destination of the same payment link is published without the one being paid.
    public bool Tampered { get; init; }

    // The proof covers the paid destination but not every destination the link carries.
    public bool Incomplete { get; init; }

    public string? Platform { get; init; }

    public string? PlatformLogoUrl { get; init; }

    public string? PlatformLogoLightUrl { get; init; }

    public string? Description { get; init; }

    public string? VerifyUrl { get; init; }
}
