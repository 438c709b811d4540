/*
 * Maps the plugin's eleven entity classes to its tables through Entity Framework Core. The sets
 * read through Set<T>(), so they need no setters, and OnModelCreating adds what the attributes
 * cannot express: composite keys, named indexes, uniqueness and a column default.
 */
using Microsoft.EntityFrameworkCore;

namespace BTCPayServer.Plugins.Bark.Services.Data;

/// <summary>
/// The plugin's tables in the host's PostgreSQL database. The model must stay as
/// Migrations/BarkDbContextModelSnapshot.cs records it: the attributes on the entities give the
/// tables, columns and single keys, and the keys and indexes below give the rest.
/// </summary>
public sealed class BarkDbContext : DbContext
{
	public BarkDbContext(DbContextOptions<BarkDbContext> options) : base(options)
	{
	}

	public DbSet<BarkBalanceSnapshot> BalanceSnapshots => Set<BarkBalanceSnapshot>();
	public DbSet<BarkVtxoLabel> VtxoLabels => Set<BarkVtxoLabel>();
	public DbSet<BarkStoreSettings> StoreSettings => Set<BarkStoreSettings>();
	public DbSet<BarkSendRecord> SendRecords => Set<BarkSendRecord>();
	public DbSet<BarkReceiveLabel> ReceiveLabels => Set<BarkReceiveLabel>();
	public DbSet<BarkArkInvoicePrompt> ArkInvoicePrompts => Set<BarkArkInvoicePrompt>();
	public DbSet<BarkInternalTransaction> InternalTransactions => Set<BarkInternalTransaction>();
	public DbSet<BarkOnchainTransaction> OnchainTransactions => Set<BarkOnchainTransaction>();
	public DbSet<BarkRefreshMonitorState> RefreshMonitorStates => Set<BarkRefreshMonitorState>();
	public DbSet<BarkAutoSweep> AutoSweeps => Set<BarkAutoSweep>();
	public DbSet<BarkAutoSweepEvent> AutoSweepEvents => Set<BarkAutoSweepEvent>();

	protected override void OnModelCreating(ModelBuilder modelBuilder)
	{
		// With this, Npgsql makes the Identity-generated Ids GENERATED BY DEFAULT AS IDENTITY, so
		// the database numbers new rows but still accepts an explicit Id.
		modelBuilder.UseIdentityByDefaultColumns();

		modelBuilder.Entity<BarkBalanceSnapshot>()
			.HasIndex(s => new { s.StoreId, s.Timestamp })
			.HasDatabaseName("ix_bark_balance_snapshots_store_timestamp");

		// BarkVtxoLabel has no [Key], so without this line EF Core rejects the model. The key
		// allows one label per store and VTXO.
		modelBuilder.Entity<BarkVtxoLabel>()
			.HasKey(l => new { l.StoreId, l.VtxoId });

		// False is also the CLR default, so EF Core leaves this column out of an insert whose
		// value is false, and the database default fills it.
		modelBuilder.Entity<BarkStoreSettings>()
			.Property(s => s.SetupComplete)
			.HasDefaultValue(false);

		modelBuilder.Entity<BarkSendRecord>()
			.HasIndex(r => new { r.StoreId, r.CreatedAt })
			.HasDatabaseName("ix_bark_send_records_store_created");

		modelBuilder.Entity<BarkReceiveLabel>()
			.HasIndex(r => new { r.StoreId, r.Destination })
			.HasDatabaseName("ix_bark_receive_labels_store_destination");

		modelBuilder.Entity<BarkArkInvoicePrompt>(b =>
		{
			b.HasIndex(p => p.InvoiceId)
				.IsUnique()
				.HasDatabaseName("ix_bark_ark_invoice_prompts_invoice_id");
			b.HasIndex(p => p.ArkAddress)
				.IsUnique()
				.HasDatabaseName("ix_bark_ark_invoice_prompts_ark_address");
		});

		modelBuilder.Entity<BarkInternalTransaction>(b =>
		{
			// For one store, a txid saved under two sources makes two rows, but saving it twice
			// under the same source breaks this unique index.
			b.HasIndex(t => new { t.StoreId, t.Txid, t.Source })
				.IsUnique()
				.HasDatabaseName("ix_bark_internal_transactions_store_txid_source");
			b.HasIndex(t => new { t.StoreId, t.CreatedAt })
				.HasDatabaseName("ix_bark_internal_transactions_store_created");
		});

		modelBuilder.Entity<BarkOnchainTransaction>(b =>
		{
			// The key is store and txid, so a later sighting must update the existing row;
			// inserting the row again breaks the key.
			b.HasKey(t => new { t.StoreId, t.Txid });
			b.HasIndex(t => new { t.StoreId, t.FirstSeenAt })
				.HasDatabaseName("ix_bark_onchain_transactions_store_first_seen");
		});

		modelBuilder.Entity<BarkAutoSweepEvent>()
			.HasIndex(e => new { e.StoreId, e.CreatedAt })
			.HasDatabaseName("ix_bark_auto_sweep_events_store_created");
	}
}
