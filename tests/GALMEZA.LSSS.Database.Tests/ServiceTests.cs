/*
 * Drives the service wrapper from GetLazyLoadedDatabase over the shared database named by the
 * setting. The collection attribute places these tests in one xUnit collection, so they don't run
 * in parallel against that database. Before each test the constructor drops the database and
 * applies pending migrations, so a test sees only the rows the migrations create. Writes go
 * through one service and are saved, then new services read them back, so results come from the
 * database. Sync and async overloads, and overloads taking ids or entities, are mixed to cover
 * both.
 */
using GALMEZA.CommonModels;
using GALMEZA.LSSS.Database.Context;
using GALMEZA.LSSS.Database.Enums;
using GALMEZA.LSSS.Database.Models;
using GALMEZA.LSSS.Database.Service;

namespace GALMEZA.LSSS.Database.Tests;

[Collection(SettingDatabase.Name)]
public class ServiceTests
{
    private static readonly DateTime Start = new(2026, 3, 1, 8, 0, 0);

    /// <summary>
    /// xUnit builds a new instance for each test, so this drop and migrate runs before every test.
    /// </summary>
    public ServiceTests()
    {
        SettingDatabase.Drop();
        LsssDbContext.ApplyPendingMigrations();
    }

    private static LsssDatabaseService NewService() => LsssDatabaseService.GetLazyLoadedDatabase();

    [Fact]
    public async Task ModelsAreCreatedUpdatedAndDeleted()
    {
        int id;
        using (var service = NewService())
        {
            id = (await service.CreateModelAsync("Switch A", LsssRotationType.CounterClockwise, 20)).Id;
            service.CreateModel("Switch B", "second");
            service.SaveChanges();
            // "Switch B" is already saved, so creating it again is expected to throw.
            Assert.Throws<InvalidOperationException>(() => service.CreateModel("Switch B"));
        }

        using (var service = NewService())
        {
            // Update changes only name and comments; the check below shows that rotation type and
            // debounce time keep their values from creation.
            service.UpdateModel(id, "Switch C", "changed");
            service.SaveChanges();
        }

        using (var service = NewService())
        {
            Assert.True(service.GetModelById(id, out LsssModel model));
            Assert.Equal(("Switch C", LsssRotationType.CounterClockwise, 20, "changed"), (model.Name, model.RotationType, model.DebounceTime, model.Comments));
            Assert.True(service.DeleteModelById(id));
            service.SaveChanges();
        }

        using var reader = NewService();
        // The model left is "Switch B", created without a rotation type, so Clockwise is what
        // CreateModel uses when none is given.
        Assert.Equal(LsssRotationType.Clockwise, reader.GetAllModels().Single().RotationType);
        Assert.Equal(1, reader.GetModelsCount());
    }

    [Fact]
    public void UsersAreCreatedUpdatedAndDeleted()
    {
        using (var service = NewService())
        {
            service.CreateUser("operator", "secret", WorkerUserLevel.Administrator);
            service.SaveChanges();
            // A name that is taken throws InvalidOperationException, while an empty password
            // throws ArgumentException.
            Assert.Throws<InvalidOperationException>(() => service.CreateUser("operator", "other", WorkerUserLevel.Administrator));
            Assert.Throws<ArgumentException>(() => service.CreateUser("tester", "", WorkerUserLevel.Administrator));
        }

        int id;
        using (var service = NewService())
        {
            id = service.CreateUser("supervisor", "secret", WorkerUserLevel.Administrator).Id;
            service.SaveChanges();
        }

        using (var service = NewService())
        {
            service.UpdateUser(id, "manager", "changed", WorkerUserLevel.SuperAdministrator);
            // Deleting "operator" leaves only the renamed user, which gives the count of 1 at the
            // end.
            Assert.True(service.DeleteUserById(service.GetAllUsers().Single(x => x.Name == "operator").Id));
            service.SaveChanges();
        }

        using var reader = NewService();
        Assert.True(reader.GetUserById(id, out LsssUser user));
        // Authenticate accepts the new password, so the update stores it in a form that
        // Authenticate checks.
        Assert.Equal(("manager", true, WorkerUserLevel.SuperAdministrator), (user.Name, user.Authenticate("changed"), user.Level));
        Assert.Equal(1, reader.GetUsersCount());
    }

    [Fact]
    public async Task TestRunLifecycleIsSaved()
    {
        int passedId, failedId;
        using (var service = NewService())
        {
            // The initial data is shared with TestRunTests; the second argument is the number of
            // position results created, 3 and 2.
            passedId = service.CreateTestRun(TestRunTests.InitialData(Start), 3).Id;
            failedId = service.CreateTestRun(TestRunTests.InitialData(Start), 2).Id;
            service.SaveChanges();
            // Stopped is saved first, so the next block proves that SetTestRunStatusInProgress
            // turns it back to Testing.
            await service.SetTestRunStatusAsStoppedAsync(passedId);
            service.SaveChanges();
        }

        int eventId;
        using (var service = NewService())
        {
            Assert.Equal(LsssTestRunStatus.Testing, service.SetTestRunStatusInProgress(passedId).Status);
            service.SetTestRunActivations(passedId, 900);
            service.SetPositionResultAsPassed(passedId, 0, 1000);
            var failedPosition = service.SetPositionResultAsFailed(failedId, 1, 40, LsssPositionResultFailReason.UutFailed);
            // Two events go on the failed position, once by entity and once by its Id, which
            // covers both overloads; the read block counts 2.
            eventId = service.CreatePositionResultEvent(failedPosition, LsssPositionResultEventType.Fail, Start, 40).Id;
            service.CreatePositionResultEvent(failedPosition.Id, LsssPositionResultEventType.Fail, Start, 41);
            service.SetTestRunAsPassed(passedId, Start.AddHours(1), 1000);
            service.SetTestRunAsFailed(failedId, Start.AddHours(1), 40, LsssTestRunFailReason.UutFailed);
            service.SaveChanges();
        }

        using (var service = NewService())
        {
            Assert.True(service.GetTestRunById(passedId, out LsssTestRun passed));
            // A count of 3 shows that GetTestRunById returns the run with its position results
            // loaded.
            Assert.Equal((LsssTestRunStatus.Success, 1000, 3), (passed.Status, passed.TotalActivations.Value, passed.PositionResults.Count));
            Assert.True(service.GetPositionResultByTestRunAndPosition(passedId, 0, out LsssPositionResult passedPosition));
            Assert.True(passedPosition.Success);
            Assert.True(service.GetPositionResultByTestRunAndPosition(failedId, 1, out LsssPositionResult failedPosition));
            Assert.Equal((false, 40), (failedPosition.Success, failedPosition.Activations.Value));
            Assert.True(service.GetPositionResultEventById(eventId, out LsssPositionResultEvent positionEvent));
            Assert.Equal(failedPosition.Id, positionEvent.PositionResultId);
            Assert.Equal(2, service.GetPositionResultsEventsCount());
            Assert.Equal(LsssTestRunStatus.Failed, service.Get<LsssTestRun>().Single(x => x.Id == failedId).Status);
            // Deleting the failed run also removes its two position results and both events, which
            // leaves the counts of 1, 3 and 0 checked below.
            Assert.True(service.DeleteTestRunById(failedId));
            service.SaveChanges();
        }

        using var reader = NewService();
        Assert.Equal((1, 3, 0), (reader.GetTestRunsCount(), reader.GetPositionResultsCount(), reader.GetPositionResultsEventsCount()));
    }

    [Fact]
    public void TemperaturesAndGenericEventsAreFoundBetweenDates()
    {
        using (var service = NewService())
        {
            service.CreateTemperatureRecord(0, 1, 30.5, Start);
            service.CreateTemperatureRecord(1, 2, 31.5, Start.AddMinutes(10));
            service.CreateGenericEventRecord(LsssGenericEventType.Overheat, Start.AddMinutes(10), "nest 1");
            service.SaveChanges();
        }

        using var reader = NewService();
        // The temperature at Start lies before the lower bound, so only the one at +10 minutes is
        // found.
        Assert.Equal(31.5, reader.GetTemperaturesBetweenDates(Start.AddMinutes(1), Start.AddMinutes(10)).Single().Value);
        Assert.Equal("nest 1", reader.GetGenericEventsBetweenDates(Start, Start.AddMinutes(10)).Single().Details);
        Assert.Equal((2, 1), (reader.GetTemperaturesCount(), reader.GetGenericEventsCount()));
    }
}
