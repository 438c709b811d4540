using BTCPayServer.Abstractions.Contracts;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// The plugin adds no Greenfield API, so it has no API documentation of its own to add.
/// </summary>
public sealed class BarkSwaggerProvider : ISwaggerProvider
{
}
