/*
 * Adds a nullable text column for a wallet fingerprint to the store settings table; Down drops it
 * again.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable
namespace BTCPayServer.Plugins.Bark.Services.Data.Migrations
{
    [DbContext(typeof(BarkDbContext))]
    [Migration("20261019120000_AddWalletFingerprint")]
    public class AddWalletFingerprint : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // No default is given, so every existing store row holds null until a value is
            // written.
            migrationBuilder.AddColumn<string>(
                name: "wallet_fingerprint",
                table: "bark_store_settings",
                type: "text",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "wallet_fingerprint",
                table: "bark_store_settings");
        }
    }
}
