using GALMEZA.LSSS.Database.Context;
using Microsoft.EntityFrameworkCore;
using MySql.Data.MySqlClient;

namespace GALMEZA.LSSS.Database.Tests;

/// <summary>
/// A database of a test class's own, made fresh for each test, on the server named by the
/// LSSSDatabaseService setting.
/// </summary>
public abstract class TestDatabase
{
    protected TestDatabase(string databaseName)
    {
        var connection = new MySqlConnectionStringBuilder(SettingConnectionString()) { Database = databaseName };
        Options = new DbContextOptionsBuilder<LsssDbContext>().UseMySQL(connection.ConnectionString).Options;
        using var context = NewContext();
        context.Database.EnsureDeleted();
        context.Database.Migrate();
    }

    protected DbContextOptions<LsssDbContext> Options { get; }

    protected LsssDbContext NewContext() => new(Options);

    public static string SettingConnectionString() =>
        Environment.GetEnvironmentVariable("LSSSDatabaseService")
        ?? throw new InvalidOperationException("Run the tests through tools/with-mariadb.sh, which sets LSSSDatabaseService");
}
