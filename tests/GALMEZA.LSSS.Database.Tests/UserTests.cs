/*
 * Checks user accounts on a database of this class's own: creating users with passwords,
 * authenticating, seeding the default accounts, and updating and deleting users. Writes are saved
 * in one context and checked through a new one.
 */
using GALMEZA.CommonModels;
using GALMEZA.LSSS.Database.Context;
using GALMEZA.LSSS.Database.Models;

namespace GALMEZA.LSSS.Database.Tests;

public class UserTests() : TestDatabase("lsss_test_users")
{
    [Fact]
    public async Task CreatedUserAuthenticatesWithItsOwnPasswordOnly()
    {
        using (var context = NewContext())
        {
            await context.CreateUserAsync("operator", "secret", WorkerUserLevel.Administrator);
            // An empty password is rejected with ArgumentException.
            await Assert.ThrowsAsync<ArgumentException>(() => context.CreateUserAsync("other", "", WorkerUserLevel.Administrator));
            // A row written before passwords were hashed holds the password itself.
            context.Users.Add(new LsssUser { Id = 100, Name = "legacy", Password = "old", Level = WorkerUserLevel.Administrator });
            context.SaveChanges();
        }

        using var reader = NewContext();
        Assert.Equal(WorkerUserLevel.Administrator, (await reader.AuthenticateAsync("operator", "secret")).Level);
        // A wrong password and an unknown name both give null rather than throwing.
        Assert.Null(await reader.AuthenticateAsync("operator", "wrong"));
        Assert.Null(await reader.AuthenticateAsync("nobody", "secret"));
        // The stored password does not contain the plain text, yet the row added directly with a
        // plain password still authenticates.
        Assert.DoesNotContain("secret", (await reader.GetUserByNameAsync("operator")).Password);
        Assert.NotNull(await reader.AuthenticateAsync("legacy", "old"));
        Assert.Null(await reader.AuthenticateAsync("legacy", "wrong"));
    }

    [Fact]
    public async Task DefaultAccountsAreSeededOnce()
    {
        using (var context = NewContext())
        {
            // The first call creates both default accounts, and one of them is SuperAdministrator.
            var result = await context.CreateDefaultUsersAsync();
            Assert.Equal(WorkerUserLevel.SuperAdministrator, result.GALMEZAAdminUser.Level);
            context.SaveChanges();
        }

        using (var context = NewContext())
        {
            // A second call returns default-named accounts without adding rows, so the user count
            // stays at 2.
            var result = await context.CreateDefaultUsersAsync();
            context.SaveChanges();
            Assert.True(LsssDbContext.IsUserDefaultName(result.AdminUser.Name));
            Assert.True(LsssDbContext.IsUserDefaultName(result.GALMEZAAdminUser.Name));
        }

        using var reader = NewContext();
        Assert.Equal(2, await reader.GetUsersCountAsync());
        Assert.NotNull(await reader.AuthenticateAsync("admin", "admin"));
        // A capitalized variant of a default name and null are not counted as default names.
        Assert.False(LsssDbContext.IsUserDefaultName("Admin"));
        Assert.False(LsssDbContext.IsUserDefaultName(null));
    }

    [Fact]
    public async Task UpdateIsSavedAndDeleteRemovesTheUser()
    {
        using var context = NewContext();
        var first = await context.CreateUserAsync("operator", "secret", WorkerUserLevel.Administrator);
        var second = await context.CreateUserAsync("supervisor", "secret", WorkerUserLevel.Administrator);
        context.SaveChanges();

        // The name is given with surrounding spaces and stored trimmed, as the later
        // authentication as "tester" shows.
        await context.UpdateUserAsync(first.Id, " tester ", "changed", WorkerUserLevel.SuperAdministrator);
        context.SaveChanges();
        // Renaming the second user to the name that is now taken throws.
        await Assert.ThrowsAsync<InvalidOperationException>(() => context.UpdateUserAsync(second.Id, "tester", "secret", WorkerUserLevel.Administrator));
        Assert.True(await context.DeleteUserByIdAsync(second.Id));
        // An id that has no user returns false.
        Assert.False(await context.DeleteUserByIdAsync(second.Id + 100));
        context.SaveChanges();

        using var reader = NewContext();
        Assert.Equal(WorkerUserLevel.SuperAdministrator, (await reader.AuthenticateAsync("tester", "changed")).Level);
        // Only the updated first user remains.
        Assert.Single(await reader.GetAllUsersAsync());
    }
}
