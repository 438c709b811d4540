/*
 * Applies any pending Entity Framework Core migrations to the Bark plugin's database once, when
 * the host starts. Errors are logged instead of rethrown, so StartAsync completes even if
 * migration fails. Stopping does no work.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Plugins.Bark.Services.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace BTCPayServer.Plugins.Bark.Services;

public class BarkDbMigrationHostedService : IHostedService
{
    private readonly BarkDbContextFactory _dbContextFactory;
    private readonly ILogger<BarkDbMigrationHostedService> _logger;

    public BarkDbMigrationHostedService(
        BarkDbContextFactory dbContextFactory,
        ILogger<BarkDbMigrationHostedService> logger)
    {
        _dbContextFactory = dbContextFactory;
        _logger = logger;
    }

    public async Task StartAsync(CancellationToken cancellationToken)
    {
        try
        {
            // A fresh context is created for this one call and disposed asynchronously when the
            // try block exits.
            await using var ctx = _dbContextFactory.CreateContext();
            await ctx.Database.MigrateAsync(cancellationToken);
            _logger.LogInformation("Bark plugin database migrations applied successfully");
        }
        catch (Exception ex)
        {
            // This also catches cancellation, so an aborted startup is logged as a migration
            // failure.
            _logger.LogError(ex, "Failed to apply Bark plugin database migrations");
        }
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }
}
