using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable
namespace BTCPayServer.Plugins.Bark.Services.Data.Migrations
{
    [DbContext(typeof(BarkDbContext))]
    [Migration("20261116130000_DropAutoSweepBandThreshold")]
    public class DropAutoSweepBandThreshold : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // IF EXISTS makes this a no-op when the column is already gone. Its migration id sorts
            // after AddAutoSweepReserve's, so EF Core applies it afterwards.
            migrationBuilder.Sql("ALTER TABLE bark_auto_sweep DROP COLUMN IF EXISTS band_threshold_blocks;");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Restoring as NOT NULL DEFAULT 0. Real data is lost on the column
            // drop; this only exists to make rollback structurally symmetric.
            migrationBuilder.AddColumn<int>(
                name: "band_threshold_blocks",
                table: "bark_auto_sweep",
                type: "integer",
                nullable: false,
                defaultValue: 0);
        }
    }
}
