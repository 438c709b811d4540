/*
 * Applies any pending EF Core migrations to the plugin's database once at startup, using a context
 * built by the injected factory.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Abstractions.Contracts;
using BTCPayServer.Plugins.Bark.Services.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Runs EF Core migrations for the Bark plugin at BTCPay Server startup.
/// Failures are logged rather than rethrown, unless startup is being cancelled.
/// </summary>
public class BarkDbMigrationStartupTask : IStartupTask
{
    private readonly BarkDbContextFactory _dbContextFactory;
    private readonly ILogger<BarkDbMigrationStartupTask> _logger;

    public BarkDbMigrationStartupTask(BarkDbContextFactory dbContextFactory, ILogger<BarkDbMigrationStartupTask> logger)
    {
        _dbContextFactory = dbContextFactory;
        _logger = logger;
    }

    public async Task ExecuteAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            // The context is disposed asynchronously when the block exits, whether migration
            // succeeded or threw.
            await using var ctx = _dbContextFactory.CreateContext();
            await ctx.Database.MigrateAsync(cancellationToken);
            _logger.LogInformation("Bark plugin database migrations applied successfully");
        }
        catch (Exception ex) when (!cancellationToken.IsCancellationRequested)
        {
            // The exception filter lets an exception escape only when the token was cancelled; any
            // other failure is logged here, and startup continues without the migrations applied.
            _logger.LogError(ex, "Failed to apply Bark plugin database migrations");
        }
    }
}
