/*
 * Adds a non-null endpoints_approved flag to the store settings table; Down drops it again.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable
namespace BTCPayServer.Plugins.Bark.Services.Data.Migrations
{
    [DbContext(typeof(BarkDbContext))]
    [Migration("20261006120000_AddEndpointsApprovedSetting")]
    public class AddEndpointsApprovedSetting : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // With a default of false, every existing store reads as not approved after the
            // migration until the value is written.
            migrationBuilder.AddColumn<bool>(
                name: "endpoints_approved",
                table: "bark_store_settings",
                type: "boolean",
                nullable: false,
                defaultValue: false);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "endpoints_approved",
                table: "bark_store_settings");
        }
    }
}
