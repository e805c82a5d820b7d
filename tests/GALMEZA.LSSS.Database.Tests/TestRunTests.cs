/*
 * Checks creating, reading, changing and deleting test runs on a database of this class's own.
 * InitialData builds the run parameters that ServiceTests also uses. Runs are written and saved in
 * one context and read in fresh ones, so the load option passed decides which related rows come
 * back. It also checks how the position count and the initial data are validated.
 */
using GALMEZA.LSSS.Database.Enums;
using GALMEZA.LSSS.Database.Models;

namespace GALMEZA.LSSS.Database.Tests;

public class TestRunTests() : TestDatabase("lsss_test_runs")
{
    private static readonly DateTime Start = new(2026, 3, 1, 8, 0, 0);

    /// <summary>
    /// The 1000 is read back as TargetActivations; the third argument is accepted at 1 and rejected
    /// at 2, as a test below shows.
    /// </summary>
    internal static LsssTestRunInitialData InitialData(DateTime start) =>
        new("Switch A", "admin", 1, start, LsssTestType.Mechanical, 1000, LsssFailAction.Abort, "run");

    [Fact]
    public async Task CreatedRunIsReadBackWithEachLoadOption()
    {
        int runId;
        using (var context = NewContext())
        {
            // Ten positions create ten position results numbered 0 to 9; the event goes on the
            // first of them, which the last read finds at position 0.
            var run = context.CreateTestRun(InitialData(Start), 10);
            context.CreatePositionResultEvent(run.PositionResults.First(), LsssPositionResultEventType.Fail, Start, 5);
            context.SaveChanges();
            runId = run.Id;
        }

        using (var reader = NewContext())
        {
            // With no load option PositionResults comes back empty, although ten rows exist.
            var run = await reader.GetTestRunByIdAsync(runId);
            Assert.Equal((LsssTestRunStatus.Testing, "Switch A", 1000), (run.Status, run.Model, run.TargetActivations));
            Assert.Empty(run.PositionResults);
        }

        using (var reader = NewContext())
        {
            // This option loads position results but not their events.
            var run = await reader.GetTestRunByIdAsync(runId, LsssTestRunsLoadOptions.PositionResults);
            Assert.Equal(Enumerable.Range(0, 10), run.PositionResults.Select(x => x.Position).Order());
            Assert.All(run.PositionResults, x => Assert.Empty(x.Events));
        }

        using (var reader = NewContext())
        {
            var run = await reader.GetTestRunByIdAsync(runId, LsssTestRunsLoadOptions.PositionResultsAndEvents);
            Assert.Single(run.PositionResults.Single(x => x.Position == 0).Events);
        }
    }

    [Fact]
    public void CreateRejectsMoreThanTenPositionsAndInitialDataOutOfRange()
    {
        using var context = NewContext();
        // Eleven positions exceed the limit of ten and throw InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => context.CreateTestRun(InitialData(Start), 11));
        // A third argument of 2 is out of range, and target activations of 0 are rejected with
        // ArgumentException.
        Assert.Throws<ArgumentOutOfRangeException>(() => new LsssTestRunInitialData("Switch A", "admin", 2, Start, LsssTestType.Mechanical, 1000, LsssFailAction.Abort));
        Assert.Throws<ArgumentException>(() => new LsssTestRunInitialData("Switch A", "admin", 1, Start, LsssTestType.Mechanical, 0, LsssFailAction.Abort));
    }

    [Fact]
    public async Task RunsBetweenStartDatesIncludeBothBounds()
    {
        using (var context = NewContext())
        {
            // Runs start at Start, Start plus one hour and Start plus two hours.
            for (var hour = 0; hour < 3; hour++)
            {
                context.CreateTestRun(InitialData(Start.AddHours(hour)));
            }

            context.SaveChanges();
        }

        using var reader = NewContext();
        // The +1 h to +2 h range includes both ends and so holds two runs; equal bounds at Start
        // match exactly the first run.
        Assert.Equal(2, (await reader.GetAllTestRunsWithStartBetweenDatesAsync(Start.AddHours(1), Start.AddHours(2))).Count);
        Assert.Single(await reader.GetAllTestRunsWithStartBetweenDatesAsync(Start, Start));
        Assert.Equal(3, (await reader.GetAllTestRunsAsync()).Count);
    }

    [Fact]
    public async Task StatusAndActivationChangesAreSaved()
    {
        int[] ids;
        using (var context = NewContext())
        {
            // Four runs, one for each change below, so each change is checked on its own row.
            ids = Enumerable.Range(0, 4).Select(_ => context.CreateTestRun(InitialData(Start)).Id).ToArray();
            context.SaveChanges();
        }

        using (var context = NewContext())
        {
            await context.SetTestRunStatusAsStoppedAsync(ids[0]);
            context.SetTestRunActivations(ids[1], 500);
            context.SetTestRunAsPassed(ids[2], Start.AddHours(1), 1000, "done");
            await context.SetTestRunAsFailedAsync(ids[3], Start.AddHours(2), 700, LsssTestRunFailReason.PowerOutage);
            // No run has an id 100 past the last one created, so setting activations throws
            // instead of doing nothing.
            await Assert.ThrowsAsync<InvalidOperationException>(() => context.SetTestRunActivationsAsync(ids[3] + 100, 1));
            context.SaveChanges();
        }

        using var reader = NewContext();
        Assert.Equal(LsssTestRunStatus.Stopped, (await reader.GetTestRunByIdAsync(ids[0])).Status);
        Assert.Equal(500, (await reader.GetTestRunByIdAsync(ids[1])).TotalActivations);
        var passed = await reader.GetTestRunByIdAsync(ids[2]);
        // Marking a run passed saves its end time, total activations and details together.
        Assert.Equal((LsssTestRunStatus.Success, 1000, "done", Start.AddHours(1)), (passed.Status, passed.TotalActivations.Value, passed.Details, passed.EndDateTime.Value));
        var failed = await reader.GetTestRunByIdAsync(ids[3]);
        Assert.Equal((LsssTestRunStatus.Failed, 700, LsssTestRunFailReason.PowerOutage), (failed.Status, failed.TotalActivations.Value, failed.FailReason.Value));
    }

    [Fact]
    public async Task DeleteByIdRemovesTheRunAndItsPositionResults()
    {
        int runId;
        using (var context = NewContext())
        {
            // Four positions for the run to be deleted and two for the run that is kept, so
            // exactly two position results should remain.
            runId = context.CreateTestRun(InitialData(Start), 4).Id;
            context.CreateTestRun(InitialData(Start), 2);
            context.SaveChanges();
        }

        using (var context = NewContext())
        {
            Assert.True(await context.DeleteTestRunByIdAsync(runId));
            // An id that has no run returns false rather than throwing.
            Assert.False(await context.DeleteTestRunByIdAsync(runId + 100));
            context.SaveChanges();
        }

        using var reader = NewContext();
        Assert.Equal(1, await reader.GetTestRunsCountAsync());
        Assert.Equal(2, await reader.GetPositionResultsCountAsync());
    }
}
