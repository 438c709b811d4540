/*
 * Turns "bark" Lightning connection strings into Lightning clients that are each bound to one
 * store. Create parses the string, rejects legacy and malformed forms, and resolves the capability
 * value to a store id through the capability service. When the current HTTP request carries a
 * store, that store must match the capability's store. The client is then built from the service
 * provider with the network and the resolved store id.
 */
using System;
using System.Net.Http.Headers;
using System.Net.Sockets;
using BTCPayServer.Lightning;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using NBitcoin;

namespace BTCPayServer.Plugins.Bark.Lightning;

public sealed class BarkLightningConnectionStringHandler : ILightningConnectionStringHandler
{
    /// <summary>
    /// Static, so every handler instance reads the same ambient request context.
    /// </summary>
    private static readonly HttpContextAccessor RequestContext = new();

    private readonly IServiceProvider _serviceProvider;
    private readonly BarkLightningCapabilityService _capabilityService;
    private readonly Func<string?> _requestStoreId;

    public BarkLightningConnectionStringHandler(
        IServiceProvider serviceProvider,
        BarkLightningCapabilityService capabilityService)
        : this(
            serviceProvider,
            capabilityService,
            () =>
            {
                // Null outside a request or when no store is attached, and a null store id skips
                // the store-match check in Create.
                return RequestContext.HttpContext?.GetStoreDataOrNull()?.Id;
            })
    {
    }

    /// <summary>
    /// Takes the store lookup as a delegate instead of reading it from the HTTP context.
    /// </summary>
    internal BarkLightningConnectionStringHandler(
        IServiceProvider serviceProvider,
        BarkLightningCapabilityService capabilityService,
        Func<string?> requestStoreId)
    {
        _serviceProvider = serviceProvider;
        _capabilityService = capabilityService;
        _requestStoreId = requestStoreId;
    }

    public ILightningClient? Create(
        string connectionString,
        Network network,
        out string? error)
    {
        var values = LightningConnectionStringHelper.ExtractValues(connectionString, out var type);
        if (type != "bark")
        {
            // A null client with a null error means the string is not a Bark one, which is
            // different from the error returns below.
            error = null;
            return null;
        }

        // Checked before the capability, so a string that has both 'store-id' and 'capability' is
        // still rejected.
        if (values.ContainsKey("store-id"))
        {
            error = "Legacy Bark connection strings using 'store-id' are not supported. " +
                    "Re-save the Bark settings for this store.";
            return null;
        }

        if (!values.TryGetValue("capability", out var capability))
        {
            error = "The key 'capability' is required for Bark " +
                    "connection strings";
            return null;
        }

        if (!_capabilityService.TryGetStoreId(capability, out var capabilityStoreId))
        {
            error = "The Bark connection capability is invalid. Copy it from this store's Bark settings.";
            return null;
        }

        var requestedStoreId = _requestStoreId();
        // Ordinal comparison, so store ids that differ only in letter case count as different
        // stores.
        if (requestedStoreId is not null &&
            !string.Equals(requestedStoreId, capabilityStoreId, StringComparison.Ordinal))
        {
            error = "This Bark connection string belongs to another store. Use the one shown in this store's Bark settings.";
            return null;
        }

        error = null;
        // ActivatorUtilities fills the remaining BarkLightningClient constructor parameters from
        // the service provider, and network and store id are passed explicitly.
        return ActivatorUtilities.CreateInstance<BarkLightningClient>(
            _serviceProvider,
            network,
            capabilityStoreId);
    }
}
