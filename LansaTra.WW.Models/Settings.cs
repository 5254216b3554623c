/*
 * Holds settings data with one computed value. GeneralSettings keeps connection, mail and licence
 * values and maps of users and companies by string key. Each CompanySettings keeps one
 * company-wide WorkflowSettings and a map of bank WorkflowSettings, and a WorkflowSettings maps
 * approval level numbers to approver ids and to limits.
 */
using System.Collections.Generic;
using System.Linq;
using Sage.CA.SBS.ERP.Sage300.Common.Models;
using LansaTra.WW.Models.Enums;

namespace LansaTra.WW.Models
{
    /// <summary>The module's settings: from the INI file of the shared data directory, the ERP and the approval database.</summary>
    public class GeneralSettings
    {
        /// <summary>
        /// Starts empty; each EntityError holds a message with its Priority of Error, Warning or
        /// Message.
        /// </summary>
        public List<EntityError> Msgs { get; set; } = new List<EntityError>();
        public string SharedDataDirectory { get; set; }
        public string UserId { get; set; }
        public bool HasMulticurrencyLicense { get; set; }
        public string AppVersion { get; set; }
        public int DataLevel { get; set; }

        public string ApprovalDBServer { get; set; }
        public string ApprovalDBDatabase { get; set; }
        public string ApprovalDBLogin { get; set; }
        public string ApprovalDBPassword { get; set; }
        public int ApprovalDBConnectionTimeout { get; set; }

        public string Sage300UserID { get; set; }
        public string Sage300Password { get; set; }

        public string EmailServer { get; set; }
        public int EmailPort { get; set; }
        public bool EmailEnableSSL { get; set; }
        public string EmailUser { get; set; }
        public string EmailPassword { get; set; }
        public string EmailFrom { get; set; }

        public bool IsEnterpriseLicense { get; set; }
        public DocMgmtEnum DocMgmtOption { get; set; }
        public string DocStarServer { get; set; }

        /// <summary>
        /// Both maps use the default ordinal, case-sensitive string comparer, so the keys "U1" and
        /// "u1" are two different entries.
        /// </summary>
        public Dictionary<string, User> Users { get; set; } = new Dictionary<string, User>();
        public Dictionary<string, CompanySettings> Orgs { get; set; } = new Dictionary<string, CompanySettings>();
    }

    public class CompanySettings
    {
        public string OrgId { get; set; }
        public string CompanyName { get; set; }
        /// <summary>
        /// Has no initializer, so it is null until set, unlike BankWorkflowSettings, which starts
        /// as an empty map.
        /// </summary>
        public WorkflowSettings CompanyWorkflowSettings { get; set; }
        public Dictionary<string, WorkflowSettings> BankWorkflowSettings { get; set; } = new Dictionary<string, WorkflowSettings>();
        public bool EmailNotification { get; set; }
        public bool NotifySubmitter { get; set; }
        public string EmailToFinal { get; set; }
        public string EmailSubject { get; set; }
        public DefaultApprovalStatus ApprovalDefault { get; set; }
        public decimal ApprovalAmount { get; set; }
        public bool DeletedEntriesInNewBatch { get; set; }
        public bool AllowSystemBatchChange { get; set; }
        public bool SubmitterCanApprove { get; set; }
    }

    public class WorkflowSettings
    {
        public ApprovalTypeEnum ApprovalType { get; set; }
        /// <summary>
        /// Only a count: nothing here ties it to the keys of Approvers or LevelLimits, so with 2
        /// levels a key 3 can still be present.
        /// </summary>
        public int ApprovalLevels { get; set; }
        /// <summary>Approver user ids per level.</summary>
        public Dictionary<int, List<string>> Approvers { get; set; } = new Dictionary<int, List<string>>();
        /// <summary>Approval limit per level.</summary>
        public Dictionary<int, decimal> LevelLimits { get; set; } = new Dictionary<int, decimal>();

        /// <summary>
        /// True when at least one level has a non-empty list: {1: [], 2: ["U1"]} gives true, while
        /// an empty map, or one with only empty lists, gives false. A null list throws
        /// NullReferenceException.
        /// </summary>
        public bool AnyApprovers => Approvers.Values.Any(a => a.Count > 0);
    }

    public class User
    {
        public string id { get; set; }
        public string name { get; set; }
        public string email { get; set; }
        public bool active { get; set; }
        public string language { get; set; }
    }
}
