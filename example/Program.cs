/*
 * Checks that the connection setting is present, brings the schema up to date, then uses one
 * context to write a small set of data and a second, fresh context to read it back and print it.
 * The first context seeds the default users, signs in as admin, makes sure two models exist, and
 * creates a test run. It then records a failed position with its event, fails the run, and logs
 * one temperature and one generic event. A single save writes these last steps together. The run
 * id and the start time are kept outside the first context so the reader can find the run and
 * bound its date queries.
 */
using GALMEZA.LSSS.Database.Context;
using GALMEZA.LSSS.Database.Enums;
using GALMEZA.LSSS.Database.Models;

// The library reads its connection string from the LSSSDatabaseService setting.
if (string.IsNullOrWhiteSpace(Environment.GetEnvironmentVariable("LSSSDatabaseService")))
{
    Console.Error.WriteLine("Set LSSSDatabaseService to a MySQL connection string, or run: bash tools/with-mariadb.sh dotnet run --project example");
    // A non-zero exit code tells a script that nothing was run.
    return 1;
}

// Runs before any context is opened, so the tables exist when the first query reaches them.
LsssDbContext.ApplyPendingMigrations();
// Taken before anything is written, so every record made below falls at or after it.
DateTime start = DateTime.Now;
int testRunId;

using (var context = new LsssDbContext())
{
    // Writes the default users before AuthenticateAsync looks up admin by name and password.
    await context.CreateDefaultUsersAsync();
    context.SaveChanges();
    // A null result means the sign-in failed, so the program stops here.
    LsssUser admin = await context.AuthenticateAsync("admin", "admin") ?? throw new InvalidOperationException("admin could not sign in");

    // Get-or-create lets the program run again on the same database: the models table has a unique
    // index on name, so a second create with this name would be refused.
    var model = await context.GetModelByNameAsync("Toggle switch") ?? await context.CreateModelAsync("Toggle switch", LsssRotationType.Clockwise, 20);
    _ = await context.GetModelByNameAsync("Rotary switch") ?? await context.CreateModelAsync("Rotary switch", LsssRotationType.CounterClockwise, 50);

    var initialData = new LsssTestRunInitialData(model.Name, admin.Name, 1, start, LsssTestType.Electrical_24VDC_100mA, 10000, LsssFailAction.Abort);
    testRunId = context.CreateTestRun(initialData, LsssPositionResult.MaxPositionsPerNest).Id;
    context.SaveChanges();

    // Position 3 is marked failed at 1234 activations.
    var failed = await context.SetPositionResultAsFailedAsync(testRunId, 3, 1234, LsssPositionResultFailReason.UutFailed);
    // The Fail event repeats the same activation count. The unique index on result, type and
    // activations allows only one Fail event per position at 1234.
    context.CreatePositionResultEvent(failed, LsssPositionResultEventType.Fail, DateTime.Now, 1234);
    await context.SetTestRunAsFailedAsync(testRunId, DateTime.Now, 1234, LsssTestRunFailReason.UutFailed, "position 3 failed");
    context.CreateTemperatureRecord(1, 0, 85.4321, DateTime.Now);
    context.CreateGenericEventRecord(LsssGenericEventType.Overheat, DateTime.Now, "nest 1 above 85 degrees");
    context.SaveChanges();
}

// A new context holds no tracked entities, so every value printed below is read back from the
// database.
using (var reader = new LsssDbContext())
{
    DateTime end = DateTime.Now;
    Console.WriteLine($"Users: {string.Join(", ", (await reader.GetAllUsersAsync()).Select(x => $"{x.Name} ({x.Level})"))}");
    Console.WriteLine($"Models: {string.Join(", ", (await reader.GetAllModelsAsync()).Select(x => $"{x.Name} ({x.RotationType}, debounce {x.DebounceTime})"))}");

    // PositionResultsAndEvents fills PositionResults and each result's Events, which the counts
    // below need.
    var run = await reader.GetTestRunByIdAsync(testRunId, LsssTestRunsLoadOptions.PositionResultsAndEvents);
    Console.WriteLine($"Test run {run.Id}: {run.Model} on nest {run.Nest} by {run.User}, {run.Status} ({run.FailReason}) after {run.TotalActivations} activations, {run.PositionResults.Count} positions");
    // Success is nullable: null means no verdict yet, so this keeps only positions explicitly set
    // to failed.
    foreach (var position in run.PositionResults.Where(x => x.Success == false))
    {
        Console.WriteLine($"  Position {position.Position}: failed at {position.Activations} activations ({position.FailReason}), {position.Events.Count} event(s)");
    }

    // The datetime columns store whole seconds, so a record made in the same second as start can
    // be stored just before it. The window therefore opens one second early.
    foreach (var temperature in await reader.GetTemperaturesBetweenDatesAsync(start.AddSeconds(-1), end))
    {
        Console.WriteLine($"Temperature nest {temperature.Nest} port {temperature.Port}: {temperature.Value} at {temperature.Datetime:T}");
    }

    foreach (var genericEvent in await reader.GetGenericEventsBetweenDatesAsync(start.AddSeconds(-1), end))
    {
        Console.WriteLine($"Event {genericEvent.Type}: {genericEvent.Details} at {genericEvent.Datetime:T}");
    }
}

return 0;
