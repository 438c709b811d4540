/*
 * Adds a non-null hide_refresh_movements flag to the store settings table; Down drops it again.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable
namespace BTCPayServer.Plugins.Bark.Services.Data.Migrations
{
    [DbContext(typeof(BarkDbContext))]
    [Migration("20260905120000_AddHideRefreshMovementsSetting")]
    public class AddHideRefreshMovementsSetting : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default of true means every existing store hides refresh movements right after
            // the migration, until the setting is changed.
            migrationBuilder.AddColumn<bool>(
                name: "hide_refresh_movements",
                table: "bark_store_settings",
                type: "boolean",
                nullable: false,
                defaultValue: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "hide_refresh_movements",
                table: "bark_store_settings");
        }
    }
}
