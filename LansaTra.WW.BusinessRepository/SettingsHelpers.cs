/*
 * Builds a GeneralSettings object for the workflow application from several sources: the tenant's
 * shared data directory, the Sage 300 session (version, licences, active applications, users and
 * organisations), a product INI file in the shared directory's COMPANY folder, the licence data
 * and an approval SQL database. GetSharedSettings runs first and throws BusinessException,
 * carrying the messages gathered in settings.Msgs, as soon as a required check fails.
 * GetGeneralSettings wraps it, then adds users, organisations and company names, recording user
 * and organisation read failures as messages instead of throwing. Per-company and per-bank
 * workflow rules come from INI sections named after the organisation id, read by small helpers
 * that fall back to defaults on missing or unparsable text. The approval database must be
 * configured and at the expected data level before anything else reads from it.
 */
using Sage.CA.SBS.ERP.Sage300.Common.Exceptions;
using Sage.CA.SBS.ERP.Sage300.Common.Interfaces.Entity;
using Sage.CA.SBS.ERP.Sage300.Common.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using LansaTra.AccpacAPI;
using LansaTra.WW.BusinessRepository.Properties;
using LansaTra.WW.Models;
using LansaTra.WW.Models.Enums;
using LansaTra.WW.Resources;
using Unity;

namespace LansaTra.WW.BusinessRepository
{
    /// <summary>
    /// Only static members and one constant, so no state is kept between calls and each call to
    /// GetGeneralSettings reads every source again.
    /// </summary>
    public class SettingsHelpers
    {
        #region - Constants -
        /// <summary>
        /// Passed both when opening the AS0003 and AS0020 views and when removing them from the
        /// session cache, so each pair of calls must use the same value.
        /// </summary>
        public const string REPOSITORY_NAME = "LansaTra.WW.Web.SettingsHelpers";            // This cannot be changed retroactively
        #endregion

        #region - Public Methods -

        /// <summary>
        /// Resolves the landlord repository from the context's Unity container on every call;
        /// GetOrgs calls this once for each organisation it loads.
        /// </summary>
        public static string GetSharedDataDirectory(Context context)
        {
            var _landlordService = context.Container.Resolve<Sage.CA.SBS.ERP.Sage300.Common.Interfaces.Landlord.ILandlordRepository>();
            return _landlordService.GetSharedDirectory(context.TenantId);
        }

        /// <summary>
        /// Starts from GetSharedSettings, which throws on fatal problems, then adds users and
        /// organisations; failures while reading those only append Error messages to Msgs, so
        /// callers must inspect Msgs as well as catching BusinessException.
        /// </summary>
        public static GeneralSettings GetGeneralSettings(Context context, IBusinessEntitySession session)
        {
            var generalSettings = SettingsHelpers.GetSharedSettings(context, session);

            // GetUsers can fail part way through, leaving the users read before the failure in
            // settings.Users alongside this message.
            if (!GetUsers(context, session, generalSettings))
            {
                generalSettings.Msgs.Add(new EntityError { Message = "Unable to read list of Sage 300 users.", Priority=Priority.Error });
            }

            if (GetOrgs(context, session, generalSettings))
            {
                // An empty Orgs can also mean that every organisation failed the field 2 test or
                // had no INI entries, not only that Sage 300 has none.
                if (generalSettings.Orgs.Count == 0)
                {
                    generalSettings.Msgs.Add(new EntityError { Message = "There are no companies defined in Sage 300.", Priority=Priority.Error });
                }
            }
            else
            {
                generalSettings.Msgs.Add(new EntityError { Message = "Unable to read list of Sage 300 companies.", Priority = Priority.Error });
            }

            // Runs after GetOrgs so names from the approval database can overwrite those taken
            // from the organisation view.
            GetCompanyNames(context, generalSettings);

            return generalSettings;
        }

        /// <summary>
        /// Every failed check adds one Error message and then throws BusinessException with the
        /// whole Msgs list, so the first failure ends the method and later checks are not reached.
        /// </summary>
        public static GeneralSettings GetSharedSettings(Context context, IBusinessEntitySession session)
        {
            string sharedDataDir = SettingsHelpers.GetSharedDataDirectory(context);
            var generalSettings = new GeneralSettings();
            generalSettings.SharedDataDirectory = sharedDataDir;
            generalSettings.UserId = context.ApplicationUserId;

            var sageVersion = session.GetVersion;
            // The version text is major, minor, then a letter for the major revision counted from
            // A; for example major 6, minor 5 and revision 0 give "65A", and revision 1 gives
            // "65B".
            string ver = string.Format("{0}{1}{2}",
                                        sageVersion.Major,
                                        sageVersion.Minor,
                                        (char)(65 + sageVersion.MajorRevision));
            // The licence result for CS at that version is stored on the settings but not enforced
            // here.
            generalSettings.HasMulticurrencyLicense = session.IsLicenseOk("CS", ver);

            // Without an active application with selector WW none of the later settings can be
            // read, so the method stops with an error.
            var ap = session.GetActiveApplications().FirstOrDefault(a => a.Selector == "WW");
            if (ap == null)
            {
                generalSettings.Msgs.Add(new EntityError { Message = SharedResx.Msg_NotActive, Priority=Priority.Error });
                throw new BusinessException(SharedResx.Msg_ApplicationProblem, generalSettings.Msgs);
            }
            generalSettings.AppVersion = ap.AppVersion;
            generalSettings.DataLevel = ap.DataLevel;

            // This is an ordinal string comparison, so it only orders versions correctly while
            // they share the two-digit plus letter shape; "65A" sits below "65B" and "70A".
            if (ap.AppVersion.CompareTo("65A") < 0)
            {
                generalSettings.Msgs.Add(new EntityError { Message = SharedResx.Msg_NewerVersionRequired, Priority = Priority.Error });
                throw new BusinessException(SharedResx.Msg_ApplicationProblem, generalSettings.Msgs);
            }

            // Checked after the version test, so an application that is both too old and not
            // installed reports only the newer-version message.
            if (!ap.IsInstalled)
            {
                generalSettings.Msgs.Add(new EntityError { Message = SharedResx.Msg_NotInstalled, Priority = Priority.Error });
                throw new BusinessException(SharedResx.Msg_ApplicationProblem, generalSettings.Msgs);
            }

            // The INI file sits in the COMPANY subfolder of the shared data directory, and its
            // file name comes from application settings; a missing file stops the method before
            // any INI value is read.
            string iniFilePath = Path.Combine(sharedDataDir, "COMPANY", Settings.Default.PRODUCT_INI_FILE);
            if (!System.IO.File.Exists(iniFilePath))
            {
                generalSettings.Msgs.Add(new EntityError { Message = SharedResx.Msg_SettingsFileNotFound, Priority = Priority.Error });
                throw new BusinessException(SharedResx.Msg_SettingsFileProblem, generalSettings.Msgs);
            }
            var iniFile = new IniFile(iniFilePath);
            // The approval database settings must be complete before CheckApprovalDatabase, which
            // connects with them.
            if (GetApprovalDBSettings(iniFile, generalSettings))
            {
                // GetApprovalDBSettings returns true whenever the connection entry is non-empty,
                // even if none of the recognised names were present, so each of the four values is
                // checked here; a blank one gives the same message as a missing entry.
                if (string.IsNullOrWhiteSpace(generalSettings.ApprovalDBServer) || 
                    string.IsNullOrWhiteSpace(generalSettings.ApprovalDBDatabase) ||
                    string.IsNullOrWhiteSpace(generalSettings.ApprovalDBLogin) ||
                    string.IsNullOrWhiteSpace(generalSettings.ApprovalDBPassword)) 
                {
                    generalSettings.Msgs.Add(new EntityError { Message = SharedResx.Msg_ApprovalDB_Settings, Priority = Priority.Error });
                    throw new BusinessException(SharedResx.Msg_SettingsFileProblem, generalSettings.Msgs);
                }
            }
            else
            {
                generalSettings.Msgs.Add(new EntityError { Message = SharedResx.Msg_ApprovalDB_Settings, Priority = Priority.Error });
                throw new BusinessException(SharedResx.Msg_SettingsFileProblem, generalSettings.Msgs);
            }
            // Throws when the database cannot be reached or its stored data level differs from the
            // one this code accepts.
            CheckApprovalDatabase(context, generalSettings);

            // Get admin userid
            var encryptedValue = iniFile.IniReadValue(Settings.Default.INI_SECTION_SETTINGS, Settings.Default.INI_KEY_ADMIN_USER);
            // An empty entry becomes an empty user id, which the check below rejects before any
            // validation is attempted.
            generalSettings.Sage300UserID = (string.IsNullOrWhiteSpace(encryptedValue)) ? string.Empty : ModSecurity.Decrypt(encryptedValue);
            if (string.IsNullOrWhiteSpace(generalSettings.Sage300UserID))
            {
                generalSettings.Msgs.Add(new EntityError { Message = SharedResx.Msg_SageProxyUserIdMissing, Priority = Priority.Error });
                throw new BusinessException(SharedResx.Msg_SettingsFileProblem, generalSettings.Msgs);
            }
            // Get admin password
            encryptedValue = iniFile.IniReadValue(Settings.Default.INI_SECTION_SETTINGS, Settings.Default.INI_KEY_ADMIN_PASSWORD);
            // An empty password entry is allowed and is passed to validation as an empty string.
            generalSettings.Sage300Password = (string.IsNullOrWhiteSpace(encryptedValue)) ? string.Empty : ModSecurity.Decrypt(encryptedValue);
            // Validate credentials
            bool valid = (AccpacUser.Validate(generalSettings.Sage300UserID, generalSettings.Sage300Password) == 0);
            // Only a return value of 0 from Validate counts as valid; any other value is reported
            // as a bad proxy user id or password.
            if (!valid)
            {
                generalSettings.Msgs.Add(new EntityError { Message = SharedResx.Msg_SageProxyUserPassword, Priority = Priority.Error });
                throw new BusinessException(SharedResx.Msg_SettingsFileProblem, generalSettings.Msgs);
            }

            // None of the email values are checked, so an empty email section leaves blank server,
            // user and sender, port 0 and SSL off.
            GetEmailSettings(iniFile, generalSettings);

            // Licence data is read before company settings are loaded, because GetCompanySettings
            // reads bank rules only when IsEnterpriseLicense is set.
            var productCode = License.GetLicenseData(sharedDataDir).ProductCode;
            generalSettings.IsEnterpriseLicense = SettingsHelpers.IsEnterpriseLicense(productCode);

            // Codes shared with the enterprise list set both properties; for example 100057 gives
            // IsEnterpriseLicense true and DocuWareNotInstalled.
            generalSettings.DocMgmtOption = SettingsHelpers.GetDocMgmtOption(productCode);

            GetDocStarSettings(iniFile, generalSettings);

            return generalSettings;
        }
        #endregion

        #region - Private Methods -

        /// <summary>
        /// Connects with the approval settings, reads the DATALEVEL row from PARAMS and compares it
        /// with the level this code accepts. The connection is released in finally on every path,
        /// and any error other than the data level messages is turned into a connection error.
        /// </summary>
        private static void CheckApprovalDatabase(Context context, GeneralSettings settings)
        {
            SqlConnection connection = null;
            var approvalDB = new ApprovalDB(context, settings);
            try
            {
                connection = approvalDB.Connect();
                // -1 marks an empty result and -2 a failed query or a value int.Parse rejects;
                // both are below 5, so either ends in the needs-conversion message rather than a
                // connection error.
                var dataLevel = -1;
                try
                {
                    var cmd = connection.CreateCommand();
                    cmd.CommandText = "SELECT [VALUE] FROM [PARAMS] WHERE [NAME]='DATALEVEL'";
                    var dlText = (string)cmd.ExecuteScalar();
                    if (dlText != null)
                    {
                        dataLevel = int.Parse(dlText);
                    }
                }
                catch
                {
                    dataLevel = -2;
                }
                // 5 is the only accepted level; for example a stored 6 reports an incompatible
                // version and a stored 4 asks for conversion.
                var dataLevelCurrent = 5;
                if (dataLevel != dataLevelCurrent)
                {
                    if (dataLevel > dataLevelCurrent)
                    {
                        settings.Msgs.Add(new EntityError { Message = SharedResx.Msg_VersionNotCompatible, Priority = Priority.Error });
                        throw new BusinessException(SharedResx.Msg_ApplicationProblem, settings.Msgs);
                    }
                    else if (dataLevel < dataLevelCurrent)
                    {
                        settings.Msgs.Add(new EntityError { Message = SharedResx.Msg_VersionNeedsConversion, Priority = Priority.Error });
                        throw new BusinessException(SharedResx.Msg_ApplicationProblem, settings.Msgs);
                    }
                }                
            }
            catch (BusinessException)
            {
                // Rethrows the data level errors unchanged so the general catch below does not
                // replace them with a connection error message.
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure, including Connect itself, is reported as a connection problem
                // with the original exception attached as the inner exception.
                settings.Msgs.Add(new EntityError { Message = SharedResx.Msg_ErrorConnectingToApprovalDb, Priority = Priority.Error });
                throw new BusinessException(SharedResx.Msg_SettingsFileProblem, ex, settings.Msgs);
            }
            finally
            {
                // Disconnect runs only when Connect returned a connection; if Connect threw,
                // connection is still null and nothing is released.
                if (connection != null)
                {
                    approvalDB.Disconnect();
                }
            }
        }

        /// <summary>
        /// Reads AUDTORG and CONAME from CSCOM in the approval database and sets CompanyName on
        /// matching organisations already in settings.Orgs. Only a failure to connect is reported
        /// and thrown; the query itself runs inside an inner try.
        /// </summary>
        private static void GetCompanyNames(Context context, GeneralSettings settings)
        {
            SqlConnection connection = null;
            var approvalDB = new ApprovalDB(context, settings);
            try
            {
                connection = approvalDB.Connect();
                SqlDataReader reader = null;
                // Errors while querying or reading rows are swallowed, so names already applied
                // stay and the method returns normally with no message.
                try
                {
                    var cmd = connection.CreateCommand();
                    cmd.CommandText = "SELECT [AUDTORG], [CONAME] FROM [CSCOM]";
                    reader = cmd.ExecuteReader();
                    if (reader != null)
                    {
                        while (reader.Read())
                        {
                            // The id is trimmed of trailing spaces before lookup, so it matches
                            // only Orgs keys that carry no trailing padding.
                            var org = reader.GetString(reader.GetOrdinal("AUDTORG")).TrimEnd();
                            // Only companies already loaded by GetOrgs are updated; rows in CSCOM
                            // for companies without INI settings are ignored.
                            if (settings.Orgs.ContainsKey(org))
                            {
                                settings.Orgs[org].CompanyName = reader.GetString(reader.GetOrdinal("CONAME")).TrimEnd();
                            }
                        }
                    }
                }
                catch { }
                finally
                {
                    if (reader != null)
                    {
                        // The reader is closed in the inner finally, before the outer finally
                        // disconnects.
                        reader.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                settings.Msgs.Add(new EntityError { Message = SharedResx.Msg_ErrorConnectingToApprovalDb, Priority = Priority.Error });
                throw new BusinessException(SharedResx.Msg_SettingsFileProblem, ex, settings.Msgs);
            }
            finally
            {
                if (connection != null)
                {
                    approvalDB.Disconnect();
                }
            }
        }

        /// <summary>
        /// Returns false only when the connection entry is empty; otherwise it decrypts and parses
        /// the entry and returns true, leaving any setting not named in it unchanged. For example
        /// "Server = SQL1; Database=APPR" sets only server and database, trimmed, and the caller
        /// then rejects the missing login and password.
        /// </summary>
        private static bool GetApprovalDBSettings(IniFile iniFile, GeneralSettings settings)
        {
            var cs = iniFile.IniReadValue(Settings.Default.INI_SECTION_SETTINGS, Settings.Default.INI_KEY_DATABASE_CONNECTION);
            if (string.IsNullOrWhiteSpace(cs))
            {
                return false;
            }

            // The decrypted value is parsed as semicolon-separated name=value pairs; names are
            // matched case-insensitively, unknown names are ignored, and a value containing '='
            // splits into more than two parts and is skipped.
            var connArray = ModSecurity.Decrypt(cs)
                                       .Split(new char[] { ';' },StringSplitOptions.RemoveEmptyEntries);
            for (var i = 0; i < connArray.Length; i++)
            {
                if (connArray[i].Contains("="))
                {
                    string[] data = connArray[i].Split(new char[] { '=' });
                    if (data.Length == 2)
                    {
                        // Values keep their case and lose only surrounding spaces, while names are
                        // upper-cased before the switch.
                        var name = data[0].Trim().ToUpper();
                        var value = data[1].Trim();
                        switch (name)
                        {
                            case "SERVER":      // data source
                                settings.ApprovalDBServer = value;
                                break;
                            case "DATABASE":    // initial catalog
                                settings.ApprovalDBDatabase = value;
                                break;
                            case "UID":         // user id
                                settings.ApprovalDBLogin = value;
                                break;
                            case "PWD":         // password
                                settings.ApprovalDBPassword = value;
                                break;
                        }
                    }
                }
            }
            // A missing or non-numeric timeout leaves 0.
            cs = iniFile.IniReadValue(Settings.Default.INI_SECTION_SETTINGS, Settings.Default.INI_KEY_DATABASE_CONNECTION_TIMEOUT);
            var t = 0;
            Int32.TryParse(cs, out t);
            settings.ApprovalDBConnectionTimeout = t;
                    
            return true;
        }

        /// <summary>
        /// The DocStar server is read whatever the licence or document management option is.
        /// </summary>
        private static void GetDocStarSettings(IniFile iniFile, GeneralSettings settings)
        {
            settings.DocStarServer = iniFile.IniReadValue(Settings.Default.INI_SECTION_DOCSTAR, Settings.Default.INI_KEY_DOCSTAR_SERVER);
        }

        /// <summary>
        /// Fills the email fields from the email section. Only the password is stored encrypted;
        /// server, user and sender are taken as read, and a blank password gives an empty string
        /// without calling Decrypt.
        /// </summary>
        private static void GetEmailSettings(IniFile iniFile, GeneralSettings settings)
        {
            settings.EmailServer = iniFile.IniReadValue(Settings.Default.INI_SECTION_EMAIL, Settings.Default.INI_KEY_EMAIL_SERVER);
                  
            var text = iniFile.IniReadValue(Settings.Default.INI_SECTION_EMAIL, Settings.Default.INI_KEY_EMAIL_PORT);
            var port = 0;
            // A missing or non-numeric port leaves 0.
            Int32.TryParse(text, out port);
            settings.EmailPort = port;
            
            text = iniFile.IniReadValue(Settings.Default.INI_SECTION_EMAIL, Settings.Default.INI_KEY_EMAIL_ENABLESSL);
            // SSL stays off unless the value is YES, TRUE or 1.
            settings.EmailEnableSSL = IniValueToBool(text);

            settings.EmailUser = iniFile.IniReadValue(Settings.Default.INI_SECTION_EMAIL, Settings.Default.INI_KEY_EMAIL_USER);                       
            
            text = iniFile.IniReadValue(Settings.Default.INI_SECTION_EMAIL, Settings.Default.INI_KEY_EMAIL_PASSWORD);
            settings.EmailPassword = (string.IsNullOrWhiteSpace(text)) ? string.Empty : ModSecurity.Decrypt(text);

            settings.EmailFrom = iniFile.IniReadValue(Settings.Default.INI_SECTION_EMAIL, Settings.Default.INI_KEY_EMAIL_FROM);
        }

        /// <summary>
        /// Only YES, TRUE or 1, in any case and with surrounding spaces, give true; any other
        /// non-empty text gives false, not the default.
        /// </summary>
        private static bool IniValueToBool(string sValue, bool bDefault = false)
        {
            // Only null or empty text returns bDefault; text made only of spaces is not empty
            // here, so it trims to "" and returns false.
            if (string.IsNullOrEmpty(sValue))
                return bDefault;
            var s = sValue.Trim().ToUpper();
            if (s == "YES" || s == "TRUE" || s == "1")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Convert.ToInt32 accepts surrounding white space and a sign; text such as "2.5" or "abc"
        /// throws and returns iDefault.
        /// </summary>
        private static int IniValueToInt(string sValue, int iDefault = 0)
        {
            if (string.IsNullOrEmpty(sValue))
                return iDefault;
            try
            {
                return Convert.ToInt32(sValue);
            }
            catch (Exception)
            {
                return iDefault;
            }
        }

        /// <summary>
        /// A value that does not parse yields 0 from TryParse, not dDefault.
        /// </summary>
        private static decimal IniValueToDecimal(string sValue, decimal dDefault = 0)
        {
            try
            {
                decimal d;
                // A null sValue is accepted by TryParse, which then returns false and leaves d at
                // 0.
                Decimal.TryParse(sValue, out d);
                return d;
            }
            catch (Exception)
            {
                return dDefault;
            }
        }

        /// <summary>
        /// An exact string match, so a code with any padding or other spacing is not treated as
        /// enterprise.
        /// </summary>
        public static bool IsEnterpriseLicense(string productCode)
        {
            // Product codes 100056 to 100058 are both enterprise codes and document management
            // codes below.
            return productCode == "100055" ||
                   productCode == "100056" ||
                   productCode == "100057" ||
                   productCode == "100058";
        }

        /// <summary>
        /// Each option has two codes, the second of each pair being one of the enterprise codes;
        /// for example 100045 gives DocuWareInstalled, while an unlisted code, including enterprise
        /// code 100055, gives NoneInstalled.
        /// </summary>
        public static DocMgmtEnum GetDocMgmtOption(string productCode)
        {
            if (productCode == "100045" || 
                productCode == "100056")
            {
                return DocMgmtEnum.DocuWareInstalled;
            }
            else if (productCode == "100046" ||
                     productCode == "100057")
            {
                return DocMgmtEnum.DocuWareNotInstalled;
            }
            else if (productCode == "100048" ||
                     productCode == "100058")
            {
                return DocMgmtEnum.DocStarInstalled;
            }
            else
            {
                return DocMgmtEnum.NoneInstalled;
            }
        }

        /// <summary>
        /// Opens the user view, browses from the start and adds each record to settings.Users keyed
        /// by id. The view is removed from the session cache in finally whenever it was opened,
        /// even after a failure, and any exception, from opening the view to converting a field,
        /// makes the method return false.
        /// </summary>
        private static bool GetUsers(Context context, IBusinessEntitySession session, GeneralSettings settings)
        {
            IBusinessEntity view = null;

            try
            {
                // The view name keeps its trailing spaces; the same padded name is used to remove
                // it from the cache.
                view = session.OpenView("AS0003  ", session, SettingsHelpers.REPOSITORY_NAME, context, false);
                view.Init();
                view.Browse(string.Empty, true);
                while (view.Fetch(false))
                {
                    // Field 4 is converted to an unsigned 16-bit value, 0 marking the user active
                    // and any other value inactive; a value that cannot convert throws and ends
                    // the loop through the catch.
                    var user = new User
                    {
                        id = view.Fields.FieldByID(0).Value.ToString(),
                        name = view.Fields.FieldByID(1).Value.ToString(),
                        email = view.Fields.FieldByID(26).Value.ToString(),
                        active = Convert.ToUInt16(view.Fields.FieldByID(4).Value) == 0,
                        language = view.Fields.FieldByID(5).Value.ToString()
                    };
                    // Add throws on a duplicate user id, which ends the loop and makes the method
                    // return false with the users added so far.
                    settings.Users.Add(user.id, user);
                }
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (view != null)
                {
                    session.RemoveViewFromCache("AS0003  ", SettingsHelpers.REPOSITORY_NAME, false);
                }
            }
        }

        /// <summary>
        /// Adds each organisation that passes the field 2 test and has INI entries to
        /// settings.Orgs, keyed by the field 0 text without trimming. Company settings read bank
        /// rules according to IsEnterpriseLicense, so GetSharedSettings must have filled the
        /// settings first.
        /// </summary>
        private static bool GetOrgs(Context context, IBusinessEntitySession session, GeneralSettings settings)
        {
            IBusinessEntity view = null;

            try
            {
                view = session.OpenView("AS0020  ", session, SettingsHelpers.REPOSITORY_NAME, context, false);
                view.Init();
                view.Browse(string.Empty, true);
                while (view.Fetch(false))
                {
                    // Only organisations whose field 2 equals 1 are loaded.
                    if (Convert.ToUInt16(view.Fields.FieldByID(2).Value) == 1)
                    {
                        var OrgID = view.Fields.FieldByID(0).Value.ToString();
                        // The INI file is opened again for each organisation.
                        var iniPath = Path.Combine(SettingsHelpers.GetSharedDataDirectory(context), "COMPANY", Settings.Default.PRODUCT_INI_FILE);
                        var iniFile = new IniFile(iniPath);
                        var companySettings = GetCompanySettings(settings, iniFile, OrgID);
                        if (companySettings != null)
                        {
                            if (string.IsNullOrWhiteSpace(companySettings.CompanyName))
                            {
                                // Falls back to the name in field 1 when the company settings
                                // carry no name; GetCompanyNames can still replace it afterwards.
                                companySettings.CompanyName = view.Fields.FieldByID(1).Value.ToString();
                            }
                            // A duplicate organisation id makes Add throw, which ends the loop and
                            // returns false with the organisations added so far.
                            settings.Orgs.Add(OrgID, companySettings);
                        }
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (view != null)
                {
                    session.RemoveViewFromCache("AS0020  ", SettingsHelpers.REPOSITORY_NAME, false);
                }
            }
        }

        /// <summary>
        /// Reads the first record of company view CS0001; returns null when the view has no record.
        /// </summary>
        private static CSCOM GetCSCOM(AccpacLink lnk)
        {
            CSCOM cscom = null;

            AccpacCOMAPI.AccpacView accpacView = null;

            try
            {
                // The view is opened through the company database link and closed in finally
                // whether or not a record was read.
                lnk.CompanyDbLink.OpenView("CS0001", out accpacView);
                if (accpacView.GoTop())
                {
                    cscom = new CSCOM();
                    cscom.CompanyName = accpacView.Fields["CONAME"].Value.Trim();
                    cscom.FunctionalCurrency = accpacView.Fields["HOMECUR"].Value;
                    cscom.IsMulticurrency = accpacView.Fields["MULTICURSW"].Value;
                }
            }
            finally
            {
                if (accpacView != null)
                {
                    accpacView.Close();
                }
            }

            return cscom;
        }

        /// <summary>
        /// Returns null for an organisation with no entries in its INI section, which GetOrgs then
        /// skips. Otherwise it reads the company workflow, the bank workflows when the licence is
        /// enterprise, then the per-company flags and email options from the same section.
        /// </summary>
        private static CompanySettings GetCompanySettings(GeneralSettings settings, IniFile iniFile, string OrgID)
        {
            // A company without entries in the INI file is not set up
            var names = iniFile.GetEntryNames(OrgID);
            if (names == null || names.Length == 0)
            {
                return null;
            }

            var companySettings = new CompanySettings();
            companySettings.OrgId = OrgID;
            companySettings.CompanyWorkflowSettings = GetWorkflowSettings(iniFile, OrgID);

            if (settings.IsEnterpriseLicense)
            {
                // Bank workflow sections are named as the trimmed organisation id, a hyphen and
                // the trimmed bank code, for example "SAMLTD-BANK1".
                var bankCodes = iniFile.IniReadValue(OrgID, Settings.Default.INI_KEY_BANK_CODES).Split(new string[] { "," },
                                                                                                       StringSplitOptions.RemoveEmptyEntries);
                // Bank codes come as a comma-separated list with empty items dropped; each code is
                // trimmed both for the section name and for the key it is stored under.
                foreach (var bankCode in bankCodes)
                {
                    var section = OrgID.Trim() + "-" + bankCode.Trim();
                    names = iniFile.GetEntryNames(section);
                    // A bank whose section has no entries is skipped without any message.
                    if (names != null && names.Length > 0)
                    {
                        var bankWorkflowSettings = GetWorkflowSettings(iniFile, section);
                        // Banks with no approvers at any level are not stored.
                        if (bankWorkflowSettings.AnyApprovers)
                        {
                            companySettings.BankWorkflowSettings.Add(bankCode.Trim(), bankWorkflowSettings);
                        }
                    }
                }
            }

            var text = iniFile.IniReadValue(OrgID, Settings.Default.INI_KEY_COMPANY_EMAIL_NOTIFICATION);
            companySettings.EmailNotification = IniValueToBool(text);

            text = iniFile.IniReadValue(OrgID, Settings.Default.INI_KEY_COMPANY_NOTIFY_SUBMITTER);
            companySettings.NotifySubmitter = IniValueToBool(text);

            text = iniFile.IniReadValue(OrgID, Settings.Default.INI_KEY_COMPANY_EMAIL_FINAL_APPROVAL);
            // IniReadValue must return a non-null string here, or Trim throws.
            companySettings.EmailToFinal = text.Trim();

            text = iniFile.IniReadValue(OrgID, Settings.Default.INI_KEY_COMPANY_EMAIL_SUBJECT);
            // The subject is stored exactly as read, without trimming.
            companySettings.EmailSubject = text;

            text = iniFile.IniReadValue(OrgID, Settings.Default.INI_KEY_COMPANY_APPROVAL_CHKBOX);
            // Missing or non-numeric text gives 0, cast to DefaultApprovalStatus.
            companySettings.ApprovalDefault = (DefaultApprovalStatus)IniValueToInt(text);

            text = iniFile.IniReadValue(OrgID, Settings.Default.INI_KEY_COMPANY_APPROVAL_CHKBOX_AMT);
            // An amount that fails to parse becomes 0.
            companySettings.ApprovalAmount = IniValueToDecimal(text);

            text = iniFile.IniReadValue(OrgID, Settings.Default.INI_KEY_COMPANY_PUT_REJECTED_IN_NEW_BATCH);
            companySettings.DeletedEntriesInNewBatch = IniValueToBool(text);

            text = iniFile.IniReadValue(OrgID, Settings.Default.INI_KEY_COMPANY_ALLOW_SYSTEM_BATCH_CHANGE);
            companySettings.AllowSystemBatchChange = IniValueToBool(text);

            text = iniFile.IniReadValue(OrgID, Settings.Default.INI_KEY_SUBMITTER_CAN_APPROVE);
            // Submitters can approve unless the key is present and not YES, TRUE or 1.
            companySettings.SubmitterCanApprove = IniValueToBool(text, true);

            return companySettings;
        }

        /// <summary>
        /// Builds the workflow rules for one INI section and is used both for a company section and
        /// for each of its bank sections.
        /// </summary>
        private static WorkflowSettings GetWorkflowSettings(IniFile iniFile, string section)
        {
            var workflowSettings = new WorkflowSettings();
            workflowSettings.ApprovalType = GetApprovalType(iniFile, section);
            workflowSettings.ApprovalLevels = GetApprovalLevels(iniFile, section);

            // Approvers are always read for three levels, whatever the configured level count, so
            // lookups for levels 1 to 3 never miss.
            for (var level = 1; level <= 3; level++)
            {
                workflowSettings.Approvers.Add(level, GetApprovers(iniFile, section, level));
            }

            // Limits exist only for levels 1 to ApprovalLevels; a configured count of 0 or less
            // adds none.
            for (var level = 1; level <= workflowSettings.ApprovalLevels; level++)
            {
                workflowSettings.LevelLimits.Add(level, GetLevelLimit(iniFile, section, level));
            }

            return workflowSettings;
        }

        private static ApprovalTypeEnum GetApprovalType(IniFile iniFile, string section)
        {
            try
            {
                // Convert.ToInt32 throws on missing or non-numeric text; a number that matches no
                // enum member is still cast as is.
                return (ApprovalTypeEnum)Convert.ToInt32(iniFile.IniReadValue(section, Settings.Default.INI_KEY_COMPANY_APPROVAL_TYPE));
            }
            catch (Exception)
            {
                // A missing or non-numeric approval type falls back to Simple.
                return ApprovalTypeEnum.Simple;
            }
        }

        private static int GetApprovalLevels(IniFile iniFile, string section)
        {
            try
            {
                // Only conversion failures fall back; any number, including 0, a negative value or
                // one above 3, is returned unchanged.
                return Convert.ToInt32(iniFile.IniReadValue(section, Settings.Default.INI_KEY_COMPANY_APPROVAL_LEVELS));
            }
            catch (Exception)
            {
                // A missing or non-numeric level count falls back to 2.
                return 2;
            }
        }

        private static List<string> GetApprovers(IniFile iniFile, string Section, int Level)
        {
            List<string> list = new List<string>();
            // The key is the base key name followed by the level number, for example level 2 reads
            // the base name with "2" appended.
            var name = string.Format("{0}{1}", Settings.Default.INI_KEY_COMPANY_APPROVAL_USERS, Level);
            var accountants = iniFile.IniReadValue(Section, name);
            // Approver lists are stored encrypted; an empty entry yields an empty list.
            accountants = (string.IsNullOrWhiteSpace(accountants)) ? string.Empty : ModSecurity.Decrypt(accountants);
            
            // For example decrypted text "U1, U2,U1,," splits into four non-empty items and ends
            // as the list U1, U2.
            var text = accountants.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (text.Length > 0)
            {
                foreach (string id in text)
                {
                    var t = id.Trim();
                    // Ids are trimmed and duplicates dropped, keeping first-seen order.
                    if (!string.IsNullOrEmpty(t) && !list.Contains(t))
                    {
                        list.Add(t);
                    }
                }
            }
            return list;
        }

        private static decimal GetLevelLimit(IniFile iniFile, string Section, int Level)
        {
            try
            {
                // For level 2 this reads the amount key name with "2" appended; a missing or
                // non-numeric amount gives a limit of 0.
                var name = string.Format("{0}{1}", Settings.Default.INI_KEY_COMPANY_APPROVAL_LEVEL_AMOUNT, Level);
                return Convert.ToDecimal(iniFile.IniReadValue(Section, name));
            }
            catch (Exception)
            {
                return 0.0M;
            }
        }
        #endregion

        /// <summary>
        /// Holds the three values GetCSCOM reads from the first company record: the trimmed company
        /// name, the functional currency and the multicurrency switch.
        /// </summary>
        private class CSCOM
        {
            public string CompanyName { get; set; }
            public string FunctionalCurrency { get; set; }
            public bool IsMulticurrency { get; set; }
        }

    }
}
