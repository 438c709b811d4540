/*
 * Creates a per-store record of on-chain transaction ids, with when each was first seen and an
 * optional block height, plus an index for per-store lookups by first-seen time.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable
namespace BTCPayServer.Plugins.Bark.Services.Data.Migrations
{
    [DbContext(typeof(BarkDbContext))]
    [Migration("20260817120000_AddBarkOnchainTransactions")]
    public class AddBarkOnchainTransactions : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The composite key (store_id, txid) allows each txid once per store, while the same
            // txid can appear under different stores. block_height may be null, and IF NOT EXISTS
            // leaves an existing table untouched.
            migrationBuilder.Sql(@"CREATE TABLE IF NOT EXISTS bark_onchain_transactions (
    store_id text NOT NULL,
    txid text NOT NULL,
    first_seen_at timestamp with time zone NOT NULL,
    block_height integer,
    CONSTRAINT ""PK_bark_onchain_transactions"" PRIMARY KEY (store_id, txid)
);");
            // Putting store_id first lets queries for one store that filter or sort on
            // first_seen_at use this index.
            migrationBuilder.Sql(@"CREATE INDEX IF NOT EXISTS ix_bark_onchain_transactions_store_first_seen
    ON bark_onchain_transactions (store_id, first_seen_at);");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "bark_onchain_transactions");
        }
    }
}
