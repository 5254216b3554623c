/*
 * Declares the contracts for each approval feature twice. The BusinessRepository interfaces extend
 * IFlatRepository and are implemented by the repository classes. The Services interfaces carry the
 * same methods for the layer above. Each is generic in a model type with a public parameterless
 * constructor, which the repositories use to create results such as new T.
 */
using System.Collections.Generic;
using Sage.CA.SBS.ERP.Sage300.Common.Interfaces.Repository;
using LansaTra.WW.Models;

namespace LansaTra.WW.Interfaces.BusinessRepository
{
    public interface ILicenseInfoEntity<T> : IFlatRepository where T : LicenseInfo, new()
    {
        SystemInfo GetSystemInformation();
    }

    public interface IApprovalDatabaseEntity<T> : IFlatRepository where T : ApprovalDatabase, new()
    {
        bool IsLicenseValid();
        /// <summary>
        /// The repository takes Refresh explicitly, while the service version defaults it to false.
        /// </summary>
        GeneralSettings GetSettings(bool Refresh);
        T GetPaymentBatch(string orgId, decimal batchNumber, bool getEntries);
    }

    public interface IApprovalConsoleEntity<T> : IFlatRepository where T : ApprovalConsole, new()
    {
        /// <summary>
        /// Met by ApprovalRepository's public GetSettings, which loads the settings again on each
        /// call.
        /// </summary>
        GeneralSettings GetSettings();
        T GetData();
        T SaveBatch(T model, string orgId, decimal batchNumber, List<ModifiedEntry> entries);
        T ApproveBatch(T model, string orgId, decimal batchNumber);
        /// <summary>
        /// returnToLevel must be below the batch's current level, and 0 returns the batch to its
        /// submitter.
        /// </summary>
        T ReturnBatch(T model, string orgId, decimal batchNumber, int returnToLevel, string comments);
        /// <summary>
        /// Preferences are stored per user under the given key.
        /// </summary>
        T GetUserPreferences(string key);
        bool SaveUserPreferences(string key, T model);
        bool ClearUserPreferences(string key);
    }

    public interface IAuditReportEntity<T> : IFlatRepository where T : AuditReport, new()
    {
        GeneralSettings GetSettings();
        T GenerateReport(T model);
        T GetUserPreferences(string key);
        bool SaveUserPreferences(string key, T model);
        bool ClearUserPreferences(string key);
    }

    public interface ISubmitBatchEntity<T> : IFlatRepository where T : SubmitBatch, new()
    {
        GeneralSettings GetSettings();
        T Submit(T model);
        /// <summary>
        /// Takes no key, because the repository uses one fixed key for submit preferences.
        /// </summary>
        T GetUserPreferences();
        bool SaveUserPreferences(T model);
        bool ClearUserPreferences();
    }
}

namespace LansaTra.WW.Interfaces.Services
{
    /// <summary>
    /// The service contracts mirror the repository ones but do not extend IFlatRepository.
    /// </summary>
    public interface ILicenseInfoService<T> where T : LicenseInfo, new()
    {
        SystemInfo GetSystemInformation();
    }

    public interface IApprovalDatabaseService<T> where T : ApprovalDatabase, new()
    {
        bool IsLicenseValid();
        /// <summary>
        /// Refresh defaults to false, so callers get the cached settings unless they ask for a
        /// reload.
        /// </summary>
        GeneralSettings GetSettings(bool Refresh = false);
        T GetPaymentBatch(string orgId, decimal batchNumber, bool getEntries);
    }

    public interface IApprovalConsoleService<T> where T : ApprovalConsole, new()
    {
        GeneralSettings GetSettings();
        T GetData();
        T SaveBatch(T model, string orgId, decimal batchNumber, List<ModifiedEntry> entries);
        T ApproveBatch(T model, string orgId, decimal batchNumber);
        T ReturnBatch(T model, string orgId, decimal batchNumber, int returnToLevel, string comments);
        T GetUserPreferences(string key);
        bool SaveUserPreferences(string key, T model);
        bool ClearUserPreferences(string key);
    }

    public interface IAuditReportService<T> where T : AuditReport, new()
    {
        GeneralSettings GetSettings();
        T GenerateReport(T model);
        T GetUserPreferences(string key);
        bool SaveUserPreferences(string key, T model);
        bool ClearUserPreferences(string key);
    }

    public interface ISubmitBatchService<T> where T : SubmitBatch, new()
    {
        GeneralSettings GetSettings();
        T Submit(T model);
        T GetUserPreferences();
        bool SaveUserPreferences(T model);
        bool ClearUserPreferences();
    }
}
