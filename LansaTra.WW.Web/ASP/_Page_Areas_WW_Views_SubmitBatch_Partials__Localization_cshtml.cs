/*
 * Renders a script element that defines a JavaScript object, submitBatchResources, whose five
 * string properties carry localized texts for the client-side code of the batch-submission view.
 * Execute writes fixed markup and resource values one after another, so the output order is the
 * object literal's order. A separate factory class builds a new page instance with no arguments.
 */
#pragma warning disable 1591

namespace ASP {
    using Sage.CA.SBS.ERP.Sage300.Common.Web.HtmlHelperExtension;
    using System.Data;
    using System.Linq;
    using System.Web;
    using System.Web.Caching;
    using System.Web.Profile;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.Mvc;
    using System.Web.Mvc.Ajax;
    
    
    /// <summary>
    /// Binds the class to the virtual path under which this partial view is requested.
    /// </summary>
    [System.Web.WebPages.PageVirtualPathAttribute("~/Areas/WW/Views/SubmitBatch/Partials/_localization.cshtml")]
    public class _Page_Areas_WW_Views_SubmitBatch_Partials__Localization_cshtml : System.Web.Mvc.WebViewPage<object> {
        
        public _Page_Areas_WW_Views_SubmitBatch_Partials__Localization_cshtml() {
        }
        
        /// <summary>
        /// Returns the application object of the current request, read through Context on every
        /// access.
        /// </summary>
        protected System.Web.HttpApplication ApplicationInstance {
            get {
                return this.Context.ApplicationInstance;
            }
        }
        
        /// <summary>
        /// The literals supply the quotes and commas around each value, so dropping or reordering a
        /// Write breaks the JavaScript syntax. Every value lands inside single quotes.
        /// </summary>
        public override void Execute() {
WriteLiteral("\r\n\r\n");

WriteLiteral("\r\n<script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(">\r\n    var submitBatchResources = {\r\n        FinderTitle: \'");

            
            #line 7 "..\..\Areas\WW\Views\SubmitBatch\Partials\_localization.cshtml"
// FinderTitle uses the shared Select text rather than a text specific to this view.
Write(Sage.CA.SBS.ERP.Sage300.Common.Resources.CommonResx.Select);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        ProcessFailedMessage: \'");

            
            #line 8 "..\..\Areas\WW\Views\SubmitBatch\Partials\_localization.cshtml"
Write(Sage.CA.SBS.ERP.Sage300.Common.Resources.CommonResx.ProcessFailedMessage);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        SubmitTitle: \'");

            
            #line 9 "..\..\Areas\WW\Views\SubmitBatch\Partials\_localization.cshtml"
Write(LansaTra.WW.Resources.Forms.SubmitBatchResx.Submit);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        KeyTitle: \'");

            
            #line 10 "..\..\Areas\WW\Views\SubmitBatch\Partials\_localization.cshtml"
// KeyTitle is the one value passed through Html.SageRaw first. The other values go straight to
// Write, which HTML-encodes plain strings.
Write(Html.SageRaw(LansaTra.WW.Resources.SharedResx.Batch));

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        SubmitConfirmMessage: \'");

            
            #line 11 "..\..\Areas\WW\Views\SubmitBatch\Partials\_localization.cshtml"
Write(LansaTra.WW.Resources.Forms.SubmitBatchResx.SubmitConfirmMessage);

            
            #line default
            #line hidden
// Closes the last property without a trailing comma, then the object and the script element.
WriteLiteral("\'\r\n    };\r\n</script>");

        }
    }
}

namespace __ASP {
    using System.Linq;

    /// <summary>
    /// Its private constructor means it has no instances. Each call of its private static method
    /// returns a fresh page.
    /// </summary>
    internal class FastObjectFactory_app_web__localization_cshtml_136c0174 {
        private FastObjectFactory_app_web__localization_cshtml_136c0174() {}
        private static object Create_ASP__Page_Areas_WW_Views_SubmitBatch_Partials__Localization_cshtml() {
            return new ASP._Page_Areas_WW_Views_SubmitBatch_Partials__Localization_cshtml();
        }
    }
}
#pragma warning restore 1591
