using System;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Thrown while connecting, before any byte is sent, when a store endpoint resolves to an address
/// that BarkPublicEndpointGuard does not count as public. HttpClient wraps it, so callers look for
/// it along the InnerException chain.
/// </summary>
public sealed class BarkUnsafeEndpointException : Exception
{
    public BarkUnsafeEndpointException(string host) : base(
        $"{host} resolves to a local or private network address.")
    {
    }
}
