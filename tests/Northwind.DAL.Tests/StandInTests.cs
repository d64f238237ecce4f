using System.Collections;
using System.Collections.Generic;
using Northwind.DAL.Common;
using Northwind.Model;
using Xunit;

namespace Northwind.DAL.Tests
{
    // The library reaches the stand-in through EF and through DBUtil.
    [Collection("database")]
    public class StandInTests
    {
        [Fact]
        public void AdminInsertThenGetOneReadsTheNewIdentity()
        {
            var dal = new AdminDAL();
            var admin = new Admin { Name = "root", PassWord = "secret", Logins = 0 };

            Assert.True(dal.Insert(admin), dal.GetLastError());
            Assert.True(admin.ID > 0);
            var read = dal.GetOne(admin.ID);
            Assert.Equal("root", read.Name);
            Assert.Equal("secret", read.PassWord);
        }

        [Fact]
        public void CustomersGetPagesPagesThreeCustomersByTwo()
        {
            var dal = new CustomersDAL();
            foreach (var id in new[] { "PGA", "PGB", "PGC" })
                Assert.True(dal.Insert(new Customers { CustomerID = id, CompanyName = "Page " + id }), dal.GetLastError());

            Hashtable page = dal.GetPages(2, 0, "[me].[CustomerID] LIKE 'PG%'", true, "CustomerID", 0);
            var rows = (IList<Hashtable>)page["data"];
            Assert.Equal(3, page["total"]);
            Assert.Equal(new[] { "PGA", "PGB" }, new[] { rows[0]["CustomerID"], rows[1]["CustomerID"] });

            rows = (IList<Hashtable>)dal.GetPages(2, 1, "[me].[CustomerID] LIKE 'PG%'", true, "CustomerID", 3)["data"];
            Assert.Equal("PGC", Assert.Single(rows)["CustomerID"]);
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
            Assert.Equal(0, DBUtil.Execute("UPDATE Shippers SET NoSuchColumn = 1"));
            Assert.Contains("NoSuchColumn", DBUtil.GetLastError());
        }
    }
}
