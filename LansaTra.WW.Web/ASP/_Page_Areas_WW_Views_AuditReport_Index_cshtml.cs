namespace ASP
{
    using System;
    using System.Data.Objects.SqlClient;
    using System.Web;
    using System.Web.Helpers;
    using System.Web.Mvc;
    using System.Web.Mvc.Ajax;
    using System.Web.Mvc.Html;
    using System.Web.Optimization;
    using System.Web.Routing;
    using System.Web.Security;
    using System.Web.UI;
    using LansaTra.WW.Web.Areas.WW.Controllers;
    using LansaTra.WW.Web.Areas.WW.Models;
    
    
    #line 1 "..\..\Areas\WW\Views\AuditReport\Index.cshtml"
    [System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
    
    #line default
    #line hidden
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("MicrosoftWebAppPrecompilationTool", "10.0.0.0")]
    [System.Web.WebPages.PageVirtualPathAttribute("~/Areas/WW/Views/AuditReport/Index.cshtml")]
    public class _Page_Areas_WW_Views_AuditReport_Index_cshtml : System.Web.Mvc.WebViewPage<dynamic>
    {
        public _Page_Areas_WW_Views_AuditReport_Index_cshtml()
        {
        }
        protected System.Web.HttpApplication ApplicationInstance
        {
            get
            {
                return this.Context.ApplicationInstance;
            }
        }
        public override void Execute()
        {
WriteLiteral("\r\n\r\n");

WriteLiteral("\r\n");

            
            #line 7 "..\..\Areas\WW\Views\AuditReport\Index.cshtml"
using (Html.BeginForm(null, null, FormMethod.Post, new { id = "frmAuditReport" }))
{

            
            #line default
            #line hidden
WriteLiteral("    <div");

WriteLiteral(" id=\"antiforgerytoken_holder\"");

WriteLiteral(">\r\n");

WriteLiteral("        ");

            
            #line 10 "..\..\Areas\WW\Views\AuditReport\Index.cshtml"
Write(Html.AntiForgeryToken());

            
            #line default
            #line hidden
WriteLiteral("\r\n    </div>\r\n");

            
            #line 12 "..\..\Areas\WW\Views\AuditReport\Index.cshtml"
Write(Html.Partial("~/Areas/WW/Views/AuditReport/Partials/_AuditReport.cshtml"));

            
            #line default
            #line hidden
}
WriteLiteral("\r\n");

DefineSection("scripts", () => {

WriteLiteral("\r\n");

WriteLiteral("    ");

            
            #line 13 "..\..\Areas\WW\Views\AuditReport\Index.cshtml"
Write(Scripts.Render("~/bundles/LansaTraAuditReport"));

            
            #line default
            #line hidden
WriteLiteral("\r\n");

}
);

WriteLiteral("\r\n");

            
            #line 15 "..\..\Areas\WW\Views\AuditReport\Index.cshtml"
  
    Layout = "~/Areas/Shared/Views/Shared/_GlobalLayout.cshtml";

            
            #line default
            #line hidden
WriteLiteral("\r\n");

        }
    }
}
#pragma warning restore 1591
