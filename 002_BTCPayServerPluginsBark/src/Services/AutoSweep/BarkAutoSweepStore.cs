/*
 * Keeps one auto-sweep settings row per store and an event log, opening and disposing a fresh
 * context from the factory in every method so calls never share a change tracker. Reads use
 * AsNoTracking, so the entities handed back are detached and must go back through SaveAsync to be
 * written.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Plugins.Bark.Services.Data;
using Microsoft.EntityFrameworkCore;

namespace BTCPayServer.Plugins.Bark.Services.AutoSweep;

/// <summary>EF Core implementation, keyed by store id. Implements the contract in
/// BTCPayServer.Plugins.Bark.Services.Data; only the Data DTOs (BarkAutoSweep,
/// BarkAutoSweepEvent) cross the boundary.</summary>
public sealed class BarkAutoSweepStore : IBarkAutoSweepStore
{
    private readonly IDbContextFactory<BarkDbContext> _dbFactory;

    public BarkAutoSweepStore(IDbContextFactory<BarkDbContext> dbFactory)
    {
        _dbFactory = dbFactory;
    }

    public async Task<BarkAutoSweep?> GetAsync(string storeId, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        return await db.AutoSweeps.AsNoTracking()
            .FirstOrDefaultAsync(s => s.StoreId == storeId, cancellationToken);
    }

    public async Task SaveAsync(BarkAutoSweep sweep, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        // The passed entity is detached, so existence is checked by StoreId. Update then marks all
        // its columns modified, and Add inserts a new row.
        if (await db.AutoSweeps.AnyAsync(s => s.StoreId == sweep.StoreId, cancellationToken))
            db.AutoSweeps.Update(sweep);
        else
            db.AutoSweeps.Add(sweep);
        await db.SaveChangesAsync(cancellationToken);
    }

    public async Task AddEventAsync(BarkAutoSweepEvent sweepEvent, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        // Events are only ever added here; no method edits or deletes them.
        db.AutoSweepEvents.Add(sweepEvent);
        await db.SaveChangesAsync(cancellationToken);
    }

    public async Task<IReadOnlyList<BarkAutoSweepEvent>> GetEventsAsync(string storeId, int limit,
        CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        // Newest first, with Id breaking ties between events that share a CreatedAt so the order
        // stays stable. For example, limit 0 yields an empty list.
        return await db.AutoSweepEvents.AsNoTracking()
            .Where(e => e.StoreId == storeId)
            .OrderByDescending(e => e.CreatedAt)
            .ThenByDescending(e => e.Id)
            .Take(limit)
            .ToListAsync(cancellationToken);
    }

    public async Task<BarkAutoSweepEvent?> GetLastEventAsync(string storeId, string kind,
        CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        // Uses the same ordering as GetEventsAsync but filters by kind and returns only the latest
        // match, or null if the store has no event of that kind.
        return await db.AutoSweepEvents.AsNoTracking()
            .Where(e => e.StoreId == storeId && e.Kind == kind)
            .OrderByDescending(e => e.CreatedAt)
            .ThenByDescending(e => e.Id)
            .FirstOrDefaultAsync(cancellationToken);
    }
}
