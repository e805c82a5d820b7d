/*
 * Gives Entity Framework Core design-time tooling an LsssDbContext that uses MySQL, built from a
 * connection string passed as the first tool argument. It also registers the MySQL provider's
 * design-time services so that migration and scaffolding commands can resolve them.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.DependencyInjection;
using MySql.EntityFrameworkCore.Extensions;

// ReSharper disable once CheckNamespace
namespace GALMEZA.LSSS.Database.Context;

internal class DesignTimeLsssDbContext : IDesignTimeDbContextFactory<LsssDbContext>
{
    public LsssDbContext CreateDbContext(string[] args)
    {
        Console.WriteLine("Creating Design Time DB Context, connection string must be passed using Args, e.g. -Args '\"{@Conn}\"'.");

        // Both a null array and an empty one land here, so the exception names args even when the
        // array exists but has no elements.
        if (args is not { Length: > 0 })
        {
            throw new ArgumentNullException(nameof(args));
        }

        string connectionString = args[0];
        Console.WriteLine("Connection string received.");

        DbContextOptionsBuilder<LsssDbContext> optionsBuilder = new();
        optionsBuilder.UseMySQL(connectionString);
        return new LsssDbContext(optionsBuilder.Options);
    }
}

internal class MysqlEntityFrameworkDesignTimeServices : IDesignTimeServices
{
    public void ConfigureDesignTimeServices(IServiceCollection serviceCollection)
    {
        serviceCollection.AddEntityFrameworkMySQL();
        new EntityFrameworkRelationalDesignServicesBuilder(serviceCollection).TryAddCoreServices();
    }
}
