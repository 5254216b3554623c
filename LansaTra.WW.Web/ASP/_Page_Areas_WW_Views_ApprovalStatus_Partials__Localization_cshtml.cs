/*
 * Builds an HTML script block that defines a JavaScript object, approvalStatusResources, whose
 * seven properties hold localized labels read from SharedResx. The view fills in each label in a
 * fixed order inside single-quoted JavaScript strings. The factory class in the second namespace
 * builds a new instance of the page through a static method.
 */
namespace ASP {
    using System.Web;
    using System.Web.Caching;
    using System.Web.Mvc;
    using System.Web.Mvc.Ajax;
    using System.Web.Security;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.WebPages;
    
    
    /// <summary>
    /// The attribute binds this class to the view's virtual path, so requests for that partial view
    /// resolve to this type.
    /// </summary>
    [System.Web.WebPages.PageVirtualPathAttribute("~/Areas/WW/Views/ApprovalStatus/Partials/_Localization.cshtml")]
    public class _Page_Areas_WW_Views_ApprovalStatus_Partials__Localization_cshtml : System.Web.Mvc.WebViewPage<object> {
        
        public _Page_Areas_WW_Views_ApprovalStatus_Partials__Localization_cshtml() {
        }
        
        /// <summary>
        /// Exposes the HttpApplication of the current request through Context, which is only
        /// available while a request is executing.
        /// </summary>
        protected System.Web.HttpApplication ApplicationInstance {
            get {
                return this.Context.ApplicationInstance;
            }
        }
        
        /// <summary>
        /// Writes the whole output in one pass: literal markup alternates with resource values, so
        /// the order of the calls is the order of the text in the response.
        /// </summary>
        public override void Execute() {


WriteLiteral("\r\n\r\n");


WriteLiteral("\r\n<script");

WriteLiteral(" type=\"text/javascript\"");

// Each property's opening quote is written here, and the closing quote starts the next literal, so
// the value must sit between them.
WriteLiteral(">\r\n    var approvalStatusResources = {\r\n        Amount: \'");

            
            #line 6 "..\..\Areas\WW\Views\ApprovalStatus\Partials\_Localization.cshtml"
            // Write HTML-encodes the resource text, whereas WriteLiteral emits its text unchanged.
            Write(LansaTra.WW.Resources.SharedResx.Amount);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        Comment: \'");

            
            #line 7 "..\..\Areas\WW\Views\ApprovalStatus\Partials\_Localization.cshtml"
             Write(LansaTra.WW.Resources.SharedResx.Comment);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        Date: \'");

            
            #line 8 "..\..\Areas\WW\Views\ApprovalStatus\Partials\_Localization.cshtml"
          Write(LansaTra.WW.Resources.SharedResx.Date);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        EnteredBy: \'");

            
            #line 9 "..\..\Areas\WW\Views\ApprovalStatus\Partials\_Localization.cshtml"
              Write(LansaTra.WW.Resources.SharedResx.EnteredBy);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        Entry: \'");

            
            #line 10 "..\..\Areas\WW\Views\ApprovalStatus\Partials\_Localization.cshtml"
           Write(LansaTra.WW.Resources.SharedResx.Entry);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        VendorNumber: \'");

            
            #line 11 "..\..\Areas\WW\Views\ApprovalStatus\Partials\_Localization.cshtml"
                  Write(LansaTra.WW.Resources.SharedResx.VendorNumber);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        VendorPayeeName: \'");

            
            #line 12 "..\..\Areas\WW\Views\ApprovalStatus\Partials\_Localization.cshtml"
                     Write(LansaTra.WW.Resources.SharedResx.VendorPayeeName);

            
            #line default
            #line hidden
// Closes the last string, the object literal and the script element.
WriteLiteral("\',\r\n    };\r\n</script>");

        }
    }
}
namespace __ASP {
    /// <summary>
    ///FastObjectFactory_app_web__localization_cshtml_cc9c216c class.
    ///Used to construct an instance of App_Web__localization_cshtml_cc9c216c.
    ///</summary>
    internal class FastObjectFactory_app_web__localization_cshtml_cc9c216c {
        
        /// <summary>
        /// The private constructor stops any instance of the factory itself from being created.
        /// </summary>
        private FastObjectFactory_app_web__localization_cshtml_cc9c216c() {
        }
        
        /// <summary>
        ///Used to create an instance of ASP.._Page_Areas_WW_Views_ApprovalStatus_Partials__Localization_cshtml.
        ///</summary>
        private static object Create_ASP__Page_Areas_WW_Views_ApprovalStatus_Partials__Localization_cshtml() {
            // Returns a fresh page instance on each call, typed as object.
            return new ASP._Page_Areas_WW_Views_ApprovalStatus_Partials__Localization_cshtml();
        }
    }
}
