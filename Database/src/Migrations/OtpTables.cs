using System;
using Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace Database.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260127115133_OtpTables")]
    public partial class OtpTables : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "OtpCodes",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Code = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    Type = table.Column<string>(type: "nvarchar(100)", nullable: false),
                    Target = table.Column<string>(type: "nvarchar(100)", nullable: false),
                    Expiration_at = table.Column<DateTime>(type: "datetime2", nullable: false),
                    IsUsed = table.Column<bool>(type: "bit", nullable: false),
                    UserId = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    Updated_at = table.Column<DateTime>(type: "datetime2", nullable: true),
                    Created_at = table.Column<DateTime>(type: "datetime2", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OtpCodes", x => x.Id);
                    table.ForeignKey(
                        name: "FK_OtpCodes_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.UpdateData(
                table: "AspNetRoles",
                keyColumn: "Id",
                keyValue: "9a1156c092d4",
                column: "Created_at",
                value: new DateTime(2026, 1, 27, 11, 51, 30, 793, DateTimeKind.Utc).AddTicks(9438));

            migrationBuilder.UpdateData(
                table: "AspNetRoles",
                keyColumn: "Id",
                keyValue: "a2cbd6671c55",
                column: "Created_at",
                value: new DateTime(2026, 1, 27, 11, 51, 30, 793, DateTimeKind.Utc).AddTicks(9434));

            migrationBuilder.UpdateData(
                table: "AspNetRoles",
                keyColumn: "Id",
                keyValue: "qQepZRgd1GFY",
                column: "Created_at",
                value: new DateTime(2026, 1, 27, 11, 51, 30, 793, DateTimeKind.Utc).AddTicks(9440));

            migrationBuilder.UpdateData(
                table: "CategoryColors",
                keyColumn: "Id",
                keyValue: 1,
                column: "Created_at",
                value: new DateTime(2026, 1, 27, 11, 51, 30, 794, DateTimeKind.Utc).AddTicks(514));

            migrationBuilder.UpdateData(
                table: "CategoryColors",
                keyColumn: "Id",
                keyValue: 2,
                column: "Created_at",
                value: new DateTime(2026, 1, 27, 11, 51, 30, 794, DateTimeKind.Utc).AddTicks(516));

            migrationBuilder.UpdateData(
                table: "CategoryColors",
                keyColumn: "Id",
                keyValue: 3,
                column: "Created_at",
                value: new DateTime(2026, 1, 27, 11, 51, 30, 794, DateTimeKind.Utc).AddTicks(518));

            migrationBuilder.UpdateData(
                table: "CategoryColors",
                keyColumn: "Id",
                keyValue: 4,
                column: "Created_at",
                value: new DateTime(2026, 1, 27, 11, 51, 30, 794, DateTimeKind.Utc).AddTicks(522));

            migrationBuilder.UpdateData(
                table: "CategoryColors",
                keyColumn: "Id",
                keyValue: 5,
                column: "Created_at",
                value: new DateTime(2026, 1, 27, 11, 51, 30, 794, DateTimeKind.Utc).AddTicks(523));

            migrationBuilder.UpdateData(
                table: "CategoryColors",
                keyColumn: "Id",
                keyValue: 6,
                column: "Created_at",
                value: new DateTime(2026, 1, 27, 11, 51, 30, 794, DateTimeKind.Utc).AddTicks(525));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 1,
                column: "Created_at",
                value: new DateTime(2026, 1, 27, 11, 51, 30, 794, DateTimeKind.Utc).AddTicks(332));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 2,
                column: "Created_at",
                value: new DateTime(2026, 1, 27, 11, 51, 30, 794, DateTimeKind.Utc).AddTicks(336));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 3,
                column: "Created_at",
                value: new DateTime(2026, 1, 27, 11, 51, 30, 794, DateTimeKind.Utc).AddTicks(341));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 4,
                column: "Created_at",
                value: new DateTime(2026, 1, 27, 11, 51, 30, 794, DateTimeKind.Utc).AddTicks(344));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 5,
                column: "Created_at",
                value: new DateTime(2026, 1, 27, 11, 51, 30, 794, DateTimeKind.Utc).AddTicks(346));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 6,
                column: "Created_at",
                value: new DateTime(2026, 1, 27, 11, 51, 30, 794, DateTimeKind.Utc).AddTicks(349));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 7,
                column: "Created_at",
                value: new DateTime(2026, 1, 27, 11, 51, 30, 794, DateTimeKind.Utc).AddTicks(354));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 8,
                column: "Created_at",
                value: new DateTime(2026, 1, 27, 11, 51, 30, 794, DateTimeKind.Utc).AddTicks(357));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 9,
                column: "Created_at",
                value: new DateTime(2026, 1, 27, 11, 51, 30, 794, DateTimeKind.Utc).AddTicks(359));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 10,
                column: "Created_at",
                value: new DateTime(2026, 1, 27, 11, 51, 30, 794, DateTimeKind.Utc).AddTicks(362));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 11,
                column: "Created_at",
                value: new DateTime(2026, 1, 27, 11, 51, 30, 794, DateTimeKind.Utc).AddTicks(364));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 12,
                column: "Created_at",
                value: new DateTime(2026, 1, 27, 11, 51, 30, 794, DateTimeKind.Utc).AddTicks(369));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 13,
                column: "Created_at",
                value: new DateTime(2026, 1, 27, 11, 51, 30, 794, DateTimeKind.Utc).AddTicks(372));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 14,
                column: "Created_at",
                value: new DateTime(2026, 1, 27, 11, 51, 30, 794, DateTimeKind.Utc).AddTicks(390));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 15,
                column: "Created_at",
                value: new DateTime(2026, 1, 27, 11, 51, 30, 794, DateTimeKind.Utc).AddTicks(394));

            migrationBuilder.CreateIndex(
                name: "IX_OtpCodes_UserId",
                table: "OtpCodes",
                column: "UserId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "OtpCodes");

            migrationBuilder.UpdateData(
                table: "AspNetRoles",
                keyColumn: "Id",
                keyValue: "9a1156c092d4",
                column: "Created_at",
                value: new DateTime(2026, 1, 23, 11, 19, 31, 392, DateTimeKind.Utc).AddTicks(8098));

            migrationBuilder.UpdateData(
                table: "AspNetRoles",
                keyColumn: "Id",
                keyValue: "a2cbd6671c55",
                column: "Created_at",
                value: new DateTime(2026, 1, 23, 11, 19, 31, 392, DateTimeKind.Utc).AddTicks(8096));

            migrationBuilder.UpdateData(
                table: "AspNetRoles",
                keyColumn: "Id",
                keyValue: "qQepZRgd1GFY",
                column: "Created_at",
                value: new DateTime(2026, 1, 23, 11, 19, 31, 392, DateTimeKind.Utc).AddTicks(8099));

            migrationBuilder.UpdateData(
                table: "CategoryColors",
                keyColumn: "Id",
                keyValue: 1,
                column: "Created_at",
                value: new DateTime(2026, 1, 23, 11, 19, 31, 392, DateTimeKind.Utc).AddTicks(8580));

            migrationBuilder.UpdateData(
                table: "CategoryColors",
                keyColumn: "Id",
                keyValue: 2,
                column: "Created_at",
                value: new DateTime(2026, 1, 23, 11, 19, 31, 392, DateTimeKind.Utc).AddTicks(8582));

            migrationBuilder.UpdateData(
                table: "CategoryColors",
                keyColumn: "Id",
                keyValue: 3,
                column: "Created_at",
                value: new DateTime(2026, 1, 23, 11, 19, 31, 392, DateTimeKind.Utc).AddTicks(8583));

            migrationBuilder.UpdateData(
                table: "CategoryColors",
                keyColumn: "Id",
                keyValue: 4,
                column: "Created_at",
                value: new DateTime(2026, 1, 23, 11, 19, 31, 392, DateTimeKind.Utc).AddTicks(8584));

            migrationBuilder.UpdateData(
                table: "CategoryColors",
                keyColumn: "Id",
                keyValue: 5,
                column: "Created_at",
                value: new DateTime(2026, 1, 23, 11, 19, 31, 392, DateTimeKind.Utc).AddTicks(8585));

            migrationBuilder.UpdateData(
                table: "CategoryColors",
                keyColumn: "Id",
                keyValue: 6,
                column: "Created_at",
                value: new DateTime(2026, 1, 23, 11, 19, 31, 392, DateTimeKind.Utc).AddTicks(8586));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 1,
                column: "Created_at",
                value: new DateTime(2026, 1, 23, 11, 19, 31, 392, DateTimeKind.Utc).AddTicks(8505));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 2,
                column: "Created_at",
                value: new DateTime(2026, 1, 23, 11, 19, 31, 392, DateTimeKind.Utc).AddTicks(8507));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 3,
                column: "Created_at",
                value: new DateTime(2026, 1, 23, 11, 19, 31, 392, DateTimeKind.Utc).AddTicks(8509));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 4,
                column: "Created_at",
                value: new DateTime(2026, 1, 23, 11, 19, 31, 392, DateTimeKind.Utc).AddTicks(8510));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 5,
                column: "Created_at",
                value: new DateTime(2026, 1, 23, 11, 19, 31, 392, DateTimeKind.Utc).AddTicks(8512));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 6,
                column: "Created_at",
                value: new DateTime(2026, 1, 23, 11, 19, 31, 392, DateTimeKind.Utc).AddTicks(8514));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 7,
                column: "Created_at",
                value: new DateTime(2026, 1, 23, 11, 19, 31, 392, DateTimeKind.Utc).AddTicks(8515));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 8,
                column: "Created_at",
                value: new DateTime(2026, 1, 23, 11, 19, 31, 392, DateTimeKind.Utc).AddTicks(8517));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 9,
                column: "Created_at",
                value: new DateTime(2026, 1, 23, 11, 19, 31, 392, DateTimeKind.Utc).AddTicks(8518));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 10,
                column: "Created_at",
                value: new DateTime(2026, 1, 23, 11, 19, 31, 392, DateTimeKind.Utc).AddTicks(8520));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 11,
                column: "Created_at",
                value: new DateTime(2026, 1, 23, 11, 19, 31, 392, DateTimeKind.Utc).AddTicks(8521));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 12,
                column: "Created_at",
                value: new DateTime(2026, 1, 23, 11, 19, 31, 392, DateTimeKind.Utc).AddTicks(8523));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 13,
                column: "Created_at",
                value: new DateTime(2026, 1, 23, 11, 19, 31, 392, DateTimeKind.Utc).AddTicks(8524));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 14,
                column: "Created_at",
                value: new DateTime(2026, 1, 23, 11, 19, 31, 392, DateTimeKind.Utc).AddTicks(8533));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 15,
                column: "Created_at",
                value: new DateTime(2026, 1, 23, 11, 19, 31, 392, DateTimeKind.Utc).AddTicks(8534));
        }
    }
}
