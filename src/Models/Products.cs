/*
 * Holds one product row for Entity Framework, with its price, stock counts, discontinued flag and
 * links to a category, a supplier and order lines. Like Categories, it derives from Entity. Every
 * setter returns early when the new value equals the old one; otherwise it stores the value and
 * calls the inherited NotifyPropertyChanged. The equality test depends on the type: numbers,
 * nullable numbers and strings are compared by value, while navigation properties and collections
 * are compared by reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using GenericCodes.Core.Entities;


namespace Northwind.Model
{
    public class Products : Entity
    {
        private int _productID;
        private string _productName;
        private int? _supplierID;
        private int? _categoryID;
        private string _quantityPerUnit;
        private decimal? _unitPrice;
        private short? _unitsInStock;
        private short? _unitsOnOrder;
        private short? _reorderLevel;
        private bool _discontinued;
        private Categories _category;
        private ICollection<OrderDetails> _orderDetails;
        private Suppliers _supplier;

        public Products()
        {
            // This assigns through the setter, so the collection starts empty rather than null,
            // and one change notification fires while the object is built.
            Order_Details = new HashSet<OrderDetails>();
        }

        public int ProductID
        {
            get { return _productID; }
            set
            {
                if (Equals(_productID, value)) return;
                _productID = value;
                NotifyPropertyChanged();
            }
        }

        [StringLength(40)]
        [Required]
        public string ProductName
        {
            get { return _productName; }
            set
            {
                // String == compares contents ordinally, just like the string.Equals calls
                // elsewhere, so changing "Chai" to "chai" notifies.
                if (_productName == value) return;
                _productName = value;
                NotifyPropertyChanged();
            }
        }

        public int? SupplierID
        {
            get { return _supplierID; }
            set
            {
                // This is the lifted == on int?: null == null is true and returns early, while
                // null to 3 or 3 to null counts as a change.
                if (_supplierID == value) return;
                _supplierID = value;
                NotifyPropertyChanged();
            }
        }

        public int? CategoryID
        {
            get { return _categoryID; }
            set
            {
                if (_categoryID == value) return;
                _categoryID = value;
                NotifyPropertyChanged();
            }
        }

        [StringLength(20)]
        public string QuantityPerUnit
        {
            get { return _quantityPerUnit; }
            set
            {
                if (string.Equals(_quantityPerUnit, value, StringComparison.Ordinal)) return;
                _quantityPerUnit = value;
                NotifyPropertyChanged();
            }
        }

        [Column(TypeName = "money")]
        public decimal? UnitPrice
        {
            get { return _unitPrice; }
            set
            {
                // decimal comparison ignores trailing zeros, so changing 18.0m to 18.00m returns
                // early without a notification.
                if (_unitPrice == value) return;
                _unitPrice = value;
                NotifyPropertyChanged();
            }
        }

        public short? UnitsInStock
        {
            get { return _unitsInStock; }
            set
            {
                // short? holds -32768 to 32767. A larger count needs an explicit cast, and in an
                // unchecked context (int)40000 cast to short wraps to -25536.
                if (_unitsInStock == value) return;
                _unitsInStock = value;
                NotifyPropertyChanged();
            }
        }

        public short? UnitsOnOrder
        {
            get { return _unitsOnOrder; }
            set
            {
                if (_unitsOnOrder == value) return;
                _unitsOnOrder = value;
                NotifyPropertyChanged();
            }
        }

        public short? ReorderLevel
        {
            get { return _reorderLevel; }
            set
            {
                if (_reorderLevel == value) return;
                _reorderLevel = value;
                NotifyPropertyChanged();
            }
        }

        public bool Discontinued
        {
            get { return _discontinued; }
            set
            {
                // A non-nullable bool, so every product has a value, and a new object starts at
                // false.
                if (Equals(_discontinued, value)) return;
                _discontinued = value;
                NotifyPropertyChanged();
            }
        }

        public virtual Categories Category
        {
            get { return _category; }
            set
            {
                // ReferenceEquals means a different Categories object with the same CategoryID
                // still counts as a change. Setting Category does not update CategoryID here.
                if (ReferenceEquals(_category, value)) return;
                _category = value;
                NotifyPropertyChanged();
            }
        }

        public virtual ICollection<OrderDetails> Order_Details
        {
            get { return _orderDetails; }
            set
            {
                if (ReferenceEquals(_orderDetails, value)) return;
                _orderDetails = value;
                NotifyPropertyChanged();
            }
        }

        public virtual Suppliers Supplier
        {
            get { return _supplier; }
            set
            {
                if (ReferenceEquals(_supplier, value)) return;
                _supplier = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Batch state read by the DAL's Save(IList): "added", "modified" or "removed"; not a column.
        /// </summary>
        [NotMapped]
        public string _state { get; set; }
    }
}
