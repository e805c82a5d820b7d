/*
 * Tests position results and their events on the lsss_test_positions database. CreateRun saves a
 * test run with a given number of positions and returns its id, so each test starts from a stored
 * run. The tests set activations, passes and failures by run and position, then read them back
 * through a fresh context. They find events by entity, by id and by fail activation count, and
 * expect a second Fail event at the same activations to be refused on save.
 */
using GALMEZA.LSSS.Database.Enums;
using Microsoft.EntityFrameworkCore;

namespace GALMEZA.LSSS.Database.Tests;

public class PositionResultTests() : TestDatabase("lsss_test_positions")
{
    /// <summary>
    /// A fixed start time with whole seconds, so the stored datetime equals the value written.
    /// </summary>
    private static readonly DateTime Start = new(2026, 3, 1, 8, 0, 0);

    private int CreateRun(int positions)
    {
        using var context = NewContext();
        var run = context.CreateTestRun(TestRunTests.InitialData(Start), positions);
        context.SaveChanges();
        return run.Id;
    }

    [Fact]
    public async Task ResultsAreSetByRunAndPosition()
    {
        // With 3 positions, positions 0, 1 and 2 exist and position 3 does not.
        int runId = CreateRun(3);
        using (var context = NewContext())
        {
            // Setting only activations leaves Success null, as checked below.
            await context.SetPositionResultActivationsAsync(runId, 0, 50);
            context.SetPositionResultAsPassed(runId, 1, 100);
            await context.SetPositionResultAsFailedAsync(runId, 2, 70, LsssPositionResultFailReason.UutFailed);
            // Position 3 of a 3-position run, and an unknown run id, are both expected to throw
            // InvalidOperationException.
            await Assert.ThrowsAsync<InvalidOperationException>(() => context.SetPositionResultAsPassedAsync(runId, 3, 1));
            await Assert.ThrowsAsync<InvalidOperationException>(() => context.GetPositionResultByTestRunAndPositionAsync(runId + 100, 0));
            context.SaveChanges();
        }

        using var reader = NewContext();
        var activated = reader.GetPositionResultByTestRunAndPosition(runId, 0);
        Assert.Equal((50, null), (activated.Activations.Value, activated.Success));
        var passed = await reader.GetPositionResultByTestRunAndPositionAsync(runId, 1);
        Assert.Equal((100, true), (passed.Activations.Value, passed.Success.Value));
        var failed = await reader.GetPositionResultByTestRunAndPositionAsync(runId, 2);
        Assert.Equal((70, false, LsssPositionResultFailReason.UutFailed), (failed.Activations.Value, failed.Success.Value, failed.FailReason.Value));
        Assert.True(await reader.ContainsPositionResultByTestRunAndPositionAsync(runId, 2));
        Assert.False(await reader.ContainsPositionResultByTestRunAndPositionAsync(runId, 3));
    }

    [Fact]
    public async Task EventsAreFoundByEntityAndIdAndASecondFailAtTheSameActivationsIsRefused()
    {
        int runId = CreateRun(2);
        int resultId, eventId;
        using (var context = NewContext())
        {
            var result = await context.GetPositionResultByTestRunAndPositionAsync(runId, 0);
            resultId = result.Id;
            // One event is added through the result entity and one through its id, at 70 and 80
            // activations.
            eventId = context.CreatePositionResultEvent(result, LsssPositionResultEventType.Fail, Start, 70).Id;
            context.CreatePositionResultEvent(resultId, LsssPositionResultEventType.Fail, Start.AddMinutes(1), 80);
            context.SaveChanges();
        }

        using (var reader = NewContext())
        {
            Assert.Equal(70, (await reader.GetPositionResultEventByIdAsync(eventId)).Activations);
            Assert.Equal(2, (await reader.GetPositionResultByIdAsync(resultId)).Events.Count);
            Assert.True(reader.HasFailPositionResultEvent(resultId, 80));
            // No Fail event was recorded at 71 activations, so this gives false.
            Assert.False(await reader.HasFailPositionResultEventAsync(resultId, 71));
            // Counts the events of the whole test database, which holds only the two added above.
            Assert.Equal(2, await reader.GetPositionResultsEventsCountAsync());
        }

        using var context2 = NewContext();
        // Repeats the result, the Fail type and 70 activations of the first event. The unique
        // index on those three columns refuses it, and the error surfaces at the save, not at the
        // create.
        context2.CreatePositionResultEvent(resultId, LsssPositionResultEventType.Fail, Start.AddMinutes(2), 70);
        Assert.Throws<DbUpdateException>(() => context2.SaveChanges());
    }
}
