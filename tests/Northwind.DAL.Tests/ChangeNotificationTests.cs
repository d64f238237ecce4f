/*
 * Tests that model classes raise PropertyChanged only when a setter receives a value that differs
 * from the current one. Each test subscribes through Listen after the object initializer has set
 * the starting values, so those assignments are not recorded. It then mixes same-value and
 * new-value assignments and compares the recorded property names, in order, with the expected
 * list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Northwind.Model;
using Xunit;

namespace Northwind.DAL.Tests
{
    // Job 10: models derived from Entity raise PropertyChanged only on a real change.
    public class ChangeNotificationTests
    {
        /// <summary>
        /// Returns a list that the handler keeps filling as events fire, so the caller reads it
        /// after making the assignments.
        /// </summary>
        private static List<string> Listen(INotifyPropertyChanged model)
        {
            var names = new List<string>();
            model.PropertyChanged += (s, e) => names.Add(e.PropertyName);
            return names;
        }

        [Fact]
        public void CategoriesNotifiesOnlyRealChanges()
        {
            var category = new Categories { CategoryName = "Beverages" };
            var names = Listen(category);

            category.CategoryName = "Beverages";
            // The new value differs only by case, and the expected list shows that this still
            // counts as a change.
            category.CategoryName = "beverages";
            category.Picture = new byte[] { 1 };
            category.Products = category.Products;

            Assert.Equal(new[] { "CategoryName", "Picture" }, names);
        }

        [Fact]
        public void ProductsNotifiesOnlyRealChanges()
        {
            var product = new Products { SupplierID = null, ReorderLevel = 5 };
            var names = Listen(product);

            product.SupplierID = null;
            product.ReorderLevel = 5;
            product.ReorderLevel = 6;
            product.UnitPrice = 18m;
            // 18.00m equals 18m as a decimal, so no second UnitPrice event is expected.
            product.UnitPrice = 18.00m;
            product.Discontinued = true;

            Assert.Equal(new[] { "ReorderLevel", "UnitPrice", "Discontinued" }, names);
        }

        [Fact]
        public void SuppliersNotifiesOnlyRealChanges()
        {
            var supplier = new Suppliers { CompanyName = "acme" };
            var names = Listen(supplier);

            supplier.CompanyName = "acme";
            supplier.CompanyName = "Acme";
            supplier.Region = null;
            supplier.SupplierID = 3;

            Assert.Equal(new[] { "CompanyName", "SupplierID" }, names);
        }
    }
}
