/*
 * Adds three columns to three tables: a flag on store settings, a nullable movement key on send
 * records, and a nullable last-seen movement key on the refresh monitor state. Down drops each
 * added column again, in the same order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable
namespace BTCPayServer.Plugins.Bark.Services.Data.Migrations
{
    [DbContext(typeof(BarkDbContext))]
    [Migration("20261016120000_AddMovementKeys")]
    public class AddMovementKeys : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing rows get false, so every store starts out marked as not yet migrated.
            migrationBuilder.AddColumn<bool>(
                name: "movement_labels_migrated",
                table: "bark_store_settings",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            // Nullable with no default, so send records that already exist keep a null key.
            migrationBuilder.AddColumn<string>(
                name: "movement_key",
                table: "bark_send_records",
                type: "text",
                nullable: true);

            // Existing monitor rows start with a null last-seen key.
            migrationBuilder.AddColumn<string>(
                name: "last_seen_movement_key",
                table: "bark_refresh_monitor_state",
                type: "text",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "movement_labels_migrated",
                table: "bark_store_settings");

            migrationBuilder.DropColumn(
                name: "movement_key",
                table: "bark_send_records");

            migrationBuilder.DropColumn(
                name: "last_seen_movement_key",
                table: "bark_refresh_monitor_state");
        }
    }
}
