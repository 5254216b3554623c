/*
 * Holds the fixed names used to read the module's INI file: the file name, its section names and
 * the keys looked up within those sections. Every member is a get-only property that returns a
 * literal, so the values cannot change at run time. Default gives one shared instance to read them
 * from.
 */
namespace LansaTra.WW.BusinessRepository.Properties
{
    /// <summary>The module's fixed settings: the INI file's name, its sections and its keys.</summary>
    internal sealed class Settings
    {
        /// <summary>
        /// Created once when the type is initialised; callers read Settings.Default rather than
        /// making their own instance.
        /// </summary>
        public static Settings Default { get; } = new Settings();

        public string PRODUCT_INI_FILE => "WW.INI";

        public string INI_SECTION_SETTINGS => "Settings";
        public string INI_SECTION_EMAIL => "Email";
        public string INI_SECTION_DOCSTAR => "DocStar";

        public string INI_KEY_DATABASE_CONNECTION => "DatabaseConnection";
        public string INI_KEY_DATABASE_CONNECTION_TIMEOUT => "DatabaseConnectionTimeout";
        public string INI_KEY_ADMIN_USER => "AdminUser";
        public string INI_KEY_ADMIN_PASSWORD => "AdminPassword";

        public string INI_KEY_EMAIL_SERVER => "Server";
        public string INI_KEY_EMAIL_PORT => "Port";
        public string INI_KEY_EMAIL_ENABLESSL => "EnableSSL";
        public string INI_KEY_EMAIL_USER => "User";
        public string INI_KEY_EMAIL_PASSWORD => "Password";
        public string INI_KEY_EMAIL_FROM => "From";
        /// <summary>
        /// Has the same text as INI_KEY_EMAIL_SERVER. An INI key is found within its section, so
        /// the section each one is used with keeps them apart.
        /// </summary>
        public string INI_KEY_DOCSTAR_SERVER => "Server";

        /// <summary>
        /// These are key names only; which section they are read from is up to the caller.
        /// </summary>
        public string INI_KEY_BANK_CODES => "BankCodes";
        public string INI_KEY_COMPANY_APPROVAL_TYPE => "ApprovalType";
        public string INI_KEY_COMPANY_APPROVAL_LEVELS => "ApprovalLevels";
        public string INI_KEY_COMPANY_APPROVAL_USERS => "ApprovalUsers";
        public string INI_KEY_COMPANY_APPROVAL_LEVEL_AMOUNT => "ApprovalLevelAmount";
        public string INI_KEY_COMPANY_EMAIL_NOTIFICATION => "EmailNotification";
        public string INI_KEY_COMPANY_NOTIFY_SUBMITTER => "NotifySubmitter";
        public string INI_KEY_COMPANY_EMAIL_FINAL_APPROVAL => "EmailFinalApproval";
        public string INI_KEY_COMPANY_EMAIL_SUBJECT => "EmailSubject";
        public string INI_KEY_COMPANY_APPROVAL_CHKBOX => "ApprovalCheckbox";
        public string INI_KEY_COMPANY_APPROVAL_CHKBOX_AMT => "ApprovalCheckboxAmount";
        public string INI_KEY_COMPANY_PUT_REJECTED_IN_NEW_BATCH => "PutRejectedInNewBatch";
        public string INI_KEY_COMPANY_ALLOW_SYSTEM_BATCH_CHANGE => "AllowSystemBatchChange";
        public string INI_KEY_SUBMITTER_CAN_APPROVE => "SubmitterCanApprove";
    }
}
