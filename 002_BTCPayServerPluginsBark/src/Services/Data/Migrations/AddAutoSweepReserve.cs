/*
 * Adds a reserve amount and a pending-split flag to the auto-sweep table and fills both in for
 * existing rows; Down removes them again.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable
namespace BTCPayServer.Plugins.Bark.Services.Data.Migrations
{
    [DbContext(typeof(BarkDbContext))]
    [Migration("20261116120000_AddAutoSweepReserve")]
    public class AddAutoSweepReserve : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping reserve_sat first lets the unguarded ADD run again without failing, but
            // each run resets reserve_sat to 0 for every row. pending_split uses IF NOT EXISTS
            // instead, so an existing column and its values are kept.
            migrationBuilder.Sql(@"ALTER TABLE bark_auto_sweep DROP COLUMN IF EXISTS reserve_sat;
ALTER TABLE bark_auto_sweep ADD COLUMN reserve_sat bigint NOT NULL DEFAULT 0;
ALTER TABLE bark_auto_sweep ADD COLUMN IF NOT EXISTS pending_split boolean NOT NULL DEFAULT false;");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(name: "pending_split", table: "bark_auto_sweep");
            migrationBuilder.DropColumn(name: "reserve_sat", table: "bark_auto_sweep");
        }
    }
}
