using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using SqlServerStandIn;
using Xunit;

namespace Northwind.DAL.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in once for the tests that need a database, on the port named
    /// in the ConnectionString setting, from src/Northwind.sql.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        private readonly TdsServer server;

        public StandIn()
        {
            var settings = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);
            int port = int.Parse(settings.DataSource.Split(',')[1]);
            server = new TdsServer(port, Path.Combine(AppContext.BaseDirectory, "Northwind.sql"));
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }

    [CollectionDefinition("database")]
    public class DatabaseCollection : ICollectionFixture<StandIn> { }
}
