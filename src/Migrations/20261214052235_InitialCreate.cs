/*
 * Creates the seven tables of the schema, and Down drops them again. Every table has an
 * auto-increment int id as its primary key and is stored as utf8 with the utf8_spanish_ci
 * collation. Two foreign keys chain test_run to position_result to position_result_event, each
 * with cascading delete. Unique indexes keep model names, user names, and each event's combination
 * of result, type and activations distinct. Down drops every child table before the table it
 * references, because MySQL refuses to drop a table that a foreign key still points to. Enum
 * values are stored as plain ints throughout.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using MySql.EntityFrameworkCore.Metadata;

#nullable disable

namespace GALMEZA.LSSS.Database.Migrations
{
    /// <inheritdoc />
    public partial class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Sets utf8 as the database default, which each table below also declares for itself.
            migrationBuilder.AlterDatabase()
                .Annotation("MySQL:Charset", "utf8");

            // Stores events that belong to no test run. In a MySQL type such as int(10), the
            // number is only a display width and does not narrow the range of values.
            migrationBuilder.CreateTable(
                name: "events",
                columns: table => new
                {
                    id = table.Column<int>(type: "int(11)", nullable: false)
                        .Annotation("MySQL:ValueGenerationStrategy", MySQLValueGenerationStrategy.IdentityColumn),
                    type = table.Column<int>(type: "int(10)", nullable: false),
                    datetime = table.Column<DateTime>(type: "datetime", nullable: false),
                    details = table.Column<string>(type: "varchar(200)", maxLength: 200, nullable: true)
                },
                constraints: table =>
                {
                    // MySQL always names a primary key PRIMARY, whatever name is passed here.
                    table.PrimaryKey("PRIMARY", x => x.id);
                })
                .Annotation("MySQL:Charset", "utf8")
                .Annotation("Relational:Collation", "utf8_spanish_ci");

            // name is required, up to 128 characters, and kept unique by the Name_UNIQUE index.
            // The schema itself does not bound rotation_type or debounce_time.
            migrationBuilder.CreateTable(
                name: "models",
                columns: table => new
                {
                    id = table.Column<int>(type: "int(11)", nullable: false)
                        .Annotation("MySQL:ValueGenerationStrategy", MySQLValueGenerationStrategy.IdentityColumn),
                    name = table.Column<string>(type: "varchar(128)", maxLength: 128, nullable: false),
                    rotation_type = table.Column<int>(type: "int", nullable: false),
                    debounce_time = table.Column<int>(type: "int", nullable: false),
                    comments = table.Column<string>(type: "varchar(200)", maxLength: 200, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PRIMARY", x => x.id);
                })
                .Annotation("MySQL:Charset", "utf8")
                .Annotation("Relational:Collation", "utf8_spanish_ci");

            // Each row is one reading, identified by nest and port, with a double value and the
            // time it was taken.
            migrationBuilder.CreateTable(
                name: "temperatures",
                columns: table => new
                {
                    id = table.Column<int>(type: "int(11)", nullable: false)
                        .Annotation("MySQL:ValueGenerationStrategy", MySQLValueGenerationStrategy.IdentityColumn),
                    nest = table.Column<int>(type: "int(10)", nullable: false),
                    port = table.Column<int>(type: "int(10)", nullable: false),
                    value = table.Column<double>(type: "double", nullable: false),
                    datetime = table.Column<DateTime>(type: "datetime", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PRIMARY", x => x.id);
                })
                .Annotation("MySQL:Charset", "utf8")
                .Annotation("Relational:Collation", "utf8_spanish_ci");

            // model and user hold names rather than ids, and no foreign key ties them to models or
            // users. A run therefore keeps the names it was created with. end_date_time,
            // total_activations and fail_reason are nullable, so a run can be stored before it has
            // them.
            migrationBuilder.CreateTable(
                name: "test_run",
                columns: table => new
                {
                    id = table.Column<int>(type: "int(11)", nullable: false)
                        .Annotation("MySQL:ValueGenerationStrategy", MySQLValueGenerationStrategy.IdentityColumn),
                    model = table.Column<string>(type: "varchar(128)", maxLength: 128, nullable: false),
                    user = table.Column<string>(type: "varchar(128)", maxLength: 128, nullable: false),
                    nest = table.Column<int>(type: "int(10)", nullable: false),
                    start_date_time = table.Column<DateTime>(type: "datetime", nullable: false),
                    test_type = table.Column<int>(type: "int(1)", nullable: false),
                    fail_action = table.Column<int>(type: "int(1)", nullable: false),
                    target_activations = table.Column<int>(type: "int(10)", nullable: false),
                    status = table.Column<int>(type: "int(2)", nullable: false),
                    end_date_time = table.Column<DateTime>(type: "datetime", nullable: true),
                    total_activations = table.Column<int>(type: "int(10)", nullable: true),
                    fail_reason = table.Column<int>(type: "int(1)", nullable: true),
                    comments = table.Column<string>(type: "varchar(512)", maxLength: 512, nullable: true),
                    details = table.Column<string>(type: "varchar(512)", maxLength: 512, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PRIMARY", x => x.id);
                })
                .Annotation("MySQL:Charset", "utf8")
                .Annotation("Relational:Collation", "utf8_spanish_ci");

            // Names are kept unique by the Name_UNIQUE1 index.
            migrationBuilder.CreateTable(
                name: "users",
                columns: table => new
                {
                    id = table.Column<int>(type: "int(11)", nullable: false)
                        .Annotation("MySQL:ValueGenerationStrategy", MySQLValueGenerationStrategy.IdentityColumn),
                    name = table.Column<string>(type: "varchar(128)", maxLength: 128, nullable: false),
                    password = table.Column<string>(type: "varchar(128)", maxLength: 128, nullable: false),
                    level = table.Column<int>(type: "int(1)", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PRIMARY", x => x.id);
                })
                .Annotation("MySQL:Charset", "utf8")
                .Annotation("Relational:Collation", "utf8_spanish_ci");

            // result is a nullable tinyint(1), read as bool?, so a position can be stored before
            // it has a verdict. activations and fail_reason are nullable for the same reason.
            migrationBuilder.CreateTable(
                name: "position_result",
                columns: table => new
                {
                    id = table.Column<int>(type: "int(11)", nullable: false)
                        .Annotation("MySQL:ValueGenerationStrategy", MySQLValueGenerationStrategy.IdentityColumn),
                    test_run_id = table.Column<int>(type: "int(11)", nullable: false),
                    position = table.Column<int>(type: "int(2)", nullable: false),
                    result = table.Column<bool>(type: "tinyint(1)", nullable: true),
                    activations = table.Column<int>(type: "int(10)", nullable: true),
                    fail_reason = table.Column<int>(type: "int(1)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PRIMARY", x => x.id);
                    // Cascade means deleting a test run deletes its position results, and through
                    // the next table's key, their events too.
                    table.ForeignKey(
                        name: "fk_position_result_test_run1",
                        column: x => x.test_run_id,
                        principalTable: "test_run",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySQL:Charset", "utf8")
                .Annotation("Relational:Collation", "utf8_spanish_ci");

            // Each row records one event of one position result, with the activation count at
            // which it happened.
            migrationBuilder.CreateTable(
                name: "position_result_event",
                columns: table => new
                {
                    id = table.Column<int>(type: "int(11)", nullable: false)
                        .Annotation("MySQL:ValueGenerationStrategy", MySQLValueGenerationStrategy.IdentityColumn),
                    position_result_id = table.Column<int>(type: "int(11)", nullable: false),
                    type = table.Column<int>(type: "int(1)", nullable: false),
                    datetime = table.Column<DateTime>(type: "datetime", nullable: false),
                    activations = table.Column<int>(type: "int(10)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PRIMARY", x => x.id);
                    // Deleting a position result deletes its events.
                    table.ForeignKey(
                        name: "fk_position_result_event_position_result11",
                        column: x => x.position_result_id,
                        principalTable: "position_result",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySQL:Charset", "utf8")
                .Annotation("Relational:Collation", "utf8_spanish_ci");

            // Under the case-insensitive utf8_spanish_ci collation, "Switch A" and "switch a"
            // count as the same name and cannot both be stored.
            migrationBuilder.CreateIndex(
                name: "Name_UNIQUE",
                table: "models",
                column: "name",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "fk_position_result_test_run1_idx",
                table: "position_result",
                column: "test_run_id");

            migrationBuilder.CreateIndex(
                name: "fk_position_result_event_position_result1_idx",
                table: "position_result_event",
                column: "position_result_id");

            // Allows only one event of a given type per position result at a given activation
            // count. For example, a second Fail event for result 5 at 70 activations is refused
            // when saved. Rows with null activations are not limited this way, because a MySQL
            // unique index accepts any number of NULLs.
            migrationBuilder.CreateIndex(
                name: "fk_position_result_type_activations_idx",
                table: "position_result_event",
                columns: new[] { "position_result_id", "type", "activations" },
                unique: true);

            // Same case-insensitive uniqueness as model names, applied to users.
            migrationBuilder.CreateIndex(
                name: "Name_UNIQUE1",
                table: "users",
                column: "name",
                unique: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // events, models, temperatures and users are not referenced by any foreign key, so
            // their place in this order does not matter.
            migrationBuilder.DropTable(
                name: "events");

            migrationBuilder.DropTable(
                name: "models");

            // Dropped before position_result, which its foreign key references.
            migrationBuilder.DropTable(
                name: "position_result_event");

            migrationBuilder.DropTable(
                name: "temperatures");

            migrationBuilder.DropTable(
                name: "users");

            // Dropped after its events and before test_run, which it references.
            migrationBuilder.DropTable(
                name: "position_result");

            migrationBuilder.DropTable(
                name: "test_run");
        }
    }
}
