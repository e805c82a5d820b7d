/*
 * Checks the record and table-reading methods of the context against a database of this class's
 * own, which the base constructor drops and migrates. Temperature and generic event rows are
 * written in one context and saved, then read through a new context, so the queries see stored
 * rows and not tracked entities. Each test ends by counting through yet another context to prove
 * its delete was saved. The last test checks that the load methods fill each set's Local
 * collection and that the get methods return whole tables.
 */
using GALMEZA.LSSS.Database.Enums;
using GALMEZA.LSSS.Database.Models;

namespace GALMEZA.LSSS.Database.Tests;

public class RecordTests() : TestDatabase("lsss_test_records")
{
    /// <summary>
    /// Fixed start time; minute and hour offsets from it give timestamps whose order is known.
    /// </summary>
    private static readonly DateTime Start = new(2026, 3, 1, 8, 0, 0);

    [Fact]
    public async Task TemperaturesAreCheckedTruncatedAndFoundBetweenDates()
    {
        using (var context = NewContext())
        {
            // The expected exceptions tell the argument rules apart: a first argument of -1 throws
            // InvalidOperationException, while a first argument of 2 or a second of 4 throws
            // ArgumentOutOfRangeException; (1, 3) and (0, 0) are accepted.
            Assert.Throws<InvalidOperationException>(() => context.CreateTemperatureRecord(-1, 0, 20, Start));
            Assert.Throws<ArgumentOutOfRangeException>(() => context.CreateTemperatureRecord(2, 0, 20, Start));
            Assert.Throws<ArgumentOutOfRangeException>(() => context.CreateTemperatureRecord(1, 4, 20, Start));
            // Three records, at Start, Start plus one minute and Start plus two minutes.
            for (var minute = 0; minute < 3; minute++)
            {
                context.CreateTemperatureRecord(1, 3, 21.12389, Start.AddMinutes(minute));
            }

            context.SaveChanges();
        }

        using (var reader = NewContext())
        {
            // With bounds at +1 and +2 minutes, the record at Start is left out and both ends are
            // included, giving 2.
            var found = await reader.GetTemperaturesBetweenDatesAsync(Start.AddMinutes(1), Start.AddMinutes(2));
            Assert.Equal(2, found.Count);
            // 21.12389 comes back as 21.123, so the value is truncated to three decimals; rounding
            // would have given 21.124.
            Assert.All(found, x => Assert.Equal(21.123, x.Value));
            reader.DeleteAllTemperatures();
            reader.SaveChanges();
        }

        Assert.Equal(0, await NewContext().GetTemperaturesCountAsync());
    }

    [Fact]
    public async Task GenericEventsAreFoundBetweenDatesAndDeleted()
    {
        using (var context = NewContext())
        {
            context.CreateGenericEventRecord(LsssGenericEventType.Overheat, Start, "nest 1");
            // The second event has no details and lies five minutes after the first.
            context.CreateGenericEventRecord(LsssGenericEventType.Overheat, Start.AddMinutes(5));
            context.SaveChanges();
        }

        using (var reader = NewContext())
        {
            // Equal start and end still match the event at exactly Start, so only the one with
            // details is found.
            Assert.Equal("nest 1", (await reader.GetGenericEventsBetweenDatesAsync(Start, Start)).Single().Details);
            Assert.Equal(2, await reader.GetGenericEventsCountAsync());
            reader.DeleteAllGenericEvents();
            reader.SaveChanges();
        }

        Assert.Equal(0, await NewContext().GetGenericEventsCountAsync());
    }

    [Fact]
    public async Task GetAndLoadReadWholeTables()
    {
        using (var context = NewContext())
        {
            await context.CreateModelAsync("Switch A", LsssRotationType.Clockwise, 10);
            await context.CreateUserAsync("operator", "secret", GALMEZA.CommonModels.WorkerUserLevel.Administrator);
            context.CreateTemperatureRecord(0, 0, 20, Start);
            context.SaveChanges();
        }

        using (var reader = NewContext())
        {
            reader.LoadBaseTables();
            // Models and users are the base tables here, and each holds one row.
            Assert.Equal((1, 1), (reader.Models.Local.Count, reader.Users.Local.Count));
        }

        using (var reader = NewContext())
        {
            await reader.LoadBaseTablesAsync();
            // Temperatures are not among the base tables, so they are loaded on their own.
            reader.LoadSet<LsssTemperature>();
            Assert.Equal((1, 1, 1), (reader.Models.Local.Count, reader.Users.Local.Count, reader.Temperatures.Local.Count));
            // The events table is empty; the load only has to complete without throwing.
            await reader.LoadSetAsync<LsssGenericEvent>();
        }

        using var getter = NewContext();
        // Get and GetAsync read from the database without any earlier load into this context.
        Assert.Equal("Switch A", getter.Get<LsssModel>().Single().Name);
        Assert.Equal("operator", (await getter.GetAsync<LsssUser>()).Single().Name);
    }
}
