/*
 * Holds data only, with no behaviour: a PaymentBatch owns its PaymentEntry lines and HistoryEntry
 * records, SubmitBatch and ApprovalDatabase each wrap a single batch, and ApprovalConsole and
 * AuditReport each carry a list of batches. AuditReport also carries filter ranges and flags, and
 * its defaults let every batch through.
 */
using System;
using System.Collections.Generic;
using LansaTra.WW.Models.Enums;

namespace LansaTra.WW.Models
{
    /// <summary>An AP payment batch submitted for approval.</summary>
    public class PaymentBatch
    {
        public string OrgId { get; set; }
        /// <summary>
        /// Batch numbers are decimal, the same type as the FromBatch and ToBatch bounds of
        /// AuditReport that are compared against them.
        /// </summary>
        public decimal BatchNumber { get; set; }
        public string Description { get; set; }
        public DateTime BatchDate { get; set; }
        public string Bank { get; set; }
        public BatchType BatchType { get; set; }
        public BatchStatus Status { get; set; }
        /// <summary>The approval level the batch waits at; 0 when it is back with the person who submitted it.</summary>
        public int CurrentLevel { get; set; }
        public string Submitter { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// Both lists start empty so that a new batch can take entries and history at once. The
        /// setters are public, so a caller can still replace either list with null.
        /// </summary>
        public List<PaymentEntry> Entries { get; set; } = new List<PaymentEntry>();
        public List<HistoryEntry> History { get; set; } = new List<HistoryEntry>();
    }

    public class PaymentEntry
    {
        public int EntryNumber { get; set; }
        public string VendorNumber { get; set; }
        public string Payee { get; set; }
        public decimal Amount { get; set; }
        public bool Approved { get; set; }
        public string Comment { get; set; }
    }

    public class HistoryEntry
    {
        public int Level { get; set; }
        public string UserId { get; set; }
        public string Action { get; set; }
        public string Comment { get; set; }
        public DateTime Date { get; set; }
    }

    /// <summary>An entry's approved flag and comment as edited in the approval console.</summary>
    public class ModifiedEntry
    {
        public int EntryNumber { get; set; }
        public bool Approved { get; set; }
        public string Comment { get; set; }
    }

    public class SubmitBatch
    {
        public decimal BatchNumber { get; set; }
        public PaymentBatch Batch { get; set; }
    }

    public class ApprovalDatabase
    {
        public PaymentBatch Batch { get; set; }
    }

    public class ApprovalConsole
    {
        public List<PaymentBatch> Batches { get; set; } = new List<PaymentBatch>();
    }

    public class AuditReport
    {
        /// <summary>
        /// A new report's batch range runs from 1 to 999999999. Its date range runs from a fixed
        /// start to DateTime.Today, which is read when each report object is made and has no time
        /// of day.
        /// </summary>
        public decimal FromBatch { get; set; } = 1;
        public decimal ToBatch { get; set; } = 999999999;
        public DateTime FromDate { get; set; } = new DateTime(2000, 1, 1);
        public DateTime ToDate { get; set; } = DateTime.Today;
        /// <summary>
        /// All the type and status flags start true, so a report left at its defaults excludes no
        /// batch type and no status.
        /// </summary>
        public bool IncludeTypeEntered { get; set; } = true;
        public bool IncludeTypeImported { get; set; } = true;
        public bool IncludeTypeGenerated { get; set; } = true;
        public bool IncludeTypeSystem { get; set; } = true;
        public bool IncludeTypeExternal { get; set; } = true;
        public bool IncludeStatusOpen { get; set; } = true;
        public bool IncludeStatusOpenAndApproved { get; set; } = true;
        public bool IncludeStatusReadyToPost { get; set; } = true;
        public bool IncludeStatusPosted { get; set; } = true;
        public bool IncludeStatusInProgress { get; set; } = true;
        public AuditReportType ReportType { get; set; } = AuditReportType.Summary;
        /// <summary>
        /// With both flags true, approved and not approved entries are shown alike.
        /// </summary>
        public bool ShowApproved { get; set; } = true;
        public bool ShowNotApproved { get; set; } = true;
        public List<PaymentBatch> Batches { get; set; } = new List<PaymentBatch>();
    }

    /// <summary>
    /// Has no members, so an instance carries no data.
    /// </summary>
    public class LicenseInfo
    {
    }

    public class SystemInfo
    {
        public string SageVersion { get; set; }
        public string AppVersion { get; set; }
        public int DataLevel { get; set; }
        public string ProductCode { get; set; }
    }
}
