/*
 * Tests model storage on the lsss_test_models database, opening a new context for each step so
 * reads come from the database rather than from tracked entities. The tests cover reading back a
 * created model by id, name, list and count, and rejecting duplicate or empty names and debounce
 * times over 255. Other tests check that an update is saved while another model's name is refused,
 * and that deleting by id or deleting all removes rows only once changes are saved.
 */
using GALMEZA.LSSS.Database.Enums;

namespace GALMEZA.LSSS.Database.Tests;

public class ModelTests() : TestDatabase("lsss_test_models")
{
    [Fact]
    public async Task CreatedModelIsReadBackByIdNameListAndCount()
    {
        using (var context = NewContext())
        {
            // The name is padded with spaces and read back below as "Switch A", so creation is
            // expected to trim it. A debounce of 255 must be accepted as the highest allowed
            // value.
            await context.CreateModelAsync("  Switch A ", LsssRotationType.CounterClockwise, 255, "first");
            context.SaveChanges();
        }

        using var reader = NewContext();
        var model = await reader.GetModelByNameAsync("Switch A");
        Assert.Equal(LsssRotationType.CounterClockwise, model.RotationType);
        Assert.Equal(255, model.DebounceTime);
        Assert.Equal("first", (await reader.GetModelByIdAsync(model.Id)).Comments);
        Assert.Single(await reader.GetAllModelsAsync());
        Assert.Equal(1, await reader.GetModelsCountAsync());
    }

    [Fact]
    public async Task CreateRejectsDuplicateOrEmptyNameAndDebounceOver255()
    {
        using var context = NewContext();
        await context.CreateModelAsync("Switch A", LsssRotationType.Clockwise, 10);
        context.SaveChanges();

        // A duplicate name and a debounce of 256 are refused with InvalidOperationException, and a
        // blank name with ArgumentException.
        await Assert.ThrowsAsync<InvalidOperationException>(() => context.CreateModelAsync("Switch A", LsssRotationType.Clockwise, 10));
        await Assert.ThrowsAsync<ArgumentException>(() => context.CreateModelAsync("   ", LsssRotationType.Clockwise, 10));
        await Assert.ThrowsAsync<InvalidOperationException>(() => context.CreateModelAsync("Switch B", LsssRotationType.Clockwise, 256));
    }

    [Fact]
    public async Task UpdateIsSavedAndAnotherModelsNameIsRejected()
    {
        int firstId;
        using (var context = NewContext())
        {
            firstId = (await context.CreateModelAsync("Switch A", LsssRotationType.Clockwise, 10)).Id;
            context.SaveChanges();
        }

        using (var context = NewContext())
        {
            // Switch B is tracked here but written only by the save after the update.
            var second = await context.CreateModelAsync("Switch B", LsssRotationType.Clockwise, 10);
            await context.UpdateModelAsync(firstId, "Switch C", LsssRotationType.CounterClockwise, 20, "changed");
            context.SaveChanges();

            // Reusing the model's own current name must pass, so the uniqueness check has to leave
            // the model itself out.
            await context.UpdateModelAsync(firstId, "Switch C", LsssRotationType.CounterClockwise, 20, "same name");
            // Giving Switch B the name that the first model now holds must be refused.
            await Assert.ThrowsAsync<InvalidOperationException>(() => context.UpdateModelAsync(second.Id, "Switch C", LsssRotationType.Clockwise, 10));
        }

        using var reader = NewContext();
        var model = await reader.GetModelByIdAsync(firstId);
        // The comments read back are "changed", because the "same name" update was never saved
        // before the context was disposed.
        Assert.Equal(("Switch C", LsssRotationType.CounterClockwise, 20, "changed"), (model.Name, model.RotationType, model.DebounceTime, model.Comments));
        // Two models exist: the renamed first model and Switch B.
        Assert.Equal(2, await reader.GetModelsCountAsync());
    }

    [Fact]
    public async Task DeleteByIdAndDeleteAllRemoveModels()
    {
        using var context = NewContext();
        var first = await context.CreateModelAsync("Switch A", LsssRotationType.Clockwise, 10);
        await context.CreateModelAsync("Switch B", LsssRotationType.Clockwise, 10);
        await context.CreateModelAsync("Switch C", LsssRotationType.Clockwise, 10);
        context.SaveChanges();

        Assert.True(await context.DeleteModelByIdAsync(first.Id));
        // An id with no model gives false instead of throwing.
        Assert.False(await context.DeleteModelByIdAsync(first.Id + 100));
        context.SaveChanges();
        // A fresh context shows the deletion only after the save.
        Assert.Equal(2, await NewContext().GetModelsCountAsync());

        // DeleteAllModels only marks the rows; the count drops to 0 after the save that follows.
        context.DeleteAllModels();
        context.SaveChanges();
        Assert.Equal(0, await NewContext().GetModelsCountAsync());
    }
}
