/*
 * Changes the auto-sweep destination column to text and adds a nullable column for used xpub
 * indexes, which existing rows get as null.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable
namespace BTCPayServer.Plugins.Bark.Services.Data.Migrations
{
    [DbContext(typeof(BarkDbContext))]
    [Migration("20261114120000_AddAutoSweepUsedIndexes")]
    public class AddAutoSweepUsedIndexes : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(@"ALTER TABLE bark_auto_sweep ALTER COLUMN destination TYPE text;
ALTER TABLE bark_auto_sweep ADD COLUMN IF NOT EXISTS xpub_used_indexes text NULL;");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Only the added column is dropped, so destination keeps the text type that Up set.
            migrationBuilder.DropColumn(name: "xpub_used_indexes", table: "bark_auto_sweep");
        }
    }
}
