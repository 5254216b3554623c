/*
 * Builds the files that a test host reads. Each instance has its own temp folder, database name
 * and tenant ID, plus an ERP data file kept as editable JSON and INI text with Base64-encoded
 * values. Write puts the INI under COMPANY and the JSON beside it, and registers a landlord that
 * maps the tenant to the folder. Host calls Write and then loads the module through WebHost over
 * the same files. Edits to Erp or Ini reach disk only on the next Write.
 */
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;
using Sage.CA.SBS.ERP.Sage300.Common.Interfaces.Entity;
using Sage.CA.SBS.ERP.Sage300.Common.Interfaces.Landlord;
using Sage.CA.SBS.ERP.Sage300.Common.Models;
using Sage.CA.SBS.ERP.Sage300.Common.Web;
using Unity;

namespace LansaTra.WW.Tests
{
    /// <summary>A shared data directory with the module's INI file and an ERP data file, in a new temporary folder.</summary>
    public class TestData
    {
        public string Directory { get; } = Path.Combine(Path.GetTempPath(), "ww-test-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Views map a view ID to its field indexes and records: users, companies, three batch
        /// headers and their entries. Batch 1's entries add up to its 3200 header amount.
        /// </summary>
        public JObject Erp { get; } = JObject.Parse(@"{
            'Version': '7.0.0.0',
            'Applications': [ { 'Selector': 'WW', 'AppVersion': '70A', 'DataLevel': 5, 'IsInstalled': true } ],
            'Views': {
              'AS0003': { 'Fields': { 'USERID': 0, 'USERNAME': 1, 'ACCTSTATUS': 4, 'LANGUAGE': 5, 'EMAIL1': 26 }, 'Records': [
                { 'USERID': 'ADMIN', 'USERNAME': 'Administrator', 'ACCTSTATUS': 0, 'LANGUAGE': 'ENG', 'EMAIL1': 'admin@example.com', 'PASSWORD': 'ADMIN' },
                { 'USERID': 'JANE', 'USERNAME': 'Jane Clerk', 'ACCTSTATUS': 0, 'LANGUAGE': 'ENG', 'EMAIL1': 'jane@example.com', 'PASSWORD': 'JANE' },
                { 'USERID': 'MARK', 'USERNAME': 'Mark Boss', 'ACCTSTATUS': 1, 'LANGUAGE': 'ENG', 'EMAIL1': 'mark@example.com', 'PASSWORD': 'MARK' } ] },
              'AS0020': { 'Fields': { 'ORGID': 0, 'CONAME': 1, 'DBTYPE': 2 }, 'Records': [
                { 'ORGID': 'SYSTEM', 'CONAME': 'System database', 'DBTYPE': 0 },
                { 'ORGID': 'SAMLTD', 'CONAME': 'Sample Company Ltd', 'DBTYPE': 1 },
                { 'ORGID': 'SAMINC', 'CONAME': 'Sample Company Inc', 'DBTYPE': 1 },
                { 'ORGID': 'OTHER', 'CONAME': 'Not set up', 'DBTYPE': 1 } ] },
              'AP0030': { 'Records': [
                { 'AUDTORG': 'SAMLTD', 'CNTBTCH': 1, 'BATCHDESC': 'Big payments', 'DATEBTCH': 20261201, 'IDBANK': 'BANK1', 'BATCHTYPE': 1, 'BATCHSTAT': 1, 'AMTENTR': 3200 },
                { 'AUDTORG': 'SAMLTD', 'CNTBTCH': 2, 'BATCHDESC': 'Posted', 'DATEBTCH': 20261202, 'IDBANK': 'BANK1', 'BATCHTYPE': 1, 'BATCHSTAT': 4, 'AMTENTR': 10 },
                { 'AUDTORG': 'SAMLTD', 'CNTBTCH': 3, 'BATCHDESC': 'Small payment', 'DATEBTCH': 20261203, 'IDBANK': 'BANK2', 'BATCHTYPE': 2, 'BATCHSTAT': 1, 'AMTENTR': 200 } ] },
              'AP0031': { 'Records': [
                { 'AUDTORG': 'SAMLTD', 'CNTBTCH': 1, 'CNTENTR': 1, 'IDVEND': 'V100', 'NAMERMIT': 'Paper Supplies', 'AMTRMIT': 1000 },
                { 'AUDTORG': 'SAMLTD', 'CNTBTCH': 1, 'CNTENTR': 2, 'IDVEND': 'V200', 'NAMERMIT': 'Office Rent', 'AMTRMIT': 2000 },
                { 'AUDTORG': 'SAMLTD', 'CNTBTCH': 1, 'CNTENTR': 3, 'IDVEND': 'V300', 'NAMERMIT': 'Coffee', 'AMTRMIT': 200 },
                { 'AUDTORG': 'SAMLTD', 'CNTBTCH': 3, 'CNTENTR': 1, 'IDVEND': 'V300', 'NAMERMIT': 'Coffee', 'AMTRMIT': 200 } ] } } }");
        /// <summary>
        /// Settable, so tests can edit the text before Write saves it.
        /// </summary>
        public string Ini { get; set; }
        /// <summary>
        /// A new name per instance keeps tests apart on the shared server.
        /// </summary>
        public string Database { get; } = "WW" + Guid.NewGuid().ToString("N");

        /// <summary>
        /// Port 1 is the default for tests that run without the server.
        /// </summary>
        public TestData(int port = 1)
        {
            // SAMLTD has two levels with limits of 1500.50 and 100000. Its level 1 list repeats
            // JANE and has a space before ADMIN, and the final-approval address is padded with
            // spaces. SAMINC has one level with ADMIN only, and OTHER has no section.
            Ini = "[Settings]\nDatabaseConnection=" + Connection(port) +
                  "\nDatabaseConnectionTimeout=5\nAdminUser=" + Encrypt("ADMIN") + "\nAdminPassword=" + Encrypt("ADMIN") +
                  "\n[Email]\nServer=smtp.example.com\nPort=25\nEnableSSL=yes\nUser=mailer\nPassword=" + Encrypt("mail") + "\nFrom=ww@example.com" +
                  "\n[DocStar]\nServer=docstar.example.com" +
                  "\n[SAMLTD]\nApprovalLevels=2\nApprovalUsers1=" + Encrypt("JANE, ADMIN,JANE") + "\nApprovalUsers2=" + Encrypt("MARK") +
                  "\nApprovalLevelAmount1=1500.50\nApprovalLevelAmount2=100000\nApprovalCheckbox=2\nApprovalCheckboxAmount=250.75\nSubmitterCanApprove=no\nEmailFinalApproval= cfo@example.com \n" +
                  "[SAMINC]\nApprovalLevels=1\nApprovalUsers1=" + Encrypt("ADMIN") + "\n";
        }

        /// <summary>The INI's encrypted connection value for the stand-in server on the port.</summary>
        public string Connection(int port, string password = ";PWD=secret") => Encrypt("Server=127.0.0.1," + port + ";Database=" + Database + ";UID=sa" + password);

        /// <summary>
        /// Base64 of the UTF-8 bytes, so it can be reversed: Encrypt("ADMIN") gives "QURNSU4=".
        /// </summary>
        public static string Encrypt(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

        /// <summary>Writes the files and gives a context of the user over them, with the session the host would open.</summary>
        public Context Write(out IBusinessEntitySession session, string user = "ADMIN", bool writeIni = true)
        {
            // CreateDirectory also creates the parent folder and does nothing if the folders
            // exist, so Write can run more than once.
            System.IO.Directory.CreateDirectory(Path.Combine(Directory, "COMPANY"));
            if (writeIni)
            {
                File.WriteAllText(Path.Combine(Directory, "COMPANY", "WW.INI"), Ini);
            }
            var erpFile = Path.Combine(Directory, "erp.json");
            File.WriteAllText(erpFile, Erp.ToString());
            // The session reads the ERP file just written, so edits to Erp must come before Write.
            session = new BusinessEntitySession(erpFile);
            var container = new UnityContainer();
            // The only registration, mapping this tenant to the data folder.
            container.RegisterInstance<ILandlordRepository>(Landlord);
            return new Context { Container = container, TenantId = Tenant, ApplicationUserId = user, Company = "SAMLTD" };
        }

        public Guid Tenant { get; } = Guid.NewGuid();
        /// <summary>
        /// Builds a new repository on every read, each one mapping Tenant to Directory.
        /// </summary>
        public LandlordRepository Landlord => new LandlordRepository { [Tenant] = Directory };

        /// <summary>Writes the files and loads the module as the web host does; gives the host's context for the user.</summary>
        public Context Host(string user = "ADMIN", string company = "SAMLTD") => Host(out _, user, company);

        public Context Host(out WebHost host, string user = "ADMIN", string company = "SAMLTD")
        {
            // Write's own context is discarded; its session goes to the host, which builds the
            // context instead.
            Write(out var session);
            host = new WebHost(AppDomain.CurrentDomain.BaseDirectory, session, Landlord);
            return host.CreateContext(Tenant, user, company);
        }
    }
}
