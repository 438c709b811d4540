/*
 * Adds six satoshi-amount columns to the balance snapshot table, for pending round, pending
 * lightning send, claimable lightning receive, pending exit, on-chain and pending on-chain
 * amounts; Down removes the same six.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable
namespace BTCPayServer.Plugins.Bark.Services.Data.Migrations
{
    [DbContext(typeof(BarkDbContext))]
    [Migration("20260903120000_ExpandBarkBalanceSnapshots")]
    public class ExpandBarkBalanceSnapshots : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // All six columns are bigint NOT NULL DEFAULT 0, so existing snapshots read 0 in each.
            // IF EXISTS on the table makes the statement do nothing when the table is absent, and
            // IF NOT EXISTS on each column keeps a second run from failing.
            migrationBuilder.Sql(@"ALTER TABLE IF EXISTS bark_balance_snapshots
    ADD COLUMN IF NOT EXISTS pending_in_round_sat bigint NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS pending_lightning_send_sat bigint NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS claimable_lightning_receive_sat bigint NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS pending_exit_sat bigint NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS onchain_sat bigint NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS onchain_pending_sat bigint NOT NULL DEFAULT 0;");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // These guarded drops mirror Up, so rolling back does not fail when the table or any
            // of the columns is already gone.
            migrationBuilder.Sql(@"ALTER TABLE IF EXISTS bark_balance_snapshots
    DROP COLUMN IF EXISTS pending_in_round_sat,
    DROP COLUMN IF EXISTS pending_lightning_send_sat,
    DROP COLUMN IF EXISTS claimable_lightning_receive_sat,
    DROP COLUMN IF EXISTS pending_exit_sat,
    DROP COLUMN IF EXISTS onchain_sat,
    DROP COLUMN IF EXISTS onchain_pending_sat;");
        }
    }
}
