/*
 * Tests schema creation against the database named by the LSSSDatabaseService setting itself, in a
 * collection whose tests run one at a time. SettingDatabase.Drop deletes that database and returns
 * its name, so the next test starts from an empty server. The migration test routes Serilog
 * warnings to a sink and applies pending migrations twice. The first call must warn about
 * InitialCreate and the second must warn about nothing. It then checks the table list and the
 * migration history. A second test expects the design-time factory to throw when given no
 * arguments.
 */
using GALMEZA.LSSS.Database.Context;
using Microsoft.EntityFrameworkCore;
using MySql.Data.MySqlClient;
using Serilog;
using Serilog.Core;
using Serilog.Events;

namespace GALMEZA.LSSS.Database.Tests;

/// <summary>
/// Tests that use the database named by the LSSSDatabaseService setting itself run one at a time.
/// </summary>
[CollectionDefinition(Name)]
public class SettingDatabase
{
    /// <summary>
    /// Must match the [Collection] attribute below for both classes to share the same serial
    /// collection.
    /// </summary>
    public const string Name = "Setting database";

    /// <summary>
    /// Drops the setting's database, so the next use starts from an empty server.
    /// </summary>
    public static string Drop()
    {
        string connectionString = TestDatabase.SettingConnectionString();
        using var context = TestDatabase.ContextOn(connectionString);
        context.Database.EnsureDeleted();
        // The database name is parsed from the same connection string, so the caller can list that
        // database's tables.
        return new MySqlConnectionStringBuilder(connectionString).Database;
    }
}

[Collection(SettingDatabase.Name)]
public class MigrationTests
{
    /// <summary>
    /// Keeps the rendered text of warning-level events only; other levels are ignored.
    /// </summary>
    private sealed class WarningSink : ILogEventSink
    {
        public List<string> Warnings { get; } = [];

        public void Emit(LogEvent logEvent)
        {
            if (logEvent.Level == LogEventLevel.Warning)
            {
                Warnings.Add(logEvent.RenderMessage());
            }
        }
    }

    [Fact]
    public void ApplyPendingMigrationsMakesTheTablesOnAnEmptyDatabaseOnce()
    {
        string databaseName = SettingDatabase.Drop();
        var sink = new WarningSink();
        // Replaces the global Serilog logger, which ApplyPendingMigrations logs through.
        Log.Logger = new LoggerConfiguration().WriteTo.Sink(sink).CreateLogger();

        LsssDbContext.ApplyPendingMigrations();
        Assert.Contains(sink.Warnings, x => x.Contains("InitialCreate"));
        sink.Warnings.Clear();
        LsssDbContext.ApplyPendingMigrations();
        // The second call finds nothing pending, so it must log no warning.
        Assert.Empty(sink.Warnings);

        using var context = TestDatabase.ContextOn(TestDatabase.SettingConnectionString());
        // __efmigrationshistory is the table where EF Core records applied migrations. The names
        // are expected in lowercase and in alphabetical order.
        Assert.Equal(["__efmigrationshistory", "events", "models", "position_result", "position_result_event", "temperatures", "test_run", "users"], TestDatabase.TableNames(context, databaseName));
        // Migration ids carry a timestamp prefix, so only the suffix is matched.
        Assert.Single(context.Database.GetAppliedMigrations(), x => x.EndsWith("_InitialCreate"));
    }

    [Fact]
    public void DesignTimeFactoryWithoutArgumentsThrows()
    {
        Assert.Throws<ArgumentNullException>(() => new DesignTimeLsssDbContext().CreateDbContext([]));
    }
}
