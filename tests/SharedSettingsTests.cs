/*
 * Tests the static settings helpers. One test maps product codes to licence and
 * document-management options. The theory breaks one input at a time and expects GetSharedSettings
 * to fail with a title and a single message for that problem. No SQL server is used, so TestData
 * is built with its default port.
 */
using System;
using System.Linq;
using LansaTra.WW.BusinessRepository;
using LansaTra.WW.Models.Enums;
using LansaTra.WW.Resources;
using Sage.CA.SBS.ERP.Sage300.Common.Exceptions;
using Xunit;

namespace LansaTra.WW.Tests
{
    public class SharedSettingsTests
    {
        [Fact]
        public void ProductCodesGiveLicenceAndDocumentManagement()
        {
            // Of these seven codes only 100055 through 100058 count as enterprise licences. Where
            // keeps the passing codes in input order.
            Assert.Equal(new[] { "100055", "100056", "100057", "100058" },
                         new[] { "100045", "100055", "100056", "100057", "100058", "100059", "" }.Where(SettingsHelpers.IsEnterpriseLicense));
            // Codes 100045 and 100056 map to one installed option, 100048 and 100058 to the other,
            // 100057 to a not-installed value, and 100055 to none.
            Assert.Equal(DocMgmtEnum.DocuWareInstalled, SettingsHelpers.GetDocMgmtOption("100045"));
            Assert.Equal(DocMgmtEnum.DocuWareInstalled, SettingsHelpers.GetDocMgmtOption("100056"));
            Assert.Equal(DocMgmtEnum.DocuWareNotInstalled, SettingsHelpers.GetDocMgmtOption("100057"));
            Assert.Equal(DocMgmtEnum.DocStarInstalled, SettingsHelpers.GetDocMgmtOption("100048"));
            Assert.Equal(DocMgmtEnum.DocStarInstalled, SettingsHelpers.GetDocMgmtOption("100058"));
            Assert.Equal(DocMgmtEnum.NoneInstalled, SettingsHelpers.GetDocMgmtOption("100055"));
            Assert.Equal(DocMgmtEnum.NoneInstalled, SettingsHelpers.GetDocMgmtOption(""));
        }

        [Theory]
        [InlineData("inactive")]
        [InlineData("old")]
        [InlineData("uninstalled")]
        [InlineData("noini")]
        [InlineData("noconnection")]
        [InlineData("nopassword")]
        public void EachProblemBeforeTheApprovalDatabaseHasItsMessage(string problem)
        {
            // Built on the default port 1, because the nopassword case needs Connection(1) to
            // rebuild the INI's exact encoded value.
            var data = new TestData();
            var app = data.Erp["Applications"][0];
            // These defaults are used by the noconnection and nopassword cases, which fail on the
            // INI's connection setting.
            string message = SharedResx.Msg_ApprovalDB_Settings, title = SharedResx.Msg_SettingsFileProblem;
            switch (problem)
            {
                // Changing the selector leaves no WW entry in the Applications list.
                case "inactive": app["Selector"] = "AP"; message = SharedResx.Msg_NotActive; title = SharedResx.Msg_ApplicationProblem; break;
                case "old": app["AppVersion"] = "64A"; message = SharedResx.Msg_NewerVersionRequired; title = SharedResx.Msg_ApplicationProblem; break;
                case "uninstalled": app["IsInstalled"] = false; message = SharedResx.Msg_NotInstalled; title = SharedResx.Msg_ApplicationProblem; break;
                case "noini": message = SharedResx.Msg_SettingsFileNotFound; break;
                // Renames the key, so the INI no longer has a DatabaseConnection line.
                case "noconnection": data.Ini = data.Ini.Replace("DatabaseConnection=", "Unused="); break;
                // Replaces the connection with one encoded without the password part.
                case "nopassword": data.Ini = data.Ini.Replace(data.Connection(1), data.Connection(1, "")); break;
            }
            // Only the noini case skips writing WW.INI; the ERP file is always written.
            var context = data.Write(out var session, writeIni: problem != "noini");

            var ex = Assert.Throws<BusinessException>(() => SettingsHelpers.GetSharedSettings(context, session));

            Assert.Equal(title, ex.Message);
            Assert.Equal(message, Assert.Single(ex.Errors).Message);
        }
    }
}
