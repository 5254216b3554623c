namespace __ASP
{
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
    
    
    [System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("WebPageCodeDOMTreeGenerator", "4.0.0.0")]
    internal class FastObjectFactory_app_web_index_cshtml_365c84b7
    {
        
        private FastObjectFactory_app_web_index_cshtml_365c84b7()
        {
        }
        
        private static object Create_ASP__Page_Areas_WW_Views_AuditReport_Index_cshtml()
        {
            return new ASP._Page_Areas_WW_Views_AuditReport_Index_cshtml();
        }
    }
}
#pragma warning restore 1591
