/*
 * Adds a non-null boolean verification flag to the store settings table; Down drops it again.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable
namespace BTCPayServer.Plugins.Bark.Services.Data.Migrations
{
    [DbContext(typeof(BarkDbContext))]
    [Migration("20260902120000_AddBrantaVerificationSetting")]
    public class AddBrantaVerificationSetting : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // defaultValue true marks every existing store row as enabled, and new rows inserted
            // without this column also get true.
            migrationBuilder.AddColumn<bool>(
                name: "branta_verification_enabled",
                table: "bark_store_settings",
                type: "boolean",
                nullable: false,
                defaultValue: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "branta_verification_enabled",
                table: "bark_store_settings");
        }
    }
}
