/*
 * Drives the per-table DAL classes the way a caller would: admin sign-in and password change,
 * batch saves driven by each model's _state, LINQ and string-expression queries, SQL-fragment
 * queries that return models or DataTables, paging with totals, and the messages and log entries
 * left by refused saves. Each test reads failures back through the DAL's GetLastError and also
 * passes it as the assertion message, so a failing step shows its cause. Each test inserts rows
 * with its own names or keys and filters on them, so other data in the shared database does not
 * change the counts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using Northwind.Model;
using Xunit;

namespace Northwind.DAL.Tests
{
    // Jobs 1, 2 and 4 to 8, as a caller of the library uses them.
    [Collection("database")]
    public class JobTests
    {
        [Fact]
        public void AdminSignsInWithNameAndPassword()
        {
            var dal = new AdminDAL();
            Assert.True(dal.Insert(new Admin { Name = "signin", PassWord = "s3cret" }), dal.GetLastError());

            // Exists returns the matching Admin or null; when it returns null, the expected error
            // text is left in GetLastError.
            Assert.Equal("signin", dal.Exists("signin", "s3cret").Name);
            Assert.Null(dal.Exists("signin", "wrong"));
            Assert.Equal("登录账号错误", dal.GetLastError());
            Assert.Equal("s3cret", dal.GetOneByName("signin").PassWord);
            Assert.Null(dal.GetOneByName("nobody"));
            Assert.Equal("找不到用户nobody", dal.GetLastError());
        }

        [Fact]
        public void AdminChangesPasswordOnlyWithTheCurrentOne()
        {
            var dal = new AdminDAL();
            Assert.True(dal.Insert(new Admin { Name = "chpwd", PassWord = "old" }), dal.GetLastError());

            // A wrong current password must leave the stored password unchanged, as the later
            // Exists checks confirm.
            Assert.False(dal.ChengedPwd("chpwd", "guess", "new"));
            Assert.Equal("原密码可能有错误，找不到匹配的用户", dal.GetLastError());
            Assert.True(dal.ChengedPwd("chpwd", "old", "new"), dal.GetLastError());
            Assert.Null(dal.Exists("chpwd", "old"));
            Assert.NotNull(dal.Exists("chpwd", "new"));
        }

        [Fact]
        public void BatchSaveAddsModifiesAndRemovesByState()
        {
            var dal = new ShippersDAL();
            var kept = new Shippers { CompanyName = "Batch Keep" };
            var dropped = new Shippers { CompanyName = "Batch Drop" };
            Assert.True(dal.Insert(kept) && dal.Insert(dropped), dal.GetLastError());
            kept.CompanyName = "Batch Kept";
            kept._state = "modified";
            dropped._state = "removed";
            var added = new Shippers { CompanyName = "Batch New", _state = "added" };

            // Save acts on each item by its _state: the modified row is renamed, the removed row
            // is deleted and the added row is inserted.
            Assert.True(dal.Save(new List<Shippers> { kept, dropped, added }), dal.GetLastError());
            Assert.Equal(new[] { "Batch Kept", "Batch New" }, dal.GetList(s => s.CompanyName.StartsWith("Batch")).Select(s => s.CompanyName).OrderBy(n => n));
            // A successful save clears _state, so saving the same list again finds nothing to do,
            // reports that, and leaves the two rows in place.
            Assert.Null(added._state);
            Assert.False(dal.Save(new List<Shippers> { kept, dropped, added }));
            Assert.Equal("没有需要更新的数据", dal.GetLastError());
            Assert.Equal(2, dal.GetList(s => s.CompanyName.StartsWith("Batch")).Count);

            var unnamed = new Shippers { _state = "added" };
            Assert.False(dal.Save(new List<Shippers> { unnamed }));
            // A refused save keeps _state as added, so the same object can be corrected and saved
            // again.
            Assert.Equal("added", unnamed._state);
            unnamed.CompanyName = "Batch Retry";
            Assert.True(dal.Save(new List<Shippers> { unnamed }), dal.GetLastError());

            Assert.False(dal.Save(new List<Shippers>()));
            Assert.Equal("要保存的对象为null或者数量为0", dal.GetLastError());
            Assert.False(dal.Save(new List<Shippers> { new Shippers { CompanyName = "No state" } }));
            Assert.Equal("没有需要更新的数据", dal.GetLastError());
        }

        [Fact]
        public void LinqQueriesFilterOrderTakeAndProject()
        {
            var dal = new EmployeesDAL();
            foreach (var name in new[] { "Linq1", "Linq2", "Linq3" })
                Assert.True(dal.Insert(new Employees { LastName = name, FirstName = "F" + name.Substring(4) }), dal.GetLastError());

            Assert.Equal(3, dal.GetList(e => e.LastName.StartsWith("Linq")).Count);
            // With a take of 2 and only a key selector, the order is descending, which gives Linq3
            // and then Linq2.
            Assert.Equal(new[] { "Linq3", "Linq2" }, dal.GetList(2, e => e.LastName.StartsWith("Linq"), e => e.LastName).Select(e => e.LastName));
            // With 0 and the trailing true, the test expects a single row, Linq1.
            Assert.Equal("Linq1", Assert.Single(dal.GetList(0, e => e.LastName.StartsWith("Linq"), e => e.LastName, true)).LastName);
            Assert.Equal("F2", Assert.Single(dal.GetList("LastName == \"Linq2\"")).FirstName);

            // The projection new(EmployeeID, LastName) fills only those properties, so FirstName
            // stays null on every result.
            var projected = dal.GetList(2, "new(EmployeeID, LastName)", "LastName.StartsWith(\"Linq\")", "LastName desc");
            Assert.Equal(new[] { "Linq3", "Linq2" }, projected.Select(e => e.LastName));
            Assert.All(projected, e => Assert.Null(e.FirstName));
        }

        [Fact]
        public void SqlQueriesReadModelsAndTables()
        {
            var dal = new OrdersDAL();
            Assert.True(dal.Insert(new Orders { CustomerID = "SQLQ", OrderDate = new DateTime(1996, 7, 4), Freight = 32.38m, ShipName = "Vins" }), dal.GetLastError());
            Assert.True(dal.Insert(new Orders { CustomerID = "SQLQ", OrderDate = new DateTime(1996, 7, 5), Freight = 11.61m, ShipName = "Toms" }), dal.GetLastError());

            // The where and order strings name columns through the [me] prefix. Ordering by
            // Freight descending with a top count of 1 yields the 32.38 order.
            var top = Assert.Single(dal.GetListUseSQL("[me].[CustomerID] = 'SQLQ'", "[me].[Freight] desc", 1));
            Assert.Equal(32.38m, top.Freight);
            Assert.Equal(new DateTime(1996, 7, 4), top.OrderDate);
            // Ascending by Freight puts the 11.61 row before the 32.38 row, so ShipName reads Toms
            // and then Vins.
            DataTable table = dal.GetTableUseSQL(0, "ShipName, Freight", "CustomerID = 'SQLQ'", "Freight");
            Assert.Equal(new object[] { "Toms", "Vins" }, table.Rows.Cast<DataRow>().Select(r => r["ShipName"]));
        }

        [Fact]
        public void GetTableUseSqlSelectsEveryColumnWithoutASelector()
        {
            Assert.True(new CustomersDAL().Insert(new Customers { CustomerID = "TBL", CompanyName = "Table Co" }));
            Assert.True(new RegionDAL().Insert(new Region { RegionID = 31, RegionDescription = "Table" }));

            // An empty or a null column list must still select every column, so CompanyName and
            // RegionDescription are present without being named.
            Assert.Equal("Table Co", new CustomersDAL().GetTableUseSQL(0, "", "CustomerID = 'TBL'", null).Rows[0]["CompanyName"]);
            Assert.Equal("Table", new RegionDAL().GetTableUseSQL(0, null, "RegionID = 31", null).Rows[0]["RegionDescription"]);
        }

        [Fact]
        public void GetPageReturnsOnePageAndTheTotal()
        {
            var dal = new TerritoriesDAL();
            foreach (var id in new[] { "PG1", "PG2", "PG3" })
                Assert.True(dal.Insert(new Territories { TerritoryID = id, TerritoryDescription = "Paged", RegionID = 9 }), dal.GetLastError());
            int total;

            // false orders by TerritoryID descending, giving PG3, PG2, PG1. With pages of two,
            // page index 1 holds only PG1, while total counts all three.
            Assert.Equal("PG1", Assert.Single(dal.GetPage(2, 1, "RegionID == 9", false, "TerritoryID", out total)).TerritoryID);
            Assert.Equal(3, total);
        }

        [Fact]
        public void GetPagesPagesThreeCustomersByTwo()
        {
            var dal = new CustomersDAL();
            foreach (var id in new[] { "PGA", "PGB", "PGC" })
                Assert.True(dal.Insert(new Customers { CustomerID = id, CompanyName = "Page " + id }), dal.GetLastError());

            // Page size 2, index 0, ascending by CustomerID gives PGA and PGB. The result
            // Hashtable carries the rows under data and the count under total.
            Hashtable page = dal.GetPages(2, 0, "[me].[CustomerID] LIKE 'PG%'", true, "CustomerID", 0);
            var rows = (IList<Hashtable>)page["data"];
            Assert.Equal(3, page["total"]);
            Assert.Equal(new[] { "PGA", "PGB" }, rows.Select(r => r["CustomerID"]));

            // Here the last argument is 3, the total from the first call, and the total must still
            // come back as 3.
            page = dal.GetPages(2, 1, "[me].[CustomerID] LIKE 'PG%'", true, "CustomerID", 3);
            Assert.Equal("PGC", Assert.Single((IList<Hashtable>)page["data"])["CustomerID"]);
            Assert.Equal(3, page["total"]);
        }

        [Fact]
        public void RefusedSavesReportWhyAndAreLogged()
        {
            var dal = new CustomersDAL();
            // The log is deleted first, so the Contains checks below see only what this test
            // writes to today's file.
            string log = Path.Combine(ConfigurationManager.AppSettings["WebRoot"], "oa", "_Error", DateTime.Now.ToString("yyyyMMdd") + ".log");
            if (File.Exists(log)) File.Delete(log);

            Assert.False(dal.Insert(new Customers { CustomerID = "NONAM" }));
            Assert.Equal("属性CompanyName错误：The نام شرکت field is required.", dal.GetLastError());
            Assert.Contains(dal.GetLastError(), File.ReadAllText(log));
            // With a name as the fourth argument, the entry goes to a subfolder of that name
            // beside the day's log file.
            Assert.True(Common.LogHelper.CreateLog("Acme only", "JobTests", "", "Acme"));
            Assert.Contains("Acme only", File.ReadAllText(Path.Combine(Path.GetDirectoryName(log), "Acme", Path.GetFileName(log))));

            // Each refused call leaves its own message in GetLastError: an unknown key for Update
            // and Delete, a null model, an empty key, and UpdateForm without a list of property
            // names.
            Assert.False(dal.Update(new Customers { CustomerID = "GHOST", CompanyName = "Nobody" }));
            Assert.Contains("target record not found", dal.GetLastError());
            Assert.False(dal.Delete("GHOST"));
            Assert.Equal("没有找到CustomerID=GHOST记录", dal.GetLastError());
            Assert.False(dal.Insert(null));
            Assert.Equal("要保存的对象为null", dal.GetLastError());
            Assert.False(dal.Delete(""));
            Assert.Equal("参数为空值", dal.GetLastError());
            Assert.False(dal.UpdateForm(new Customers { CustomerID = "GHOST" }));
            Assert.Equal("没有指订要修改的属性名称集合", dal.GetLastError());
        }
    }
}
