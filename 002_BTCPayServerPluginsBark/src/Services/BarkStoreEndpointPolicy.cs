/*
 * Decides whether a store's Bark wallet may run with the Ark and Esplora servers found in its
 * saved settings and in the wallet's config.toml. Review compares each endpoint with the server's
 * own configuration and the network's built-in defaults; any endpoint matching neither is
 * unapproved, except that an unapproved Esplora server is swapped for a known one when a
 * replacement exists. ReplaceChainSourceAsync applies that swap to the config file and stored
 * settings. EnforceAsync then throws if anything unapproved remains, and ApproveAsync records
 * approval so later reviews accept everything.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Plugins.Bark.Services.Data;

namespace BTCPayServer.Plugins.Bark.Services;

public sealed record BarkStoreConfig(string Network, string ArkServer, string EsploraServer);

public sealed class BarkStoreEndpointPolicy
{
    private readonly ElnevanConfiguration _config;
    private readonly IBarkDataService _dataService;
    private readonly ILogger<BarkStoreEndpointPolicy> _logger;

    public BarkStoreEndpointPolicy(
        ElnevanConfiguration config,
        IBarkDataService dataService,
        ILogger<BarkStoreEndpointPolicy> logger)
    {
        _config = config;
        _dataService = dataService;
        _logger = logger;
    }

    /// <summary>
    /// Read-only: reports what would stay unapproved after the automatic Esplora swap, without
    /// applying it.
    /// </summary>
    public BarkUnapprovedEndpoints? GetUnapprovedEndpoints(
        string storeId,
        BarkStoreSettings? settings)
        => Review(storeId, settings).Unapproved;

    /// <summary>
    /// Mutates settings in place when its Esplora server is replaced, and returns the same
    /// instance.
    /// </summary>
    public async Task<BarkStoreSettings?> EnforceAsync(
        string storeId,
        BarkStoreSettings? settings,
        CancellationToken cancellationToken = default)
    {
        var approvalRequired = await ReplaceChainSourceAsync(storeId, settings, cancellationToken);
        if (approvalRequired is not null)
            throw new BarkEndpointApprovalRequiredException(storeId);

        return settings;
    }

    /// <summary>
    /// The Esplora replacement still runs before approval is stored, so only Ark endpoints and
    /// unreplaceable Esplora servers are approved as found.
    /// </summary>
    public async Task ApproveAsync(
        string storeId,
        BarkStoreSettings? settings,
        CancellationToken cancellationToken = default)
    {
        await ReplaceChainSourceAsync(storeId, settings, cancellationToken);
        await _dataService.SetEndpointsApprovedAsync(storeId, cancellationToken);
    }

    private async Task<BarkUnapprovedEndpoints?> ReplaceChainSourceAsync(
        string storeId,
        BarkStoreSettings? settings,
        CancellationToken cancellationToken)
    {
        var review = Review(storeId, settings);
        if (review.EsploraReplacement is { } replacement)
        {
            if (review.ResetConfigFile)
                BarkWalletConfigFile.SetEsploraServer(review.ConfigPath, replacement);
            if (review.ResetSettings)
            {
                await _dataService.SetEsploraServerAsync(storeId, replacement, cancellationToken);
                // ResetSettings is only true when settings has a non-blank Esplora server, so
                // settings is non-null here.
                settings!.EsploraServer = replacement;
            }
            _logger.LogWarning(
                "[bark] {EventName} store_id={StoreId} esplora_server={EsploraServer}",
                "bark.unapproved_chain_source_replaced",
                storeId,
                replacement);
        }

        return review.Unapproved;
    }

    private EndpointReview Review(
        string storeId,
        BarkStoreSettings? settings)
    {
        var configPath = Path.Combine(_config.GetStoreDataDir(storeId), "config.toml");
        // Once approved, every endpoint is accepted and nothing is replaced.
        if (settings?.EndpointsApproved == true)
            return new EndpointReview(configPath);
        var network = settings?.Network ?? _config.Network;

        // Only the network is passed, so configured reflects the server's own endpoints for that
        // network rather than the store's overrides.
        var configured = _config.ResolveStoreConfig(new BarkStoreSettings { Network = network });
        (string ArkServer, string EsploraServer) defaults = ElnevanConfiguration.GetNetworkEndpointDefaults(network);
        var native = BarkWalletConfigFile.ReadEndpoints(configPath);

        var arkUnapproved = Unapproved(
            native.Ark,
            settings?.ArkServer,
            configured.ArkServer,
            defaults.ArkServer);
        var esploraUnapproved = Unapproved(
            native.Esplora,
            settings?.EsploraServer,
            configured.EsploraServer,
            defaults.EsploraServer);
        // The server's configured Esplora is a replacement only on the server's own network, with
        // bitcoin and mainnet treated alike; otherwise the network default is used.
        var replacement = IsSameNetwork(network, _config.Network)
            ? configured.EsploraServer
            : defaults.EsploraServer;
        // A replaceable Esplora endpoint is dropped from the unapproved list, so on its own it
        // never blocks the wallet.
        var replace = esploraUnapproved.Length > 0 && !string.IsNullOrWhiteSpace(replacement);
        if (replace)
            esploraUnapproved = Array.Empty<string>();

        return new EndpointReview(
            configPath,
            arkUnapproved.Length == 0 && esploraUnapproved.Length == 0
                ? null
                : new BarkUnapprovedEndpoints(arkUnapproved, esploraUnapproved),
            replace ? replacement : null,
            replace && IsUnapproved(settings?.EsploraServer, configured.EsploraServer, defaults.EsploraServer),
            replace && IsUnapproved(native.Esplora, configured.EsploraServer, defaults.EsploraServer));
    }

    private sealed record EndpointReview(
        string ConfigPath,
        BarkUnapprovedEndpoints? Unapproved = null,
        string? EsploraReplacement = null,
        bool ResetSettings = false,
        bool ResetConfigFile = false);

    /// <summary>
    /// Collects the config-file and saved endpoints that match neither the server's endpoint nor
    /// the built-in default, once each: if both name the same server, only one entry is kept.
    /// </summary>
    private static string[] Unapproved(
        string? native,
        string? saved,
        string serverOwn,
        string builtIn)
    {
        var endpoints = new List<string>();
        foreach (var endpoint in new[] { native, saved })
        {
            if (IsUnapproved(endpoint, serverOwn, builtIn)
                && !endpoints.Any(known => BarkEndpointValidator.IsSameEndpoint(known, endpoint!)))
                endpoints.Add(endpoint!);
        }
        return endpoints.ToArray();
    }

    private static bool IsUnapproved(string? endpoint, string serverOwn, string builtIn)
        => !string.IsNullOrWhiteSpace(endpoint)
            && !BarkEndpointValidator.IsSameEndpoint(endpoint, serverOwn)
            && !BarkEndpointValidator.IsSameEndpoint(endpoint, builtIn);

    private static bool IsSameNetwork(string left, string right)
        => string.Equals(CanonicalNetwork(left), CanonicalNetwork(right), StringComparison.Ordinal);

    /// <summary>
    /// For example, bitcoin and Mainnet both become mainnet; other names are only lower-cased.
    /// </summary>
    private static string CanonicalNetwork(string network)
        => network.Equals("bitcoin", StringComparison.OrdinalIgnoreCase) ? "mainnet" : network.ToLowerInvariant();
}

public sealed record BarkUnapprovedEndpoints(
    IReadOnlyList<string> ArkServers,
    IReadOnlyList<string> EsploraServers);

public sealed class BarkEndpointApprovalRequiredException : Exception
{
    public BarkEndpointApprovalRequiredException(string storeId) : base(
        $"The Bark wallet of store {storeId} is stopped until a server admin approves its servers.")
    {
    }
}
