/*
 * Implements the approval workflow's repositories on top of ApprovalRepository. They read licence
 * and version facts, load and cache settings, and submit an ERP payment batch for approval. They
 * also list, edit, approve and return batches in the approval console and build the audit report.
 * Submit copies a batch and its entries from the ERP views into the approval database at level 1;
 * ApproveBatch then raises the level or marks the batch approved, and ReturnBatch lowers it. Each
 * database action runs inside one WithDatabase call, and each change to a batch's state or level
 * also appends a row to its history.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using LansaTra.AccpacAPI;
using LansaTra.WW.Interfaces.BusinessRepository;
using LansaTra.WW.Models;
using LansaTra.WW.Models.Enums;
using LansaTra.WW.Resources.Forms;
using Sage.CA.SBS.ERP.Sage300.Common.Exceptions;
using Sage.CA.SBS.ERP.Sage300.Common.Interfaces.Entity;
using Sage.CA.SBS.ERP.Sage300.Common.Models;

namespace LansaTra.WW.BusinessRepository
{
    public class LicenseInfoRepository<T> : ApprovalRepository, ILicenseInfoEntity<T> where T : LicenseInfo, new()
    {
        public LicenseInfoRepository(Context context) : base(context) { }
        public LicenseInfoRepository(Context context, IBusinessEntitySession session) : base(context, session) { }

        public SystemInfo GetSystemInformation()
        {
            var version = Session.GetVersion;
            // When no active application has that selector, app is null, so AppVersion is null and
            // DataLevel is 0.
            var app = Session.GetActiveApplications().FirstOrDefault(a => a.Selector == "WW");
            // The version string is major, minor and a letter from MajorRevision, where 0 gives
            // 'A' (65 in ASCII): major 6, minor 5 and revision 1 give "65B".
            return new SystemInfo
            {
                SageVersion = string.Format("{0}{1}{2}", version.Major, version.Minor, (char)(65 + version.MajorRevision)),
                AppVersion = app?.AppVersion,
                DataLevel = app?.DataLevel ?? 0,
                ProductCode = License.GetLicenseData(SettingsHelpers.GetSharedDataDirectory(Context)).ProductCode
            };
        }
    }

    public class ApprovalDatabaseRepository<T> : ApprovalRepository, IApprovalDatabaseEntity<T> where T : ApprovalDatabase, new()
    {
        /// <summary>
        /// Being static, the cache is shared by every instance in the process and outlives each
        /// request; its entries are keyed by tenant and user.
        /// </summary>
        private static readonly ConcurrentDictionary<string, GeneralSettings> LoadedSettings = new ConcurrentDictionary<string, GeneralSettings>();

        public ApprovalDatabaseRepository(Context context) : base(context) { }
        public ApprovalDatabaseRepository(Context context, IBusinessEntitySession session) : base(context, session) { }

        public bool IsLicenseValid() => License.GetLicenseData(SettingsHelpers.GetSharedDataDirectory(Context)).IsValid;

        /// <summary>The settings loaded for the tenant and user, loaded again when Refresh is true.</summary>
        public GeneralSettings GetSettings(bool Refresh)
        {
            var key = Context.TenantId + "/" + Context.ApplicationUserId;
            // Refresh always reloads and overwrites the entry; otherwise the first call for a key
            // loads it and later calls reuse it.
            return Refresh ? LoadedSettings[key] = GetSettings() : LoadedSettings.GetOrAdd(key, k => GetSettings());
        }

        public T GetPaymentBatch(string orgId, decimal batchNumber, bool getEntries)
        {
            // Batch is null when the approval database has no such batch.
            return new T { Batch = WithDatabase(c => GetBatch(c, orgId, batchNumber, getEntries)) };
        }
    }

    public class SubmitBatchRepository<T> : ApprovalRepository, ISubmitBatchEntity<T> where T : SubmitBatch, new()
    {
        /// <summary>
        /// Submit preferences are stored under this single key, so the interface's preference
        /// methods take none.
        /// </summary>
        private const string PreferencesKey = "SubmitBatch";

        public SubmitBatchRepository(Context context) : base(context) { }
        public SubmitBatchRepository(Context context, IBusinessEntitySession session) : base(context, session) { }

        /// <summary>Puts an open AP payment batch of the context's company into the approval database at level 1.</summary>
        public T Submit(T model)
        {
            // A null company is looked up as an empty string and refused like any company missing
            // from the settings.
            if (!Settings.Orgs.TryGetValue(Context.Company ?? string.Empty, out var company))
            {
                throw Refusal("Company " + Context.Company + " is not set up for approval.");
            }
            var filter = string.Format("AUDTORG = {0} AND CNTBTCH = {1}", Context.Company, model.BatchNumber);
            var view = Session.OpenView("AP0030", Session, SettingsHelpers.REPOSITORY_NAME, Context, false);
            view.Browse(filter, true);
            // A failed first fetch means no row matched the filter.
            if (!view.Fetch(false))
            {
                throw Refusal("Batch " + model.BatchNumber + " does not exist.");
            }
            // Only batches whose ERP status equals BatchStatus.Open can be submitted.
            if (Convert.ToInt32(view.Fields.FieldByName("BATCHSTAT").Value) != (int)BatchStatus.Open)
            {
                throw Refusal("Batch " + model.BatchNumber + " is not open.");
            }
            // The new batch starts open at level 1, with the context's user as submitter.
            var batch = new PaymentBatch
            {
                OrgId = Context.Company, BatchNumber = model.BatchNumber, Description = view.Fields.FieldByName("BATCHDESC").Value.ToString(),
                BatchDate = FromDbDate(Convert.ToInt32(view.Fields.FieldByName("DATEBTCH").Value)), Bank = view.Fields.FieldByName("IDBANK").Value.ToString(),
                BatchType = (BatchType)Convert.ToInt32(view.Fields.FieldByName("BATCHTYPE").Value), Status = BatchStatus.Open, CurrentLevel = 1,
                Submitter = Context.ApplicationUserId, Amount = Convert.ToDecimal(view.Fields.FieldByName("AMTENTR").Value)
            };
            var entries = Session.OpenView("AP0031", Session, SettingsHelpers.REPOSITORY_NAME, Context, false);
            entries.Browse(filter, true);
            // Each entry's Approved flag starts from the company's default. Approved sets all
            // entries, NotApproved sets none, and ApprovedUpToAmount sets only those with amount
            // <= ApprovalAmount: with 500, an entry of 500 is approved and one of 500.01 is not.
            while (entries.Fetch(false))
            {
                var amount = Convert.ToDecimal(entries.Fields.FieldByName("AMTRMIT").Value);
                batch.Entries.Add(new PaymentEntry
                {
                    EntryNumber = Convert.ToInt32(entries.Fields.FieldByName("CNTENTR").Value), VendorNumber = entries.Fields.FieldByName("IDVEND").Value.ToString(),
                    Payee = entries.Fields.FieldByName("NAMERMIT").Value.ToString(), Amount = amount, Comment = string.Empty,
                    Approved = company.ApprovalDefault == DefaultApprovalStatus.Approved ||
                               (company.ApprovalDefault == DefaultApprovalStatus.ApprovedUpToAmount && amount <= company.ApprovalAmount)
                });
            }
            WithDatabase(c =>
            {
                var existing = GetBatch(c, batch.OrgId, batch.BatchNumber, false);
                // A batch that is open at level 1 or above is still in the workflow and is
                // refused. One returned to level 0 or already approved may be submitted again.
                if (existing != null && existing.Status == BatchStatus.Open && existing.CurrentLevel > 0)
                {
                    throw Refusal("Batch " + model.BatchNumber + " is already waiting for approval.");
                }
                // The old batch and entry rows are removed so a resubmission replaces them.
                // HISTORY is kept, so the new Submitted row follows the earlier ones.
                Command(c, "DELETE FROM [BATCHES] WHERE [AUDTORG] = @p0 AND [BATCHNO] = @p1", batch.OrgId, batch.BatchNumber).ExecuteNonQuery();
                Command(c, "DELETE FROM [ENTRIES] WHERE [AUDTORG] = @p0 AND [BATCHNO] = @p1", batch.OrgId, batch.BatchNumber).ExecuteNonQuery();
                Command(c, "INSERT INTO [BATCHES] ([AUDTORG], [BATCHNO], [DESCRIPTION], [BATCHDATE], [BANK], [BATCHTYPE], [STATUS], [CURLEVEL], [SUBMITTER], [AMOUNT]) " +
                           "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
                        batch.OrgId, batch.BatchNumber, batch.Description, ToDbDate(batch.BatchDate), batch.Bank, (int)batch.BatchType,
                        (int)batch.Status, batch.CurrentLevel, batch.Submitter, batch.Amount).ExecuteNonQuery();
                foreach (var entry in batch.Entries)
                {
                    Command(c, "INSERT INTO [ENTRIES] ([AUDTORG], [BATCHNO], [ENTRYNO], [VENDOR], [PAYEE], [AMOUNT], [APPROVED], [COMMENT]) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                            batch.OrgId, batch.BatchNumber, entry.EntryNumber, entry.VendorNumber, entry.Payee, entry.Amount, entry.Approved, entry.Comment).ExecuteNonQuery();
                }
                // Level 0 marks the submitter's action in the history.
                AddHistory(c, batch, 0, batch.Submitter, "Submitted", string.Empty);
                // Read back so the model carries the stored values and the full history.
                model.Batch = GetBatch(c, batch.OrgId, batch.BatchNumber, true);
                return model;
            });
            // The model was filled inside the callback, so WithDatabase's result is not needed.
            return model;
        }

        public T GetUserPreferences() => GetUserPreferences<T>(PreferencesKey);
        public bool SaveUserPreferences(T model) => SaveUserPreferences(PreferencesKey, model);
        public bool ClearUserPreferences() => ClearUserPreferences(PreferencesKey);
    }

    public class ApprovalConsoleRepository<T> : ApprovalRepository, IApprovalConsoleEntity<T> where T : ApprovalConsole, new()
    {
        public ApprovalConsoleRepository(Context context) : base(context) { }
        public ApprovalConsoleRepository(Context context, IBusinessEntitySession session) : base(context, session) { }

        /// <summary>The batches waiting for the context's user, with their entries.</summary>
        public T GetData()
        {
            // Reads every open batch at level 1 or above, with its entries, then keeps only those
            // that IsApprover allows for this user.
            var batches = WithDatabase(c => ReadBatches(c, "[STATUS] = @p0 AND [CURLEVEL] > 0", true, (int)BatchStatus.Open));
            return new T { Batches = batches.Where(b => IsApprover(b, Context.ApplicationUserId)).ToList() };
        }

        public T SaveBatch(T model, string orgId, decimal batchNumber, List<ModifiedEntry> entries)
        {
            WithDatabase(c =>
            {
                foreach (var entry in entries)
                {
                    // Entries not in the list keep their values, and a null comment is stored as
                    // empty.
                    Command(c, "UPDATE [ENTRIES] SET [APPROVED] = @p0, [COMMENT] = @p1 WHERE [AUDTORG] = @p2 AND [BATCHNO] = @p3 AND [ENTRYNO] = @p4",
                            entry.Approved, entry.Comment ?? string.Empty, orgId, batchNumber, entry.EntryNumber).ExecuteNonQuery();
                }
                return entries.Count;
            });
            return model;
        }

        /// <summary>
        /// Records the approval; the batch is approved at the workflow's last level or when its approved amount
        /// is within the level's limit, else it moves to the next level.
        /// </summary>
        public T ApproveBatch(T model, string orgId, decimal batchNumber)
        {
            WithDatabase(c =>
            {
                // A missing batch is refused before any check or write.
                var batch = GetBatch(c, orgId, batchNumber, true) ?? throw Refusal("Batch " + batchNumber + " is not waiting for approval.");
                if (!IsApprover(batch, Context.ApplicationUserId))
                {
                    throw Refusal("You are not an approver of batch " + batchNumber + " at level " + batch.CurrentLevel + ".");
                }
                var workflow = GetWorkflow(batch);
                // Approval ends at the last level, or earlier when the approved entries' total is
                // within the current level's limit. With 3 levels and a level-1 limit of 1000,
                // approving 800 at level 1 finishes the batch (OpenAndApproved, level kept at 1)
                // and 1200 moves it to level 2. At level 3 the batch finishes whatever the amount.
                var approvedAmount = batch.Entries.Where(e => e.Approved).Sum(e => e.Amount);
                var approved = batch.CurrentLevel >= workflow.ApprovalLevels ||
                               (workflow.LevelLimits.TryGetValue(batch.CurrentLevel, out var limit) && approvedAmount <= limit);
                // The history row records the level being approved, written before the level
                // changes.
                AddHistory(c, batch, batch.CurrentLevel, Context.ApplicationUserId, "Approved", string.Empty);
                return Command(c, "UPDATE [BATCHES] SET [STATUS] = @p0, [CURLEVEL] = @p1 WHERE [AUDTORG] = @p2 AND [BATCHNO] = @p3",
                               (int)(approved ? BatchStatus.OpenAndApproved : BatchStatus.Open), approved ? batch.CurrentLevel : batch.CurrentLevel + 1,
                               orgId, batchNumber).ExecuteNonQuery();
            });
            return model;
        }

        /// <summary>Moves the batch back to an earlier level (0: the person who submitted it) with the comment.</summary>
        public T ReturnBatch(T model, string orgId, decimal batchNumber, int returnToLevel, string comments)
        {
            WithDatabase(c =>
            {
                var batch = GetBatch(c, orgId, batchNumber, false) ?? throw Refusal("Batch " + batchNumber + " is not waiting for approval.");
                // Allowed targets run from 0 to one below the current level, so at level 3 only 0,
                // 1 or 2 are accepted; the status is left as it is.
                if (returnToLevel < 0 || returnToLevel >= batch.CurrentLevel)
                {
                    throw Refusal("Batch " + batchNumber + " can only be returned to a level before level " + batch.CurrentLevel + ".");
                }
                AddHistory(c, batch, batch.CurrentLevel, Context.ApplicationUserId, "Returned", comments);
                // Level 0 hands the batch back to the submitter: IsApprover then returns false for
                // everyone, and Submit accepts the batch again.
                return Command(c, "UPDATE [BATCHES] SET [CURLEVEL] = @p0 WHERE [AUDTORG] = @p1 AND [BATCHNO] = @p2", returnToLevel, orgId, batchNumber).ExecuteNonQuery();
            });
            return model;
        }

        public T GetUserPreferences(string key) => GetUserPreferences<T>(key);
        public bool SaveUserPreferences(string key, T model) => base.SaveUserPreferences(key, model);
        /// <summary>
        /// new hides the base class's protected method of the same signature. SaveUserPreferences
        /// needs no new because its model parameter is T, not object.
        /// </summary>
        public new bool ClearUserPreferences(string key) => base.ClearUserPreferences(key);
    }

    public class AuditReportRepository<T> : ApprovalRepository, IAuditReportEntity<T> where T : AuditReport, new()
    {
        public AuditReportRepository(Context context) : base(context) { }
        public AuditReportRepository(Context context, IBusinessEntitySession session) : base(context, session) { }

        /// <summary>The context company's batches in the number and date ranges with the chosen types and statuses.</summary>
        public T GenerateReport(T model)
        {
            // Flag i maps to BatchType.Entered + i, so the flags must stay in the enum's order:
            // the first gives Entered (1) and the last gives External (5).
            var types = new[] { model.IncludeTypeEntered, model.IncludeTypeImported, model.IncludeTypeGenerated, model.IncludeTypeSystem, model.IncludeTypeExternal }
                        .Select((include, i) => include ? (int?)(BatchType.Entered + i) : null).Where(t => t != null).Cast<object>().ToList();
            // Statuses use the same mapping, from Open (1) to InProgress (5).
            var statuses = new[] { model.IncludeStatusOpen, model.IncludeStatusOpenAndApproved, model.IncludeStatusReadyToPost, model.IncludeStatusPosted, model.IncludeStatusInProgress }
                        .Select((include, i) => include ? (int?)(BatchStatus.Open + i) : null).Where(s => s != null).Cast<object>().ToList();
            var errors = new List<EntityError>();
            if (model.FromBatch > model.ToBatch) errors.Add(new EntityError { Message = AuditReportResx.Error_BatchNumberRange, Priority = Priority.Error });
            if (model.FromDate > model.ToDate) errors.Add(new EntityError { Message = AuditReportResx.Error_BatchDateRange, Priority = Priority.Error });
            if (types.Count == 0) errors.Add(new EntityError { Message = AuditReportResx.Error_NoBatchTypeSelected, Priority = Priority.Error });
            if (statuses.Count == 0) errors.Add(new EntityError { Message = AuditReportResx.Error_NoBatchStatusSelected, Priority = Priority.Error });
            // All checks run first so every error is reported together, and the first message
            // becomes the exception's message.
            if (errors.Count > 0)
            {
                throw new BusinessException(errors[0].Message, errors);
            }
            // Parameters @p0 to @p4 are fixed, and the type and status placeholders continue from
            // values.Count. With two types and one status, the types take @p5 and @p6 and the
            // status takes @p7, in the order the values are added.
            var values = new List<object> { Context.Company, model.FromBatch, model.ToBatch, ToDbDate(model.FromDate), ToDbDate(model.ToDate) };
            var where = "[AUDTORG] = @p0 AND [BATCHNO] BETWEEN @p1 AND @p2 AND [BATCHDATE] BETWEEN @p3 AND @p4" +
                        " AND [BATCHTYPE] IN (" + string.Join(", ", types.Select((t, i) => "@p" + (values.Count + i))) + ")";
            values.AddRange(types);
            where += " AND [STATUS] IN (" + string.Join(", ", statuses.Select((s, i) => "@p" + (values.Count + i))) + ")";
            values.AddRange(statuses);
            // Only the detail report loads entries.
            var detail = model.ReportType == AuditReportType.Detail;
            model.Batches = WithDatabase(c => ReadBatches(c, where, detail, values.ToArray()));
            foreach (var batch in model.Batches)
            {
                // Keeps approved entries only when ShowApproved is set, and unapproved ones only
                // when ShowNotApproved is set.
                batch.Entries.RemoveAll(e => e.Approved ? !model.ShowApproved : !model.ShowNotApproved);
            }
            return model;
        }

        public T GetUserPreferences(string key) => GetUserPreferences<T>(key);
        public bool SaveUserPreferences(string key, T model) => base.SaveUserPreferences(key, model);
        public new bool ClearUserPreferences(string key) => base.ClearUserPreferences(key);
    }
}
