/*
 * Renders the module's Razor views through WebHost and checks the output. Resource partials must
 * emit a script object whose keys appear in a set order and hold the right localized strings. The
 * audit report page must start from saved preferences bound into its form and view model. Each
 * test loads a fresh host over its own TestData and the shared SQL Server process.
 */
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using LansaTra.WW.Models;
using LansaTra.WW.Models.Enums;
using LansaTra.WW.Resources;
using LansaTra.WW.Resources.Forms;
using LansaTra.WW.Interfaces.Services;
using LansaTra.WW.Web.Areas.WW.Controllers;
using Newtonsoft.Json.Linq;
using Unity;
using Xunit;

namespace LansaTra.WW.Tests
{
    /// <summary>The module's pages, rendered by the web host stand-in as the ERP's site renders them.</summary>
    [Collection("sql")]
    public class ViewTests
    {
        private readonly TestData _data;

        public ViewTests(SqlServerFixture sql) { _data = new TestData(sql.Port); }

        /// <summary>The object that the page's script assigns to the variable, read as JavaScript object syntax.</summary>
        private static JObject ScriptObject(string html, string variable)
        {
            // Singleline lets the object span lines. The lazy match ends at the first closing
            // brace followed by an optional semicolon and a line end or </script>.
            var match = Regex.Match(html, @"var " + variable + @" = (\{.*?\});?\s*(\r?\n|</script>)", RegexOptions.Singleline);
            Assert.True(match.Success, variable + " not found");
            // JObject.Parse accepts single-quoted strings and unquoted property names, which
            // strict JSON does not allow.
            return JObject.Parse(match.Groups[1].Value);
        }

        [Theory]
        [InlineData("~/Areas/WW/Views/SubmitBatch/Partials/_localization.cshtml", "submitBatchResources", "FinderTitle ProcessFailedMessage SubmitTitle KeyTitle SubmitConfirmMessage")]
        [InlineData("~/Areas/WW/Views/ApprovalConsole/Partials/_Localization.cshtml", "approvalConsoleResources", "SaveUserPreferences ClearUserPreferences AccountDescription Amount Approved Batch Comment Date Description DistributionCode DocumentNumber DocumentType EnteredBy Entry GLAccount Level_N_Approvers NoDocumentManagement PaymentAmount PaymentCode PaymentCodeDescription PONumber Reference ReturnBatch ReturnTheBatchTo ThePersonWhoSubmittedTheBatch TransactionType VendorGroup VendorGroupDescription VendorNumber VendorPayeeName Error_NoComment Msg_ApproveBatch Msg_SaveChangesToBatch Bank BankDescription BankCurrency")]
        [InlineData("~/Areas/WW/Views/ApprovalStatus/Partials/_Localization.cshtml", "approvalStatusResources", "Amount Comment Date EnteredBy Entry VendorNumber VendorPayeeName")]
        [InlineData("~/Areas/WW/Views/AuditReport/Partials/_Localization.cshtml", "auditReportResources", "SaveUserPreferences ClearUserPreferences Error_BatchNumberRange Error_BatchDateRange Error_NoBatchTypeSelected Error_NoBatchStatusSelected")]
        [InlineData("~/Areas/WW/Views/_LansaTraShared.cshtml", "lansatraSharedResources", "AppMenu_About AppMenu_LicenseInformation AppMenu_LansaTraHomePage AppMenu_LansaTraHomePageUrl AppMenu_UserGuide AppMenu_ProductInfoPage AppMenu_ProductInfoPageUrl AppMenu_Separator AppMenu_SaveUserPreferences AppMenu_ClearUserPreferences UserGuideFilename")]
        public void EachResourcePartialEmitsItsScriptObject(string path, string variable, string keys)
        {
            var context = _data.Host(out var host);

            var resources = ScriptObject(host.Render(context, path), variable);

            // Key order must match as well, since Assert.Equal compares the sequences element by
            // element.
            Assert.Equal(keys.Split(' '), resources.Properties().Select(p => p.Name));
            // The first manager that holds a key wins, so shared strings take precedence over form
            // strings with the same name.
            var managers = new[] { SharedResx.ResourceManager, SubmitBatchResx.ResourceManager, ApprovalConsoleResx.ResourceManager, AuditReportResx.ResourceManager };
            foreach (var property in resources.Properties())
            {
                var text = managers.Select(m => m.GetString(property.Name)).FirstOrDefault(t => t != null);
                // A key that no manager holds is compared with itself, which leaves only the
                // non-empty check below.
                Assert.Equal(text ?? (string)property.Value, (string)property.Value);
                Assert.NotEmpty((string)property.Value);
            }
        }

        [Fact]
        public void TheAuditReportScreenStartsWithTheSavedSettingsBoundToItsForm()
        {
            var context = _data.Host(out var host);
            // Saved under the controller's own key so Index loads it; fields not set here keep
            // their defaults.
            context.Container.Resolve<IAuditReportService<AuditReport>>().SaveUserPreferences(AuditReportController.PreferencesKey,
                new AuditReport { ToBatch = 7, IncludeTypeSystem = false, ReportType = AuditReportType.Detail });

            var html = host.Render<AuditReportController>(context, "Index");

            // The view model's Data is serialized into the page script, so the saved ToBatch
            // appears there.
            Assert.Equal(7m, (decimal)ScriptObject(html, "AuditReportViewModel")["Data"]["ToBatch"]);
            Assert.Contains("window.baseurl = '/'", html);
            Assert.Matches("<form action=\"[^\"]*\" id=\"frmAuditReport\" method=\"post\">", html);
            Assert.Matches("<input name=\"__RequestVerificationToken\" type=\"hidden\" value=\"[^\"]+\" />", html);
            // The rendered value may be 7 or 7.0, depending on how the decimal is formatted.
            Assert.Matches("<input data-bind=\"value: Data.ToBatch[^\"]*\" [^>]*name=\"Data.ToBatch\" type=\"text\" value=\"7(\\.0)?\" />", html);
            Assert.Matches("<input [^>]*name=\"Data.IncludeTypeEntered\" type=\"checkbox\"", html);
            // IncludeTypeEntered was left unchanged and renders checked, while the saved false
            // leaves IncludeTypeSystem unchecked.
            Assert.Matches("<input checked=\"checked\" [^>]*name=\"Data.IncludeTypeEntered\"", html);
            Assert.DoesNotMatch("<input checked=\"checked\" [^>]*name=\"Data.IncludeTypeSystem\"", html);
            // The Detail report type renders as radio value 1.
            Assert.Matches("<input checked=\"checked\" [^>]*id=\"optDetail\" name=\"Data.ReportType\" type=\"radio\" value=\"1\" />", html);
            Assert.Contains("<h1 id=\"AuditReport\">" + AuditReportResx.Entity + "</h1>", html);
            Assert.Contains("<script src=\"/bundles/LansaTraAuditReport\"></script>", html);
            Assert.Contains("<label for=\"Data_ShowApproved\">" + AuditReportResx.ShowApproved + "</label>", html);
            Assert.Contains(">Print</button>", html);
            // Called only for its assertion that the resource object is on the page.
            ScriptObject(html, "auditReportResources");
        }
    }
}
