/*
 * Tests of SettingsHelpers.GetGeneralSettings against sample data whose approval database is
 * reached through the shared SQL fixture. Each test builds a fresh TestData, changes one thing (a
 * database row, the ini text or the ERP view data), calls Write to get a context and session, and
 * then checks either the returned settings and their messages or the BusinessException and its
 * single error.
 */
using LansaTra.WW.BusinessRepository;
using LansaTra.WW.Models.Enums;
using LansaTra.WW.Resources;
using Sage.CA.SBS.ERP.Sage300.Common.Exceptions;
using Xunit;

namespace LansaTra.WW.Tests
{
    /// <summary>
    /// Classes in the same xUnit collection run one after another rather than in parallel, and they
    /// share the collection's fixture, which arrives through the constructor.
    /// </summary>
    [Collection("sql")]
    public class GeneralSettingsTests
    {
        private readonly SqlServerFixture _sql;

        public GeneralSettingsTests(SqlServerFixture sql) { _sql = sql; }

        [Fact]
        public void SettingsComeFromTheIniFileTheErpAndTheApprovalDatabase()
        {
            var data = new TestData(_sql.Port);
            // The CSCOM row gives SAMLTD a company name in the approval database, and the
            // assertions expect it to win over the ERP name, while SAMINC, which has no such row,
            // keeps its ERP name.
            _sql.Execute(data.Database, "INSERT INTO [CSCOM] ([AUDTORG], [CONAME]) VALUES ('SAMLTD', 'Sample Ltd (approval)')");
            var context = data.Write(out var session);

            var settings = SettingsHelpers.GetGeneralSettings(context, session);

            Assert.Empty(settings.Msgs);
            // Assert.Equal on sequences compares element by element, so key order is part of the
            // check: users come sorted here, but organisations come as SAMLTD and then SAMINC.
            Assert.Equal(new[] { "ADMIN", "JANE", "MARK" }, settings.Users.Keys);
            Assert.False(settings.Users["MARK"].active);
            Assert.Equal("jane@example.com", settings.Users["JANE"].email);
            Assert.Equal(new[] { "SAMLTD", "SAMINC" }, settings.Orgs.Keys);
            var ltd = settings.Orgs["SAMLTD"];
            Assert.Equal("Sample Ltd (approval)", ltd.CompanyName);
            Assert.Equal("Sample Company Inc", settings.Orgs["SAMINC"].CompanyName);
            Assert.Equal(new[] { "JANE", "ADMIN" }, ltd.CompanyWorkflowSettings.Approvers[1]);
            Assert.Equal(new[] { "MARK" }, ltd.CompanyWorkflowSettings.Approvers[2]);
            Assert.Empty(ltd.CompanyWorkflowSettings.Approvers[3]);
            Assert.Equal(1500.50m, ltd.CompanyWorkflowSettings.LevelLimits[1]);
            Assert.Equal(100000m, ltd.CompanyWorkflowSettings.LevelLimits[2]);
            Assert.Equal(DefaultApprovalStatus.ApprovedUpToAmount, ltd.ApprovalDefault);
            Assert.Equal(250.75m, ltd.ApprovalAmount);
            Assert.False(ltd.SubmitterCanApprove);
            Assert.True(settings.Orgs["SAMINC"].SubmitterCanApprove);
            Assert.Equal("cfo@example.com", ltd.EmailToFinal);
            // Boxed values are compared with their own type, so EmailPort and DataLevel must be
            // int for 25 and 5 to match; a long 25 would not be equal to an int 25.
            Assert.Equal(new object[] { "smtp.example.com", 25, true, "mail", "docstar.example.com", "ADMIN", 5, "70A" },
                         new object[] { settings.EmailServer, settings.EmailPort, settings.EmailEnableSSL, settings.EmailPassword, settings.DocStarServer, settings.Sage300UserID, settings.DataLevel, settings.AppVersion });
            Assert.False(settings.IsEnterpriseLicense);
            Assert.Equal(DocMgmtEnum.NoneInstalled, settings.DocMgmtOption);
        }

        [Theory]
        [InlineData("UPDATE [PARAMS] SET [VALUE] = '6'", true)]
        [InlineData("UPDATE [PARAMS] SET [VALUE] = '4'", false)]
        [InlineData("DROP TABLE [PARAMS]", false)]
        public void ADataLevelOtherThanFiveIsRefused(string change, bool newer)
        {
            var data = new TestData(_sql.Port);
            _sql.Execute(data.Database, change);
            var context = data.Write(out var session);

            var ex = Assert.Throws<BusinessException>(() => SettingsHelpers.GetGeneralSettings(context, session));

            Assert.Equal(SharedResx.Msg_ApplicationProblem, ex.Message);
            Assert.Equal(newer ? SharedResx.Msg_VersionNotCompatible : SharedResx.Msg_VersionNeedsConversion, Assert.Single(ex.Errors).Message);
        }

        [Fact]
        public void AnApprovalDatabaseThatCannotBeReachedIsReported()
        {
            var data = new TestData(_sql.Port);
            // The approval database connection is pointed at port 1 instead of the fixture's port,
            // so the connection fails and is reported as a settings-file problem.
            data.Ini = data.Ini.Replace(data.Connection(_sql.Port), data.Connection(1));
            var context = data.Write(out var session);

            var ex = Assert.Throws<BusinessException>(() => SettingsHelpers.GetGeneralSettings(context, session));

            Assert.Equal(SharedResx.Msg_SettingsFileProblem, ex.Message);
            Assert.Equal(SharedResx.Msg_ErrorConnectingToApprovalDb, Assert.Single(ex.Errors).Message);
        }

        [Fact]
        public void AFailingOrganisationViewIsReported()
        {
            var data = new TestData(_sql.Port);
            // With the AS0020 view entry removed, reading companies fails, but this shows up as
            // one message in Msgs rather than as an exception.
            data.Erp["Views"]["AS0020"].Parent.Remove();
            var context = data.Write(out var session);

            var settings = SettingsHelpers.GetGeneralSettings(context, session);

            Assert.Equal("Unable to read list of Sage 300 companies.", Assert.Single(settings.Msgs).Message);
        }

        [Theory]
        [InlineData("AdminUser=", true)]
        [InlineData("AdminPassword=", false)]
        public void TheProxyUserMustBeSetAndSignIn(string key, bool missing)
        {
            var data = new TestData(_sql.Port);
            // The replace only works if both keys hold the encrypted text of ADMIN in the ini; an
            // empty user id gives Msg_SageProxyUserIdMissing, and a wrong password gives
            // Msg_SageProxyUserPassword.
            data.Ini = data.Ini.Replace(key + TestData.Encrypt("ADMIN"), key + (missing ? "" : TestData.Encrypt("WRONG")));
            var context = data.Write(out var session);

            var ex = Assert.Throws<BusinessException>(() => SettingsHelpers.GetGeneralSettings(context, session));

            Assert.Equal(missing ? SharedResx.Msg_SageProxyUserIdMissing : SharedResx.Msg_SageProxyUserPassword,
                         Assert.Single(ex.Errors).Message);
        }
    }
}
