/*
 * Models a supplier record as an entity class whose properties carry data-annotation rules for
 * validation and column mapping. Every property setter follows the same pattern: compare the
 * incoming value with the backing field, return early if it is unchanged, otherwise store it and
 * call the inherited NotifyPropertyChanged with the property name. The constructor seeds Products
 * with an empty set, so the collection is never null on a freshly built instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using GenericCodes.Core.Entities;

namespace Northwind.Model
{
    public class Suppliers : Entity
    {
        private int _SupplierID;
        private string _CompanyName;
        private string _ContactName;
        private string _ContactTitle;
        private string _Address;
        private string _City;
        private string _Region;
        private string _PostalCode;
        private string _Country;
        private string _Phone;
        private string _Fax;
        private string _HomePage;
        /// <summary>
        /// Backing field for the Products navigation; set only through the Products property so
        /// that replacements raise a change notification.
        /// </summary>
        private ICollection<Products> _Products;

        public Suppliers()
        {
            // Assigning through the property rather than the field means that, because the field
            // starts out null, the reference check fails and a Products change notification is
            // raised during construction.
            this.Products = new HashSet<Products>();
        }
        public int SupplierID
        {
            get
            {
                return _SupplierID;
            }
            set
            {
                // Object.Equals on two ints boxes them and compares by value: assigning 7 when the
                // field already holds 7 returns here without any notification.
                if (Equals(_SupplierID, value)) return;
                _SupplierID = value;
                NotifyPropertyChanged(nameof(SupplierID));
            }
        }
        /// <summary>
        /// The attributes do nothing inside the setter; they apply only when a validator or the
        /// mapping reads them. Required rejects null, empty and whitespace-only strings, and
        /// StringLength(40) rejects a 41-character name.
        /// </summary>
        [Required]
        [StringLength(40)]
        public string CompanyName
        {
            get
            {
                return _CompanyName;
            }
            set
            {
                // Ordinal comparison is case-sensitive, so changing "acme" to "Acme" stores the
                // new value and notifies, while assigning null over null returns early.
                if (string.Equals(_CompanyName, value, StringComparison.Ordinal)) return;
                _CompanyName = value;
                NotifyPropertyChanged(nameof(CompanyName));
            }
        }
        /// <summary>
        /// The attribute order does not matter: both rules are checked, so ContactName must be
        /// non-blank and at most 30 characters.
        /// </summary>
        [StringLength(30)]
        [Required]
        public string ContactName
        {
            get
            {
                return _ContactName;
            }
            set
            {
                if (string.Equals(_ContactName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _ContactName = value;
                NotifyPropertyChanged(nameof(ContactName));
            }
        }
        [StringLength(30)]
        public string ContactTitle
        {
            get
            {
                return _ContactTitle;
            }
            set
            {
                if (string.Equals(_ContactTitle, value, StringComparison.Ordinal)) return;
                _ContactTitle = value;
                NotifyPropertyChanged(nameof(ContactTitle));
            }
        }
        [StringLength(60)]
        [Required]
        public string Address
        {
            get
            {
                return _Address;
            }
            set
            {
                if (string.Equals(_Address, value, StringComparison.Ordinal)) return;
                _Address = value;
                NotifyPropertyChanged(nameof(Address));
            }
        }
        [StringLength(15)]
        [Required]
        public string City
        {
            get
            {
                return _City;
            }
            set
            {
                if (string.Equals(_City, value, StringComparison.Ordinal)) return;
                _City = value;
                NotifyPropertyChanged(nameof(City));
            }
        }
        /// <summary>
        /// With no Required attribute, Region may be null or empty; only its length is capped, at
        /// 15 characters.
        /// </summary>
        [StringLength(15)]
        public string Region
        {
            get
            {
                return _Region;
            }
            set
            {
                if (string.Equals(_Region, value, StringComparison.Ordinal))
                {
                    return;
                }

                _Region = value;
                NotifyPropertyChanged(nameof(Region));
            }
        }
        /// <summary>
        /// PostalCode is optional and is compared as an exact string, so "12345" and "12345 " count
        /// as different values.
        /// </summary>
        [StringLength(10)]
        public string PostalCode
        {
            get
            {
                return _PostalCode;
            }
            set
            {
                if (string.Equals(_PostalCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                _PostalCode = value;
                NotifyPropertyChanged(nameof(PostalCode));
            }
        }
        [Required]
        [StringLength(15)]
        public string Country
        {
            get
            {
                return _Country;
            }
            set
            {
                if (string.Equals(_Country, value, StringComparison.Ordinal)) return;
                _Country = value;
                NotifyPropertyChanged(nameof(Country));
            }
        }
        [Required]
        [StringLength(24)]
        public string Phone
        {
            get
            {
                return _Phone;
            }
            set
            {
                if (string.Equals(_Phone, value, StringComparison.Ordinal)) return;
                _Phone = value;
                NotifyPropertyChanged(nameof(Phone));
            }
        }
        [StringLength(24)]
        public string Fax
        {
            get
            {
                return _Fax;
            }
            set
            {
                if (string.Equals(_Fax, value, StringComparison.Ordinal)) return;
                _Fax = value;
                NotifyPropertyChanged(nameof(Fax));
            }
        }
        /// <summary>
        /// Unlike the other strings, HomePage has no StringLength, so validation sets no length
        /// cap; its column type is ntext.
        /// </summary>
        [Column(TypeName = "ntext")]
        public string HomePage
        {
            get
            {
                return _HomePage;
            }
            set
            {
                if (string.Equals(_HomePage, value, StringComparison.Ordinal)) return;
                _HomePage = value;
                NotifyPropertyChanged(nameof(HomePage));
            }
        }

        public virtual ICollection<Products> Products
        {
            get
            {
                return _Products;
            }
            set
            {
                // Reference equality: assigning a different collection holding the same items
                // still notifies, while adding or removing items in the current collection raises
                // nothing here.
                if (_Products == value) return;
                _Products = value;
                NotifyPropertyChanged(nameof(Products));
            }
        }

        /// <summary>
        /// Batch state read by the DAL's Save(IList): "added", "modified" or "removed"; not a column.
        /// </summary>
        [NotMapped]
        public string _state { get; set; }
    }
}
