/*
 * Carries one customer row mapped by Entity Framework: a five-character text key, company and
 * contact details, and the customer's orders. Each property wraps a private field. The
 * DataAnnotations attributes set the rules the data must meet: CompanyName is required, and every
 * string has a maximum length that both validation and the database column use. Display attributes
 * supply the label a form or grid shows for each field.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Northwind.Model
{
    /// <summary>
    /// Unlike Categories and Products, this class has no change notification; setters just store the
    /// value.
    /// </summary>
    public class Customers
    {
        private string _customerId;
        private string _companyName;
        private string _contactName;
        private string _contactTitle;
        private string _address;
        private string _city;
        private string _region;
        private string _postalCode;
        private string _country;
        private string _phone;
        private string _fax;
        private ICollection<Orders> _orders;
        /// <summary>
        /// Starts Orders as an empty set so code can add orders to a new customer without a null
        /// check.
        /// </summary>
        public Customers()
        {
            Orders = new HashSet<Orders>();
        }
        /// <summary>
        /// The key is a string rather than a number, and nothing in this class generates it, so it
        /// must be assigned before saving. StringLength(5) rejects anything longer, such as a
        /// six-letter code.
        /// </summary>
        [Display(Name = "کد مشتری")]
        [StringLength(5)]
        public string CustomerID
        {
            get { return _customerId; }
            set { _customerId = value; }
        }

        /// <summary>
        /// Required rejects null and, by default, an empty or whitespace-only string. This is the
        /// only required property in the class.
        /// </summary>
        [Required]
        [StringLength(40)]
        [Display(Name = "نام شرکت")]
        public string CompanyName
        {
            get { return _companyName; }
            set { _companyName = value; }
        }

        [StringLength(30)]
        [Display(Name = "نام فرد خریدار")]
        public string ContactName
        {
            get { return _contactName; }
            set { _contactName = value; }
        }

        [Display(Name = "عنوان مشتری")]
        [StringLength(30)]
        public string ContactTitle
        {
            get { return _contactTitle; }
            set { _contactTitle = value; }
        }

        [StringLength(60)]
        [Display(Name = "آدرس ")]
        public string Address
        {
            get { return _address; }
            set { _address = value; }
        }

        [Display(Name = "شهر")]
        [StringLength(15)]
        public string City
        {
            get { return _city; }
            set { _city = value; }
        }

        [Display(Name = "ناحیه")]
        [StringLength(15)]
        public string Region
        {
            get { return _region; }
            set { _region = value; }
        }
        [Display(Name = "کد پستی")]
        [StringLength(10)]
        public string PostalCode
        {
            get { return _postalCode; }
            set { _postalCode = value; }
        }

        [StringLength(15)]
        [Display(Name = "کشور")]
        public string Country
        {
            get { return _country; }
            set { _country = value; }
        }

        /// <summary>
        /// Twenty-four characters leave room for spaces, brackets and a country prefix. The value
        /// is kept as text and is not checked for digits.
        /// </summary>
        [StringLength(24)]
        [Display(Name = "شماره تماس")]
        public string Phone
        {
            get { return _phone; }
            set { _phone = value; }
        }
        [Display(Name = "شماره فکس")]
        [StringLength(24)]
        public string Fax
        {
            get { return _fax; }
            set { _fax = value; }
        }

        /// <summary>
        /// Virtual so Entity Framework can replace it with a lazily loaded proxy; orders point back
        /// through Orders.CustomerID.
        /// </summary>
        public virtual ICollection<Orders> Orders
        {
            get { return _orders; }
            set { _orders = value; }
        }

        /// <summary>
        /// Batch state read by the DAL's Save(IList): "added", "modified" or "removed"; not a column.
        /// </summary>
        [NotMapped]
        public string _state { get; set; }
    }
}
