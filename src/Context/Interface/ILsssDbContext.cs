using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Interfaces;
using GALMEZA.Databases.Models;
using GALMEZA.LSSS.Database.Enums;
using GALMEZA.LSSS.Database.Interface;
using GALMEZA.LSSS.Database.Models;

namespace GALMEZA.LSSS.Database.Context.Interface;

/// <summary>
/// Interface for LSSS database context.
/// </summary>
public interface ILsssDbContext : IBasicContext, IDisposable
{
    /// <summary>
    /// Gets the set of entities of type <typeparamref name="TEntity"/>.
    /// </summary>
    /// <typeparam name="TEntity">
    /// The type of entity of which entities to get.
    /// </typeparam>
    /// <returns>
    /// The entity set.
    /// </returns>
    public List<TEntity> Get<TEntity>() where TEntity : class;

    /// <summary>
    /// Gets the set of entities of type <typeparamref name="TEntity"/>.
    /// </summary>
    /// <typeparam name="TEntity">
    /// The type of entity of which entities to get.
    /// </typeparam>
    /// <returns>
    /// The entity set.
    /// </returns>
    public Task<List<TEntity>> GetAsync<TEntity>() where TEntity : class;

    /// <summary>
    /// Ensure <typeparamref name="TEntity"/> set is loaded.
    /// </summary>
    /// <typeparam name="TEntity">
    /// The type of entity of which set to load.
    /// </typeparam>
    public void LoadSet<TEntity>() where TEntity : class;

    /// <summary>
    /// Ensure <typeparamref name="TEntity"/> set is loaded.
    /// </summary>
    /// <typeparam name="TEntity">
    /// The type of entity of which set to load.
    /// </typeparam>
    public Task LoadSetAsync<TEntity>() where TEntity : class;

    /// <summary>
    /// Load the main database tables.
    /// </summary>
    public Task LoadBaseTablesAsync();

    /// <summary>
    /// Load the main database tables.
    /// </summary>
    public void LoadBaseTables();

    /* LSSS Model */

    #region LSSS Model

    /// <summary>
    /// Determines whether a new LSSS model has a new valid name.
    /// </summary>
    /// <param name="name">
    /// The name.
    /// </param>
    /// <returns>
    /// Whether name is a new valid name for a new LSSS model.
    /// </returns>
    public Task<bool> IsValidModelNewNameAsync(string name);

    /// <summary>
    /// Determines whether a name is a valid name when updating an LSSS model.
    /// </summary>
    /// <param name="idToUpdate">
    /// Id of model to update.
    /// </param>
    /// <param name="name">
    /// The name.
    /// </param>
    /// <returns>
    /// Whether name is a valid name for the LSSS model being updated.
    /// </returns>
    public Task<bool> IsValidModelNameUpdateAsync(int idToUpdate, string name);

    /// <summary>
    /// Create a new LSSS model.
    /// </summary>
    /// <param name="name">
    /// The name.
    /// </param>
    /// <param name="rotationType">
    /// The rotation type.
    /// </param>
    /// <param name="debounceTime">
    /// The debounce time.
    /// </param>
    /// <param name="comments">
    /// The comments.
    /// </param>
    /// <param name="conditions">
    /// The name add conditions.
    /// </param>
    /// <returns>
    /// The <see cref="LsssModel"/>.
    /// </returns>
    public Task<LsssModel> CreateModelAsync(
        string                     name,
        LsssRotationType           rotationType,
        int                        debounceTime,
        string                     comments   = null,
        DbNameAddConditions        conditions = null
    );

    /// <summary>
    /// Determines whether the database contains an LSSS model with the given Id.
    /// </summary>
    /// <param name="id">
    /// The Id.
    /// </param>
    /// <returns>
    /// The <see cref="bool"/> indicating whether the database contains the
    /// LSSS model.
    /// </returns>
    public Task<bool> ContainsModelByIdAsync(int id);

    /// <summary>
    /// Gets an LSSS model by its Id.
    /// </summary>
    /// <param name="id">
    /// The Id of the LSSS model to get.
    /// </param>
    /// <returns>
    /// The requested <see cref="LsssModel"/> or <c>null</c> if it does not
    /// exist.
    /// </returns>
    public Task<LsssModel> GetModelByIdAsync(int id);

    /// <summary>
    /// Gets an LSSS model by its name.
    /// </summary>
    /// <param name="name">
    /// The name of the LSSS model.
    /// </param>
    /// <returns>
    /// The requested <see cref="LsssModel"/> or <c>null</c> if it does not
    /// exist.
    /// </returns>
    public Task<LsssModel> GetModelByNameAsync(string name);

    /// <summary>
    /// Get the list of LSSS models present in LSSS database.
    /// </summary>
    /// <returns>
    /// A <see cref="List{LsssModel}"/> with all LSSS model entities in the
    /// database.
    /// </returns>
    public Task<List<LsssModel>> GetAllModelsAsync();

    /// <summary>
    /// Update an LSSS model.
    /// </summary>
    /// <param name="modelId">
    /// The id of the LSSS model to modify.
    /// </param>
    /// <param name="name">
    /// The new name for the model.
    /// </param>
    /// <param name="rotationType">
    /// The new rotation type for the model.
    /// </param>
    /// <param name="debounceTime">
    /// The debounce time for the model.
    /// </param>
    /// <param name="comments">
    /// The new comments for the model.
    /// </param>
    /// <param name="validateName">
    /// Indicates whether to validate the new model name.
    /// </param>
    /// <returns>
    /// The updated <see cref="LsssModel"/>.
    /// </returns>
    public Task<LsssModel> UpdateModelAsync(
        int              modelId,
        string           name,
        LsssRotationType rotationType,
        int              debounceTime,
        string           comments     = null,
        bool             validateName = true
    );

    /// <summary>
    /// Delete an LSSS model.
    /// </summary>
    /// <param name="modelId">
    /// The Id of the LSSS model to delete.
    /// </param>
    /// <returns>
    /// Whether the model existed and was succesfully deleted.
    /// </returns>
    public Task<bool> DeleteModelByIdAsync(int modelId);

    /// <summary>
    /// Delete all LSSS models.
    /// </summary>
    public void DeleteAllModels();

    /// <summary>
    /// Get the number of LSSS models in the context.
    /// </summary>
    /// <returns>
    /// A <see cref="int"/> with the number of LSSS model entities.
    /// </returns>
    public Task<int> GetModelsCountAsync();

    #endregion LSSS Model

    /* LSSS User */

    #region LSSS User

    /// <summary>
    /// Determines whether a new user has a new valid name.
    /// </summary>
    /// <param name="name">
    /// The name.
    /// </param>
    /// <returns>
    /// Whether name is a valid name for a new user.
    /// </returns>
    public Task<bool> IsValidUserNewNameAsync(string name);

    /// <summary>
    /// Determines whether a name is a valid name when updating a user.
    /// </summary>
    /// <param name="idToUpdate">
    /// Id of user to update.
    /// </param>
    /// <param name="name">
    /// The name.
    /// </param>
    /// <returns>
    /// Whether name is a valid name for the user being updated.
    /// </returns>
    public Task<bool> IsValidUserNameUpdateAsync(int idToUpdate, string name);

    /// <summary>
    /// Create a new LSSS user.
    /// </summary>
    /// <param name="name">
    /// The name.
    /// </param>
    /// <param name="password">
    /// The password.
    /// </param>
    /// <param name="level">
    /// The worker user level.
    /// </param>
    /// <param name="conditions">
    /// The name add conditions.
    /// </param>
    /// <returns>
    /// The <see cref="LsssUser"/>.
    /// </returns>
    public Task<LsssUser> CreateUserAsync(
        string                   name,
        string                   password,
        WorkerUserLevel          level,
        DbNameAddConditions      conditions = null
    );

    /// <summary>
    /// Determines whether an LSSS user with the given Id exists in the database.
    /// </summary>
    /// <param name="id">
    /// The user Id.
    /// </param>
    /// <returns>
    /// Whether the user is present in the database.
    /// </returns>
    public Task<bool> ContainsUserWithIdAsync(int id);

    /// <summary>
    /// Gets an LSSS user by its Id.
    /// </summary>
    /// <param name="id">
    /// The Id of the LSSS user to get.
    /// </param>
    /// <returns>
    /// The requested <see cref="LsssUser"/> or <c>null</c> if it does not
    /// exist.
    /// </returns>
    public Task<LsssUser> GetUserByIdAsync(int id);

    /// <summary>
    /// Gets an LSSS user by its name
    /// </summary>
    /// <param name="name">
    /// The name.
    /// </param>
    /// <returns>
    /// The requested <see cref="LsssUser"/> or <c>null</c> if it does not
    /// exist.
    /// </returns>
    public Task<LsssUser> GetUserByNameAsync(string name);

    /// <summary>
    /// Authenticates a user based on its name and password.
    /// </summary>
    /// <param name="name">
    /// The name.
    /// </param>
    /// <param name="password">
    /// The password.
    /// </param>
    /// <returns>
    /// The specified <see cref="LsssUser"/> or <see langword="null"/> if the
    /// specified user does not exist or password does not match.
    /// </returns>
    public Task<LsssUser> AuthenticateAsync(string name, string password);

    /// <summary>
    /// Get the list of LSSS users in the context.
    /// </summary>
    /// <returns>
    /// A <see cref="List{LsssUser}"/> with all users present in the database.
    /// </returns>
    public Task<List<LsssUser>> GetAllUsersAsync();

    /// <summary>
    /// Create default LSSS users.
    /// </summary>
    /// <returns>
    /// The <see cref="LsssUserResult"/>.
    /// </returns>
    public Task<LsssUserResult> CreateDefaultUsersAsync();

    /// <summary>
    /// Update an LSSS user.
    /// </summary>
    /// <param name="userId">
    /// The Id of LSSS user to update.
    /// </param>
    /// <param name="name">
    /// The name.
    /// </param>
    /// <param name="password">
    /// The password.
    /// </param>
    /// <param name="level">
    /// The worker user level.
    /// </param>
    /// <param name="validateName">
    /// Indicates whether to validate the new name.
    /// </param>
    /// <returns>
    /// The updated LSSS user.
    /// </returns>
    public Task<LsssUser> UpdateUserAsync(
        int             userId,
        string          name,
        string          password,
        WorkerUserLevel level,
        bool            validateName = true
    );

    /// <summary>
    /// Remove a user entity from the context.
    /// </summary>
    /// <param name="userToDelete">
    /// The LSSS user to delete.
    /// </param>
    public void DeleteUserEntity(LsssUser userToDelete);

    /// <summary>
    /// Remove a user from the database.
    /// </summary>
    /// <param name="userId">
    /// The id of the user to delete.
    /// </param>
    /// <returns>
    /// Whether the user exists and was succesfully deleted.
    /// </returns>
    public Task<bool> DeleteUserByIdAsync(int userId);

    /// <summary>
    /// Delete all users from the database.
    /// </summary>
    public void DeleteAllUsers();

    /// <summary>
    /// Get the number of LSSS users in the context.
    /// </summary>
    /// <returns>
    /// A <see cref="int"/> with the number of users present in the database.
    /// </returns>
    public Task<int> GetUsersCountAsync();

    #endregion LSSS User

    /* LSSS TestRun */

    #region LSSS TestRun

    /// <summary>
    /// Creates an LSSS Test Run.
    /// </summary>
    /// <param name="initialData">
    /// The run initial data.
    /// </param>
    /// <param name="positionsToAdd">
    /// The amount of positions to add for this test run.
    /// </param>
    /// <param name="conditions">
    /// The add conditions.
    /// </param>
    /// <returns>
    /// The <see cref="LsssTestRun"/>.
    /// </returns>
    public LsssTestRun CreateTestRun(
        ILsssTestRunInitialData  initialData,
        int?                     positionsToAdd = null,
        DbAddConditions          conditions     = default
    );

    /// <summary>
    /// Get all LSSS Test Runs present in the database.
    /// </summary>
    /// <returns>
    /// The <see cref="List{LsssTestRun}"/> with all test runs present in the
    /// database.
    /// </returns>
    public Task<List<LsssTestRun>> GetAllTestRunsAsync();

    /// <summary>
    /// Get all LSSS Test Runs whose start date time is between the specified
    /// datetimes.
    /// </summary>
    /// <param name="fromDateTime">
    /// The datetime from which to get Test Runs.
    /// </param>
    /// <param name="toDateTime">
    /// The datetime up to which to get Test Runs.
    /// </param>
    /// <returns>
    /// The <see cref="List{LsssTestRun}"/> with the test runs in the database
    /// whose start date time is between the specified datetimes.
    /// </returns>
    public Task<List<LsssTestRun>> GetAllTestRunsWithStartBetweenDatesAsync(
        DateTime   fromDateTime,
        DateTime   toDateTime
    );

    /// <summary>
    /// Get the LSSS Test Run with the specified Id.
    /// </summary>
    /// <param name="id">
    /// The id of the Test Run to look for.
    /// </param>
    /// <param name="loadOptions">
    /// Wheter to load Position Results and/or Events.
    /// </param>
    /// <returns>
    /// The requested <see cref="LsssTestRun"/> or <c>null</c> if it does not
    /// exist.
    /// </returns>
    public Task<LsssTestRun> GetTestRunByIdAsync(
        int                       id,
        LsssTestRunsLoadOptions?  loadOptions = default
    );

    /// <summary>
    /// Get the LSSS Test Run with the specified Id.
    /// </summary>
    /// <param name="id">
    /// The id of the Test Run to look for.
    /// </param>
    /// <param name="loadOptions">
    /// Wheter to load Position Results and/or Events.
    /// </param>
    /// <returns>
    /// The requested <see cref="LsssTestRun"/> or <c>null</c> if it does not
    /// exist.
    /// </returns>
    public LsssTestRun GetTestRunById(
        int                       id,
        LsssTestRunsLoadOptions?  loadOptions = default
    );

    /// <summary>
    /// Sets the status of a test run as <see cref="LsssTestRunStatus.Stopped"/>.
    /// </summary>
    /// <param name="testRunId">
    /// Id of the test run to set.
    /// </param>
    /// <returns>
    /// The <see cref="LsssTestRun"/> being updated.
    /// </returns>
    public Task<LsssTestRun> SetTestRunStatusAsStoppedAsync(int testRunId);

    /// <summary>
    /// Sets the number of total activations of a test run.
    /// </summary>
    /// <param name="testRunId">
    /// Id of the test run to set.
    /// </param>
    /// <param name="activations">
    /// The activations to set.
    /// </param>
    /// <returns>
    /// The <see cref="LsssTestRun"/> being updated.
    /// </returns>
    public LsssTestRun SetTestRunActivations(int testRunId, int activations);

    /// <summary>
    /// Sets the number of total activations of a test run.
    /// </summary>
    /// <param name="testRunId">
    /// Id of the test run to set.
    /// </param>
    /// <param name="activations">
    /// The activations to set.
    /// </param>
    /// <returns>
    /// The <see cref="LsssTestRun"/> being updated.
    /// </returns>
    public Task<LsssTestRun> SetTestRunActivationsAsync(int testRunId, int activations);

    /// <summary>
    /// Sets the status of a test run as <see cref="LsssTestRunStatus.Success"/>.
    /// </summary>
    /// <param name="testRunId">
    /// Id of the test run to set.
    /// </param>
    /// <param name="endDateTime">
    /// The test run end date time.
    /// </param>
    /// <param name="totalActivations">
    /// The test run total activations.
    /// </param>
    /// <param name="details">
    /// Any additional details to log about the event.
    /// </param>
    /// <returns>
    /// The <see cref="LsssTestRun"/> being updated.
    /// </returns>
    public LsssTestRun SetTestRunAsPassed(
        int       testRunId,
        DateTime  endDateTime,
        int       totalActivations,
        string    details = null
    );

    /// <summary>
    /// Sets the status of a test run as <see cref="LsssTestRunStatus.Success"/>.
    /// </summary>
    /// <param name="testRunId">
    /// Id of the test run to set.
    /// </param>
    /// <param name="endDateTime">
    /// The test run end date time.
    /// </param>
    /// <param name="totalActivations">
    /// The test run total activations.
    /// </param>
    /// <param name="details">
    /// Any additional details to log about the event.
    /// </param>
    /// <returns>
    /// The <see cref="LsssTestRun"/> being updated.
    /// </returns>
    public Task<LsssTestRun> SetTestRunAsPassedAsync(
        int       testRunId,
        DateTime  endDateTime,
        int       totalActivations,
        string    details = null
    );

    /// <summary>
    /// Sets the status of a test run as <see cref="LsssTestRunStatus.Failed"/>.
    /// </summary>
    /// <param name="testRunId">
    /// Id of the test run to set.
    /// </param>
    /// <param name="endDateTime">
    /// The test run end date time.
    /// </param>
    /// <param name="totalActivations">
    /// The test run total activations.
    /// </param>
    /// <param name="failReason">
    /// The test run fail reason.
    /// </param>
    /// <param name="details">
    /// Any additional details to log about the event.
    /// </param>
    /// <returns>
    /// The <see cref="LsssTestRun"/> being updated.
    /// </returns>
    public Task<LsssTestRun> SetTestRunAsFailedAsync(
        int                 testRunId,
        DateTime            endDateTime,
        int                 totalActivations,
        LsssTestRunFailReason failReason,
        string              details = null
    );

    /// <summary>
    /// Sets the status of a test run as <see cref="LsssTestRunStatus.Failed"/>.
    /// </summary>
    /// <param name="testRunId">
    /// Id of the test run to set.
    /// </param>
    /// <param name="endDateTime">
    /// The test run end date time.
    /// </param>
    /// <param name="totalActivations">
    /// The test run total activations.
    /// </param>
    /// <param name="failReason">
    /// The test run fail reason.
    /// </param>
    /// <param name="details">
    /// Any additional details to log about the event.
    /// </param>
    /// <returns>
    /// The <see cref="LsssTestRun"/> being updated.
    /// </returns>
    public LsssTestRun SetTestRunAsFailed(
        int                 testRunId,
        DateTime            endDateTime,
        int                 totalActivations,
        LsssTestRunFailReason failReason,
        string              details = null
    );

    /// <summary>
    /// Delete an LSSS Test Run.
    /// </summary>
    /// <param name="testRunId">
    /// The Id of the Test Run to delete.
    /// </param>
    /// <returns>
    /// Whether the Test Run existed and was succesfully deleted.
    /// </returns>
    public Task<bool> DeleteTestRunByIdAsync(int testRunId);

    /// <summary>
    /// Delete all LSSS Test Runs.
    /// </summary>
    public void DeleteAllTestRuns();

    /// <summary>
    /// Get the number of LSSS Test Runs in the context.
    /// </summary>
    /// <returns>
    /// A <see cref="int"/> with the number of Test Runs present in the database.
    /// </returns>
    public Task<int> GetTestRunsCountAsync();

    #endregion LSSS TestRun

    /* Position Results */

    #region Position Results

    /// <summary>
    /// Create a position result.
    /// </summary>
    /// <param name="testRun">
    /// The test run.
    /// </param>
    /// <param name="position">
    /// The position.
    /// </param>
    /// <param name="conditions">
    /// The conditions.
    /// </param>
    /// <returns>
    /// The <see cref="LsssPositionResult"/>.
    /// </returns>
    public LsssPositionResult CreatePositionResult(
        LsssTestRun     testRun,
        int             position,
        DbAddConditions conditions = default
    );

    /// <summary>
    /// Gets a <see cref="LsssPositionResult"/> by its Id.
    /// </summary>
    /// <param name="id">
    /// The Id.
    /// </param>
    /// <param name="loadPositionResultEvents">
    /// Whether to load the position result events.
    /// </param>
    /// <returns>
    /// The requested <see cref="LsssPositionResult"/>.
    /// </returns>
    public Task<LsssPositionResult> GetPositionResultByIdAsync(
        int  id,
        bool loadPositionResultEvents = true
    );

    /// <summary>
    /// Get the LSSS Position Result corresponding to the specified Test Run and
    /// position.
    /// </summary>
    /// <param name="testRunId">
    /// The id of the Test Run.
    /// </param>
    /// <param name="position">
    /// The position.
    /// </param>
    /// <returns>
    /// The requested <see cref="LsssPositionResult"/> or <c>null</c> if it does
    /// not exist.
    /// </returns>
    public LsssPositionResult GetPositionResultByTestRunAndPosition(
        int testRunId,
        int position
    );

    /// <summary>
    /// Determines whether a <see cref="LsssPositionResult"/> exists with the
    /// given test run id and position.
    /// </summary>
    /// <param name="testRunId">
    /// The test run id.
    /// </param>
    /// <param name="position">
    /// The position.
    /// </param>
    /// <returns>
    /// The <see cref="bool"/> indicating whether the database contains the
    /// position result.
    /// </returns>
    public Task<bool> ContainsPositionResultByTestRunAndPositionAsync(
        int testRunId,
        int position
    );

    /// <summary>
    /// Get the LSSS Position Result corresponding to the specified Test Run and
    /// position.
    /// </summary>
    /// <param name="testRunId">
    /// The id of the Test Run.
    /// </param>
    /// <param name="position">
    /// The position.
    /// </param>
    /// <returns>
    /// The requested <see cref="LsssPositionResult"/> or <c>null</c> if it does
    /// not exist.
    /// </returns>
    public Task<LsssPositionResult> GetPositionResultByTestRunAndPositionAsync(
        int testRunId,
        int position
    );

    /// <summary>
    /// Sets the number of total activations of a position of a test run.
    /// </summary>
    /// <param name="testRunId">
    /// Id of the test run.
    /// </param>
    /// <param name="position">
    /// The position.
    /// </param>
    /// <param name="activations">
    /// The activations to set.
    /// </param>
    /// <returns>
    /// The <see cref="LsssPositionResult"/> being updated.
    /// </returns>
    public Task<LsssPositionResult> SetPositionResultActivationsAsync(
        int testRunId,
        int position,
        int activations
    );

    /// <summary>
    /// Sets the status of a position result as
    /// <see cref="LsssTestRunStatus.Success"/>.
    /// </summary>
    /// <param name="testRunId">
    /// Id of the test run.
    /// </param>
    /// <param name="position">
    /// The position.
    /// </param>
    /// <param name="activations">
    /// The position activations.
    /// </param>
    /// <returns>
    /// The <see cref="LsssPositionResult"/> being updated.
    /// </returns>
    public LsssPositionResult SetPositionResultAsPassed(
        int testRunId,
        int position,
        int activations
    );

    /// <summary>
    /// Sets the status of a position result as
    /// <see cref="LsssTestRunStatus.Success"/>.
    /// </summary>
    /// <param name="testRunId">
    /// Id of the test run.
    /// </param>
    /// <param name="position">
    /// The position.
    /// </param>
    /// <param name="activations">
    /// The position activations.
    /// </param>
    /// <returns>
    /// The <see cref="LsssPositionResult"/> being updated.
    /// </returns>
    public Task<LsssPositionResult> SetPositionResultAsPassedAsync(
        int testRunId,
        int position,
        int activations
    );

    /// <summary>
    /// Sets the status of a position result as
    /// <see cref="LsssTestRunStatus.Failed"/>.
    /// </summary>
    /// <param name="testRunId">
    /// Id of the test run.
    /// </param>
    /// <param name="position">
    /// The position.
    /// </param>
    /// <param name="activations">
    /// The position activations.
    /// </param>
    /// <param name="failReason">
    /// The position fail reason.
    /// </param>
    /// <returns>
    /// The <see cref="LsssPositionResult"/> being updated.
    /// </returns>
    public LsssPositionResult SetPositionResultAsFailed(
        int                       testRunId,
        int                       position,
        int                       activations,
        LsssPositionResultFailReason failReason
    );

    /// <summary>
    /// Sets the status of a position result as
    /// <see cref="LsssTestRunStatus.Failed"/>.
    /// </summary>
    /// <param name="testRunId">
    /// Id of the test run.
    /// </param>
    /// <param name="position">
    /// The position.
    /// </param>
    /// <param name="activations">
    /// The position activations.
    /// </param>
    /// <param name="failReason">
    /// The position fail reason.
    /// </param>
    /// <returns>
    /// The <see cref="LsssPositionResult"/> being updated.
    /// </returns>
    public Task<LsssPositionResult> SetPositionResultAsFailedAsync(
        int                          testRunId,
        int                          position,
        int                          activations,
        LsssPositionResultFailReason failReason
    );

    /// <summary>
    /// Get the number of LSSS Position Results in the context.
    /// </summary>
    /// <returns>
    /// A <see cref="int"/> with the number of Position Results present in the
    /// database.
    /// </returns>
    public Task<int> GetPositionResultsCountAsync();

    #endregion Position Results

    /* Position Result Events */

    #region Position Result Events

    /// <summary>
    /// Create a position result event.
    /// </summary>
    /// <param name="positionResult">
    /// The position result.
    /// </param>
    /// <param name="type">
    /// The type.
    /// </param>
    /// <param name="datetime">
    /// The datetime.
    /// </param>
    /// <param name="activations">
    /// The activations.
    /// </param>
    /// <param name="conditions">
    /// The conditions.
    /// </param>
    /// <returns>
    /// The <see cref="LsssPositionResultEvent"/>.
    /// </returns>
    public LsssPositionResultEvent CreatePositionResultEvent(
        LsssPositionResult         positionResult,
        LsssPositionResultEventType type,
        DateTime                   datetime,
        int?                       activations,
        DbAddConditions            conditions = default
    );

    /// <summary>
    /// Create a position result event.
    /// </summary>
    /// <param name="positionResultId">
    /// The position result Id.
    /// </param>
    /// <param name="type">
    /// The type.
    /// </param>
    /// <param name="datetime">
    /// The datetime.
    /// </param>
    /// <param name="activations">
    /// The activations.
    /// </param>
    /// <param name="conditions">
    /// The conditions.
    /// </param>
    /// <returns>
    /// The <see cref="LsssPositionResultEvent"/>.
    /// </returns>
    public LsssPositionResultEvent CreatePositionResultEvent(
        int                        positionResultId,
        LsssPositionResultEventType type,
        DateTime                   datetime,
        int?                       activations,
        DbAddConditions            conditions = default
    );

    /// <summary>
    /// Gets a position result event by its Id.
    /// </summary>
    /// <param name="id">
    /// The Id.
    /// </param>
    /// <returns>
    /// The specified <see cref="LsssPositionResultEvent"/>.
    /// </returns>
    public Task<LsssPositionResultEvent> GetPositionResultEventByIdAsync(
        int id
    );

    /// <summary>
    /// Get the number of LSSS Position Result Events in the context.
    /// </summary>
    /// <returns>
    /// A <see cref="int"/> with the number of Position Result Events present in
    /// the database.
    /// </returns>
    public Task<int> GetPositionResultsEventsCountAsync();

    #endregion Position Result Events

    /* Temperatures */

    #region Temperatures

    /// <summary>
    /// Create a temperature record.
    /// </summary>
    /// <param name="nest">
    /// The nest.
    /// </param>
    /// <param name="port">
    /// The port.
    /// </param>
    /// <param name="value">
    /// The value.
    /// </param>
    /// <param name="dateTime">
    /// The date and time.
    /// </param>
    /// <param name="conditions">
    /// The conditions.
    /// </param>
    /// <returns>
    /// The <see cref="LsssTemperature"/>.
    /// </returns>
    public LsssTemperature CreateTemperatureRecord(
        int              nest,
        int              port,
        double           value,
        DateTime         dateTime,
        DbAddConditions  conditions = default
    );

    /// <summary>
    /// Get the LsssTemperature that occurred between the specified dates.
    /// </summary>
    /// <param name="startDateTime">
    /// The start date time.
    /// </param>
    /// <param name="endDateTime">
    /// The end date time.
    /// </param>
    /// <returns>
    /// The <see cref="List{LsssTemperature}"/> containing the temperature results.
    /// </returns>
    public Task<List<LsssTemperature>> GetTemperaturesBetweenDatesAsync(
        DateTime startDateTime,
        DateTime endDateTime
    );

    /// <summary>
    /// Delete all temperatures.
    /// </summary>
    public void DeleteAllTemperatures();

    /// <summary>
    /// Get the number of temperatures in the database.
    /// </summary>
    /// <returns>
    /// The <see cref="int"/>.
    /// </returns>
    public Task<int> GetTemperaturesCountAsync();

    #endregion Temperatures

    /* Generic Events */

    #region Generic Events

    /// <summary>
    /// Create a Generic Event record.
    /// </summary>
    /// <param name="type">
    /// The type.
    /// </param>
    /// <param name="dateTime">
    /// The date time.
    /// </param>
    /// <param name="details">
    /// The details.
    /// </param>
    /// <param name="conditions">
    /// The conditions.
    /// </param>
    /// <returns>
    /// The <see cref="LsssGenericEvent"/>.
    /// </returns>
    public LsssGenericEvent CreateGenericEventRecord(
        LsssGenericEventType type,
        DateTime             dateTime,
        string               details    = default,
        DbAddConditions      conditions = default
    );

    /// <summary>
    /// Get the LsssGenericEvents that occurred between the specified dates.
    /// </summary>
    /// <param name="startDateTime">
    /// The start date time.
    /// </param>
    /// <param name="endDateTime">
    /// The end date time.
    /// </param>
    /// <returns>
    /// The <see cref="List{LsssGenericEvent}"/> containing the generic event results.
    /// </returns>
    public Task<List<LsssGenericEvent>> GetGenericEventsBetweenDatesAsync(
        DateTime startDateTime,
        DateTime endDateTime
    );

    /// <summary>
    /// Delete all generic events.
    /// </summary>
    public void DeleteAllGenericEvents();

    /// <summary>
    /// Get the number of generic events in the database.
    /// </summary>
    /// <returns>
    /// The <see cref="int"/>.
    /// </returns>
    public Task<int> GetGenericEventsCountAsync();

    #endregion Generic Events
}
