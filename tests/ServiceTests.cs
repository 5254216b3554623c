/*
 * Runs the module's service jobs end to end. Each test builds its own TestData over the shared SQL
 * Server process, loads the module through a host context and resolves service interfaces from
 * that context's container. Submission, console listing, approval, return, audit report and
 * preference calls then run against the INI's approval rules for SAMLTD and the batches in the ERP
 * data file. Each TestData has its own folder and database name, so tests share only the server
 * process. The "sql" collection keeps these tests from running in parallel with the view tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LansaTra.WW.Interfaces.Services;
using LansaTra.WW.Models;
using LansaTra.WW.Models.Enums;
using LansaTra.WW.Resources.Forms;
using Sage.CA.SBS.ERP.Sage300.Common.Exceptions;
using Sage.CA.SBS.ERP.Sage300.Common.Models;
using Unity;
using Xunit;

namespace LansaTra.WW.Tests
{
    /// <summary>The service jobs, through the services that WWBootstrapper registered in the host's container.</summary>
    [Collection("sql")]
    public class ServiceTests
    {
        /// <summary>
        /// Built fresh for every test, because xUnit creates a new class instance for each test
        /// method.
        /// </summary>
        private readonly TestData _data;

        public ServiceTests(SqlServerFixture sql) { _data = new TestData(sql.Port); }

        /// <summary>
        /// Resolves from the given context's container. Every _data.Host call below loads the
        /// module again, so two helpers can give services from separate hosts that sit over the
        /// same folder and database.
        /// </summary>
        private static TService Service<TService>(Context context) => context.Container.Resolve<TService>();
        /// <summary>
        /// Defaults to submitting as JANE in SAMLTD, whose INI section defines two approval levels.
        /// </summary>
        private ISubmitBatchService<SubmitBatch> Submitter(string user = "JANE", string company = "SAMLTD") => Service<ISubmitBatchService<SubmitBatch>>(_data.Host(user, company));
        private IApprovalConsoleService<ApprovalConsole> Console(string user) => Service<IApprovalConsoleService<ApprovalConsole>>(_data.Host(user));
        /// <summary>
        /// Reads as ADMIN with entries loaded (the true argument), so a test sees the full stored
        /// state after each step.
        /// </summary>
        private PaymentBatch Batch(decimal number) => Service<IApprovalDatabaseService<ApprovalDatabase>>(_data.Host()).GetPaymentBatch("SAMLTD", number, true).Batch;

        [Fact]
        public void SettingsAreLoadedAndKeptPerTenantAndUser()
        {
            var context = _data.Host();
            // Orgs holds only companies that have an INI section, in section order. OTHER is in
            // the ERP's company list but has no section.
            Assert.Equal(new[] { "SAMLTD", "SAMINC" }, Service<IApprovalConsoleService<ApprovalConsole>>(context).GetSettings().Orgs.Keys);
            var database = Service<IApprovalDatabaseService<ApprovalDatabase>>(context);
            var kept = database.GetSettings();
            // Without the flag the same settings object comes back each time; passing true builds
            // a new one.
            Assert.Same(kept, database.GetSettings());
            Assert.NotSame(kept, database.GetSettings(true));
        }

        [Fact]
        public void TheLicenceStandInRefusesAndSystemInformationIsGiven()
        {
            var context = _data.Host();
            Assert.False(Service<IApprovalDatabaseService<ApprovalDatabase>>(context).IsLicenseValid());
            var info = Service<ILicenseInfoService<LicenseInfo>>(context).GetSystemInformation();
            // AppVersion and DataLevel match the single Applications entry in TestData's ERP file.
            Assert.Equal(new object[] { "70A", "70A", 5, "" }, new object[] { info.SageVersion, info.AppVersion, info.DataLevel, info.ProductCode });
        }

        [Fact]
        public void ASubmittedBatchWaitsAtLevelOneAndCanBeLookedUp()
        {
            // Batch 1 has entries of 1000, 2000 and 200, which add up to the 3200 header amount
            // checked below.
            var submitted = Submitter().Submit(new SubmitBatch { BatchNumber = 1 }).Batch;

            Assert.Equal(new object[] { 1, BatchStatus.Open, "JANE", 3200m, "BANK1", new DateTime(2026, 12, 1) },
                         new object[] { submitted.CurrentLevel, submitted.Status, submitted.Submitter, submitted.Amount, submitted.Bank, submitted.BatchDate });
            // ApprovedUpToAmount with an amount of 250.75: only the entry of 200 starts approved.
            Assert.Equal(new[] { false, false, true }, submitted.Entries.Select(e => e.Approved));
            // Submitting writes exactly one history row.
            Assert.Equal("Submitted", Assert.Single(submitted.History).Action);
            var database = Service<IApprovalDatabaseService<ApprovalDatabase>>(_data.Host());
            // Passing false loads the header only, so Entries is empty rather than null.
            Assert.Empty(database.GetPaymentBatch("SAMLTD", 1, false).Batch.Entries);
            Assert.Equal(3, database.GetPaymentBatch("SAMLTD", 1, true).Batch.Entries.Count);
            // An unknown batch number gives a result whose Batch is null, not an exception.
            Assert.Null(database.GetPaymentBatch("SAMLTD", 99, true).Batch);
        }

        [Theory]
        [InlineData("OTHER", 1, "Company OTHER is not set up for approval.")]
        [InlineData("SAMLTD", 9, "Batch 9 does not exist.")]
        [InlineData("SAMLTD", 2, "Batch 2 is not open.")]
        [InlineData("SAMLTD", 3, "Batch 3 is already waiting for approval.")]
        public void ASubmissionIsRefusedWithAClearMessage(string company, int batch, string message)
        {
            // Puts batch 3 into approval first, so the last case has a batch already waiting.
            Submitter().Submit(new SubmitBatch { BatchNumber = 3 });
            // Each case fails on one check. OTHER has no INI section, batch 9 is not among the
            // ERP's batches, batch 2 has a different status from batches 1 and 3, and batch 3 was
            // just submitted.
            var ex = Assert.Throws<BusinessException>(() => Submitter("JANE", company).Submit(new SubmitBatch { BatchNumber = batch }));
            // The exception carries exactly one error, whose text is the message.
            Assert.Equal(message, Assert.Single(ex.Errors).Message);
        }

        [Fact]
        public void TheConsoleShowsBatchesToTheApproversOfTheirLevelButNotToTheirSubmitter()
        {
            // JANE submits batch 1 and ADMIN submits batch 3, so both wait at level 1. That
            // level's INI list names JANE twice and puts a space before ADMIN.
            Submitter().Submit(new SubmitBatch { BatchNumber = 1 });
            Submitter("ADMIN").Submit(new SubmitBatch { BatchNumber = 3 });

            // With SubmitterCanApprove=no, each level-1 approver sees only the batch the other one
            // submitted.
            var admin = Console("ADMIN").GetData().Batches;
            Assert.Equal(new[] { 1m }, admin.Select(b => b.BatchNumber));
            // The console loads each batch with its entries.
            Assert.Equal(3, admin[0].Entries.Count);
            Assert.Equal(new[] { 3m }, Console("JANE").GetData().Batches.Select(b => b.BatchNumber));
            // MARK approves only at level 2, and no batch has reached that level.
            Assert.Empty(Console("MARK").GetData().Batches);
        }

        [Fact]
        public void EditsAreSavedAndApprovalMovesThroughTheLevelsByTheLimits()
        {
            Submitter().Submit(new SubmitBatch { BatchNumber = 1 });
            Submitter().Submit(new SubmitBatch { BatchNumber = 3 });
            var console = Console("ADMIN");
            // Marks entry 2, the 2000 payment, as approved and adds a comment.
            console.SaveBatch(new ApprovalConsole(), "SAMLTD", 1, new List<ModifiedEntry> { new ModifiedEntry { EntryNumber = 2, Approved = true, Comment = "Rent is due" } });
            // Entries is indexed from zero, so index 1 holds entry number 2.
            var entry = Batch(1).Entries[1];
            Assert.Equal(new object[] { true, "Rent is due" }, new object[] { entry.Approved, entry.Comment });

            // Approved amounts of 2200 and 200 against a level 1 limit of 1500.50.
            console.ApproveBatch(new ApprovalConsole(), "SAMLTD", 1);
            // Batch 3's only entry, 200, starts approved and stays within level 1's limit, so one
            // approval finishes the batch.
            console.ApproveBatch(new ApprovalConsole(), "SAMLTD", 3);
            // Batch 1 goes over level 1's limit, so it stays open and moves to level 2 rather than
            // finishing.
            Assert.Equal(new object[] { BatchStatus.Open, 2 }, new object[] { Batch(1).Status, Batch(1).CurrentLevel });
            Assert.Equal(BatchStatus.OpenAndApproved, Batch(3).Status);

            // ADMIN is not in ApprovalUsers2, so the same user cannot approve again once the batch
            // is at level 2.
            var refusal = Assert.Throws<BusinessException>(() => console.ApproveBatch(new ApprovalConsole(), "SAMLTD", 1));
            Assert.Equal("You are not an approver of batch 1 at level 2.", refusal.Message);
            // MARK's approval finishes the batch, since 2200 is within the level 2 limit of
            // 100000.
            Console("MARK").ApproveBatch(new ApprovalConsole(), "SAMLTD", 1);
            // Each approval adds its own history row after the submission row.
            Assert.Equal(new[] { "Submitted", "Approved", "Approved" }, Batch(1).History.Select(h => h.Action));
            Assert.Equal(BatchStatus.OpenAndApproved, Batch(1).Status);
        }

        [Fact]
        public void ABatchReturnsOnlyToAnEarlierLevel()
        {
            Submitter().Submit(new SubmitBatch { BatchNumber = 1 });
            var console = Console("ADMIN");
            // A return must target a level below the current one. Batch 1 is at level 1, so
            // returning it to level 1 is refused.
            Assert.Throws<BusinessException>(() => console.ReturnBatch(new ApprovalConsole(), "SAMLTD", 1, 1, "Not yet"));

            // Returning to level 0 takes the batch out of every approver's view and lets it be
            // submitted again, which restarts it at level 1.
            console.ReturnBatch(new ApprovalConsole(), "SAMLTD", 1, 0, "Wrong bank");

            var batch = Batch(1);
            Assert.Equal(0, batch.CurrentLevel);
            // The return's comment is stored on the newest history row.
            Assert.Equal("Wrong bank", batch.History.Last().Comment);
            Assert.Empty(console.GetData().Batches);
            Assert.Equal(1, Submitter().Submit(new SubmitBatch { BatchNumber = 1 }).Batch.CurrentLevel);
        }

        [Fact]
        public void TheAuditReportChecksItsChoicesAndSelectsBatches()
        {
            Submitter().Submit(new SubmitBatch { BatchNumber = 1 });
            Submitter().Submit(new SubmitBatch { BatchNumber = 3 });
            var service = Service<IAuditReportService<AuditReport>>(_data.Host());
            // Every check fails at once: the batch range is reversed (5 to 1), ToDate is before
            // FromDate, and every type and status flag is off.
            var bad = new AuditReport { FromBatch = 5, ToBatch = 1, FromDate = DateTime.Today, ToDate = DateTime.Today.AddDays(-1), IncludeTypeEntered = false, IncludeTypeImported = false, IncludeTypeGenerated = false, IncludeTypeSystem = false, IncludeTypeExternal = false, IncludeStatusOpen = false, IncludeStatusOpenAndApproved = false, IncludeStatusReadyToPost = false, IncludeStatusPosted = false, IncludeStatusInProgress = false };
            // All four errors are collected in this order instead of the call stopping at the
            // first one.
            Assert.Equal(new[] { AuditReportResx.Error_BatchNumberRange, AuditReportResx.Error_BatchDateRange, AuditReportResx.Error_NoBatchTypeSelected, AuditReportResx.Error_NoBatchStatusSelected },
                         Assert.Throws<BusinessException>(() => service.GenerateReport(bad)).Errors.Select(e => e.Message));

            // The default report selects only the two submitted batches, 1 and 3; batch 2 is left
            // out.
            Assert.Equal(new[] { 1m, 3m }, service.GenerateReport(new AuditReport()).Batches.Select(b => b.BatchNumber));
            var report = service.GenerateReport(new AuditReport { IncludeTypeImported = false, ReportType = AuditReportType.Detail, ShowNotApproved = false });
            var batch = Assert.Single(report.Batches);
            // Batch 3's only entry is number 1, so the single batch left is batch 1.
            // ShowNotApproved=false keeps just its entry 3, the 200 payment that started approved.
            Assert.Equal(new[] { 3 }, batch.Entries.Select(e => e.EntryNumber));
            // Batch 1 has only its submission row, written by JANE.
            Assert.Equal("JANE", Assert.Single(batch.History).UserId);
            // A FromDate later than batch 1's date drops batch 1, and excluding imported batches
            // drops batch 3 as in the detail report above.
            Assert.Empty(service.GenerateReport(new AuditReport { FromDate = new DateTime(2026, 12, 2) , IncludeTypeImported = false }).Batches);
        }

        [Fact]
        public void PreferencesAreKeptPerUserAndKey()
        {
            var service = Service<IAuditReportService<AuditReport>>(_data.Host());
            // With nothing saved, the report preferences come back as defaults: Summary type and a
            // ToBatch of 999999999.
            Assert.Equal(AuditReportType.Summary, service.GetUserPreferences("report").ReportType);
            Assert.True(service.SaveUserPreferences("report", new AuditReport { ReportType = AuditReportType.Detail, ToBatch = 7 }));
            Assert.Equal(7m, service.GetUserPreferences("report").ToBatch);
            // Preferences are stored per user, so JANE still gets the default ToBatch.
            Assert.Equal(999999999m, Service<IAuditReportService<AuditReport>>(_data.Host("JANE")).GetUserPreferences("report").ToBatch);
            // Clearing returns true, and later reads fall back to the defaults.
            Assert.True(service.ClearUserPreferences("report"));
            Assert.Equal(999999999m, service.GetUserPreferences("report").ToBatch);

            var console = Console("ADMIN");
            // The console stores a whole ApprovalConsole object under a key, including its
            // batches.
            console.SaveUserPreferences("grid", new ApprovalConsole { Batches = { new PaymentBatch { BatchNumber = 4 } } });
            Assert.Equal(4m, console.GetUserPreferences("grid").Batches.Single().BatchNumber);
            var submit = Submitter();
            // Submit preferences take no key.
            submit.SaveUserPreferences(new SubmitBatch { BatchNumber = 8 });
            Assert.Equal(8m, submit.GetUserPreferences().BatchNumber);
            Assert.True(submit.ClearUserPreferences());
            // After clearing, BatchNumber falls back to 0.
            Assert.Equal(0m, submit.GetUserPreferences().BatchNumber);
        }
    }
}
