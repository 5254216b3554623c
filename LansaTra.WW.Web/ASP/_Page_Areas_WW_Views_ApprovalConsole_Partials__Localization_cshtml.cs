#pragma warning disable 1591

namespace ASP
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Razor", "1.0.0.0")]
    [System.Web.WebPages.PageVirtualPathAttribute("~/Areas/WW/Views/ApprovalConsole/Partials/_Localization.cshtml")]
    public class _Page_Areas_WW_Views_ApprovalConsole_Partials__Localization_cshtml : System.Web.Mvc.WebViewPage<object>
    {


        public _Page_Areas_WW_Views_ApprovalConsole_Partials__Localization_cshtml()
        {
        }
        protected System.Web.HttpApplication ApplicationInstance
        {
            get
            {
                return Context.ApplicationInstance;
            }
        }

        public override void Execute()
        {













WriteLiteral("\r\n\r\n");




WriteLiteral("\r\n<script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(">\r\n    var approvalConsoleResources = {\r\n        SaveUserPreferences: \'");

            
            #line 15 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
                        Write(Sage.CA.SBS.ERP.Sage300.Common.Resources.CommonResx.SaveSettings);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        ClearUserPreferences: \'");

            
            #line 16 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
                          Write(Sage.CA.SBS.ERP.Sage300.Common.Resources.CommonResx.ClearSavedSettings);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n\r\n        AccountDescription: \'");

            
            #line 18 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
                        Write(LansaTra.WW.Resources.SharedResx.AccountDescription);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        Amount: \'");

            
            #line 19 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
             Write(LansaTra.WW.Resources.SharedResx.Amount);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        Approved: \'");

            
            #line 20 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
              Write(LansaTra.WW.Resources.SharedResx.Approved);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        Batch: \'");

            
            #line 21 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
            Write(LansaTra.WW.Resources.SharedResx.Batch);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        Comment: \'");

            
            #line 22 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
             Write(LansaTra.WW.Resources.SharedResx.Comment);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        Date: \'");

            
            #line 23 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
           Write(LansaTra.WW.Resources.SharedResx.Date);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        Description: \'");

            
            #line 24 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
                 Write(LansaTra.WW.Resources.SharedResx.Description);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        DistributionCode: \'");

            
            #line 25 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
                      Write(LansaTra.WW.Resources.SharedResx.DistributionCode);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        DocumentNumber: \'");

            
            #line 26 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
                    Write(LansaTra.WW.Resources.SharedResx.DocumentNumber);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        DocumentType: \'");

            
            #line 27 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
                  Write(LansaTra.WW.Resources.SharedResx.DocumentType);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        EnteredBy: \'");

            
            #line 28 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
              Write(LansaTra.WW.Resources.SharedResx.EnteredBy);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        Entry: \'");

            
            #line 29 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
            Write(LansaTra.WW.Resources.SharedResx.Entry);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        GLAccount: \'");

            
            #line 30 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
              Write(LansaTra.WW.Resources.SharedResx.GLAccount);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        Level_N_Approvers: \'");

            
            #line 31 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
                       Write(LansaTra.WW.Resources.SharedResx.Level_N_Approvers);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        NoDocumentManagement: \'");

            
            #line 32 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
                          Write(LansaTra.WW.Resources.Forms.ApprovalConsoleResx.Msg_NoDocumentManagement);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        PaymentAmount: \'");

            
            #line 33 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
                   Write(LansaTra.WW.Resources.SharedResx.PaymentAmount);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        PaymentCode: \'");

            
            #line 34 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
                 Write(LansaTra.WW.Resources.SharedResx.PaymentCode);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        PaymentCodeDescription: \'");

            
            #line 35 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
                            Write(LansaTra.WW.Resources.SharedResx.PaymentCodeDescription);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        PONumber: \'");

            
            #line 36 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
              Write(LansaTra.WW.Resources.SharedResx.PONumber);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        Reference: \'");

            
            #line 37 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
               Write(LansaTra.WW.Resources.SharedResx.Reference);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        ReturnBatch: \'");

            
            #line 38 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
                 Write(LansaTra.WW.Resources.Forms.ApprovalConsoleResx.ReturnBatch);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        ReturnTheBatchTo: \'");

            
            #line 39 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
                      Write(LansaTra.WW.Resources.Forms.ApprovalConsoleResx.ReturnTheBatchTo);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        ThePersonWhoSubmittedTheBatch: \'");

            
            #line 40 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
                                  Write(LansaTra.WW.Resources.Forms.ApprovalConsoleResx.ThePersonWhoSubmittedTheBatch);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        TransactionType: \'");

            
            #line 41 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
                     Write(LansaTra.WW.Resources.SharedResx.TransactionType);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        VendorGroup: \'");

            
            #line 42 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
                 Write(LansaTra.WW.Resources.SharedResx.VendorGroup);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        VendorGroupDescription: \'");

            
            #line 43 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
                             Write(LansaTra.WW.Resources.SharedResx.VendorGroupDescription);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        VendorNumber: \'");

            
            #line 44 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
                  Write(LansaTra.WW.Resources.SharedResx.VendorNumber);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        VendorPayeeName: \'");

            
            #line 45 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
                     Write(LansaTra.WW.Resources.SharedResx.VendorPayeeName);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n\r\n        Error_NoComment: \'");

            
            #line 47 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
                     Write(LansaTra.WW.Resources.Forms.ApprovalConsoleResx.Error_NoComment);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        Msg_ApproveBatch: \'");

            
            #line 48 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
                      Write(LansaTra.WW.Resources.Forms.ApprovalConsoleResx.Msg_ApproveBatch);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        Msg_SaveChangesToBatch: \'");

            
            #line 49 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
                            Write(LansaTra.WW.Resources.Forms.ApprovalConsoleResx.Msg_SaveChangesToBatch);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n\r\n        Bank: \'");

            
            #line 51 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
         Write(LansaTra.WW.Resources.SharedResx.Bank);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        BankDescription: \'");

            
            #line 52 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
                     Write(LansaTra.WW.Resources.SharedResx.BankDescription);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n        BankCurrency: \'");

            
            #line 53 "..\..\Areas\WW\Views\ApprovalConsole\Partials\_Localization.cshtml"
                    Write(LansaTra.WW.Resources.SharedResx.BankCurrency);

            
            #line default
            #line hidden
WriteLiteral("\',\r\n    };\r\n</script>");

        }
    }
}

namespace __ASP
{
    
    using System.ComponentModel;
    using System.Data.SqlClient;
    using System.Security;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Transactions;
    using System.Web;
    using System.Web.Configuration;
    using System.Web.DynamicData;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Xml.Serialization;
    
    internal class FastObjectFactory_app_web__localization_cshtml_c95f3c84
    {
        private FastObjectFactory_app_web__localization_cshtml_c95f3c84()
        {
        }
        private static object Create_ASP__Page_Areas_WW_Views_ApprovalConsole_Partials__Localization_cshtml()
        {
            return new ASP._Page_Areas_WW_Views_ApprovalConsole_Partials__Localization_cshtml();
        }
    }
}
#pragma warning restore 1591
