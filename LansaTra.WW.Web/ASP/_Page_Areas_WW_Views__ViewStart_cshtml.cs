#pragma warning disable 1591

namespace ASP
{
    using System.Web;
    using System.Web.Helpers;
    using System.Web.Mvc;
    using System.Web.Mvc.Ajax;
    using System.Web.Mvc.Html;
    using System.Web.Routing;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.WebPages;
    
    #line 1 "/Areas/WW/Views/_ViewStart.cshtml"
    using Sage.CA.SBS.ERP.Sage300.Common.Resources;
    
    #line default
    #line hidden
    
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Razor", "1.0.0.0")]
    [System.Web.WebPages.PageVirtualPathAttribute("/Areas/WW/Views/_ViewStart.cshtml")]
    public class _Page_Areas_WW_Views__ViewStart_cshtml : System.Web.Mvc.ViewStartPage
    {
        public _Page_Areas_WW_Views__ViewStart_cshtml()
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


            
            #line 3 "/Areas/WW/Views/_ViewStart.cshtml"
  
    Layout = "~/Areas/Shared/Views/Shared/_Layout.cshtml";

            
            #line default
            #line hidden
WriteLiteral("\r\n\r\n");

WriteLiteral("\r\n");

            
            #line 7 "/Areas/WW/Views/_ViewStart.cshtml"
Write(Html.Partial("~/Areas/WW/Views/_LansaTraShared.cshtml"));

            
            #line default
            #line hidden
        }
    }
}
#pragma warning restore 1591
