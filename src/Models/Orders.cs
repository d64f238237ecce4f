/*
 * Describes one order row for Entity Framework: who placed and handled it, three dates, the
 * freight charge, the shipping destination and the order's line items. As in Customers and
 * Employees, the properties just store values, with no base class and no change notification. Key
 * values such as CustomerID, EmployeeID and ShipVia sit beside the navigation properties Customer,
 * Employee and Shipper. No attribute in the class links any of these pairs. Each of those key
 * values is nullable or a string, so an order can exist without any of them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Northwind.Model
{
    public class Orders
    {
        private int _orderID;
        private string _customerId;
        private int? _employeeId;
        private DateTime? _orderDate;
        private DateTime? _requiredDate;
        private DateTime? _shippedDate;
        private int? _shipVia;
        private decimal? _freight;
        private string _shipName;
        private string _shipAddress;
        private string _shipCity;
        private string _shipRegion;
        private string _shipPostalCode;
        private string _shipCountry;
        private Customers _customer;
        private Employees _employee;
        private ICollection<OrderDetails> _orderDetails;
        private Shippers _shipper;

        /// <summary>
        /// Only Order_Details is created here; Customer, Employee and Shipper stay null until they
        /// are assigned or loaded.
        /// </summary>
        public Orders()
        {
            Order_Details = new HashSet<OrderDetails>();
        }

        public int OrderID
        {
            get { return _orderID; }
            set { _orderID = value; }
        }

        /// <summary>
        /// Uses the same five-character limit as Customers.CustomerID, so any key that passes
        /// validation there also fits here.
        /// </summary>
        [StringLength(5)]
        public string CustomerID
        {
            get { return _customerId; }
            set { _customerId = value; }
        }

        public int? EmployeeID
        {
            get { return _employeeId; }
            set { _employeeId = value; }
        }

        public DateTime? OrderDate
        {
            get { return _orderDate; }
            set { _orderDate = value; }
        }

        public DateTime? RequiredDate
        {
            get { return _requiredDate; }
            set { _requiredDate = value; }
        }

        /// <summary>
        /// All three dates are nullable, so a new order starts with ShippedDate null. No rule here
        /// orders the dates, so a RequiredDate earlier than OrderDate is accepted.
        /// </summary>
        public DateTime? ShippedDate
        {
            get { return _shippedDate; }
            set { _shippedDate = value; }
        }

        public int? ShipVia
        {
            get { return _shipVia; }
            set { _shipVia = value; }
        }

        /// <summary>
        /// decimal avoids binary rounding, so 0.1m plus 0.2m is exactly 0.3m. The SQL Server money
        /// column stores four decimal places.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal? Freight
        {
            get { return _freight; }
            set { _freight = value; }
        }

        [StringLength(40)]
        public string ShipName
        {
            get { return _shipName; }
            set { _shipName = value; }
        }

        [StringLength(60)]
        public string ShipAddress
        {
            get { return _shipAddress; }
            set { _shipAddress = value; }
        }
        [StringLength(15)]
        public string ShipCity
        {
            get { return _shipCity; }
            set { _shipCity = value; }
        }
        [StringLength(15)]
        public string ShipRegion
        {
            get { return _shipRegion; }
            set { _shipRegion = value; }
        }

        [StringLength(10)]
        public string ShipPostalCode
        {
            get { return _shipPostalCode; }
            set { _shipPostalCode = value; }
        }

        [StringLength(15)]
        public string ShipCountry
        {
            get { return _shipCountry; }
            set { _shipCountry = value; }
        }

        public virtual Customers Customer
        {
            get { return _customer; }
            set { _customer = value; }
        }

        public virtual Employees Employee
        {
            get { return _employee; }
            set { _employee = value; }
        }

        /// <summary>
        /// The property name uses an underscore, unlike its OrderDetails element type. Products
        /// uses the same property name for its own line items.
        /// </summary>
        public virtual ICollection<OrderDetails> Order_Details
        {
            get { return _orderDetails; }
            set { _orderDetails = value; }
        }

        public virtual Shippers Shipper
        {
            get { return _shipper; }
            set { _shipper = value; }
        }

        /// <summary>
        /// Batch state read by the DAL's Save(IList): "added", "modified" or "removed"; not a column.
        /// </summary>
        [NotMapped]
        public string _state { get; set; }
    }
}
