using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Abstractions.Contracts;
using BTCPayServer.Plugins.Bark.Notifications;
using BTCPayServer.Plugins.Bark.Services.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using NBitcoin;
using Second.Elnevan.Client;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Runs one elnevan daemon per store whose setup is complete and whose servers are approved, each
/// in the store's data directory and on its own port. A daemon that dies is started again; one
/// that keeps dying is given up on until the store's wallet is next asked for. The fingerprint of
/// the wallet a daemon opens is checked against the one saved for the store, which is how a
/// missing or foreign wallet is noticed.
/// </summary>
public sealed class BarkProcessManager : IHostedService, IBarkWalletRestorer, IDisposable
{
    private const string DaemonProgram = "elnevan";
    // A daemon that dies this many times in a row, each time within StableAfter of its start, is
    // given up on.
    private const int MaxRestarts = 5;
    private static readonly TimeSpan StableAfter = TimeSpan.FromSeconds(30);
    private static readonly TimeSpan MonitorInterval = TimeSpan.FromSeconds(2);
    // Stores that were set up or approved since the last look get their daemon on this beat.
    private static readonly TimeSpan StoreScanInterval = TimeSpan.FromSeconds(15);
    private static readonly TimeSpan StartTimeout = TimeSpan.FromSeconds(30);

    private readonly ElnevanConfiguration _config;
    private readonly IBarkDataService _dataService;
    private readonly BarkStoreEndpointPolicy _endpointPolicy;
    private readonly IDbContextFactory<BarkDbContext> _dbContextFactory;
    private readonly IBarkNotificationSender _notificationSender;
    private readonly IServiceProvider _services;
    private readonly ILogger<BarkProcessManager> _logger;
    private readonly ConcurrentDictionary<string, Daemon> _daemons = new(StringComparer.Ordinal);
    private readonly CancellationTokenSource _stopping = new();
    private Task? _monitor;

    public BarkProcessManager(
        ElnevanConfiguration config,
        IBarkDataService dataService,
        BarkStoreEndpointPolicy endpointPolicy,
        IDbContextFactory<BarkDbContext> dbContextFactory,
        IBarkNotificationSender notificationSender,
        IServiceProvider services,
        ILogger<BarkProcessManager> logger)
    {
        _config = config;
        _dataService = dataService;
        _endpointPolicy = endpointPolicy;
        _dbContextFactory = dbContextFactory;
        _notificationSender = notificationSender;
        _services = services;
        _logger = logger;
    }

    /// <summary>
    /// Daemons are started in the background, so a slow or broken one does not hold up the host.
    /// </summary>
    public Task StartAsync(CancellationToken cancellationToken)
    {
        _monitor = Task.Run(() => MonitorAsync(_stopping.Token), CancellationToken.None);
        return Task.CompletedTask;
    }

    public async Task StopAsync(CancellationToken cancellationToken)
    {
        await _stopping.CancelAsync();
        if (_monitor is not null)
        {
            try
            {
                await _monitor.WaitAsync(cancellationToken);
            }
            catch (OperationCanceledException)
            {
            }
        }
        foreach (var daemon in _daemons.Values)
            Stop(daemon);
    }

    public void Dispose()
    {
        foreach (var daemon in _daemons.Values)
            Stop(daemon);
        _stopping.Dispose();
    }

    public BarkWalletProblem? GetWalletProblem(string storeId, BarkStoreSettings settings)
        => _daemons.TryGetValue(storeId, out var daemon) ? Problem(daemon, settings) : null;

    public async Task RestoreWalletAsync(string storeId, string mnemonic, CancellationToken cancellationToken = default)
    {
        var (daemon, settings) = await StartForWalletChangeAsync(storeId, cancellationToken);
        await PutWalletAsync(daemon, settings, mnemonic, cancellationToken);
    }

    /// <summary>
    /// Only the store's own wallet can be recovered this way: a phrase of another wallet is
    /// refused, since swapping the wallet is a server admin's decision (ReplaceWalletAsync).
    /// </summary>
    public async Task RecoverWalletAsync(string storeId, string mnemonic, CancellationToken cancellationToken = default)
    {
        var (daemon, settings) = await StartForWalletChangeAsync(storeId, cancellationToken);
        if (settings.WalletFingerprint is { } expected &&
            !string.Equals(Fingerprint(mnemonic), expected, StringComparison.OrdinalIgnoreCase))
        {
            throw new BarkWalletRestoreException(
                "This seed phrase belongs to another wallet than the one this store uses. Enter the store's own seed phrase.");
        }
        await PutWalletAsync(daemon, settings, mnemonic, cancellationToken);
    }

    /// <summary>
    /// A null mnemonic makes the daemon create a brand-new wallet.
    /// </summary>
    public async Task ReplaceWalletAsync(string storeId, string? mnemonic, CancellationToken cancellationToken = default)
    {
        var (daemon, settings) = await StartForWalletChangeAsync(storeId, cancellationToken);
        await PutWalletAsync(daemon, settings, mnemonic, cancellationToken);
    }

    internal bool IsRunning(string storeId)
        => _daemons.TryGetValue(storeId, out var daemon) && daemon.IsRunning && daemon.HasWallet;

    internal IReadOnlyList<string> GetRunningStoreIds()
        => _daemons.Values.Where(d => d.IsRunning && d.HasWallet).Select(d => d.StoreId).ToList();

    /// <summary>
    /// The address of the store's daemon, started first if need be. Throws
    /// BarkEndpointApprovalRequiredException while servers wait for approval and
    /// BarkWalletUnavailableException while the wallet has a problem.
    /// </summary>
    internal async Task<Uri> GetReadyAddressAsync(string storeId, CancellationToken cancellationToken)
    {
        var settings = await _dataService.GetStoreSettingsAsync(storeId, cancellationToken);
        if (settings is null || !settings.SetupComplete)
            throw new InvalidOperationException($"Bark is not set up for store {storeId}.");

        var daemon = await EnsureStartedAsync(storeId, settings, cancellationToken);
        if (Problem(daemon, settings) is { } problem)
            throw new BarkWalletUnavailableException(problem);
        return AddressOf(daemon);
    }

    private static BarkWalletProblem? Problem(Daemon daemon, BarkStoreSettings? settings)
    {
        // Without a saved fingerprint there is nothing to compare with: the store is new, and its
        // first wallet is taken as its own.
        if (settings?.WalletFingerprint is not { } expected || !daemon.WalletKnown)
            return null;
        if (!daemon.HasWallet)
            return BarkWalletProblem.Missing;
        return string.Equals(daemon.Fingerprint, expected, StringComparison.OrdinalIgnoreCase)
            ? null
            : BarkWalletProblem.Mismatch;
    }

    private async Task<(Daemon, BarkStoreSettings)> StartForWalletChangeAsync(string storeId,
        CancellationToken cancellationToken)
    {
        var settings = await _dataService.GetStoreSettingsAsync(storeId, cancellationToken)
            ?? throw new BarkWalletRestoreException("Save the store's Bark servers before restoring a wallet.");
        return (await EnsureStartedAsync(storeId, settings, cancellationToken), settings);
    }

    /// <summary>
    /// Starts the daemon unless it runs, learns which wallet it holds, and settles that against
    /// the store: a set-up store without wallet or fingerprint gets a new wallet, and one without
    /// a fingerprint adopts the wallet found.
    /// </summary>
    private async Task<Daemon> EnsureStartedAsync(string storeId, BarkStoreSettings settings,
        CancellationToken cancellationToken)
    {
        var daemon = _daemons.GetOrAdd(storeId, id => new Daemon(id));
        await daemon.Gate.WaitAsync(cancellationToken);
        try
        {
            if (!daemon.IsRunning)
                await LaunchAsync(daemon, settings, cancellationToken);
            if (!daemon.WalletKnown)
                await ReadWalletAsync(daemon, cancellationToken);
            await SettleWalletAsync(daemon, settings, cancellationToken);
            return daemon;
        }
        finally
        {
            daemon.Gate.Release();
        }
    }

    private async Task SettleWalletAsync(Daemon daemon, BarkStoreSettings settings, CancellationToken cancellationToken)
    {
        if (!daemon.WalletKnown || !settings.SetupComplete || settings.WalletFingerprint is not null)
        {
            await NotifyWalletProblemAsync(daemon, settings);
            return;
        }

        if (!daemon.HasWallet)
            await CreateWalletAsync(daemon, settings, mnemonic: null, force: false, cancellationToken);
        await _dataService.SetWalletFingerprintAsync(daemon.StoreId, daemon.Fingerprint!, cancellationToken);
        settings.WalletFingerprint = daemon.Fingerprint;
        _logger.LogInformation("[bark] {EventName} store_id={StoreId} fingerprint={Fingerprint}",
            "bark.wallet_adopted", daemon.StoreId, daemon.Fingerprint);
    }

    /// <summary>
    /// Writes the wallet into the running daemon, replacing whatever wallet it held, and saves its
    /// fingerprint as the store's.
    /// </summary>
    private async Task PutWalletAsync(Daemon daemon, BarkStoreSettings settings, string? mnemonic,
        CancellationToken cancellationToken)
    {
        await daemon.Gate.WaitAsync(cancellationToken);
        try
        {
            await CreateWalletAsync(daemon, settings, mnemonic, force: true, cancellationToken);
            await _dataService.SetWalletFingerprintAsync(daemon.StoreId, daemon.Fingerprint!, cancellationToken);
            settings.WalletFingerprint = daemon.Fingerprint;
            daemon.NotifiedProblem = null;
            _logger.LogInformation("[bark] {EventName} store_id={StoreId} fingerprint={Fingerprint} restored={Restored}",
                "bark.wallet_created", daemon.StoreId, daemon.Fingerprint, mnemonic is not null);
        }
        finally
        {
            daemon.Gate.Release();
        }
    }

    private async Task CreateWalletAsync(Daemon daemon, BarkStoreSettings settings, string? mnemonic, bool force,
        CancellationToken cancellationToken)
    {
        var config = _config.ResolveStoreConfig(settings);
        var network = config.Network.Equals("bitcoin", StringComparison.OrdinalIgnoreCase)
            ? BarkNetwork.Mainnet
            : BarkNetworkValueConverter.FromStringOrDefault(config.Network.ToLowerInvariant())
              ?? throw new BarkWalletRestoreException($"elnevan cannot keep a wallet on the {config.Network} network.");
        var request = new CreateWalletRequest(
            network,
            arkServer: string.IsNullOrWhiteSpace(config.ArkServer) ? default : new Option<string?>(config.ArkServer),
            force: force,
            mnemonic: mnemonic is null ? default : new Option<string?>(mnemonic));

        using (var apis = ElnevanApiFactory.Create(_services, AddressOf(daemon), null))
        using (var response = await apis.Wallet.CreateWalletAsync(request, cancellationToken))
        {
            if (!response.IsSuccessStatusCode)
            {
                throw new InvalidOperationException(
                    $"elnevan did not create the wallet of store {daemon.StoreId}: {(int)response.StatusCode} {response.RawContent}");
            }
        }

        await ReadWalletAsync(daemon, cancellationToken);
        if (!daemon.HasWallet)
            throw new InvalidOperationException($"elnevan reports no wallet for store {daemon.StoreId} after creating one.");
    }

    /// <summary>
    /// The fingerprint comes from the daemon's own mnemonic. A daemon that answers neither with a
    /// mnemonic nor with "not found" leaves the wallet unknown, which is no problem yet.
    /// </summary>
    private async Task ReadWalletAsync(Daemon daemon, CancellationToken cancellationToken)
    {
        using var apis = ElnevanApiFactory.Create(_services, AddressOf(daemon), null);
        using var response = await apis.Wallet.MnemonicAsync(cancellationToken);
        if (response.TryOk(out var mnemonic))
        {
            daemon.Fingerprint = Fingerprint(mnemonic.Mnemonic);
            daemon.HasWallet = true;
            daemon.WalletKnown = true;
        }
        else if (response.IsNotFound)
        {
            daemon.Fingerprint = null;
            daemon.HasWallet = false;
            daemon.WalletKnown = true;
        }
        else
        {
            _logger.LogWarning("[bark] {EventName} store_id={StoreId} status={Status}",
                "bark.wallet_unreadable", daemon.StoreId, (int)response.StatusCode);
        }
    }

    /// <summary>The BIP-32 master key fingerprint, as 8 hex digits.</summary>
    private static string Fingerprint(string mnemonic)
        => new Mnemonic(mnemonic, Wordlist.English).DeriveExtKey().GetPublicKey().GetHDFingerPrint().ToString();

    /// <summary>
    /// Unapproved servers stop the launch (BarkStoreEndpointPolicy.EnforceAsync), so the daemon is
    /// never pointed at them. The daemon counts as started once its port takes connections.
    /// </summary>
    private async Task LaunchAsync(Daemon daemon, BarkStoreSettings settings, CancellationToken cancellationToken)
    {
        settings = await _endpointPolicy.EnforceAsync(daemon.StoreId, settings, cancellationToken) ?? settings;
        var config = _config.ResolveStoreConfig(settings);
        var dataDir = _config.GetStoreDataDir(daemon.StoreId);
        Directory.CreateDirectory(dataDir);
        daemon.Port = PickPort(daemon);

        var startInfo = new ProcessStartInfo(DaemonProgram)
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        };
        startInfo.ArgumentList.Add("--datadir");
        startInfo.ArgumentList.Add(dataDir);
        startInfo.ArgumentList.Add("--port");
        startInfo.ArgumentList.Add(daemon.Port.ToString(CultureInfo.InvariantCulture));
        if (ElnevanConfiguration.GetNetworkArg(config.Network) is { Length: > 0 } networkArg)
            startInfo.ArgumentList.Add(networkArg);
        if (!string.IsNullOrWhiteSpace(config.ArkServer))
        {
            startInfo.ArgumentList.Add("--ark");
            startInfo.ArgumentList.Add(config.ArkServer);
        }
        if (!string.IsNullOrWhiteSpace(config.EsploraServer))
        {
            startInfo.ArgumentList.Add("--esplora");
            startInfo.ArgumentList.Add(config.EsploraServer);
        }

        var storeId = daemon.StoreId;
        var process = new Process { StartInfo = startInfo };
        process.OutputDataReceived += (_, e) =>
        {
            if (e.Data is not null)
                _logger.LogDebug("[elnevan {StoreId}] {Line}", storeId, e.Data);
        };
        process.ErrorDataReceived += (_, e) =>
        {
            if (e.Data is not null)
                _logger.LogInformation("[elnevan {StoreId}] {Line}", storeId, e.Data);
        };
        process.Start();
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        daemon.Process = process;
        daemon.StartedAt = DateTimeOffset.UtcNow;
        daemon.WalletKnown = false;
        _logger.LogInformation("[bark] {EventName} store_id={StoreId} pid={Pid} port={Port} network={Network}",
            "bark.daemon_started", storeId, process.Id, daemon.Port, config.Network);

        // Polled with bare connects, so the client does not log every refused attempt.
        var deadline = DateTimeOffset.UtcNow + StartTimeout;
        while (true)
        {
            if (process.HasExited)
                throw new InvalidOperationException($"elnevan for store {storeId} exited with code {process.ExitCode} while starting.");
            try
            {
                using var probe = new TcpClient();
                await probe.ConnectAsync(_config.Host, daemon.Port, cancellationToken);
                break;
            }
            catch (SocketException) when (DateTimeOffset.UtcNow < deadline)
            {
                await Task.Delay(TimeSpan.FromMilliseconds(200), cancellationToken);
            }
            catch (SocketException)
            {
                Stop(daemon);
                throw new InvalidOperationException($"elnevan for store {storeId} did not answer within {StartTimeout.TotalSeconds:0} s.");
            }
        }
        await ReadWalletAsync(daemon, cancellationToken);
    }

    /// <summary>
    /// A store keeps its port across restarts while that port is free; otherwise it takes the
    /// lowest free port from BasePort on that no other store holds.
    /// </summary>
    private int PickPort(Daemon daemon)
    {
        lock (_daemons)
        {
            var taken = _daemons.Values.Where(d => d != daemon).Select(d => d.Port).ToHashSet();
            if (daemon.Port != 0 && IsFree(daemon.Port))
                return daemon.Port;
            for (var port = _config.BasePort; port < _config.BasePort + 1000; port++)
            {
                if (!taken.Contains(port) && IsFree(port))
                    return port;
            }
        }
        throw new InvalidOperationException($"No free port for elnevan from {_config.BasePort} on.");
    }

    private static bool IsFree(int port)
    {
        try
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            listener.Stop();
            return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }

    private Uri AddressOf(Daemon daemon) => new($"http://{_config.Host}:{daemon.Port}");

    private void Stop(Daemon daemon)
    {
        var process = daemon.Process;
        daemon.Process = null;
        if (process is null)
            return;
        try
        {
            if (!process.HasExited)
            {
                process.Kill(entireProcessTree: true);
                process.WaitForExit(5000);
            }
        }
        catch (InvalidOperationException)
        {
        }
        process.Dispose();
    }

    private async Task MonitorAsync(CancellationToken cancellationToken)
    {
        var nextScan = DateTimeOffset.MinValue;
        while (!cancellationToken.IsCancellationRequested)
        {
            try
            {
                await Task.Delay(nextScan == DateTimeOffset.MinValue ? TimeSpan.Zero : MonitorInterval, cancellationToken);
                if (DateTimeOffset.UtcNow >= nextScan)
                {
                    nextScan = DateTimeOffset.UtcNow + StoreScanInterval;
                    await StartSetUpStoresAsync(cancellationToken);
                }
                foreach (var daemon in _daemons.Values)
                    await WatchAsync(daemon, cancellationToken);
            }
            catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
            {
                return;
            }
            catch (Exception ex)
            {
                // The next beat tries again.
                _logger.LogError(ex, "[bark] {EventName}", "bark.daemon_monitor_failed");
            }
        }
    }

    /// <summary>
    /// Starts a daemon for every set-up store that has none yet. Stores waiting for server
    /// approval stay stopped.
    /// </summary>
    private async Task StartSetUpStoresAsync(CancellationToken cancellationToken)
    {
        List<string> storeIds;
        await using (var db = await _dbContextFactory.CreateDbContextAsync(cancellationToken))
        {
            storeIds = await db.StoreSettings.AsNoTracking()
                .Where(s => s.SetupComplete)
                .Select(s => s.StoreId)
                .ToListAsync(cancellationToken);
        }

        foreach (var storeId in storeIds.Where(id => !_daemons.ContainsKey(id)))
        {
            try
            {
                var settings = await _dataService.GetStoreSettingsAsync(storeId, cancellationToken);
                if (settings is not null)
                    await EnsureStartedAsync(storeId, settings, cancellationToken);
            }
            catch (BarkEndpointApprovalRequiredException)
            {
                _logger.LogDebug("[bark] {EventName} store_id={StoreId}", "bark.daemon_awaits_approval", storeId);
                _daemons.TryRemove(storeId, out _);
            }
            catch (Exception ex) when (!cancellationToken.IsCancellationRequested)
            {
                _logger.LogError(ex, "[bark] {EventName} store_id={StoreId}", "bark.daemon_start_failed", storeId);
            }
        }
    }

    /// <summary>
    /// Restarts a daemon that died and gives up after MaxRestarts quick deaths in a row; the next
    /// request for the store's wallet starts it again. Recovery is reported once a daemon that was
    /// given up on has stayed up for StableAfter.
    /// </summary>
    private async Task WatchAsync(Daemon daemon, CancellationToken cancellationToken)
    {
        if (!await daemon.Gate.WaitAsync(0, cancellationToken))
            return;
        try
        {
            if (daemon.Process is null)
                return;
            if (!daemon.Process.HasExited)
            {
                if (daemon.Crashes > 0 && DateTimeOffset.UtcNow - daemon.StartedAt >= StableAfter)
                {
                    daemon.Crashes = 0;
                    if (daemon.FailureNotified)
                    {
                        daemon.FailureNotified = false;
                        await SendAsync(new BarkDaemonNotification { StoreId = daemon.StoreId, Healthy = true }, daemon.StoreId);
                    }
                }
                return;
            }

            var exitCode = daemon.Process.ExitCode;
            daemon.Crashes = DateTimeOffset.UtcNow - daemon.StartedAt < StableAfter ? daemon.Crashes + 1 : 1;
            _logger.LogWarning("[bark] {EventName} store_id={StoreId} exit_code={ExitCode} crashes={Crashes}",
                "bark.daemon_exited", daemon.StoreId, exitCode, daemon.Crashes);
            Stop(daemon);
            if (daemon.Crashes > MaxRestarts)
            {
                if (!daemon.FailureNotified)
                {
                    daemon.FailureNotified = true;
                    await SendAsync(new BarkDaemonNotification { StoreId = daemon.StoreId, Healthy = false }, daemon.StoreId);
                }
                return;
            }

            var settings = await _dataService.GetStoreSettingsAsync(daemon.StoreId, cancellationToken);
            if (settings is null || !settings.SetupComplete)
                return;
            try
            {
                await LaunchAsync(daemon, settings, cancellationToken);
                await SettleWalletAsync(daemon, settings, cancellationToken);
            }
            catch (Exception ex) when (!cancellationToken.IsCancellationRequested)
            {
                // The failed start counts as one more quick death on the next beat.
                _logger.LogError(ex, "[bark] {EventName} store_id={StoreId}", "bark.daemon_restart_failed", daemon.StoreId);
                daemon.StartedAt = DateTimeOffset.UtcNow;
            }
        }
        finally
        {
            daemon.Gate.Release();
        }
    }

    /// <summary>
    /// Each problem is reported once, when it appears; it may be reported again after it has been
    /// resolved.
    /// </summary>
    private async Task NotifyWalletProblemAsync(Daemon daemon, BarkStoreSettings settings)
    {
        var problem = Problem(daemon, settings);
        if (problem == daemon.NotifiedProblem)
            return;
        daemon.NotifiedProblem = problem;
        if (problem is null)
            return;
        _logger.LogWarning("[bark] {EventName} store_id={StoreId} problem={Problem}",
            "bark.wallet_problem", daemon.StoreId, problem);
        await SendAsync(new BarkWalletNotification { StoreId = daemon.StoreId, Problem = problem.Value }, daemon.StoreId);
    }

    private async Task SendAsync(BaseNotification notification, string storeId)
    {
        try
        {
            await _notificationSender.SendToSettingsManagers(storeId, notification);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "[bark] {EventName} store_id={StoreId}", "bark.notification_failed", storeId);
        }
    }

    private sealed class Daemon(string storeId)
    {
        public string StoreId { get; } = storeId;
        // Held while the daemon is started, stopped or its wallet changed.
        public SemaphoreSlim Gate { get; } = new(1, 1);
        public Process? Process { get; set; }
        public int Port { get; set; }
        public DateTimeOffset StartedAt { get; set; }
        // Whether the daemon has told which wallet it holds since it was started.
        public bool WalletKnown { get; set; }
        public bool HasWallet { get; set; }
        public string? Fingerprint { get; set; }
        public int Crashes { get; set; }
        public bool FailureNotified { get; set; }
        public BarkWalletProblem? NotifiedProblem { get; set; }

        public bool IsRunning => Process is { HasExited: false };
    }
}
