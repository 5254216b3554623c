/*
 * Gives every repository of the module the same building blocks for the approval database. These
 * are a lazily loaded settings object, a helper that keeps a connection open only for one piece of
 * work, parameterised commands, and readers that turn BATCHES, HISTORY and ENTRIES rows into
 * PaymentBatch objects. Dates are stored as yyyymmdd integers and converted at each read and
 * write. Derived repositories call WithDatabase and, inside its callback, use Command,
 * ReadBatches, GetBatch and AddHistory on the connection it passes in. IsApprover and GetWorkflow
 * decide who may act on a batch, and user preferences are stored as JSON per user and key.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Newtonsoft.Json;
using Sage.CA.SBS.ERP.Sage300.Common.Exceptions;
using Sage.CA.SBS.ERP.Sage300.Common.Interfaces.Entity;
using Sage.CA.SBS.ERP.Sage300.Common.Models;
using LansaTra.WW.Models;
using LansaTra.WW.Models.Enums;
using Unity;

namespace LansaTra.WW.BusinessRepository
{
    /// <summary>
    /// What the module's repositories share: the context and ERP session, the settings of the context's
    /// user, the approval database (batches, entries, history) and the saved user preferences.
    /// </summary>
    public abstract class ApprovalRepository
    {
        /// <summary>
        /// The column order here fixes the reader indexes in ReadBatches, so changing one means
        /// changing the other.
        /// </summary>
        private const string BatchColumns = "[AUDTORG], [BATCHNO], [DESCRIPTION], [BATCHDATE], [BANK], [BATCHTYPE], [STATUS], [CURLEVEL], [SUBMITTER], [AMOUNT]";

        protected readonly Context Context;
        protected readonly IBusinessEntitySession Session;
        private GeneralSettings _settings;

        /// <summary>
        /// Resolves the session from the context's Unity container when none is passed.
        /// </summary>
        protected ApprovalRepository(Context context) : this(context, context.Container.Resolve<IBusinessEntitySession>()) { }

        protected ApprovalRepository(Context context, IBusinessEntitySession session)
        {
            Context = context;
            Session = session;
        }

        /// <summary>
        /// Loaded on first use and then kept for the life of this repository object, so later
        /// changes to the settings are not seen by it.
        /// </summary>
        protected GeneralSettings Settings => _settings ?? (_settings = GetSettings());

        public virtual GeneralSettings GetSettings() => SettingsHelpers.GetGeneralSettings(Context, Session);

        public void Dispose() { }

        protected static BusinessException Refusal(string message)
        {
            return new BusinessException(message, new List<EntityError> { new EntityError { Message = message, Priority = Priority.Error } });
        }

        /// <summary>
        /// Packs a date as year*10000 + month*100 + day, so a four-digit year gives an eight-digit
        /// yyyymmdd number; the time of day is dropped.
        /// </summary>
        protected static int ToDbDate(DateTime date) => date.Year * 10000 + date.Month * 100 + date.Day;

        /// <summary>
        /// Reverses ToDbDate by integer division: /10000 gives the year, /100 % 100 the month and %
        /// 100 the day. Zero maps to DateTime.MinValue instead of an invalid date.
        /// </summary>
        protected static DateTime FromDbDate(int date) => date == 0 ? DateTime.MinValue : new DateTime(date / 10000, date / 100 % 100, date % 100);

        /// <summary>Runs the work on an open connection to the approval database.</summary>
        protected T WithDatabase<T>(Func<SqlConnection, T> work)
        {
            // A fresh ApprovalDB is made on each call, so no connection is shared between calls.
            // The connection is closed in finally even when work throws, so nothing that work
            // returns may still need it open.
            var approvalDB = new ApprovalDB(Context, Settings);
            try
            {
                return work(approvalDB.Connect());
            }
            finally
            {
                approvalDB.Disconnect();
            }
        }

        /// <summary>A command whose values are the parameters @p0, @p1, ... in order.</summary>
        protected static SqlCommand Command(SqlConnection connection, string sql, params object[] values)
        {
            var cmd = connection.CreateCommand();
            cmd.CommandText = sql;
            for (var i = 0; i < values.Length; i++)
            {
                // ADO.NET sends SQL NULL only as DBNull.Value, so null values are swapped for it;
                // index i must match the @p numbers in the SQL text.
                cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            }
            return cmd;
        }

        protected static void AddHistory(SqlConnection connection, PaymentBatch batch, int level, string userId, string action, string comment)
        {
            // SEQ is the batch's current number of history rows plus one, computed in the same
            // statement, so the first row of a batch gets 1 and ReadBatches can list the rows in
            // order. The action date is today's, packed by ToDbDate.
            Command(connection, "INSERT INTO [HISTORY] ([AUDTORG], [BATCHNO], [SEQ], [LEVEL], [USERID], [ACTION], [COMMENT], [ACTIONDATE]) " +
                                "SELECT @p0, @p1, COUNT(*) + 1, @p2, @p3, @p4, @p5, @p6 FROM [HISTORY] WHERE [AUDTORG] = @p0 AND [BATCHNO] = @p1",
                    batch.OrgId, batch.BatchNumber, level, userId, action, comment ?? string.Empty, ToDbDate(DateTime.Today)).ExecuteNonQuery();
        }

        /// <summary>The batches that the condition (on BATCHES, with values @p0, ...) selects, with their history and, when asked, their entries.</summary>
        protected static List<PaymentBatch> ReadBatches(SqlConnection connection, string where, bool entries, params object[] values)
        {
            var batches = new List<PaymentBatch>();
            using (var reader = Command(connection, "SELECT " + BatchColumns + " FROM [BATCHES] WHERE " + where + " ORDER BY [AUDTORG], [BATCHNO]", values).ExecuteReader())
            {
                while (reader.Read())
                {
                    batches.Add(new PaymentBatch
                    {
                        OrgId = reader.GetString(0), BatchNumber = reader.GetDecimal(1), Description = reader.GetString(2),
                        BatchDate = FromDbDate(reader.GetInt32(3)), Bank = reader.GetString(4), BatchType = (BatchType)reader.GetInt32(5),
                        Status = (BatchStatus)reader.GetInt32(6), CurrentLevel = reader.GetInt32(7), Submitter = reader.GetString(8), Amount = reader.GetDecimal(9)
                    });
                }
            }
            // History and entries are read only after the batch reader is disposed, because a
            // SqlConnection without multiple active result sets allows only one open reader at a
            // time.
            foreach (var batch in batches)
            {
                using (var reader = Command(connection, "SELECT [LEVEL], [USERID], [ACTION], [COMMENT], [ACTIONDATE] FROM [HISTORY] WHERE [AUDTORG] = @p0 AND [BATCHNO] = @p1 ORDER BY [SEQ]",
                                            batch.OrgId, batch.BatchNumber).ExecuteReader())
                {
                    while (reader.Read())
                    {
                        batch.History.Add(new HistoryEntry { Level = reader.GetInt32(0), UserId = reader.GetString(1), Action = reader.GetString(2), Comment = reader.GetString(3), Date = FromDbDate(reader.GetInt32(4)) });
                    }
                }
                // Entries are read only when asked, since each batch costs one more query.
                if (entries)
                {
                    batch.Entries = ReadEntries(connection, batch);
                }
            }
            return batches;
        }

        protected static List<PaymentEntry> ReadEntries(SqlConnection connection, PaymentBatch batch)
        {
            var list = new List<PaymentEntry>();
            using (var reader = Command(connection, "SELECT [ENTRYNO], [VENDOR], [PAYEE], [AMOUNT], [APPROVED], [COMMENT] FROM [ENTRIES] WHERE [AUDTORG] = @p0 AND [BATCHNO] = @p1 ORDER BY [ENTRYNO]",
                                        batch.OrgId, batch.BatchNumber).ExecuteReader())
            {
                while (reader.Read())
                {
                    list.Add(new PaymentEntry { EntryNumber = reader.GetInt32(0), VendorNumber = reader.GetString(1), Payee = reader.GetString(2), Amount = reader.GetDecimal(3), Approved = reader.GetBoolean(4), Comment = reader.GetString(5) });
                }
            }
            return list;
        }

        protected PaymentBatch GetBatch(SqlConnection connection, string orgId, decimal batchNumber, bool entries)
        {
            // Gives null when no row matches the company and batch number.
            return ReadBatches(connection, "[AUDTORG] = @p0 AND [BATCHNO] = @p1", entries, orgId, batchNumber).FirstOrDefault();
        }

        /// <summary>The workflow of the batch: its bank's where the company has one, else the company's.</summary>
        protected WorkflowSettings GetWorkflow(PaymentBatch batch)
        {
            // Settings.Orgs must hold the batch's company here, which IsApprover checks before
            // calling. A null bank is looked up as an empty string and so falls back to the
            // company workflow.
            var company = Settings.Orgs[batch.OrgId];
            return company.BankWorkflowSettings.TryGetValue(batch.Bank ?? string.Empty, out var bankWorkflow) ? bankWorkflow : company.CompanyWorkflowSettings;
        }

        /// <summary>Whether the user approves the batch at its current level.</summary>
        protected bool IsApprover(PaymentBatch batch, string userId)
        {
            // Only open batches at level 1 or above can have an approver, so a batch returned to
            // level 0 or fully approved has none.
            if (batch.Status != BatchStatus.Open || batch.CurrentLevel < 1 || !Settings.Orgs.ContainsKey(batch.OrgId))
            {
                return false;
            }
            // The submitter is refused unless the company allows submitters to approve.
            if (batch.Submitter == userId && !Settings.Orgs[batch.OrgId].SubmitterCanApprove)
            {
                return false;
            }
            // Approvers is keyed by level, and a level with no entry has no approver.
            return GetWorkflow(batch).Approvers.TryGetValue(batch.CurrentLevel, out var approvers) && approvers.Contains(userId);
        }

        #region - User preferences -

        protected TModel GetUserPreferences<TModel>(string key) where TModel : new()
        {
            var json = WithDatabase(c => Command(c, "SELECT [PREFVALUE] FROM [USERPREFS] WHERE [USERID] = @p0 AND [PREFKEY] = @p1", Context.ApplicationUserId, key).ExecuteScalar() as string);
            // When no row is stored, a new default model is returned rather than null.
            return json == null ? new TModel() : JsonConvert.DeserializeObject<TModel>(json);
        }

        protected bool SaveUserPreferences(string key, object model)
        {
            return WithDatabase(c =>
            {
                // Delete then insert, so a save replaces the earlier value; the result is true
                // when the insert wrote exactly one row.
                Command(c, "DELETE FROM [USERPREFS] WHERE [USERID] = @p0 AND [PREFKEY] = @p1", Context.ApplicationUserId, key).ExecuteNonQuery();
                return Command(c, "INSERT INTO [USERPREFS] ([USERID], [PREFKEY], [PREFVALUE]) VALUES (@p0, @p1, @p2)",
                               Context.ApplicationUserId, key, JsonConvert.SerializeObject(model)).ExecuteNonQuery() == 1;
            });
        }

        protected bool ClearUserPreferences(string key)
        {
            // True only when at least one stored row was removed.
            return WithDatabase(c => Command(c, "DELETE FROM [USERPREFS] WHERE [USERID] = @p0 AND [PREFKEY] = @p1", Context.ApplicationUserId, key).ExecuteNonQuery() > 0);
        }

        #endregion
    }
}
