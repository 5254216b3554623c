namespace ASP {
    #line 1 "..\..\Areas\WW\Views\_LansaTraShared.cshtml"
    
    #line default
    #line hidden
    
    #line 3 "..\..\Areas\WW\Views\_LansaTraShared.cshtml"
    
    #line default
    #line hidden
    
    #line 4 "..\..\Areas\WW\Views\_LansaTraShared.cshtml"
    
    #line default
    #line hidden
    
    #line 5 "..\..\Areas\WW\Views\_LansaTraShared.cshtml"
    
    #line default
    #line hidden
    
    #line 6 "..\..\Areas\WW\Views\_LansaTraShared.cshtml"
    using System.Web;
    
    #line default
    #line hidden
    
    #line 7 "..\..\Areas\WW\Views\_LansaTraShared.cshtml"
    using System.Web.Mvc;
    
    #line default
    #line hidden
    
    #line 10 "..\..\Areas\WW\Views\_LansaTraShared.cshtml"
    using Sage.CA.SBS.ERP.Sage300.Common.Models;
    
    #line default
    #line hidden
    
    #line 9 "..\..\Areas\WW\Views\_LansaTraShared.cshtml"
    using Sage.CA.SBS.ERP.Sage300.Common.Resources;
    
    #line default
    #line hidden
    
    #line 8 "..\..\Areas\WW\Views\_LansaTraShared.cshtml"
    using Sage.CA.SBS.ERP.Sage300.Common.Utilities;
    
    #line default
    #line hidden
    
    #line 11 "..\..\Areas\WW\Views\_LansaTraShared.cshtml"
    using LansaTra.WW.Resources;
    
    #line default
    #line hidden
    using System.Web.Helpers;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.WebPages;
    
    #line 2 "..\..\Areas\WW\Views\_LansaTraShared.cshtml"
    using LansaTra.WW.Web.Areas.WW.Controllers;
    
    #line default
    #line hidden
    
    #line 1 "..\..\Areas\WW\Views\_LansaTraShared.cshtml"
    using LansaTra.WW.Web.Areas.WW.Models;
    
    #line default
    #line hidden
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Razor", "2.0.0.0")]
    [System.Web.WebPages.PageVirtualPathAttribute("~/Areas/WW/Views/_LansaTraShared.cshtml")]
    public partial class _Page_Areas_WW_Views__LansaTraShared_cshtml : System.Web.Mvc.WebViewPage<object> {
        public _Page_Areas_WW_Views__LansaTraShared_cshtml() {
        }
        protected System.Web.HttpApplication ApplicationInstance {
            get {
                return this.Context.ApplicationInstance;
            }
        }
        public override void Execute() {
            
            #line 4 "..\..\Areas\WW\Views\_LansaTraShared.cshtml"
  

            
            #line default
            #line hidden
WriteLiteral("\r\n\r\n");


WriteLiteral("\r\n<style");

WriteLiteral(" type=\"text/css\"");

WriteLiteral(">\r\n    /* set the min and max height of specific grids */\r\n    /* See here" +
" http://docs.telerik.com/kendo-ui/controls/data-management/grid/appear" +
"ance#let-the-height-vary-within-limits for an explanation */\r\n    .lansatra-" +
"h-100-150 .k-grid-content {\r\n        min-height: 100px;\r\n        max-height" +
": 150px;\r\n    }\r\n\r\n    .lansatra-h-100-250 .k-grid-content {\r\n        min-" +
"height: 100px;\r\n        max-height: 250px;\r\n    }\r\n</style>\r\n\r\n<script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(">\r\n    var lansatraSharedResources = {\r\n        AppMenu_About: \'");

            
            #line 35 "..\..\Areas\WW\Views\_LansaTraShared.cshtml"
                   Write(SharedResx.AppMenu_About);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        AppMenu_LicenseInformation: \'");

            
            #line 36 "..\..\Areas\WW\Views\_LansaTraShared.cshtml"
                                Write(SharedResx.AppMenu_LicenseInformation);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        AppMenu_LansaTraHomePage: \'");

            
            #line 37 "..\..\Areas\WW\Views\_LansaTraShared.cshtml"
                           Write(SharedResx.AppMenu_LansaTraHomePage);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        AppMenu_LansaTraHomePageUrl: \'");

            
            #line 38 "..\..\Areas\WW\Views\_LansaTraShared.cshtml"
                              Write(SharedResx.AppMenu_LansaTraHomePageUrl);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        AppMenu_UserGuide: \'");

            
            #line 39 "..\..\Areas\WW\Views\_LansaTraShared.cshtml"
                       Write(SharedResx.AppMenu_UserGuide);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        AppMenu_ProductInfoPage: \'");

            
            #line 40 "..\..\Areas\WW\Views\_LansaTraShared.cshtml"
                             Write(SharedResx.AppMenu_ProductInfoPage);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        AppMenu_ProductInfoPageUrl: \'");

            
            #line 41 "..\..\Areas\WW\Views\_LansaTraShared.cshtml"
                                Write(SharedResx.AppMenu_ProductInfoPageUrl);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        AppMenu_Separator: \'<hr style=\"margin:0px;\">\',\r\n        AppMenu_SaveU" +
"serPreferences: \'");

            
            #line 43 "..\..\Areas\WW\Views\_LansaTraShared.cshtml"
                           Write(CommonResx.SaveSettings);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        AppMenu_ClearUserPreferences: \'");

            
            #line 44 "..\..\Areas\WW\Views\_LansaTraShared.cshtml"
                                  Write(CommonResx.ClearSavedSettings);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n\r\n        UserGuideFilename: \'");

            
            #line 46 "..\..\Areas\WW\Views\_LansaTraShared.cshtml"
                       Write(SharedResx.UserGuideFilename);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n    };\r\n\r\n    // Create a javascript variable that specifies the base url of " +
"the web app.\r\n    // This is used in the screens to reference files in ExternalC" +
"ontent folder.\r\n    window.baseurl = \'");

            
            #line 52 "..\..\Areas\WW\Views\_LansaTraShared.cshtml"
                Write(Url.Content("~/"));

            
            #line default
            #line hidden
WriteLiteral("\';\r\n\r\n</script>\r\n");

        }
    }
}
