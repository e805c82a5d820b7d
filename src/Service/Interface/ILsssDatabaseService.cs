/*
 * Defines the contract for a disposable data service over LSSS models, users, test runs, position
 * results and their events, temperature records and generic events. Most entity kinds follow the
 * same shape: create with optional add conditions, check by id, look up through a bool-returning
 * try method with an out parameter, then count or delete. Signatures imply a hierarchy in which a
 * position result is created from a test run and an event from a position result. Implementations
 * must therefore have the parent before adding the child.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Interfaces;
using GALMEZA.Databases.Models;
using GALMEZA.LSSS.Database.Interface;
using GALMEZA.LSSS.Database.Models;
using GALMEZA.LSSS.Database.Enums;

// ReSharper disable once CheckNamespace
namespace GALMEZA.LSSS.Database.Service.Interface;

/// <summary>
/// Because this inherits IDisposable, whoever obtains the service is responsible for disposing it.
/// </summary>
public interface ILsssDatabaseService : IBasicContext, IDisposable
{
    #region Generic
    
    /// <summary>
    /// TEntity is constrained only to reference types, so which types are valid depends on the
    /// implementing context.
    /// </summary>
    List<TEntity> Get<TEntity>() where TEntity : class;
    Task<List<TEntity>> GetAsync<TEntity>() where TEntity : class;
        
    /// <summary>
    /// Returns no data, so a caller sees its effect only through later reads on the same service.
    /// </summary>
    void LoadSet<TEntity>() where TEntity : class;
    Task LoadSetAsync<TEntity>() where TEntity : class;

    Task LoadBaseTablesAsync();
    void LoadBaseTables();

    #endregion

    #region Models
        
    /// <summary>
    /// Only models and users take DbNameAddConditions, while the other creators take
    /// DbAddConditions, so name-based add rules apply to these two kinds alone.
    /// </summary>
    LsssModel CreateModel(string name, string? comments = null, DbNameAddConditions? conditions = null);

    bool ContainsModelById(int id);
    Task<bool> ContainsModelByIdAsync(int id);

    /// <summary>
    /// Found-or-not comes back as the bool with the model in the out parameter; the async form
    /// cannot use out, so it returns the model directly.
    /// </summary>
    bool GetModelById(int id, out LsssModel model);
    Task<LsssModel> GetModelByIdAsync(int id);

    List<LsssModel> GetAllModels();
    Task<List<LsssModel>> GetAllModelsAsync();
        
    /// <summary>
    /// Omitting comments passes null, the parameter's default, as the update value.
    /// </summary>
    LsssModel UpdateModel(int modelId, string name, string? comments = null);
    Task<LsssModel> UpdateModelAsync(int modelId, string name, string? comments = null);

    bool DeleteModelById(int modelId);
    Task<bool> DeleteModelByIdAsync(int modelId);
        
    void DeleteAllModels();
        
    int GetModelsCount();
    Task<int> GetModelsCountAsync();
        
    #endregion
        
    #region User
        
    /// <summary>
    /// Users have fewer async members than models; only GetAllUsersAsync is asynchronous.
    /// </summary>
    LsssUser CreateUser(string name, string password, WorkerUserLevel level, DbNameAddConditions? conditions = null);

    bool ContainsUserWithId(int id);

    bool GetUserById(int id, out LsssUser user);

    List<LsssUser> GetAllUsers();
    Task<List<LsssUser>> GetAllUsersAsync();
        
    LsssUser UpdateUser(int userId, string name, string password, WorkerUserLevel level);

    void DeleteUser(LsssUser user);

    bool DeleteUserById(int userId);

    void DeleteAllUsers();

    int GetUsersCount();
        
    #endregion
        
    #region Test Run
        
    /// <summary>
    /// positionsToAdd is nullable, so null is a value distinct from zero for the implementation to
    /// interpret.
    /// </summary>
    LsssTestRun CreateTestRun(ILsssTestRunInitialData initialData, int? positionsToAdd = null, DbAddConditions? conditions = null);

    bool ContainsTestRunById(int id);
    /// <summary>
    /// loadPositionResults defaults to true, so callers that need only the run's own fields must
    /// pass false.
    /// </summary>
    bool GetTestRunById(int id, out LsssTestRun testRun, bool loadPositionResults = true);
        
    /// <summary>
    /// State setters address the run by id and return the resulting LsssTestRun.
    /// </summary>
    LsssTestRun SetTestRunStatusInProgress(int testRunId);

    LsssTestRun SetTestRunActivations(int testRunId, int activations);
        
    LsssTestRun SetTestRunAsPassed(int testRunId, DateTime endDateTime, int totalActivations, string? details = null);
    /// <summary>
    /// Both outcomes require an end time and total activations; a failure additionally requires a
    /// reason.
    /// </summary>
    LsssTestRun SetTestRunAsFailed(int testRunId, DateTime endDateTime, int totalActivations, LsssTestRunFailReason failReason, string? details = null);
        
    void DeleteTestRun(LsssTestRun testRun);

    bool DeleteTestRunById(int testRunId);

    void DeleteAllTestRuns();

    int GetTestRunsCount();
        
    #endregion
        
    #region Position Result
    /// <summary>
    /// Created from a run instance, yet later lookups and setters identify a position result by
    /// test run id plus position.
    /// </summary>
    LsssPositionResult CreatePositionResult(LsssTestRun testRun, int position, DbAddConditions? conditions = null);

    bool ContainsPositionResultById(int id);
    bool GetPositionResultById(int id, out LsssPositionResult positionResult, bool loadPositionResultEvents = true);

    bool ContainsPositionResultByTestRunAndPosition(int testRunId, int position);
    bool GetPositionResultByTestRunAndPosition(int testRunId, int position, out LsssPositionResult positionResult);
        
    LsssPositionResult SetPositionResultActivations(int testRunId, int position, int activations);
    LsssPositionResult SetPositionResultAsPassed(int testRunId, int position, int activations);
    LsssPositionResult SetPositionResultAsFailed(int testRunId, int position, int activations, LsssPositionResultFailReason failReason);
        
    int GetPositionResultsCount();
    #endregion
        
    #region Position Result Event

    LsssPositionResultEvent CreatePositionResultEvent(LsssPositionResult positionResult, LsssPositionResultEventType type, DateTime datetime, int? activations, DbAddConditions? conditions = null);
        
    /// <summary>
    /// Events can be attached by entity or by id, and activations may be null.
    /// </summary>
    LsssPositionResultEvent CreatePositionResultEvent(int positionResultId, LsssPositionResultEventType type, DateTime datetime, int? activations,  DbAddConditions? conditions = null);

    bool GetPositionResultEventById(int id, out LsssPositionResultEvent positionResultEvent);
        
    int GetPositionResultsEventsCount();
        
    #endregion
        
    #region Temperatures
        
    /// <summary>
    /// Temperature readings are identified by nest and port, each with a value and timestamp.
    /// </summary>
    LsssTemperature CreateTemperatureRecord(int nest, int port, double value, DateTime dateTime, DbAddConditions? conditions = null);
        
    List<LsssTemperature> GetTemperaturesBetweenDates(DateTime startDateTime, DateTime endDateTime);
        
    void DeleteAllTemperatures();
        
    int GetTemperaturesCount();
        
    #endregion
        
    #region Generic Events
        
    LsssGenericEvent CreateGenericEventRecord(LsssGenericEventType type, DateTime dateTime, string? details = null, DbAddConditions? conditions = null);
        
    List<LsssGenericEvent> GetGenericEventsBetweenDates(DateTime startDateTime, DateTime endDateTime);
        
    void DeleteAllGenericEvents();
        
    int GetGenericEventsCount();
        
    #endregion
}
