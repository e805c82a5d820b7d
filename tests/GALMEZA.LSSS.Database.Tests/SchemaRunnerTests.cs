/*
 * Runs both schema runners, picked by a theory parameter, against the fixed schema name that the
 * context defines, not a database per test. The constructor and Dispose drop that schema, so each
 * case starts from nothing and leaves nothing behind. Each case checks that wrong credentials
 * throw, that a run creates the seven expected tables, and that a second run keeps rows saved in
 * between.
 */
using GALMEZA.LSSS.Database.Context;
using GALMEZA.LSSS.Database.Enums;
using Microsoft.EntityFrameworkCore;
using MySql.Data.MySqlClient;

namespace GALMEZA.LSSS.Database.Tests;

/// <summary>
/// The schema runners name the `lsss` schema themselves, so it is dropped before and after each test.
/// </summary>
public class SchemaRunnerTests : IDisposable
{
    /// <summary>
    /// Takes the server and credentials from the setting but points them at the context's schema
    /// name.
    /// </summary>
    private readonly MySqlConnectionStringBuilder connection = new(TestDatabase.SettingConnectionString()) { Database = LsssDbContext.SchemaName };

    public SchemaRunnerTests() => NewContext().Database.EnsureDeleted();

    public void Dispose() => NewContext().Database.EnsureDeleted();

    private LsssDbContext NewContext() => TestDatabase.ContextOn(connection.ConnectionString);

    /// <summary>
    /// These two strings are matched in Run to choose which runner class is called.
    /// </summary>
    public static TheoryData<string> Runners => ["Runner", "Service"];

    private static void Run(string runner, string username, string password)
    {
        if (runner == "Runner")
        {
            Runner.LsssDatabaseSchemaRunner.Run(username, password);
        }
        else
        {
            Service.LsssDatabaseSchemaRunner.Run(username, password);
        }
    }

    [Theory]
    [MemberData(nameof(Runners))]
    public async Task RunMakesASchemaThatKeepsItsRowsAndHoldsModels(string runner)
    {
        // Adding text to the real password gives credentials that must fail before any schema
        // exists.
        Assert.Throws<InvalidOperationException>(() => Run(runner, connection.UserID, connection.Password + "wrong"));
        Run(runner, connection.UserID, connection.Password);

        using (var context = NewContext())
        {
            // Table names come back lower-cased and sorted, so the expected list is in
            // alphabetical order.
            Assert.Equal(["events", "models", "position_result", "position_result_event", "temperatures", "test_run", "users"], TestDatabase.TableNames(context, LsssDbContext.SchemaName));
            await context.CreateModelAsync("Switch A", LsssRotationType.CounterClockwise, 30, "runner");
            context.SaveChanges();
        }

        // A second run on an existing schema; the model read afterwards must keep every field.
        Run(runner, connection.UserID, connection.Password);

        using var reader = NewContext();
        var model = await reader.GetModelByNameAsync("Switch A");
        Assert.Equal((LsssRotationType.CounterClockwise, 30, "runner"), (model.RotationType, model.DebounceTime, model.Comments));
    }
}
