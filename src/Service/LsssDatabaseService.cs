/*
 * Wraps an Entity Framework context for the LSSS database with create, read, update and delete
 * operations for models, users, test runs, per-position results and their events, temperature
 * readings and generic event records. Each method only stages work in the context's change
 * tracker, and nothing in this class calls SaveChanges, so callers must save to persist changes.
 * Test runs own position results, and position results own events; creation methods link both
 * sides of each relationship in memory. The static migration helpers work on a separate
 * short-lived context built from a connection string.
 */
using GALMEZA.CommonModels.Extensions;
using System.Collections.Generic;
using GALMEZA.LSSS.Database.Context;
using GALMEZA.LSSS.Database.Interface;
using GALMEZA.LSSS.Database.Models;
using Serilog;
using System;
using System.Linq;
using System.Threading.Tasks;
using GALMEZA.CommonModels;
using GALMEZA.LSSS.Database.Service.Interface;
using Microsoft.EntityFrameworkCore;
using GALMEZA.LSSS.Database.Enums;
using GALMEZA.Databases.Models;

namespace GALMEZA.LSSS.Database.Service
{
    /// <summary>
    /// Because the service is itself the context, every tracked entity, pending add and removal
    /// lives in this one instance, and every call on it shares that state until the caller saves or
    /// disposes it.
    /// </summary>
    public class LsssDatabaseService : LsssDbContext, ILsssDatabaseService
    {
        #region constructors

        public LsssDatabaseService(DbContextOptions<LsssDbContext> options)
            : base(options)
        {
        }


        public LsssDatabaseService()
        {
        }

        /// <summary>
        /// Builds a context with lazy loading on, save-time validation off and automatic change
        /// detection off. Because detection is off, the update methods below call DetectChanges on
        /// the edited entity so its modified properties are still picked up. Proxy creation stays
        /// on only when enableProxy is true.
        /// </summary>
        public static LsssDatabaseService GetLazyLoadedDatabase(bool enableProxy = false)
        {
            var dbContext = new LsssDatabaseService();
            dbContext.Configuration.LazyLoadingEnabled = true;
            dbContext.Configuration.ValidateOnSaveEnabled = false;
            dbContext.Configuration.AutoDetectChangesEnabled = false;

            if (enableProxy == false)
            {
                dbContext.Configuration.ProxyCreationEnabled = false;
            }

            return dbContext;
        }

        #endregion

        #region base tables
        /// <summary>
        /// Loads every model and user into the change tracker, so later Find calls for those
        /// entities can be answered from tracked instances without another query.
        /// </summary>
        public void LoadBaseTables()
        {
            // Models base tables
            LoadSet<LsssModel>();
            LoadSet<LsssUser>();
        }

        /// <summary>
        /// Same loading as LoadBaseTables, but each set is awaited in turn, so users load only
        /// after models have finished.
        /// </summary>
        public async Task LoadBaseTablesAsync()
        {
            // Models base tables
            await LoadSetAsync<LsssModel>();
            await LoadSetAsync<LsssUser>();
        }
        #endregion

        #region models

        /// <summary>
        /// The name is trimmed before validation, so "  A  " is checked and stored as "A". With
        /// default conditions, a duplicate name throws before any entity is built. A new model
        /// always starts clockwise with a debounce time of 0. When AddToDbContext is false, the
        /// model is returned detached and the caller must add it.
        /// </summary>
        public LsssModel CreateModel(string name, string? comments = null, DbNameAddConditions? conditions = null)
        {
            name = name.Trim();
            ValidateNameStringContent<LsssModel>(name);

            conditions ??= DbNameAddConditions.DefaultConditions;

            if (conditions.ValidateName && !Models.AsQueryable().IsUniqueName(name))
            {
                throw new InvalidOperationException($"Model with name '{name}' already exists");
            }

            var result = new LsssModel(name, LsssRotationType.Clockwise, 0, comments, GetIndexValue<LsssModel>());

            if (conditions.AddToDbContext)
            {
                Models.Add(result);
            }

            return result;
        }

        /// <summary>
        /// Find returns a tracked instance when one exists and only queries the database otherwise.
        /// That also makes an entity that was added but not yet saved count as present.
        /// </summary>
        public bool ContainsModelById(int id)
        {
            return Models.Find(id) != null;
        }

        public async Task<bool> ContainsModelByIdAsync(int id)
        {
            return await Models.FindAsync(id) != null;
        }

        /// <summary>
        /// Try-pattern lookup. It returns false and a null model rather than throwing, and the
        /// update methods build on that.
        /// </summary>
        public bool GetModelById(int id, out LsssModel? model)
        {
            var result = Models.Find(id);
            if (result == null)
            {
                model = null;
                return false;
            }

            model = result;
            return true;
        }

        public async Task<LsssModel?> GetModelByIdAsync(int id)
        {
            return await Models.FindAsync(id);
        }

        /// <summary>
        /// Enumerating the set runs a query, so the list holds saved rows only and skips models
        /// that were added but not yet saved.
        /// </summary>
        public List<LsssModel> GetAllModels()
        {
            return [.. Models];
        }

        public async Task<List<LsssModel>> GetAllModelsAsync()
        {
            return await Models.ToListAsync();
        }

        /// <summary>
        /// Validation runs on the untrimmed name, and the comparison uses the trimmed one. The
        /// uniqueness check is skipped when the trimmed name equals the stored name, so a model can
        /// be saved again under its own name without tripping the duplicate check. Rotation type
        /// and debounce time are passed back unchanged, so only name and comments can change here.
        /// </summary>
        public LsssModel UpdateModel(int modelId, string name, string? comments = null)
        {
            ValidateNameStringContent<LsssModel>(name);
            name = name.Trim();

            if (!GetModelById(modelId, out LsssModel? model))
            {
                throw new InvalidOperationException($"LSSS model with id '{modelId}' was not found");
            }

            if (!name.Equals(model.Name) && !Models.AsQueryable().IsUniqueName(name))
            {
                throw new InvalidOperationException($"Model with name '{name}' already exists");
            }

            model.Update(name, model.RotationType, model.DebounceTime, comments);
            // Needed because automatic change detection may be off, as it is for contexts from
            // GetLazyLoadedDatabase. Without it, the edits made by Update may not be marked as
            // modified.
            Entry(model).DetectChanges();

            return model;
        }

        /// <summary>
        /// Async counterpart of UpdateModel with the same validation order and the same duplicate
        /// rule. Only the lookup is awaited, and the uniqueness query still runs synchronously.
        /// </summary>
        public async Task<LsssModel> UpdateModelAsync(int modelId, string name, string? comments = null)
        {
            ValidateNameStringContent<LsssModel>(name);
            name = name.Trim();

            var response = await GetModelByIdAsync(modelId);
            if (response == null)
            {
                throw new InvalidOperationException($"LSSS model with id '{modelId}' was not found");
            }

            if (!name.Equals(response.Name) && !Models.AsQueryable().IsUniqueName(name))
            {
                throw new InvalidOperationException($"Model with name '{name}' already exists");
            }

            response.Update(name, response.RotationType, response.DebounceTime, comments);
            Entry(response).DetectChanges();

            return response;
        }

        /// <summary>
        /// Returns false when no model has that id. Otherwise it only marks the model Deleted, and
        /// the row goes away on the next save.
        /// </summary>
        public bool DeleteModelById(int modelId)
        {
            var item = Models.Find(modelId);
            if (item == null)
            {
                return false;
            }

            Models.Remove(item);
            return true;
        }

        public async Task<bool> DeleteModelByIdAsync(int modelId)
        {
            var item = await Models.FindAsync(modelId);
            if (item == null)
            {
                return false;
            }

            Models.Remove(item);
            return true;
        }

        /// <summary>
        /// Passing the set to RemoveRange enumerates it, which loads every saved model and marks
        /// each one Deleted. Nothing is removed from the database until the caller saves.
        /// </summary>
        public void DeleteAllModels()
        {
            Models.RemoveRange(Models);
        }

        /// <summary>
        /// Counts rows in the database, so staged adds and removals are not reflected until saved.
        /// </summary>
        public int GetModelsCount()
        {
            return Models.Count();

        }
        public async Task<int> GetModelsCountAsync()
        {
            return await Models.CountAsync();
        }

        #endregion

        #region users

        /// <summary>
        /// Unlike CreateModel, the name is not trimmed here. A null or empty password throws
        /// ArgumentException, but whitespace passes this check. Uniqueness is enforced only when
        /// conditions.ValidateName is true.
        /// </summary>
        public LsssUser CreateUser(string name, string password, WorkerUserLevel level, DbNameAddConditions? conditions = null)
        {
            ValidateNameStringContent<LsssUser>(name);

            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentException("Password cannot be null or empty", nameof(password));
            }

            conditions ??= DbNameAddConditions.DefaultConditions;

            if (conditions.ValidateName && !Users.AsQueryable().IsUniqueName(name))
            {
                throw new InvalidOperationException($"User with name '{name}' already exists");
            }

            var user = new LsssUser(name, password, level, GetIndexValue<LsssUser>());

            if (conditions.AddToDbContext)
            {
                Users.Add(user);
            }

            return user;
        }

        public bool ContainsUserWithId(int id)
        {
            return Users.Find(id) != null;
        }

        /// <summary>
        /// Try-pattern lookup used by UpdateUser. Missing users give false and null rather than an
        /// exception.
        /// </summary>
        public bool GetUserById(int id, out LsssUser? user)
        {
            var response = Users.Find(id);
            if (response == null)
            {
                user = null;
                return false;
            }

            user = response;
            return true;
        }

        public List<LsssUser> GetAllUsers()
        {
            return [.. Users];
        }

        public async Task<List<LsssUser>> GetAllUsersAsync()
        {
            return await Users.ToListAsync();
        }

        /// <summary>
        /// Trims first and validates after, then applies the same own-name exemption from the
        /// duplicate check as UpdateModel. The password may be null, and it is passed to the
        /// entity's Update as is.
        /// </summary>
        public LsssUser UpdateUser(int userId, string name, string? password, WorkerUserLevel level)
        {
            name = name.Trim();
            ValidateNameStringContent<LsssUser>(name);

            if (!GetUserById(userId, out LsssUser? user))
            {
                throw new InvalidOperationException($"LSSS user with id '{userId}' was not found");
            }

            if (!name.Equals(user.Name) && !Users.AsQueryable().IsUniqueName(name))
            {
                throw new InvalidOperationException($"User with name '{name}' already exists");
            }

            user.Update(name, password, level);
            Entry(user).DetectChanges();

            return user;
        }

        /// <summary>
        /// Throws on null; otherwise it only marks the user Deleted in the tracker.
        /// </summary>
        public void DeleteUser(LsssUser user)
        {
            ArgumentNullException.ThrowIfNull(user, nameof(user));

            Users.Remove(user);
        }

        /// <summary>
        /// Returns false when the id is unknown, and otherwise defers to DeleteUser.
        /// </summary>
        public bool DeleteUserById(int userId)
        {
            var item = Users.Find(userId);
            if (item == null)
            {
                return false;
            }

            DeleteUser(item);
            return true;
        }

        public void DeleteAllUsers()
        {
            Users.RemoveRange(Users);
        }

        public int GetUsersCount()
        {
            return Users.Count();
        }

        #endregion

        #region Test Runs

        /// <summary>
        /// Requires initial data and builds the run with a new index value. When positionsToAdd is
        /// given, results for positions 0 to positionsToAdd-1 are created and linked to the run
        /// before it is optionally added to the context.
        /// </summary>
        public LsssTestRun CreateTestRun(ILsssTestRunInitialData initialData, int? positionsToAdd = null, DbAddConditions? conditions = null)
        {
            ArgumentNullException.ThrowIfNull(initialData, nameof(initialData));
            conditions ??= DbAddConditions.DefaultConditions;

            var testRun = new LsssTestRun(initialData, GetIndexValue<LsssTestRun>());

            if (positionsToAdd != null)
            {
                // Positions are created and linked before the run is added to the context; each
                // position result is added to the context only when the run is.
                AddNestPositionResults(testRun, positionsToAdd.Value, conditions);
            }

            if (conditions.AddToDbContext)
            {
                TestRuns.Add(testRun);
            }

            return testRun;
        }

        /// <summary>
        /// Positions are numbered from zero. For example, 4 creates results for positions 0, 1, 2
        /// and 3. A count above MaxPositionsPerNest throws before any result is created, and zero
        /// or a negative count creates none.
        /// </summary>
        public void AddNestPositionResults(LsssTestRun testRun, int positionsToAdd, DbAddConditions? conditions = null)
        {
            if (positionsToAdd > LsssPositionResult.MaxPositionsPerNest)
            {
                throw new InvalidOperationException($"Positions to add cannot be greater than {LsssPositionResult.MaxPositionsPerNest}. Value = {positionsToAdd}");
            }

            for (int i = 0; i < positionsToAdd; i++)
            {
                CreatePositionResult(testRun, i, conditions);
            }
        }

        public bool ContainsTestRunById(int id)
        {
            return TestRuns.Find(id) != null;
        }

        /// <summary>
        /// Loads the run's PositionResults by default, so the position lookups below can search the
        /// collection in memory. Pass false to skip that extra query when only the run itself is
        /// needed.
        /// </summary>
        public bool GetTestRunById(int id, out LsssTestRun? testRun, bool loadPositionResults = true)
        {
            var result = TestRuns.Find(id);
            if (result == null)
            {
                testRun = null;
                return false;
            }

            testRun = result;

            if (loadPositionResults)
            {
                Entry(testRun).Collection(tr => tr.PositionResults).Load();
            }

            return true;
        }

        /// <summary>
        /// Each status setter fails with InvalidOperationException when the run does not exist. It
        /// then lets the entity apply the change and calls DetectChanges so the change is recorded
        /// even with automatic detection off.
        /// </summary>
        public LsssTestRun SetTestRunStatusInProgress(int testRunId)
        {
            if (!GetTestRunById(testRunId, out LsssTestRun? testRun))
            {
                throw new InvalidOperationException($"LSSS test run with id '{testRunId}' was not found");
            }

            testRun.SetInProgressStatus();

            Entry(testRun).DetectChanges();

            return testRun;
        }

        public LsssTestRun SetTestRunActivations(int testRunId, int activations)
        {
            if (!GetTestRunById(testRunId, out LsssTestRun? testRun))
            {
                throw new InvalidOperationException($"LSSS test run with id '{testRunId}' was not found");
            }

            // What counts as a valid activation count is left to the entity's UpdateActivations.
            testRun.UpdateActivations(activations);
            Entry(testRun).DetectChanges();

            return testRun;
        }

        /// <summary>
        /// End time, total activations and optional details are handed to the entity together with
        /// the passed outcome. Because the lookup also loads position results, those are tracked as
        /// well.
        /// </summary>
        public LsssTestRun SetTestRunAsPassed(int testRunId, DateTime endDateTime, int totalActivations, string? details = null)
        {
            if (!GetTestRunById(testRunId, out LsssTestRun? testRun))
            {
                throw new InvalidOperationException($"LSSS test run with id '{testRunId}' was not found");
            }

            testRun.FinalizeAsPassed(endDateTime, totalActivations, details);

            Entry(testRun).DetectChanges();

            return testRun;
        }

        /// <summary>
        /// Same flow as SetTestRunAsPassed, with a fail reason added to the finalization.
        /// </summary>
        public LsssTestRun SetTestRunAsFailed(int testRunId, DateTime endDateTime, int totalActivations, LsssTestRunFailReason failReason, string? details = null)
        {
            if (!GetTestRunById(testRunId, out LsssTestRun? testRun))
            {
                throw new InvalidOperationException($"LSSS test run with id '{testRunId}' was not found");
            }

            testRun.FinalizeAsFailed(endDateTime, totalActivations, failReason, details);

            Entry(testRun).DetectChanges();

            return testRun;
        }

        public void DeleteTestRun(LsssTestRun testRun)
        {
            ArgumentNullException.ThrowIfNull(testRun, nameof(testRun));

            TestRuns.Remove(testRun);
        }

        /// <summary>
        /// Returns false for an unknown id. Otherwise the run is marked Deleted through
        /// DeleteTestRun.
        /// </summary>
        public bool DeleteTestRunById(int testRunId)
        {
            var item = TestRuns.Find(testRunId);
            if (item == null)
            {
                return false;
            }

            DeleteTestRun(item);
            return true;
        }

        public void DeleteAllTestRuns()
        {
            TestRuns.RemoveRange(TestRuns);
        }

        public int GetTestRunsCount()
        {
            return TestRuns.Count();
        }

        #endregion

        #region PositionResults

        /// <summary>
        /// Sets both the foreign-key value and the TestRun navigation, and appends the result to
        /// the run's collection. This keeps the relationship visible from either side before
        /// saving. The result is put into the PositionResults set only when conditions allow, so
        /// with AddToDbContext false it is reachable only through the run.
        /// </summary>
        public LsssPositionResult CreatePositionResult(LsssTestRun testRun, int position, DbAddConditions? conditions = null)
        {
            ArgumentNullException.ThrowIfNull(testRun, nameof(testRun));
            conditions ??= DbAddConditions.DefaultConditions;

            var positionResult = new LsssPositionResult(testRun.Id, position, GetIndexValue<LsssPositionResult>())
            {
                TestRun = testRun

            };
            testRun.PositionResults.Add(positionResult);

            if (conditions.AddToDbContext)
            {
                PositionResults.Add(positionResult);
            }

            return positionResult;
        }

        public bool ContainsPositionResultById(int id)
        {
            return PositionResults.Find(id) != null;
        }

        /// <summary>
        /// Loads the result's Events by default, in the same way GetTestRunById loads position
        /// results.
        /// </summary>
        public bool GetPositionResultById(int id, out LsssPositionResult? positionResult, bool loadPositionResultEvents = true)
        {
            var result = PositionResults.Find(id);
            if (result == null)
            {
                positionResult = null;
                return false;
            }

            positionResult = result;

            if (loadPositionResultEvents)
            {
                Entry(positionResult).Collection(pr => pr.Events).Load();
            }

            return true;
        }

        /// <summary>
        /// Returns false both when the run is missing and when the run has no result at that
        /// position. It relies on GetTestRunById loading PositionResults by default.
        /// </summary>
        public bool ContainsPositionResultByTestRunAndPosition(int testRunId, int position)
        {
            if (!GetTestRunById(testRunId, out LsssTestRun? testRun))
            {
                return false;
            }

            return testRun.PositionResults.FirstOrDefault(x => x.Position == position) != null;
        }

        /// <summary>
        /// Finds the first result whose Position matches within the run's loaded collection. A
        /// missing run and a missing position both give false and null.
        /// </summary>
        public bool GetPositionResultByTestRunAndPosition(int testRunId, int position, out LsssPositionResult? positionResult)
        {
            if (!GetTestRunById(testRunId, out LsssTestRun? testRun))
            {
                positionResult = null;
                return false;
            }

            var response = testRun.PositionResults.FirstOrDefault(x => x.Position == position);
            if (response == null)
            {
                positionResult = null;
                return false;
            }

            positionResult = response;
            return true;
        }

        /// <summary>
        /// Looks up by run id and position rather than by result id. A missing pair throws, and a
        /// found result gets the new activation count, followed by explicit change detection.
        /// </summary>
        public LsssPositionResult SetPositionResultActivations(int testRunId, int position, int activations)
        {
            if (!GetPositionResultByTestRunAndPosition(testRunId, position, out LsssPositionResult? positionResult))
            {
                throw new InvalidOperationException($"Position result with test run id {testRunId} and position {position} was not found");
            }

            positionResult.UpdateActivations(activations);
            Entry(positionResult).DetectChanges();

            return positionResult;
        }

        /// <summary>
        /// Marks the position result as passed with the given activation count and records the
        /// change explicitly.
        /// </summary>
        public LsssPositionResult SetPositionResultAsPassed(int testRunId, int position, int activations)
        {
            if (!GetPositionResultByTestRunAndPosition(testRunId, position, out LsssPositionResult? positionResult))
            {
                throw new InvalidOperationException($"Position result with test run id {testRunId} and position {position} was not found");
            }

            positionResult.SetResultAsPassed(activations);

            Entry(positionResult).DetectChanges();

            return positionResult;
        }

        /// <summary>
        /// Same lookup as the other position setters. The fail reason and activations go to the
        /// entity before change detection.
        /// </summary>
        public LsssPositionResult SetPositionResultAsFailed(int testRunId, int position, int activations, LsssPositionResultFailReason failReason)
        {
            if (!GetPositionResultByTestRunAndPosition(testRunId, position, out LsssPositionResult? positionResult))
            {
                throw new InvalidOperationException($"Position result with test run id  {testRunId} and position {position} was not found");
            }

            positionResult.SetResultAsFailed(activations, failReason);

            Entry(positionResult).DetectChanges();

            return positionResult;
        }

        public int GetPositionResultsCount()
        {
            return PositionResults.Count();
        }

        #endregion

        #region PositionResultEvents

        /// <summary>
        /// Links the event through its foreign-key value, its navigation and the result's Events
        /// collection, so the event shows up on the in-memory position result right away.
        /// </summary>
        public LsssPositionResultEvent CreatePositionResultEvent(LsssPositionResult positionResult, LsssPositionResultEventType type, DateTime datetime, int? activations, DbAddConditions? conditions = null)
        {
            ArgumentNullException.ThrowIfNull(positionResult, nameof(positionResult));
            conditions ??= DbAddConditions.DefaultConditions;

            var positionResultEvent = new LsssPositionResultEvent(positionResult.Id, type, datetime, activations, GetIndexValue<LsssPositionResultEvent>())
            {
                PositionResult = positionResult
            };

            positionResult.Events.Add(positionResultEvent);

            if (conditions.AddToDbContext)
            {
                PositionResultEvents.Add(positionResultEvent);
            }

            return positionResultEvent;
        }

        /// <summary>
        /// This overload only knows the result's id. It sets the foreign-key value and leaves the
        /// navigation and the result's Events collection untouched, so a tracked position result
        /// will not list the event until the context fixes it up.
        /// </summary>
        public LsssPositionResultEvent CreatePositionResultEvent(int positionResultId, LsssPositionResultEventType type, DateTime datetime, int? activations, DbAddConditions? conditions = null)
        {
            conditions ??= DbAddConditions.DefaultConditions;

            var positionResultEvent = new LsssPositionResultEvent(positionResultId, type, datetime, activations, GetIndexValue<LsssPositionResultEvent>());

            if (conditions.AddToDbContext)
            {
                PositionResultEvents.Add(positionResultEvent);
            }

            return positionResultEvent;
        }

        /// <summary>
        /// Plain lookup by event id. It does not load the parent position result.
        /// </summary>
        public bool GetPositionResultEventById(int id, out LsssPositionResultEvent? positionResultEvent)
        {
            var result = PositionResultEvents.Find(id);
            if (result == null)
            {
                positionResultEvent = null;
                return false;
            }

            positionResultEvent = result;
            return true;
        }

        public int GetPositionResultsEventsCount()
        {
            return PositionResultEvents.Count();
        }

        #endregion

        #region Temperatures

        /// <summary>
        /// Only the nest number is range-checked, and any value below zero throws. Port, value and
        /// timestamp are stored as given.
        /// </summary>
        public LsssTemperature CreateTemperatureRecord(int nest, int port, double value, DateTime dateTime, DbAddConditions? conditions = null)
        {
            if (nest < 0)
            {
                throw new InvalidOperationException("Nest cannot be lower than zero");
            }
            conditions ??= DbAddConditions.DefaultConditions;

            var result = new LsssTemperature(nest, port, value, dateTime, GetIndexValue<LsssTemperature>());

            if (conditions.AddToDbContext)
            {
                Temperatures.Add(result);
            }

            return result;
        }

        /// <summary>
        /// Both bounds are inclusive. For example, a reading stamped exactly at endDateTime is
        /// included. The filter is translated into a database query, so unsaved readings are not
        /// returned.
        /// </summary>
        public List<LsssTemperature> GetTemperaturesBetweenDates(DateTime startDateTime, DateTime endDateTime)
        {
            return Temperatures.Where(x => x.Datetime >= startDateTime && x.Datetime <= endDateTime).ToList();
        }

        /// <summary>
        /// Loads all saved temperature rows and marks them Deleted. They are removed on the next
        /// save.
        /// </summary>
        public void DeleteAllTemperatures()
        {
            Temperatures.RemoveRange(Temperatures);
        }

        public int GetTemperaturesCount()
        {
            return Temperatures.Count();
        }


        #endregion

        #region GenericEvent Reports

        /// <summary>
        /// No argument checks are made. Details may be null, and the record is added to the context
        /// only when conditions allow.
        /// </summary>
        public LsssGenericEvent CreateGenericEventRecord(LsssGenericEventType type, DateTime dateTime, string? details = null, DbAddConditions? conditions = null)
        {
            conditions ??= DbAddConditions.DefaultConditions;

            var result = new LsssGenericEvent(type, dateTime, details, GetIndexValue<LsssGenericEvent>());

            if (conditions.AddToDbContext)
            {
                GenericEvents.Add(result);
            }

            return result;
        }

        /// <summary>
        /// Uses the same inclusive range on both ends as GetTemperaturesBetweenDates.
        /// </summary>
        public List<LsssGenericEvent> GetGenericEventsBetweenDates(DateTime startDateTime, DateTime endDateTime)
        {
            return GenericEvents.Where(x => x.Datetime >= startDateTime && x.Datetime <= endDateTime).ToList();
        }

        public void DeleteAllGenericEvents()
        {
            GenericEvents.RemoveRange(GenericEvents);
        }

        public int GetGenericEventsCount()
        {
            return GenericEvents.Count();
        }

        #endregion

        #region Database Management

        /// <summary>
        /// Failures are logged and thrown on, so startup does not continue against a schema that may
        /// still be behind.
        /// </summary>
        public static void ApplyPendingMigrations()
        {
            try
            {
                // Each migration name is logged at warning level so that applied schema changes
                // stand out in the log.
                foreach (string appliedMigration in ApplyPendingMigrationsBase())
                {
                    Log.Warning("Migration '{DbMigration}' was applied", appliedMigration);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Could not run LSSS database migrations");
                throw;
            }
        }

        /// <summary>
        /// Uses its own context, disposed on return, so migrating does not touch any service
        /// instance's tracked state. The returned names are the migrations reported as pending
        /// before Migrate ran, and Migrate is skipped when none are pending.
        /// </summary>
        private static IEnumerable<string> ApplyPendingMigrationsBase()
        {
            using var context = GenerateContextFromOptions();

            var pendingMigrations = context.Database.GetPendingMigrations();
            if (pendingMigrations.Any())
            {
                context.Database.Migrate();
            }

            return pendingMigrations;
        }

        /// <summary>
        /// Loads every row of the entity set into this context's tracker without returning them.
        /// LoadBaseTables builds on this.
        /// </summary>
        public void LoadSet<TEntity>() where TEntity : class
        {
            Set<TEntity>().Load();
        }

        public async Task LoadSetAsync<TEntity>() where TEntity : class
        {
            await Set<TEntity>().LoadAsync();
        }

        /// <summary>
        /// Enumerates the whole set with a query, returning saved rows of any entity type mapped in
        /// this context.
        /// </summary>
        public List<TEntity> Get<TEntity>() where TEntity : class
        {
            return [.. Set<TEntity>()];
        }

        public async Task<List<TEntity>> GetAsync<TEntity>() where TEntity : class
        {
            return await Set<TEntity>().ToListAsync();
        }

        /// <summary>
        /// Builds plain context options for MySQL from the connection string setting named by
        /// ConnSettingNameStr. None of the lazy-loading or change-detection settings from
        /// GetLazyLoadedDatabase are applied.
        /// </summary>
        private static LsssDbContext GenerateContextFromOptions()
        {
            var dbOptionsBuilder = new DbContextOptionsBuilder<LsssDbContext>();
            dbOptionsBuilder.UseMySQL(GetConnectionString(ConnSettingNameStr));

            return new LsssDbContext(dbOptionsBuilder.Options);
        }

        #endregion
    }
}
