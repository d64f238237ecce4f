/*
 * Holds one employee row for Entity Framework: names, titles, dates, contact details, a photo and
 * links to other employees and to orders. Properties are plain field wrappers with no base class
 * and no change notification, so a bound view is not told when code sets a value. LastName and
 * FirstName are the only required properties. Every other property accepts null, including the two
 * dates and ReportsTo, which are nullable value types. The constructor fills both collections so
 * they start empty rather than null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Northwind.Model
{
    public class Employees
    {
        private int _employeeID;
        private string _lastName;
        private string _firstName;
        private string _title;
        private string _titleOfCourtesy;
        private DateTime? _birthDate;
        private DateTime? _hireDate;
        private string _address;
        private string _city;
        private string _region;
        private string _postalCode;
        private string _country;
        private string _homePhone;
        private string _extension;
        private byte[] _photo;
        private string _notes;
        private int? _reportsTo;
        private string _photoPath;
        private ICollection<Employees> _employees1;
        private Employees _employee1;
        private ICollection<Orders> _orders;

        public Employees()
        {
            Employees1 = new HashSet<Employees>();
            Orders = new HashSet<Orders>();
        }
        [Display(Name = "کد کارمند")]
        public int EmployeeID
        {
            get { return _employeeID; }
            set { _employeeID = value; }
        }

        [Required]
        [Display(Name = "نام خانوادگی")]
        [StringLength(20)]
        public string LastName
        {
            get { return _lastName; }
            set { _lastName = value; }
        }

        /// <summary>
        /// StringLength(10) is tighter than the 20 allowed for LastName, so an eleven-letter first
        /// name fails validation even though the same text would pass as a last name.
        /// </summary>
        [Required]
        [StringLength(10)]
        [Display(Name = "نام")]
        public string FirstName
        {
            get { return _firstName; }
            set { _firstName = value; }
        }

        [StringLength(30)]
        [Display(Name = "عنوان")]
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        [Display(Name = "سمت")]
        [StringLength(25)]
        public string TitleOfCourtesy
        {
            get { return _titleOfCourtesy; }
            set { _titleOfCourtesy = value; }
        }
        /// <summary>
        /// Nullable, so an unknown birth date is stored as null instead of DateTime.MinValue, a
        /// value a SQL Server datetime column cannot hold.
        /// </summary>
        [Display(Name = "تاریخ تولد ")]
        public DateTime? BirthDate
        {
            get { return _birthDate; }
            set { _birthDate = value; }
        }
        [Display(Name = "تاریخ شروع به کار")]
        public DateTime? HireDate
        {
            get { return _hireDate; }
            set { _hireDate = value; }
        }

        [StringLength(60)]
        [Display(Name = "آدرس")]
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
        [StringLength(10)]
        [Display(Name = "کدپستی")]
        public string PostalCode
        {
            get { return _postalCode; }
            set { _postalCode = value; }
        }
        [StringLength(15)]
        [Display(Name = "کشور ")]
        public string Country
        {
            get { return _country; }
            set { _country = value; }
        }

        [Display(Name = "تلفن تماس")]
        [StringLength(24)]
        public string HomePhone
        {
            get { return _homePhone; }
            set { _homePhone = value; }
        }

        /// <summary>
        /// Only four characters fit: enough for a short internal number such as 4412, but not a
        /// full phone number.
        /// </summary>
        [StringLength(4)]
        [Display(Name = "ضمیمه")]
        public string Extension
        {
            get { return _extension; }
            set { _extension = value; }
        }
        /// <summary>
        /// Photo holds the image bytes in an image column, while PhotoPath separately stores a path
        /// of up to 255 characters. Nothing here keeps the two in step.
        /// </summary>
        [Column(TypeName = "image")]
        [Display(Name = "تصویر")]
        public byte[] Photo
        {
            get { return _photo; }
            set { _photo = value; }
        }
        [Display(Name = "یادداشت ها ")]
        [Column(TypeName = "ntext")]
        public string Notes
        {
            get { return _notes; }
            set { _notes = value; }
        }
        /// <summary>
        /// A nullable int with no ForeignKey attribute. Nothing in this class ties it to Employee1
        /// or Employees1.
        /// </summary>
        [Display(Name = "گزارش به")]
        public int? ReportsTo
        {
            get { return _reportsTo; }
            set { _reportsTo = value; }
        }
        [StringLength(255)]
        [Display(Name = "مسیر تصویر")]
        public string PhotoPath
        {
            get { return _photoPath; }
            set { _photoPath = value; }
        }

        /// <summary>
        /// Employees1 is a collection and Employee1 a single reference, both of this same type, so
        /// an employee can point to other employees. The constructor fills only the collection,
        /// leaving Employee1 null until it is set or loaded.
        /// </summary>
        public virtual ICollection<Employees> Employees1
        {
            get { return _employees1; }
            set { _employees1 = value; }
        }

        public virtual Employees Employee1
        {
            get { return _employee1; }
            set { _employee1 = value; }
        }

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
