/*
 * Exercises the static DBUtil helpers directly against the test database: inserts and updates
 * through Execute with Hashtable parameters, reads through Select, GetDataTable and GetDataReader,
 * paging with a total, error reporting through GetLastError, and connection handling. The database
 * collection keeps these tests from running alongside the other database tests. One test changes
 * the shared static connectionString and restores it in finally, so the tests that follow use the
 * usual string.
 */
using System.Collections;
using Northwind.DAL.Common;
using Xunit;

namespace Northwind.DAL.Tests
{
    // Job 9: DBUtil used directly.
    [Collection("database")]
    public class DBUtilTests
    {
        [Fact]
        public void SelectsReadsAndPages()
        {
            // Parameter keys are given both with and without the @ prefix, and both forms must
            // bind, since each insert must report one affected row.
            foreach (var region in new[] { (41, "Util A"), (42, "Util B"), (43, "Util C") })
                Assert.Equal(1, DBUtil.Execute("INSERT INTO Region (RegionID, RegionDescription) VALUES (@id, @name)", new Hashtable { { "@id", region.Item1 }, { "name", region.Item2 } }));
            const string utilRegions = "SELECT RegionID, RegionDescription FROM Region WHERE RegionDescription LIKE 'Util%'";

            Assert.Equal(3, DBUtil.Select(utilRegions).Count);
            Assert.Equal("Util B", DBUtil.Select("SELECT RegionDescription FROM Region WHERE RegionID = @id", new Hashtable { { "@id", 42 } })[0]["RegionDescription"]);
            int total;
            // Three Util rows are ordered by RegionID, and arguments 2 and 1 must return only the
            // row with 43, while total still counts all three.
            ArrayList page = DBUtil.Select(utilRegions + " ORDER BY RegionID", 2, 1, out total);
            Assert.Equal(3, total);
            Assert.Equal(43, ((Hashtable)Assert.Single(page))["RegionID"]);
            Assert.Equal(3, DBUtil.GetDataTable(utilRegions).Rows.Count);
            using (var reader = DBUtil.GetDataReader("SELECT RegionDescription FROM Region WHERE RegionID = 41"))
            {
                Assert.True(reader.Read());
                Assert.Equal("Util A", reader.GetString(0));
            }
            Assert.Equal(43, Assert.Single(DBUtil.GetPages(2, 1, utilRegions, " ORDER BY RegionID"))["RegionID"]);
        }

        [Fact]
        public void ExecuteReturnsTheRowCountOfAnUpdate()
        {
            Assert.Equal(1, DBUtil.Execute("INSERT INTO Shippers (CompanyName, Phone) VALUES ('Rows Ltd', '1')"));
            Assert.Equal(1, DBUtil.Execute("UPDATE Shippers SET Phone = @phone WHERE CompanyName = 'Rows Ltd'", new Hashtable { { "phone", "555-0100" } }));
            Assert.Equal("555-0100", DBUtil.Select("SELECT Phone FROM Shippers WHERE CompanyName = 'Rows Ltd'")[0]["Phone"]);
        }

        [Fact]
        public void ExecuteOfAMissingColumnReturnsZeroWithTheEngineMessage()
        {
            // A failing statement does not throw here: Execute reports 0, and GetLastError carries
            // the database message naming the column.
            Assert.Equal(0, DBUtil.Execute("UPDATE Shippers SET NoSuchColumn = 1"));
            Assert.Contains("NoSuchColumn", DBUtil.GetLastError());
        }

        [Fact]
        public void ReadersDoNotShareOneConnection()
        {
            // Both readers stay open at the same time, which needs each call to hold its own
            // connection.
            using (var first = DBUtil.GetDataReader("SELECT 1"))
            using (var second = DBUtil.GetDataReader("SELECT 2"))
            {
                Assert.True(first.Read() && second.Read());
                Assert.Equal(3, first.GetInt32(0) + second.GetInt32(0));
            }
        }

        [Fact]
        public void AFailedGetPagesGivesItsConnectionBack()
        {
            string connectionString = DBUtil.connectionString;
            // The pool is limited to one connection with a short timeout. If the failed GetPages
            // kept its connection, the next GetDataReader would wait for the pool and fail after
            // three seconds.
            DBUtil.connectionString += ";Max Pool Size=1;Connect Timeout=3";
            try
            {
                int total;
                Assert.Throws<System.Data.SqlClient.SqlException>(() => DBUtil.GetPages(2, 0, "SELECT * FROM Region", "SELECT NoSuchColumn FROM Region", " ORDER BY RegionID", out total));
                using (var reader = DBUtil.GetDataReader("SELECT 1"))
                    Assert.True(reader.Read());
            }
            finally
            {
                DBUtil.connectionString = connectionString;
            }
        }
    }
}
