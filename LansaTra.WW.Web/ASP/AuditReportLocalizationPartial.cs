/*
 * Renders a script element that defines a JavaScript object, auditReportResources, whose
 * properties hold localized strings, so client-side audit report code can read settings labels and
 * validation messages in the user's language. Execute writes the markup as fixed literal pieces,
 * with each resource value placed between single quotes.
 */
namespace ASP
{
    [System.Web.WebPages.PageVirtualPathAttribute("~/Areas/WW/Views/AuditReport/Partials/_Localization.cshtml")]
    public class AuditReportLocalizationPartial : System.Web.Mvc.WebViewPage<object>
    {
        public AuditReportLocalizationPartial()
        {
        }

        protected System.Web.HttpApplication ApplicationInstance
        {
            get
            {
                // Resolves through the current request's HTTP context on every access.
                return Context.ApplicationInstance;
            }
        }

        public override void Execute()
        {
            // Opens the script element and the object literal; both stay open until the final
            // write.
            WriteLiteral("\r\n\r\n\r\n<script type=\"text/javascript\">\r\n    var auditReportResources = {\r\n");

            WriteLiteral("        SaveUserPreferences: '");
            // Write HTML-encodes the resource value before it lands inside the quoted JavaScript
            // string.
            Write(Sage.CA.SBS.ERP.Sage300.Common.Resources.CommonResx.SaveSettings);
            WriteLiteral("',\r\n");

            WriteLiteral("        ClearUserPreferences: '");
            Write(Sage.CA.SBS.ERP.Sage300.Common.Resources.CommonResx.ClearSavedSettings);
            WriteLiteral("',\r\n\r\n");

            // Validation messages for batch range and selection checks come from the audit
            // report's own resources.
            WriteLiteral("        Error_BatchNumberRange: '");
            Write(LansaTra.WW.Resources.Forms.AuditReportResx.Error_BatchNumberRange);
            WriteLiteral("',\r\n");

            WriteLiteral("        Error_BatchDateRange: '");
            Write(LansaTra.WW.Resources.Forms.AuditReportResx.Error_BatchDateRange);
            WriteLiteral("',\r\n");

            WriteLiteral("        Error_NoBatchTypeSelected: '");
            Write(LansaTra.WW.Resources.Forms.AuditReportResx.Error_NoBatchTypeSelected);
            WriteLiteral("',\r\n");

            WriteLiteral("        Error_NoBatchStatusSelected: '");
            Write(LansaTra.WW.Resources.Forms.AuditReportResx.Error_NoBatchStatusSelected);
            WriteLiteral("',\r\n");

            // Closes the object literal and script element.
            WriteLiteral("    };\r\n</script>");
        }
    }
}
