/*
 * Opens a SQL Server connection to the approval database from the approval settings, keeps it in a
 * field and closes it again on request. Connect must come before Disconnect, and callers such as
 * WithDatabase pair the two in a try/finally so that each connection is closed once its work is
 * done.
 */
using System.Data.SqlClient;
using Sage.CA.SBS.ERP.Sage300.Common.Models;
using LansaTra.WW.Models;

namespace LansaTra.WW.BusinessRepository
{
    /// <summary>
    /// The approval database, reached as a SqlConnection from the settings' server, database, login,
    /// password and connection timeout.
    /// </summary>
    public class ApprovalDB
    {
        private readonly Context _context;
        private readonly GeneralSettings _settings;
        private SqlConnection _connection;

        public ApprovalDB(Context context, GeneralSettings settings)
        {
            _context = context;
            _settings = settings;
        }

        public SqlConnection Connect()
        {
            var builder = new SqlConnectionStringBuilder
            {
                DataSource = _settings.ApprovalDBServer,
                InitialCatalog = _settings.ApprovalDBDatabase,
                UserID = _settings.ApprovalDBLogin,
                Password = _settings.ApprovalDBPassword
            };
            // A timeout of zero or less leaves the builder's default in place.
            if (_settings.ApprovalDBConnectionTimeout > 0)
            {
                builder.ConnectTimeout = _settings.ApprovalDBConnectionTimeout;
            }
            _connection = new SqlConnection(builder.ConnectionString);
            _connection.Open();
            return _connection;
        }

        public void Disconnect()
        {
            // The null-conditional call lets Disconnect run even when Connect never got as far as
            // creating a connection.
            _connection?.Close();
            _connection = null;
        }
    }
}
