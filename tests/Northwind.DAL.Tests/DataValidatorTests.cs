/*
 * Checks that UpdateDifferent copies into target only the properties whose values differ in
 * source, and returns their names. Photo arrays with equal content count as unchanged, the Orders
 * collection keeps its reference, and _state is not copied.
 */
using Northwind.DAL.Common;
using Northwind.Model;
using Xunit;

namespace Northwind.DAL.Tests
{
    // The rule every DAL's Update rests on.
    public class DataValidatorTests
    {
        [Fact]
        public void UpdateDifferentCopiesOnlyChangedColumns()
        {
            var target = new Employees { EmployeeID = 5, LastName = "Buchanan", FirstName = "Steven", Photo = new byte[] { 1, 2 } };
            var source = new Employees { EmployeeID = 5, LastName = "Buchanan", FirstName = "Steve", Photo = new byte[] { 1, 2 }, _state = "modified" };
            var orders = target.Orders;

            Assert.Equal(new[] { "FirstName" }, DataValidator.UpdateDifferent(target, source));
            Assert.Equal("Steve", target.FirstName);
            Assert.Same(orders, target.Orders);
            Assert.Null(target._state);
        }
    }
}
