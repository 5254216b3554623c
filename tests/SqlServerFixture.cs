/*
 * Runs a separate SQL Server process for the "sql" test collection. The constructor picks a free
 * loopback port, starts the server's DLL with dotnet and waits for its first line of output.
 * Dispose kills the process. Execute opens a connection to a named database on that port and runs
 * one statement.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace LansaTra.WW.Tests
{
    /// <summary>Starts the SQL Server stand-in on a free port of 127.0.0.1 with the approval database's schema.</summary>
    public class SqlServerFixture : IDisposable
    {
        private readonly Process _server;
        public int Port { get; }

        public SqlServerFixture()
        {
            // Port 0 lets the OS choose a free port; it is read and then released so the server
            // can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            // BaseDirectory ends in bin/<configuration>/<framework>/, so the parent folder's name
            // is the build configuration, used to find the server's matching build.
            var configuration = Path.GetFileName(Path.GetDirectoryName(bin.TrimEnd('/')));
            var dll = Path.GetFullPath(Path.Combine(bin, "../../../../stubs/SqlServer/bin", configuration, "net10.0/SqlServer.dll"));
            // A new folder for each run, so data left by an earlier run is not picked up.
            var data = Path.Combine(Path.GetTempPath(), "ww-sql-" + Guid.NewGuid().ToString("N"));
            _server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" {Port} \"{data}\" \"{Path.Combine(bin, "ApprovalDB.sql")}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // Blocks until the process writes a line, so the constructor returns only after the
            // server has printed its first output.
            _server.StandardOutput.ReadLine();
        }

        /// <summary>Runs SQL in a database of the stand-in, as the tests' own set-up.</summary>
        public void Execute(string database, string sql)
        {
            using (var connection = new SqlConnection($"Server=127.0.0.1,{Port};Database={database};UID=sa;PWD=secret"))
            {
                connection.Open();
                new SqlCommand(sql, connection).ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            _server.Kill();
        }
    }

    /// <summary>
    /// Classes marked [Collection("sql")] share one fixture instance, and xUnit does not run them
    /// in parallel with each other.
    /// </summary>
    [CollectionDefinition("sql")]
    public class SqlCollection : ICollectionFixture<SqlServerFixture> { }
}
