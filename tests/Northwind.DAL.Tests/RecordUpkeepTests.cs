/*
 * Runs the same record lifecycle against every table's DAL through data-driven theories. Tables
 * yields one Table description per DAL, and the tests call the DAL through dynamic because the DAL
 * and model types differ per case. The reflection helpers Get and Set read and write properties by
 * name. RecordUpkeep inserts three records, then reads, saves, updates, form-updates and deletes
 * them. SqlQueriesReadTheRecord checks that the SQL query and paging methods find one inserted
 * record by its key, then deletes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Northwind.Model;
using Xunit;

namespace Northwind.DAL.Tests
{
    // Job 3 through each table's DAL, and the SQL queries and paging (jobs 6 and 7), whose SQL each
    // DAL writes with its own column list.
    [Collection("database")]
    public class RecordUpkeepTests
    {
        /// <summary>
        /// Describes one theory case: which DAL to call, how to build its models, which key values
        /// to use, and which property to change and check.
        /// </summary>
        public class Table
        {
            public object Dal;
            public Func<object, object> Make; // a new record with the given key (ignored where the database numbers it)
            public string Key;
            public object[] Keys;            // the "empty" key that makes Save insert, then two caller keys
            public string Field;
            public object Value;
            /// <summary>
            /// Names each theory case after its DAL type.
            /// </summary>
            public override string ToString() { return Dal.GetType().Name; }
        }

        /// <summary>
        /// Used for tables whose database assigns the key: Make ignores the value, and a key of 0
        /// counts as empty, so Save inserts.
        /// </summary>
        private static readonly object[] Numbered = { 0, 0, 0 };

        public static IEnumerable<object[]> Tables()
        {
            yield return new object[] { new Table { Dal = new AdminDAL(), Key = "ID", Keys = Numbered, Field = "Name", Value = "renamed",
                Make = k => new Admin { Name = "keeper", PassWord = "pw" } } };
            yield return new object[] { new Table { Dal = new CustomersDAL(), Key = "CustomerID", Keys = new object[] { "", "UPK1", "UPK2" }, Field = "CompanyName", Value = "Renamed Co",
                Make = k => new Customers { CustomerID = (string)k, CompanyName = "Upkeep Co" } } };
            yield return new object[] { new Table { Dal = new EmployeesDAL(), Key = "EmployeeID", Keys = Numbered, Field = "LastName", Value = "Leverling",
                Make = k => new Employees { LastName = "Peacock", FirstName = "Margaret", BirthDate = new DateTime(1937, 9, 19) } } };
            yield return new object[] { new Table { Dal = new OrderDetailsDAL(), Key = "OrderID", Keys = new object[] { 0, 20001, 20002 }, Field = "Quantity", Value = (short)7,
                Make = k => new OrderDetails { OrderID = (int)k, ProductID = 11, UnitPrice = 14m, Quantity = 12, Discount = 0.05f } } };
            yield return new object[] { new Table { Dal = new OrdersDAL(), Key = "OrderID", Keys = Numbered, Field = "ShipCity", Value = "Lyon",
                Make = k => new Orders { CustomerID = "VINET", OrderDate = new DateTime(1996, 7, 4), Freight = 32.38m, ShipCity = "Reims" } } };
            yield return new object[] { new Table { Dal = new ProductsDAL(), Key = "ProductID", Keys = Numbered, Field = "ProductName", Value = "Chang",
                Make = k => new Products { ProductName = "Chai", UnitPrice = 18m, UnitsInStock = 39, Discontinued = false } } };
            yield return new object[] { new Table { Dal = new RegionDAL(), Key = "RegionID", Keys = new object[] { 0, 21, 22 }, Field = "RegionDescription", Value = "Southern",
                Make = k => new Region { RegionID = (int)k, RegionDescription = "Eastern" } } };
            yield return new object[] { new Table { Dal = new ShippersDAL(), Key = "ShipperID", Keys = Numbered, Field = "CompanyName", Value = "United Package",
                Make = k => new Shippers { CompanyName = "Speedy Express", Phone = "(503) 555-9831" } } };
            yield return new object[] { new Table { Dal = new SuppliersDAL(), Key = "SupplierID", Keys = Numbered, Field = "City", Value = "Manchester",
                Make = k => new Suppliers { CompanyName = "Exotic Liquids", ContactName = "Charlotte Cooper", Address = "49 Gilbert St.", City = "London", Country = "UK", Phone = "(171) 555-2222" } } };
            yield return new object[] { new Table { Dal = new TerritoriesDAL(), Key = "TerritoryID", Keys = new object[] { "", "01581", "01730" }, Field = "TerritoryDescription", Value = "Bedford",
                Make = k => new Territories { TerritoryID = (string)k, TerritoryDescription = "Westboro", RegionID = 1 } } };
        }

        private static object Get(object model, string property) { return model.GetType().GetProperty(property).GetValue(model); }
        private static void Set(object model, string property, object value) { model.GetType().GetProperty(property).SetValue(model, value); }

        [Theory]
        [MemberData(nameof(Tables))]
        public void RecordUpkeep(Table table)
        {
            dynamic dal = table.Dal;
            // saved gets Keys[0], the empty key, so Save must insert it, while first and second
            // get the two caller keys.
            dynamic first = table.Make(table.Keys[1]), second = table.Make(table.Keys[2]), saved = table.Make(table.Keys[0]);

            Assert.True(dal.Insert(first), dal.GetLastError());
            Assert.True(dal.Save(second), dal.GetLastError()); // new key: Save inserts
            Assert.True(dal.Save(saved), dal.GetLastError()); // empty key: Save inserts
            // The key is read after Insert, so for numbered tables it is the key the database
            // assigned, and it must differ from the second record's key.
            object key = Get(first, table.Key);
            Assert.NotEqual(Get(first, table.Key), Get(second, table.Key));
            // Projects only the key column, with no filter or order, and expects the first
            // record's key among the results.
            Assert.Contains(key, ((IEnumerable<object>)dal.GetList(0, "new(" + table.Key + ")", "", "")).Select(m => Get(m, table.Key)));

            // The cast to dynamic makes the GetOne overload be chosen at run time from the key's
            // actual type, string or int, not from object.
            dynamic read = dal.GetOne((dynamic)key);
            Assert.Equal(Get(first, table.Field), Get(read, table.Field));

            Set(read, table.Field, table.Value);
            Assert.True(dal.Save(read), dal.GetLastError()); // known key: Save updates
            Assert.Equal(table.Value, Get(dal.GetOne((dynamic)key), table.Field));

            // Restores the original value, so the following Update has a real change to write and
            // then read back.
            Set(read, table.Field, Get(first, table.Field));
            Assert.True(dal.Update(read), dal.GetLastError());
            Assert.Equal(Get(first, table.Field), Get(dal.GetOne((dynamic)key), table.Field));

            // A fresh model from Make gets the stored key and the new value. UpdateForm is given
            // that field's name in its list, and only that field is checked afterwards.
            dynamic form = table.Make(key);
            Set(form, table.Key, key);
            Set(form, table.Field, table.Value);
            Assert.True(dal.UpdateForm(form, new[] { table.Field }), dal.GetLastError());
            Assert.Equal(table.Value, Get(dal.GetOne((dynamic)key), table.Field));

            Assert.True(dal.Delete(key.ToString()), dal.GetLastError());
            Assert.Null(dal.GetOne((dynamic)key));
            // A comma-separated key list with leading and trailing commas must delete both
            // remaining records.
            Assert.True(dal.Delete("," + Get(second, table.Key) + "," + Get(saved, table.Key) + ","), dal.GetLastError());
            Assert.Null(dal.GetOne((dynamic)Get(second, table.Key)));
            Assert.Null(dal.GetOne((dynamic)Get(saved, table.Key)));
        }

        [Theory]
        [MemberData(nameof(Tables))]
        public void SqlQueriesReadTheRecord(Table table)
        {
            dynamic dal = table.Dal;
            dynamic record = table.Make(table.Keys[2]);
            Assert.True(dal.Insert(record), dal.GetLastError());
            object key = Get(record, table.Key);
            // The key is quoted even when it is numeric. GetListUseSQL and GetPages are given the
            // filter with the [me]. prefix, and GetTableUseSQL is given the bare form.
            string keySql = table.Key + " = '" + key + "'";

            Assert.Equal(key, Get(Assert.Single(dal.GetListUseSQL("[me]." + keySql, table.Key, 1)), table.Key));
            Assert.Equal(key, ((DataRow)Assert.Single(((DataTable)dal.GetTableUseSQL(1, "*", keySql, null)).Rows))[table.Key]);
            Assert.Equal(key, Assert.Single((IList<Hashtable>)dal.GetPages(10, 0, "[me]." + keySql, true, table.Key, 0)["data"])[table.Key]);

            // Keys[2] is also the key that RecordUpkeep saves, so the record is deleted here to
            // keep that key free.
            Assert.True(dal.Delete(key.ToString()), dal.GetLastError());
        }
    }
}
