using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Interfaces;
using GALMEZA.Databases.Interfaces;
using GALMEZA.Databases.Models;
using GALMEZA.LSSS.Database.Context.Interface;
using GALMEZA.LSSS.Database.Enums;
using GALMEZA.LSSS.Database.Interface;
using GALMEZA.LSSS.Database.Models;
using Microsoft.EntityFrameworkCore;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GALMEZA.LSSS.Database.Context
{
    using MySql.EntityFrameworkCore.Extensions;

    /// <summary>
    /// LSSS database context
    /// </summary>
    public class LsssDbContext : CustomDbContextBase, ILsssDbContext
    {
        /// <summary>
        /// Database schema name
        /// </summary>
        public static readonly string SchemaName = "lsss";
        /// <summary>
        /// Names and passwords of the two default accounts. CreateDefaultUsersAsync seeds them and
        /// IsUserDefaultName recognises them. Changing a name here makes the seeder create a new
        /// account on the next run, and the account under the old name stays in the table.
        /// </summary>
        private const string GalmezaAdminUsername = "Service Admin";
        private const string GalmezaAdminPassword = "<SUPER_ADMIN_PASSWORD>";
        private const string AdminUsername = "admin";
        private const string AdminPassword = "admin";

        /// <inheritdoc/>
        protected const string ConnSettingNameStr = "LSSSDatabaseService";

        /// <inheritdoc/>
        protected override string ConnSettingName => ConnSettingNameStr;

        /// <summary>
        /// Every entity type passed to GetIndexValue must be registered here. Both constructors
        /// call this method, so contexts built from options and default contexts hand out ids the
        /// same way.
        /// </summary>
        private void InitializeDbContext()
        {
            //List of entities that contains an index field
            List<Type> indexTypes =
            [
                typeof(LsssModel),
                typeof(LsssUser),
                typeof(LsssTestRun),
                typeof(LsssPositionResult),
                typeof(LsssPositionResultEvent),
                typeof(LsssTemperature),
                typeof(LsssGenericEvent),
            ];

            //Register index types to DB context base
            RegisterIndexTypes(indexTypes);

            Configuration = new DbConfigurationManager(this);
        }

        #region Public Properties

        public virtual DbSet<LsssModel> Models { get; set; }
        public virtual DbSet<LsssUser> Users { get; set; }
        public virtual DbSet<LsssTestRun> TestRuns { get; set; }
        public virtual DbSet<LsssPositionResult> PositionResults { get; set; }

        public virtual DbSet<LsssPositionResultEvent> PositionResultEvents { get; set; }

        public virtual DbSet<LsssTemperature> Temperatures { get; set; }

        public virtual DbSet<LsssGenericEvent> GenericEvents { get; set; }

        /// <inheritdoc/>
        public IDbConfigurationManager Configuration { get; set; }
        #endregion

        #region DbContext Overrides
        /// <summary>
        /// On model creating implementation
        /// </summary>
        /// <param name="modelBuilder"></param>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Model-wide collation and charset. Name lookups below run in MySQL, so this collation
            // decides how names are compared, including whether case counts.
            modelBuilder
                 .UseCollation("utf8_spanish_ci")
                 .HasCharSet("utf8");

            modelBuilder.Entity<LsssGenericEvent>(entity =>
            {
                entity.HasKey(e => e.Id).HasName("PRIMARY");
            });

            modelBuilder.Entity<LsssModel>(entity =>
            {
                entity.HasKey(e => e.Id).HasName("PRIMARY");
            });

            modelBuilder.Entity<LsssPositionResult>(entity =>
            {
                entity.HasKey(e => e.Id).HasName("PRIMARY");

                entity.HasOne(d => d.TestRun).WithMany(p => p.PositionResults)
                    .HasConstraintName("fk_position_result_test_run1");
            });

            modelBuilder.Entity<LsssPositionResultEvent>(entity =>
            {
                entity.HasKey(e => e.Id).HasName("PRIMARY");

                entity.HasOne(d => d.PositionResult).WithMany(p => p.Events)
                    .HasConstraintName("fk_position_result_event_position_result11");

                // This unique index on (PositionResultId, Type, Activations) makes SaveChanges
                // fail when a second event with the same type and activation count is saved for
                // the same position result. HasFailPositionResultEvent exists so callers can check
                // for a Fail event before creating one.
                entity.HasIndex(e => new { e.PositionResultId, e.Type, e.Activations }, "fk_position_result_type_activations_idx").IsUnique();
            });

            modelBuilder.Entity<LsssTemperature>(entity =>
            {
                entity.HasKey(e => e.Id).HasName("PRIMARY");
            });

            modelBuilder.Entity<LsssTestRun>(entity =>
            {
                entity.HasKey(e => e.Id).HasName("PRIMARY");
            });

            modelBuilder.Entity<LsssUser>(entity =>
            {
                entity.HasKey(e => e.Id).HasName("PRIMARY");
            });
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor receiving database context options
        /// </summary>
        /// <param name="options"></param>
        public LsssDbContext(DbContextOptions<LsssDbContext> options)
            : base(options)
        {
            InitializeDbContext();
        }

        /// <summary>
        /// Constructor that passes default settings to data context base
        /// </summary>
        public LsssDbContext()
            : base(databaseServer: DatabaseServerType.Mysql, packageBaseName: typeof(LsssDbContext).Namespace)
        {
            InitializeDbContext();
        }
        #endregion

        #region LsssDataManager
        /// <summary>
        /// Load base tables
        /// </summary>
        public void LoadBaseTables()
        {
            // Models load before users. Both loads are full-table loads into the tracker.
            LoadSet<LsssModel>();
            LoadSet<LsssUser>();
        }

        /// <summary>
        /// Load base tables async
        /// </summary>
        /// <returns></returns>
        public async Task LoadBaseTablesAsync()
        {
            await LoadSetAsync<LsssModel>();
            await LoadSetAsync<LsssUser>();
        }

        #endregion

        #region LSSS Models
        /// <summary>
        /// Check if a new <see cref="LsssModel"/> name is valid
        /// 
        /// name must not be empty, this method is not inteded for updating name purpose
        /// in this case call <see cref="IsValidModelNameUpdateAsync(int, string)"/>
        /// </summary>
        /// <param name="name">name to be checked</param>
        /// <returns>true if name is valid</returns>
        public async Task<bool> IsValidModelNewNameAsync(string name)
        {
            return !(await ContainsNameAsync(Models, name));
        }

        /// <summary>
        /// Check if valid name update for <see cref="LsssModel"/> with a specific id
        /// </summary>
        /// <param name="idToUpdate">id to ignore</param>
        /// <param name="name">name</param>
        /// <returns></returns>
        public async Task<bool> IsValidModelNameUpdateAsync(int idToUpdate, string name)
        {
            return !(await ContainsNameWithExceptionAsync(Models, name, idToUpdate));
        }

        /// <summary>
        /// Create a model
        /// </summary>
        /// <param name="name"></param>
        /// <param name="rotationType"></param>
        /// <param name="debounceTime"></param>
        /// <param name="comments"></param>
        /// <param name="conditions"></param>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException"></exception>
        public async Task<LsssModel> CreateModelAsync(string name, LsssRotationType rotationType, int debounceTime, string comments = null, DbNameAddConditions conditions = null)
        {
            //validate debounce time
            ValidateDebounceTime(debounceTime);

            //trim name
            name = name.Trim();

            //validate name
            ValidateNameStringContent<LsssModel>(name);

            //validate conditions
            conditions = conditions ?? DbNameAddConditions.DefaultConditions;

            //validate name
            if (conditions.ValidateName && !await IsValidModelNewNameAsync(name))
            {
                throw new InvalidOperationException($"Model with name '{name}' already exists");
            }

            //create new model
            LsssModel model = new LsssModel(name, rotationType, debounceTime, comments, newModelId: GetIndexValue<LsssModel>(true));

            //add to db context
            if (conditions.AddToDbContext)
            {
                Models.Add(model);
            }

            return model;
        }

        /// <summary>
        /// Get a model by its name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public async Task<LsssModel> GetModelByNameAsync(string name)
        {
            //validate name
            ValidateNameStringContent<LsssModel>(name);
            // This query runs on the server, so the match follows the column collation rather than
            // .NET ordinal rules. It returns the first match, or null when none exists.
            return await Models.FirstOrDefaultAsync(x => string.Equals(x.Name, name));
        }

        /// <summary>
        /// Check if exists a model by its id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<bool> ContainsModelByIdAsync(int id)
        {
            return await Models.FindAsync(id) != null;
        }

        /// <summary>
        /// Get a <see cref="LsssModel"/> by its id
        /// 
        /// <see cref="DbSet{TEntity}.FindAsync(object[])"/>
        /// </summary>
        /// <param name="id">id</param>
        /// <returns></returns>
        public async Task<LsssModel> GetModelByIdAsync(int id)
        {
            return await Models.FindAsync(id);
        }

        /// <summary>
        /// Get a <see cref="LsssModel"/> by its id
        /// 
        /// It calls <see cref="DbSet{TEntity}.Find(object[])"/>
        /// </summary>
        /// <param name="id">id</param>
        /// <returns></returns>
        public LsssModel GetModelById(int id)
        {
            return Models.Find(id);
        }

        /// <summary>
        /// Get all <see cref="LsssModel"/> as a list
        /// </summary>
        /// <returns>a list of models or empty list</returns>
        public async Task<List<LsssModel>> GetAllModelsAsync()
        {
            return await Models.ToListAsync();
        }

        /// <summary>
        /// Update a <see cref="LsssModel"/> by its id
        /// </summary>
        /// <param name="modelId">id</param>
        /// <param name="name">name</param>
        /// <param name="rotationType">rotation type</param>
        /// <param name="debounceTime">debounce time</param>
        /// <param name="comments">comments</param>
        /// <param name="validateName">indicates if name must be validated</param>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException"></exception>
        public async Task<LsssModel> UpdateModelAsync(int modelId, string name, LsssRotationType rotationType, int debounceTime, string comments = null, bool validateName = true)
        {
            //validate name
            ValidateNameStringContent<LsssModel>(name);

            //trim it
            name = name.Trim();

            //validate debounce
            ValidateDebounceTime(debounceTime);

            //get model
            var model = await GetModelByIdAsync(modelId) ?? throw new InvalidOperationException($"LSSS model with id '{modelId}' was not found");

            //validate name
            if (validateName && !await IsValidModelNameUpdateAsync(modelId, name))
            {
                throw new InvalidOperationException($"Model with name '{name}' already exists and it is not the one in {modelId}");
            }

            //update model
            model.Update(name, rotationType, debounceTime, comments);

            //check for changes
            Entry(model).DetectChanges();

            return model;
        }

        /// <summary>
        /// Delete a <see cref="LsssModel"/> by its id
        /// </summary>
        /// <param name="modelId">model id</param>
        /// <returns>true if was deleted</returns>
        public async Task<bool> DeleteModelByIdAsync(int modelId)
        {
            //find it
            var model = await Models.FindAsync(modelId);

            //validate
            if (model == null)
            {
                return false;
            }

            //remove it
            Models.Remove(model);

            return true;
        }

        /// <summary>
        /// Delete all <see cref="LsssModel"/>
        /// </summary>
        public void DeleteAllModels()
        {
            // RemoveRange enumerates the set, so every row is loaded and marked as deleted.
            // Nothing is removed until SaveChanges. The same applies to the other DeleteAll
            // methods.
            Models.RemoveRange(Models);
        }

        /// <summary>
        /// Get <see cref="LsssModel"/> count
        /// </summary>
        /// <returns></returns>
        public async Task<int> GetModelsCountAsync()
        {
            return await Models.CountAsync();
        }

        /// <summary>
        /// Validate debounce time
        /// </summary>
        /// <param name="debounceTime"></param>
        /// <exception cref="InvalidOperationException"></exception>
        private static void ValidateDebounceTime(int debounceTime)
        {

            // Only the upper bound is enforced. Example: 255 passes and 256 throws.
            if (debounceTime > byte.MaxValue)
            {
                throw new InvalidOperationException($"Debounce time cannot be greater than {byte.MaxValue}");
            }
        }
        #endregion

        #region LSSS Users
        /// <summary>
        /// Check if a name is valid for a new user
        /// Name cannot be empty
        /// 
        /// This method is not intended for update a existing user
        /// use <see cref="IsValidUserNameUpdateAsync(int, string)"/>
        /// </summary>
        /// <param name="name">name to verify</param>
        /// <returns>true if valid</returns>
        public async Task<bool> IsValidUserNewNameAsync(string name)
        {
            return !(await ContainsNameAsync(Users, name));
        }

        /// <summary>
        /// Check if a name is valid for update existing user
        /// Name cannot be empty
        /// </summary>
        /// <param name="idToUpdate">id to update user</param>
        /// <param name="name">update name</param>
        /// <returns>true if valid</returns>
        public async Task<bool> IsValidUserNameUpdateAsync(int idToUpdate, string name)
        {
            return !(await ContainsNameWithExceptionAsync(Users, name, idToUpdate));
        }

        /// <summary>
        /// Create a new <see cref="LsssUser"/>
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="password">password</param>
        /// <param name="level">user level</param>
        /// <param name="conditions">add conditions</param>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="InvalidOperationException"></exception>
        /// <returns>the created <see cref="LsssUser"/> or null</returns>
        public async Task<LsssUser> CreateUserAsync(string name, string password, WorkerUserLevel level, DbNameAddConditions conditions = null)
        {
            //validate name
            ValidateNameStringContent<LsssUser>(name);

            //validate password
            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentException("Password cannot be null or empty", nameof(password));
            }

            //validate conditions
            conditions = conditions ?? DbNameAddConditions.DefaultConditions;

            //validate name
            if (conditions.ValidateName && !await IsValidUserNewNameAsync(name))
            {
                throw new InvalidOperationException($"User with name '{name}' already exists");
            }

            //create user
            LsssUser user = new LsssUser(name, password, level, newUserId: GetIndexValue<LsssUser>(true));

            //add to context
            if (conditions.AddToDbContext)
            {
                Users.Add(user);
            }

            return user;
        }

        /// <summary>
        /// Check if exists a <see cref="LsssUser"/> with id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<bool> ContainsUserWithIdAsync(int id)
        {
            return await Users.FindAsync(id) != null;
        }

        /// <summary>
        /// Get user by its <paramref name="id"/>
        /// 
        /// calls <see cref="DbSet{TEntity}.Find(object[])"/>
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public LsssUser GetUserById(int id)
        {
            return Users.Find(id);
        }

        /// <summary>
        /// Get user by its <paramref name="id"/>
        /// 
        /// Calls <see cref="DbSet{TEntity}.FindAsync(object[])"/>
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<LsssUser> GetUserByIdAsync(int id)
        {
            return await Users.FindAsync(id);
        }

        /// <summary>
        /// Get a user by its name
        /// </summary>
        /// <param name="name">name</param>
        /// <returns>user or null</returns>
        public async Task<LsssUser> GetUserByNameAsync(string name)
        {
            //validate name
            ValidateNameStringContent<LsssUser>(name);

            // Same as the model lookup: the comparison runs in the database under its collation.
            // Null means no such user.
            return await Users.FirstOrDefaultAsync(x => string.Equals(x.Name, name));
        }

        /// <summary>
        /// Authenticate a user
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="password">password to check</param>
        /// <returns>the authenticated user or null</returns>
        /// <exception cref="ArgumentException"></exception>
        public async Task<LsssUser> AuthenticateAsync(string name, string password)
        {
            //validate name parameter
            ValidateNameStringContent<LsssUser>(name);

            //get it by username
            LsssUser user = await GetUserByNameAsync(name);

            //check if it is not null
            if (user is null)
            {
                return null;
            }

            //check if authentication
            return !user.Authenticate(password) ? null : user;
        }

        /// <summary>
        /// Get all <see cref="LsssUser"/> as a list
        /// </summary>
        /// <returns>a list of users or empty list</returns>
        public async Task<List<LsssUser>> GetAllUsersAsync()
        {
            return await Users.ToListAsync();
        }

        /// <summary>
        /// Update a <see cref="LsssUser"/>
        /// </summary>
        /// <param name="userId">user id</param>
        /// <param name="name">name</param>
        /// <param name="password">password</param>
        /// <param name="level">level</param>
        /// <param name="validateName">indicates if name must be validated</param>
        /// <returns>updated user</returns>
        /// <exception cref="InvalidOperationException"></exception>
        public async Task<LsssUser> UpdateUserAsync(int userId, string name, string password, WorkerUserLevel level, bool validateName = true)
        {
            //trim name
            name = name.Trim();

            //validate name
            ValidateNameStringContent<LsssUser>(name);

            //get user
            var user = await GetUserByIdAsync(userId) ?? throw new InvalidOperationException($"LSSS user with id '{userId}' was not found");

            //validate name
            if (validateName && !await IsValidUserNameUpdateAsync(userId, name))
            {
                throw new InvalidOperationException($"User with name '{name}' already exists");
            }

            //update data of user
            user.Update(name, password, level);

            //check for changes
            Entry(user).DetectChanges();

            return user;
        }

        /// <summary>
        /// Delete a <see cref="LsssUser"/>
        /// 
        /// No checks will be done
        /// </summary>
        /// <param name="userToDelete">user instance to delete</param>
        public void DeleteUserEntity(LsssUser userToDelete)
        {
            // The user is only marked as deleted. The row goes away at SaveChanges.
            Users.Remove(userToDelete);
        }

        /// <summary>
        /// Delete user by id
        /// </summary>
        /// <param name="userId">user id</param>
        /// <returns>true if was deleted</returns>
        public async Task<bool> DeleteUserByIdAsync(int userId)
        {
            //find user first
            var user = await Users.FindAsync(userId);
            if (user is null)
            {
                return false;
            }

            //delete it directly
            Users.Remove(user);
            return true;
        }

        /// <summary>
        /// Delete all <see cref="LsssUser"/>
        /// </summary>
        public void DeleteAllUsers()
        {
            Users.RemoveRange(Users);
        }

        /// <summary>
        /// Get user count
        /// </summary>
        /// <returns></returns>
        public async Task<int> GetUsersCountAsync()
        {
            return await Users.CountAsync();
        }

        /// <summary>
        /// Check if name is default name for users
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool IsUserDefaultName(string name)
        {
            // Null or empty is never a default name. Other values use an ordinal, case-sensitive
            // comparison in memory, unlike the database lookups.
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            return string.Equals(name, AdminUsername) ||
                string.Equals(name, GalmezaAdminUsername);
        }

        /// <summary>
        /// Create and update default users and return the results
        /// </summary>
        /// <returns>a result containing operations result</returns>
        public async Task<LsssUserResult> CreateDefaultUsersAsync()
        {
            var adminUser = await GetOrCreateDefaultUserAsync(AdminUsername, AdminPassword, WorkerUserLevel.Administrator);
            var galmezaAdminUser = await GetOrCreateDefaultUserAsync(GalmezaAdminUsername, GalmezaAdminPassword, WorkerUserLevel.SuperAdministrator);

            // Either member can be null when creating that default account failed.
            return new LsssUserResult(adminUser, galmezaAdminUser);
        }

        /// <summary>
        /// Returns the existing account unchanged when the name is already taken, so a stored
        /// password or level is never overwritten by the defaults. Any exception is logged and
        /// turned into null, so one failing account does not stop the other from being seeded.
        /// </summary>
        private async Task<LsssUser> GetOrCreateDefaultUserAsync(string name, string password, WorkerUserLevel level)
        {
            try
            {
                LsssUser user = await GetUserByNameAsync(name);
                if (user == null)
                {
                    // CreateUserAsync with default conditions only adds the user to the context.
                    // The row is written when the caller calls SaveChanges.
                    user = await CreateUserAsync(name, password, level);
                }

                return user;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Could not create default user");
                return null;
            }
        }
        #endregion

        #region LSSS TestRun
        /// <summary>
        /// Create a new <see cref="LsssTestRun"/> and position results
        /// </summary>
        /// <param name="initialData">initial data of model to be used in the tests</param>
        /// <param name="positionsToAdd">indicates how many <see cref="LsssPositionResult"/> want to add to the new test run by each nest</param>
        /// <param name="conditions">add conditions</param>
        /// <exception cref="InvalidOperationException"></exception>
        /// <returns>new <see cref="LsssTestRun"/></returns>
        public LsssTestRun CreateTestRun(ILsssTestRunInitialData initialData, int? positionsToAdd = null, DbAddConditions conditions = null)
        {
            ArgumentNullException.ThrowIfNull(initialData, nameof(initialData));
            //validate conditions
            conditions = conditions ?? DbAddConditions.DefaultConditions;

            // The run gets its id before the position results are created, because each position
            // result copies testRun.Id as its foreign key.
            LsssTestRun testRun = new LsssTestRun(initialData, newTestRunId: GetIndexValue<LsssTestRun>(true));

            //add 
            if (positionsToAdd != null)
            {
                // With null, the run is created with no position results.
                AddNestPositionResults(testRun, positionsToAdd.Value, conditions);
            }

            if (conditions.AddToDbContext)
            {
                TestRuns.Add(testRun);
            }

            return testRun;
        }

        private void AddNestPositionResults(LsssTestRun testRun, int positionsToAdd, DbAddConditions conditions)
        {
            // Only the upper bound is checked. A value of zero or less creates no positions.
            // Example: 4 creates positions 0, 1, 2 and 3.
            if (positionsToAdd > LsssPositionResult.MaxPositionsPerNest)
            {
                throw new InvalidOperationException($"Positions to add cannot be greater than {LsssPositionResult.MaxPositionsPerNest}. Value = {positionsToAdd}");
            }

            //create position results

            for (var position = 0; position < positionsToAdd; position++)
            {
                // Each result is attached to the run's collection and added to the context only
                // when the run itself is.
                _ = CreatePositionResult(testRun, position, conditions);
            }

        }

        /// <summary>
        /// Get all <see cref="LsssTestRun"/> as a list (loads only <see cref="LsssTestRun"/> entity)
        /// </summary>
        /// <returns></returns>
        public async Task<List<LsssTestRun>> GetAllTestRunsAsync()
        {
            return await TestRuns.ToListAsync();
        }

        /// <summary>
        /// Get all <see cref="LsssTestRun"/> as a list with a start <see cref="DateTime"/> between dates
        /// </summary>
        /// <param name="fromDateTime">from date</param>
        /// <param name="toDateTime">to date</param>
        /// <returns></returns>
        public async Task<List<LsssTestRun>> GetAllTestRunsWithStartBetweenDatesAsync(DateTime fromDateTime, DateTime toDateTime)
        {
            // Both bounds are inclusive. A from date later than the to date returns an empty list.
            return await TestRuns.Where(x => x.StartDateTime >= fromDateTime && x.StartDateTime <= toDateTime).ToListAsync();
        }

        /// <summary>
        /// Get <see cref="LsssTestRun"/> by its <paramref name="id"/>
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="loadOptions">load options if exists</param>
        /// <returns></returns>
        public async Task<LsssTestRun> GetTestRunByIdAsync(int id, LsssTestRunsLoadOptions? loadOptions = null)
        {
            LsssTestRun testRun = await TestRuns.FindAsync(id);
            // Without load options only the run row is loaded. FindAsync returns an already
            // tracked instance without querying.
            if (loadOptions != null && testRun != null)
            {
                await LoadTestRunInternalDataAsync(testRun, loadOptions.Value);
            }

            return testRun;
        }

        private async Task LoadTestRunInternalDataAsync(LsssTestRun testRun, LsssTestRunsLoadOptions options)
        {
            // Option values not listed here load nothing extra.
            switch (options)
            {
                case LsssTestRunsLoadOptions.PositionResults:
                    {
                        await Entry(testRun)
                            .Collection(tr => tr.PositionResults)
                            .LoadAsync();
                    }
                    break;
                case LsssTestRunsLoadOptions.PositionResultsAndEvents:
                    {
                        // Include on the collection query loads the results and their events in
                        // one query.
                        await Entry(testRun)
                            .Collection(tr => tr.PositionResults)
                            .Query()
                            .Include(pr => pr.Events)
                            .LoadAsync();
                    }
                    break;
            }
        }

        /// <summary>
        /// Get <see cref="LsssTestRun"/> by its <paramref name="id"/>
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="loadOptions">load options if exists</param>
        /// <returns></returns>
        public LsssTestRun GetTestRunById(int id, LsssTestRunsLoadOptions? loadOptions = null)
        {
            LsssTestRun testRun = TestRuns.Find(id);
            if (loadOptions != null && testRun != null)
            {
                LoadTestRunInternalData(testRun, loadOptions.Value);
            }

            return testRun;
        }

        private void LoadTestRunInternalData(LsssTestRun testRun, LsssTestRunsLoadOptions options)
        {
            switch (options)
            {
                case LsssTestRunsLoadOptions.PositionResults:
                    {
                        Entry(testRun)
                            .Collection(tr => tr.PositionResults)
                            .Load();
                    }
                    break;
                case LsssTestRunsLoadOptions.PositionResultsAndEvents:
                    {
                        Entry(testRun)
                            .Collection(tr => tr.PositionResults)
                            .Query()
                            .Include(pr => pr.Events)
                            .Load();
                    }
                    break;
            }
        }

        /// <summary>
        /// Set <see cref="LsssTestRun"/> status to stopped
        /// </summary>
        /// <param name="testRunId">test run id</param>
        /// <returns>the updated run</returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        /// <exception cref="InvalidOperationException"></exception>
        public async Task<LsssTestRun> SetTestRunStatusAsStoppedAsync(int testRunId)
        {
            // Loads the run without its position results. Only the run's own status changes.
            var testRun = await GetTestRunByIdAsync(testRunId) ?? throw new InvalidOperationException($"LSSS test run with id '{testRunId}' was not found");

            testRun.SetStoppedStatus();
            Entry(testRun).DetectChanges();

            return testRun;
        }

        /// <summary>
        /// Set test run activations
        /// </summary>
        /// <param name="testRunId">test run id</param>
        /// <param name="activations">activations count</param>
        /// <returns>updated test run</returns>
        /// <exception cref="InvalidOperationException"></exception>
        public LsssTestRun SetTestRunActivations(int testRunId, int activations)
        {
            var testRun = GetTestRunById(testRunId) ?? throw new InvalidOperationException($"LSSS test run with id '{testRunId}' was not found");

            // The context only records the change. The caller must call SaveChanges to persist it.
            testRun.UpdateActivations(activations);
            Entry(testRun).DetectChanges();

            return testRun;

        }

        public async Task<LsssTestRun> SetTestRunActivationsAsync(int testRunId, int activations)
        {
            var testRun = await GetTestRunByIdAsync(testRunId) ?? throw new InvalidOperationException($"LSSS test run with id '{testRunId}' was not found");

            testRun.UpdateActivations(activations);
            Entry(testRun).DetectChanges();

            return testRun;

        }

        /// <summary>
        /// Set <see cref="LsssTestRun"/> as passed
        /// </summary>
        /// <param name="testRunId">test run id</param>
        /// <param name="endDateTime">end date time</param>
        /// <param name="totalActivations">total activations</param>
        /// <param name="details">details of test run, may be null</param>
        /// <returns>the updated run</returns>
        /// <exception cref="InvalidOperationException"></exception>
        public LsssTestRun SetTestRunAsPassed(int testRunId, DateTime endDateTime, int totalActivations, string details = null)
        {
            var testRun = GetTestRunById(testRunId) ?? throw new InvalidOperationException($"LSSS test run with id '{testRunId}' was not found");

            // The run's own rules apply to the end time and totals. The position results are left
            // untouched.
            testRun.FinalizeAsPassed(endDateTime, totalActivations, details);
            Entry(testRun).DetectChanges();

            return testRun;
        }

        public async Task<LsssTestRun> SetTestRunAsPassedAsync(int testRunId, DateTime endDateTime, int totalActivations, string details = null)
        {
            var testRun = await GetTestRunByIdAsync(testRunId) ?? throw new InvalidOperationException($"LSSS test run with id '{testRunId}' was not found");

            testRun.FinalizeAsPassed(endDateTime, totalActivations, details);
            Entry(testRun).DetectChanges();

            return testRun;
        }

        /// <summary>
        /// Set <see cref="LsssTestRun"/> as failed
        /// </summary>
        /// <param name="testRunId">test run id</param>
        /// <param name="endDateTime">end date time</param>
        /// <param name="totalActivations">total activations</param>
        /// <param name="failReason">fail reason</param>
        /// <param name="details">details of test run, may be null</param>
        /// <returns>the updated run</returns>
        /// <exception cref="InvalidOperationException"></exception>
        public LsssTestRun SetTestRunAsFailed(int testRunId, DateTime endDateTime, int totalActivations, LsssTestRunFailReason failReason, string details = null)
        {
            var testRun = GetTestRunById(testRunId) ?? throw new InvalidOperationException($"LSSS test run with id '{testRunId}' was not found");

            testRun.FinalizeAsFailed(endDateTime, totalActivations, failReason, details);
            Entry(testRun).DetectChanges();

            return testRun;
        }

        public async Task<LsssTestRun> SetTestRunAsFailedAsync(int testRunId, DateTime endDateTime, int totalActivations, LsssTestRunFailReason failReason, string details = null)
        {
            var testRun = await GetTestRunByIdAsync(testRunId) ?? throw new InvalidOperationException($"LSSS test run with id '{testRunId}' was not found");

            testRun.FinalizeAsFailed(endDateTime, totalActivations, failReason, details);
            Entry(testRun).DetectChanges();

            return testRun;
        }

        /// <summary>
        /// Delete a <see cref="LsssTestRun"/> by its id
        /// </summary>
        /// <param name="testRunId">test run id</param>
        /// <returns>true if was deleted</returns>
        public async Task<bool> DeleteTestRunByIdAsync(int testRunId)
        {
            //find it
            var testRun = await TestRuns.FindAsync(testRunId);

            //validate
            if (testRun == null)
            {
                return false;
            }

            //remove it
            TestRuns.Remove(testRun);

            return true;
        }

        /// <summary>
        /// Delete all <see cref="LsssTestRun"/>
        /// </summary>
        public void DeleteAllTestRuns()
        {
            TestRuns.RemoveRange(TestRuns);
        }

        /// <summary>
        /// Get <see cref="LsssTestRun"/> count
        /// </summary>
        /// <returns></returns>
        public async Task<int> GetTestRunsCountAsync()
        {
            return await TestRuns.CountAsync();
        }

        #endregion

        #region LsssPositionResult

        /// <summary>
        /// Create a <see cref="LsssPositionResult"/>
        /// </summary>
        /// <param name="testRun">test run instance</param>
        /// <param name="position">position value in the nest</param>
        /// <param name="conditions">add conditions or null</param>
        /// <returns>position result</returns>
        public LsssPositionResult CreatePositionResult(LsssTestRun testRun, int position, DbAddConditions conditions = null)
        {


            //validate conditions
            conditions = conditions ?? DbAddConditions.DefaultConditions;

            ArgumentNullException.ThrowIfNull(testRun, nameof(testRun));

            // Sets both the foreign key and the navigation, so the relationship is consistent
            // before the run is saved. testRun.Id is already valid because it came from the index.
            LsssPositionResult positionResult = new LsssPositionResult(testRun.Id, position, newPositionResultId: GetIndexValue<LsssPositionResult>(true))
            {
                TestRun = testRun
            };

            //add to test run
            testRun.PositionResults.Add(positionResult);

            if (conditions.AddToDbContext)
            {
                PositionResults.Add(positionResult);
            }

            return positionResult;
        }

        /// <summary>
        /// Get a <see cref="LsssPositionResult"/> by its id
        /// </summary>
        /// <param name="id">position result id</param>
        /// <param name="loadPositionResultEvents">indicates if its events must be loaded</param>
        /// <returns>position result or null</returns>
        public async Task<LsssPositionResult> GetPositionResultByIdAsync(int id, bool loadPositionResultEvents = true)
        {
            var result = await PositionResults.FindAsync(id);
            if (result == null)
            {
                return null;
            }

            if (loadPositionResultEvents)
            {
                // A synchronous Load inside an async method blocks while the events are read.
                Entry(result)
                    .Collection(pr => pr.Events)
                    .Load();
            }

            return result;
        }

        /// <summary>
        /// Check if exists a <see cref="LsssPositionResult"/> with a test run id and position
        /// </summary>
        /// <param name="testRunId">test run id</param>
        /// <param name="position">position</param>
        /// <returns>true if exists, false otherwise</returns>
        /// <exception cref="InvalidOperationException"></exception>
        public async Task<bool> ContainsPositionResultByTestRunAndPositionAsync(int testRunId, int position)
        {
            // Loads every position result of the run and searches them in memory, so the cost
            // grows with the number of positions. A missing run throws, but a missing position
            // returns false.
            var testRun = await GetTestRunByIdAsync(testRunId, LsssTestRunsLoadOptions.PositionResults) ?? throw new InvalidOperationException($"LSSS test run with id '{testRunId}' was not found");
            return testRun.PositionResults.FirstOrDefault(x => x.Position == position) != null;
        }

        /// <summary>
        /// Get a <see cref="LsssPositionResult"/> with a test run specific id and position
        /// </summary>
        /// <param name="testRunId">test run id</param>
        /// <param name="position">position</param>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException"></exception>
        public LsssPositionResult? GetPositionResultByTestRunAndPosition(int testRunId, int position)
        {
            var testRun = GetTestRunById(testRunId, LsssTestRunsLoadOptions.PositionResults) ?? throw new InvalidOperationException($"LSSS test run with id '{testRunId}' was not found");
            // Null means the run exists but has no result at that position.
            return testRun.PositionResults.FirstOrDefault(x => x.Position == position);
        }

        /// <summary>
        /// Get <see cref="LsssPositionResult"/> with async request with a test run specific id and position
        /// </summary>
        /// <param name="testRunId">test run id</param>
        /// <param name="position">position</param>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException"></exception>
        public async Task<LsssPositionResult?> GetPositionResultByTestRunAndPositionAsync(int testRunId, int position)
        {
            var testRun = await GetTestRunByIdAsync(testRunId, LsssTestRunsLoadOptions.PositionResults) ?? throw new InvalidOperationException($"LSSS test run with id '{testRunId}' was not found");
            return testRun.PositionResults.FirstOrDefault(x => x.Position == position);
        }
        /// <summary>
        /// Set <see cref="LsssPositionResult"/> activations
        /// </summary>
        /// <param name="testRunId"></param>
        /// <param name="position"></param>
        /// <param name="activations"></param>
        /// <exception cref="InvalidOperationException"></exception>
        public async Task<LsssPositionResult> SetPositionResultActivationsAsync(int testRunId, int position, int activations)
        {
            // A missing run or a missing position both end in this exception. The message always
            // names the position.
            var positionResult = await GetPositionResultByTestRunAndPositionAsync(testRunId, position) ?? throw new InvalidOperationException($"Position result with test run id {testRunId} and position {position} was not found");

            positionResult.UpdateActivations(activations);
            Entry(positionResult).DetectChanges();

            return positionResult;
        }

        /// <summary>
        /// Set a <see cref="LsssPositionResult"/> as passed
        /// </summary>
        /// <param name="testRunId"></param>
        /// <param name="position"></param>
        /// <param name="activations"></param>
        /// <exception cref="InvalidOperationException"></exception>
        public LsssPositionResult SetPositionResultAsPassed(int testRunId, int position, int activations)
        {
            var positionResult = GetPositionResultByTestRunAndPosition(testRunId, position) ?? throw new InvalidOperationException($"Position result with test run id {testRunId} and position {position} was not found");

            // Only the context records the change. The run's totals are not updated here.
            positionResult.SetResultAsPassed(activations);
            Entry(positionResult).DetectChanges();

            return positionResult;
        }

        public async Task<LsssPositionResult> SetPositionResultAsPassedAsync(int testRunId, int position, int activations)
        {
            var positionResult = await GetPositionResultByTestRunAndPositionAsync(testRunId, position) ?? throw new InvalidOperationException($"Position result with test run id {testRunId} and position {position} was not found");

            positionResult.SetResultAsPassed(activations);
            Entry(positionResult).DetectChanges();

            return positionResult;
        }

        /// <summary>
        /// Set a <see cref="LsssPositionResult"/> as failed
        /// </summary>
        /// <param name="testRunId"></param>
        /// <param name="position"></param>
        /// <param name="activations"></param>
        /// <exception cref="InvalidOperationException"></exception>
        public LsssPositionResult SetPositionResultAsFailed(int testRunId, int position, int activations, LsssPositionResultFailReason failReason)
        {
            var positionResult = GetPositionResultByTestRunAndPosition(testRunId, position) ?? throw new InvalidOperationException($"Position result with test run id {testRunId} and position {position} was not found");

            positionResult.SetResultAsFailed(activations, failReason);
            Entry(positionResult).DetectChanges();

            return positionResult;
        }

        public async Task<LsssPositionResult> SetPositionResultAsFailedAsync(int testRunId, int position, int activations, LsssPositionResultFailReason failReason)
        {
            var positionResult = await GetPositionResultByTestRunAndPositionAsync(testRunId, position) ?? throw new InvalidOperationException($"Position result with test run id {testRunId} and position {position} was not found");

            positionResult.SetResultAsFailed(activations, failReason);
            Entry(positionResult).DetectChanges();

            return positionResult;
        }

        /// <summary>
        /// Get a <see cref="LsssPositionResult"/> count
        /// </summary>
        /// <returns></returns>
        public async Task<int> GetPositionResultsCountAsync()
        {
            return await PositionResults.CountAsync();
        }

        #endregion

        #region LsssPositionResultEvents

        /// <summary>
        /// Check if database has any <see cref="LsssPositionResultEvent"/> type 
        /// <see cref="LsssPositionResultEventType.Fail"/> with a position result id and activations.
        /// Each position result should only have one fail by each activation event
        /// </summary>
        /// <param name="positionResultId">position result id</param>
        /// <param name="activations">activations</param>
        /// <returns></returns>
        public bool HasFailPositionResultEvent(int positionResultId, int activations)
        {
            // The filter is translated to SQL and checks the same three columns as the unique
            // index. Activations must match exactly.
            return PositionResultEvents.FirstOrDefault(
                x => x.PositionResultId == positionResultId &&
                x.Type == LsssPositionResultEventType.Fail &&
                x.Activations == activations) != null;
        }

        /// <summary>
        /// Check if database has any <see cref="LsssPositionResultEvent"/> type 
        /// <see cref="LsssPositionResultEventType.Fail"/> with a position result id and activations.
        /// Each position result should only have one fail by each activation event
        /// </summary>
        /// <param name="positionResultId">position result id</param>
        /// <param name="activations">activations</param>
        /// <returns></returns>
        public async Task<bool> HasFailPositionResultEventAsync(int positionResultId, int activations)
        {
            return await PositionResultEvents.FirstOrDefaultAsync(
                x => x.PositionResultId == positionResultId &&
                x.Type == LsssPositionResultEventType.Fail &&
                x.Activations == activations) != null;
        }

        /// <summary>
        /// Create a <see cref="LsssPositionResultEvent"/>
        /// </summary>
        /// <param name="positionResult">position result where it happened</param>
        /// <param name="type">event type</param>
        /// <param name="datetime">datetime when the event </param>
        /// <param name="activations">activations in which event was saved</param>
        /// <param name="conditions">add conditions or null</param>
        /// <returns></returns>
        public LsssPositionResultEvent CreatePositionResultEvent(LsssPositionResult positionResult, LsssPositionResultEventType type, DateTime datetime, int? activations, DbAddConditions conditions = null)
        {
            ArgumentNullException.ThrowIfNull(positionResult, nameof(positionResult));

            //validate conditions
            conditions = conditions ?? DbAddConditions.DefaultConditions;

            // The event is linked both by id and by navigation, and added to the parent's Events.
            // Adding two Fail events with the same activations breaks the unique index at save
            // time.
            LsssPositionResultEvent positionResultEvent = new LsssPositionResultEvent(positionResult.Id, type, datetime, activations, newPositionResultEventId: GetIndexValue<LsssPositionResultEvent>(true))
            {
                PositionResult = positionResult
            };

            positionResult.Events.Add(positionResultEvent);

            //add it 
            if (conditions.AddToDbContext)
            {
                PositionResultEvents.Add(positionResultEvent);
            }

            return positionResultEvent;
        }

        /// <summary>
        /// Create a <see cref="LsssPositionResultEvent"/>
        /// </summary>
        /// <param name="positionResultId"></param>
        /// <param name="type">event type</param>
        /// <param name="datetime">datetime when the event </param>
        /// <param name="activations">activations in which event was saved</param>
        /// <param name="conditions">add conditions or null</param>
        /// <returns></returns>
        public LsssPositionResultEvent CreatePositionResultEvent(int positionResultId, LsssPositionResultEventType type, DateTime datetime, int? activations, DbAddConditions conditions = null)
        {
            //validate conditions
            conditions = conditions ?? DbAddConditions.DefaultConditions;

            // Only the foreign key is set. A loaded LsssPositionResult does not see this event in
            // its Events until EF fixes up the relation or reloads it.
            LsssPositionResultEvent positionResultEvent = new LsssPositionResultEvent(positionResultId, type, datetime, activations, newPositionResultEventId: GetIndexValue<LsssPositionResultEvent>(true));

            //add it 
            if (conditions.AddToDbContext)
            {
                PositionResultEvents.Add(positionResultEvent);
            }

            return positionResultEvent;
        }

        /// <summary>
        /// Get a <see cref="LsssPositionResultEvent"/> by its id
        /// </summary>
        /// <param name="id">id</param>
        /// <returns>Position result event or null</returns>
        public async Task<LsssPositionResultEvent> GetPositionResultEventByIdAsync(int id)
        {
            return await PositionResultEvents.FindAsync(id);
        }

        /// <summary>
        /// Get <see cref="LsssPositionResultEvent"/> count
        /// </summary>
        /// <returns></returns>
        public async Task<int> GetPositionResultsEventsCountAsync()
        {
            return await PositionResultEvents.CountAsync();
        }
        #endregion

        #region LsssTemperature

        /// <summary>
        /// Create a <see cref="LsssTemperature"/>
        /// </summary>
        /// <param name="nest">nest number</param>
        /// <param name="port">port number</param>
        /// <param name="value">temperature</param>
        /// <param name="dateTime">time when temperature was taken</param>
        /// <param name="conditions">add conditions or null</param>
        /// <returns></returns>
        public LsssTemperature CreateTemperatureRecord(int nest, int port, double value, DateTime dateTime, DbAddConditions conditions = null)
        {
            //validate nest
            if (nest < 0)
            {
                // Only the nest is range-checked. The port and the value are stored as given.
                throw new InvalidOperationException("Nest cannot be lower than zero");
            }

            //validate conditions
            conditions = conditions ?? DbAddConditions.DefaultConditions;

            LsssTemperature temperature = new LsssTemperature(nest, port, value, dateTime, newTemperatureId: GetIndexValue<LsssTemperature>(true));

            if (conditions.AddToDbContext)
            {
                Temperatures.Add(temperature);
            }

            return temperature;
        }

        /// <summary>
        /// Get <see cref="List{T}"/> of <see cref="LsssTemperature"/> betwwen <see cref="DateTime"/>s
        /// </summary>
        /// <param name="startDateTime">start date</param>
        /// <param name="endDateTime">end data</param>
        /// <returns>list of <see cref="LsssTemperature"/></returns>
        public async Task<List<LsssTemperature>> GetTemperaturesBetweenDatesAsync(DateTime startDateTime, DateTime endDateTime)
        {
            // Both bounds are inclusive. The filter runs in the database.
            return await Temperatures.Where(x => x.Datetime >= startDateTime && x.Datetime <= endDateTime).ToListAsync();
        }

        /// <summary>
        /// Delete all <see cref="LsssTemperature"/>
        /// </summary>
        public void DeleteAllTemperatures()
        {
            Temperatures.RemoveRange(Temperatures);
        }

        /// <summary>
        /// Get all temperatures count
        /// </summary>
        /// <returns></returns>
        public async Task<int> GetTemperaturesCountAsync()
        {
            return await Temperatures.CountAsync();
        }
        #endregion

        #region Generic events

        /// <summary>
        /// Create a <see cref="LsssGenericEvent"/>
        /// </summary>
        /// <param name="type">type</param>
        /// <param name="dateTime">when it happened</param>
        /// <param name="details">details</param>
        /// <param name="conditions">conditions or null</param>
        /// <returns></returns>
        public LsssGenericEvent CreateGenericEventRecord(LsssGenericEventType type, DateTime dateTime, string details = null, DbAddConditions conditions = null)
        {
            //validate conditions
            conditions = conditions ?? DbAddConditions.DefaultConditions;

            // The record is built from its own type and details and, with default conditions,
            // added to the context.
            LsssGenericEvent genericEvent = new LsssGenericEvent(type, dateTime, details, newEventId: GetIndexValue<LsssGenericEvent>(true));

            if (conditions.AddToDbContext)
            {
                GenericEvents.Add(genericEvent);
            }

            return genericEvent;
        }

        /// <summary>
        /// Get <see cref="List{T}"/> of <see cref="LsssGenericEvent"/> betwwen <see cref="DateTime"/>s
        /// </summary>
        /// <param name="startDateTime">start date</param>
        /// <param name="endDateTime">end data</param>
        /// <returns>list of <see cref="LsssGenericEvent"/></returns>
        public async Task<List<LsssGenericEvent>> GetGenericEventsBetweenDatesAsync(DateTime startDateTime, DateTime endDateTime)
        {
            // Both bounds are inclusive, the same as the temperature query.
            return await GenericEvents.Where(x => x.Datetime >= startDateTime && x.Datetime <= endDateTime).ToListAsync();
        }

        /// <summary>
        /// Delete all <see cref="LsssGenericEvent"/>
        /// </summary>
        public void DeleteAllGenericEvents()
        {
            GenericEvents.RemoveRange(GenericEvents);
        }

        /// <summary>
        /// Get all <see cref="LsssGenericEvent"/> count
        /// </summary>
        /// <returns></returns>
        public async Task<int> GetGenericEventsCountAsync()
        {
            return await GenericEvents.CountAsync();
        }

        #endregion

        #region Other methods

        /// <summary>
        /// Apply database pending migrations
        /// </summary>
        public static void ApplyPendingMigrations()
        {
            try
            {
                // Migration failures are logged and thrown on, so startup does not go on against a
                // schema that is behind. The loop runs only after all migrations have been applied,
                // so one warning is written per applied migration.
                foreach (var pendingMigration in ApplyPendingMigrationsBase())
                {
                    Log.Warning("Migration '{DbMigration}' was applied", pendingMigration);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Could not run LSSS database migrations");
                throw;
            }
        }

        private static IEnumerable<string> ApplyPendingMigrationsBase()
        {
            using var con = GenerateContextFromOptions();
            // The pending list is read before Migrate runs, so the returned names are the
            // migrations this call applied. If nothing is pending, Migrate is not called and an
            // empty sequence comes back.
            var pendingMigrations = con.Database.GetPendingMigrations();
            //apply pending migrations
            if (pendingMigrations.Any())
            {
                con.Database.Migrate();
            }

            return pendingMigrations;
        }

        /// <summary>
        /// Load a <see cref="DbSet{TEntity}"/> by its context type
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        public void LoadSet<TEntity>() where TEntity : class
        {
            // Pulls the whole table into the change tracker, which is why LoadBaseTables is
            // limited to the small model and user tables.
            Set<TEntity>().Load();
        }

        /// <summary>
        /// Load a <see cref="DbSet{TEntity}"/> by its context type async
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        public async Task LoadSetAsync<TEntity>() where TEntity : class
        {
            await Set<TEntity>().LoadAsync();
        }

        /// <summary>
        /// Get database <see cref="List{T}"/> of <typeparamref name="TEntity"/> by generic type
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <returns></returns>
        public List<TEntity> Get<TEntity>() where TEntity : class
        {
            // Materialises the entire table. There is no filtering or paging.
            return Set<TEntity>().ToList();
        }

        /// <summary>
        /// Get database <see cref="List{T}"/> of <typeparamref name="TEntity"/> by generic type asyunc
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <returns></returns>
        public async Task<List<TEntity>> GetAsync<TEntity>() where TEntity : class
        {
            return await Set<TEntity>().ToListAsync();
        }

        /// <summary>
        /// Generate <see cref="LsssDbContext"/> by using <see cref="MySQLDbContextOptionsExtensions.UseMySQL(DbContextOptionsBuilder, string, System.Action{MySql.EntityFrameworkCore.Infrastructure.MySQLDbContextOptionsBuilder})" /> 
        /// </summary>
        /// <returns></returns>
        private static LsssDbContext GenerateContextFromOptions()
        {
            //mysql context
            var optionsBuilder = new DbContextOptionsBuilder<LsssDbContext>();
            // The connection string is resolved from the LSSSDatabaseService setting. The
            // migration context uses it directly instead of the constructor defaults.
            optionsBuilder.UseMySQL(GetConnectionString(ConnSettingNameStr));

            return new LsssDbContext(optionsBuilder.Options);
        }

        /// <summary>
        /// Check if a <see cref="DbSet{TEntity}"/> contains an entity with a specific name
        /// </summary>
        /// <typeparam name="T">entity type</typeparam>
        /// <param name="dbSet">set to search</param>
        /// <param name="name">name to look for</param>
        /// <returns>true if any entity has that name</returns>
        private static async Task<bool> ContainsNameAsync<T>(DbSet<T> dbSet, string name) where T : class, INameData
        {
            // Evaluated in the database, so names that differ only in ways the collation ignores
            // count as duplicates.
            return await dbSet.AnyAsync(x => string.Equals(x.Name, name));
        }

        /// <summary>
        /// Check if a <see cref="DbSet{TEntity}"/> contains an entity with a specific name, ignoring the one with <paramref name="exId"/>
        /// </summary>
        /// <typeparam name="T">entity type</typeparam>
        /// <param name="dbSet">set to search</param>
        /// <param name="name">name to look for</param>
        /// <param name="exId">id to ignore</param>
        /// <returns>true if any other entity has that name</returns>
        private static async Task<bool> ContainsNameWithExceptionAsync<T>(DbSet<T> dbSet, string name, int exId) where T : class, INameData, IKeyData
        {
            // The entity being updated is excluded, so saving a record under its own current name
            // still passes. Example: renaming id 5 to the name id 5 already has returns false
            // here.
            return await dbSet.AnyAsync(x => x.Id != exId && string.Equals(x.Name, name));
        }

        #endregion

    }
}
