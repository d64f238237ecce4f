/*
 * Holds one category row for Entity Framework: a key, a name of at most 15 characters, free text,
 * an image and the products in the category. Each mapped setter compares the new value with the
 * stored one and returns early when they match. Only a real change stores the value and calls the
 * inherited NotifyPropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using GenericCodes.Core.Entities;

namespace Northwind.Model
{
    public class Categories : Entity
    {
        private int _categoryID;
        private string _categoryName;
        private string _description;
        private byte[] _picture;
        private ICollection<Products> _products;

        public Categories()
        {
            // This assigns through the setter, not the field, so the collection starts empty
            // instead of null. Because null and a new set are different references, a change
            // notification fires while the object is being built.
            Products = new HashSet<Products>();
        }

        public int CategoryID
        {
            get { return _categoryID; }
            set
            {
                if (Equals(_categoryID, value)) return;
                _categoryID = value;
                NotifyPropertyChanged();
            }
        }

        [StringLength(15)]
        [Required]
        [Display(Name = "نوع دسته")]
        public string CategoryName
        {
            get { return _categoryName; }
            set
            {
                // Ordinal comparison is case-sensitive, so changing "Drinks" to "drinks" notifies,
                // while setting null when the value is already null returns early.
                if (string.Equals(_categoryName, value, StringComparison.Ordinal)) return;
                _categoryName = value;
                NotifyPropertyChanged();
            }
        }

        [Column(TypeName = "ntext")]
        [Display(Name = "توضیحات ")]
        public string Description
        {
            get { return _description; }
            set
            {
                if (string.Equals(_description, value, StringComparison.Ordinal)) return;
                _description = value;
                NotifyPropertyChanged();
            }
        }

        [Display(Name = "تصویر")]
        [Column(TypeName = "image")]
        public byte[] Picture
        {
            get { return _picture; }
            set
            {
                // object.Equals compares arrays by reference, so assigning a new array with
                // identical bytes still counts as a change and notifies.
                if (Equals(_picture, value)) return;
                _picture = value;
                NotifyPropertyChanged();
            }
        }

        public virtual ICollection<Products> Products
        {
            get { return _products; }
            set
            {
                if (ReferenceEquals(_products, value)) return;
                _products = value;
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
