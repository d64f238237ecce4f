using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.ComponentModel;
using SubSonic.Schema;
using SubSonic.DataProviders;
using SubSonic.Extensions;
using SubSonic;
using SubSonic.Repository;
using SubSonic.Query;
namespace Northwind.DAL{
    /// <summary>
    /// Active record for the Product table.
    /// </summary>
    public class Product : IActiveRecord
    {
        #region Built-in testing
        static IList<Product> _testItems;
        static TestRepository<Product> _testRepo;
        static void SetTestRepo(){
            // All test-mode instances and static lookups share this one lazily created repository
            // until ResetTestRepo discards it, so items added by one test stay visible to later
            // ones.
            _testRepo = _testRepo ?? new TestRepository<Product>(new NorthwindDB());
        }
        public static void ResetTestRepo() {
            _testRepo = null;
            SetTestRepo();
        }
        public static void Setup(List<Product> testlist) {
            SetTestRepo();
            // The caller's list becomes the backing store itself, so later changes to that list
            // show up in the repository and the reverse.
            _testRepo._items = testlist;        
        }
        public static void Setup(Product item) {
            SetTestRepo();
            _testRepo._items.Add(item);
        }
        public static void Setup(int testItems) {
            SetTestRepo();
            // Each added item is a fresh default Product, so every one has ProductID 0 and they
            // all compare equal under Equals.
            for(int x=0;x<testItems;x++){
                var item=new Product();
                _testRepo._items.Add(item);
            }
        }
        #endregion        
        
        #region Active Record Properties
        IRepository<Product> _repo;
        ITable tbl;
        bool _isNew;
        bool _isLoaded;
        List<IColumn> _dirtyColumns;
        NorthwindDB _db;
        /// <summary>
        /// Gets a value indicating whether this instance is new.
        /// </summary>
        /// <value><c>true</c> if this instance is new; otherwise, <c>false</c>.</value>
        public bool IsNew() {
            return _isNew;
        }
        public void SetIsNew(bool isNew)
        {
            this._isNew = isNew;
        }
        public void SetIsLoaded(bool isLoaded)
        {
            this._isLoaded = isLoaded;
        }
        
        /// <summary>
        /// Gets a value indicating whether this <see cref="Product"/> is loaded.
        /// </summary>
        /// <value><c>true</c> if loaded; otherwise, <c>false</c>.</value>
        public bool IsLoaded() {
            return _isLoaded;
        }
        /// <summary>
        /// Determines whether the object has changed columns.
        /// </summary>
        /// <value><c>true</c> if changed; otherwise, <c>false</c>.</value>
        public bool IsDirty() {
            // Only changes made after loading count, so a brand-new record always reports clean.
            return _dirtyColumns.Count > 0;
        }
        /// <summary>
        /// Gets a list of columns that have been changed from their original values
        /// </summary>
        /// <returns></returns>
        public List<IColumn> GetDirtyColumns() {
            return _dirtyColumns;
        }        
        public bool TestMode=false;
        #endregion

        #region Schema accessor
        public Product(string connectionString, string providerName) {
            _db=new NorthwindDB(connectionString, providerName);
            Init();
        }
        void Init(){
            // Test mode is chosen only when the connection string is exactly "test", ignoring
            // case. Any other value, including an empty one, goes to the real database.
            TestMode=_db.DataProvider.ConnectionString.Equals("test",StringComparison.InvariantCultureIgnoreCase);
            _dirtyColumns=new List<IColumn>();

            if(TestMode){
                SetTestRepo();
                _repo=_testRepo;
            }else{
                _repo=new SubSonicRepository<Product>(_db);
            }
            tbl=_repo.GetTable();
            // A record counts as new until Add succeeds, Load reads a row or SingleOrDefault
            // returns it, so Save inserts rather than updates until then.
            _isNew=true;
        }
        
        public Product() {
            _db=new NorthwindDB();
            Init();
        }
        /// <summary>
        /// Gets the columns.
        /// </summary>
        /// <value>The columns.</value>
        public IList<IColumn> Columns {
            get {
                 return tbl.Columns;
            }
        }

		/// <summary>
		/// Creates an object from the current DB
		/// </summary>
		/// <param name="expression">Expression.</param>
        public Product(Expression<Func<Product, bool>> expression):this() {
            // The result of the repository load decides IsLoaded. When no row matches, the object
            // keeps its default values and stays unloaded.
            _isLoaded = _repo.Load<Product>(this, expression);
        }
        
        internal static IRepository<Product> GetRepo(string connectionString, string providerName){
            NorthwindDB _db;
            if(string.IsNullOrEmpty(connectionString)){
                _db=new NorthwindDB();
            }else{
                _db=new NorthwindDB(connectionString, providerName);
            }
            IRepository<Product> _repo;
            // The static path checks TestMode on the database object rather than comparing the
            // connection string itself. An empty connection string falls back to the default
            // database.
            if(_db.TestMode){
                SetTestRepo();
                _repo=_testRepo;
            }else{
                _repo=new SubSonicRepository<Product>(_db);
            }
            return _repo;
        }
        internal static IRepository<Product> GetRepo() {
            return GetRepo("","");
        }
           
        /// <summary>
        /// Returns a single object, using Query By Example
        /// </summary>
        /// <param name="expression">Expression.</param>
        public static Product SingleOrDefault(Expression<Func<Product, bool>> expression) {
            IRepository<Product> _repo=GetRepo();
            var results=_repo.Find(expression);
            Product single=null;
            // Only the first match is returned and the rest are ignored. Null is returned when
            // nothing matches.
            if(results.Count()>0){
                single=results.ToList<Product>()[0];
                // Marking the record as loaded makes later property sets register as dirty
                // columns, so a following Update has something to write.
                single.SetIsLoaded(true);
                single.SetIsNew(false);
            }
            return single;
        }
        /// <summary>
        /// Returns a single object, using Query By Example
        /// </summary>
        /// <param name="expression">Expression.</param>
        public static Product SingleOrDefault(Expression<Func<Product, bool>> expression, string connectionString, string providerName) {
            IRepository<Product> _repo=GetRepo(connectionString, providerName);
            var results=_repo.Find(expression);
            Product single=null;
            if(results.Count()>0){
                single=results.ToList<Product>()[0];
                single.SetIsLoaded(true);
                single.SetIsNew(false);
            }
            return single;
        }
        
        /// <summary>
        /// Returns a true/false depending on whether the item exists or not
        /// </summary>
        /// <param name="expression">Expression.</param>
        public static bool Exists(Expression<Func<Product, bool>> expression, string connectionString, string providerName) {
           // Any is applied to the queryable returned by All, so the provider evaluates the
           // expression rather than loading every row first.
           return Product.All(connectionString, providerName).Any(expression);
        }
        /// <summary>
        /// Returns a true/false depending on whether the item exists or not
        /// </summary>
        /// <param name="expression">Expression.</param>
        public static bool Exists(Expression<Func<Product, bool>> expression) {
           return Product.All().Any(expression);
        }
        
        /// <summary>
        /// Returns a collection of objects matching the expression
        /// </summary>
        /// <param name="expression">Expression.</param>
        public static IList<Product> Find(Expression<Func<Product, bool>> expression) {
            IRepository<Product> _repo=GetRepo();
            return _repo.Find(expression).ToList();
        }
        /// <summary>
        /// Returns a collection of objects matching the expression
        /// </summary>
        /// <param name="expression">Expression.</param>
        public static IList<Product> Find(Expression<Func<Product, bool>> expression, string connectionString, string providerName ) {
            IRepository<Product> _repo=GetRepo(connectionString,providerName);
            return _repo.Find(expression).ToList();
        }
        
        /// <summary>
        /// Returns all items
        /// </summary>
        public static IQueryable<Product> All(string connectionString, string providerName) {
            return GetRepo(connectionString, providerName).GetAll();
        }
        /// <summary>
        /// Returns all items
        /// </summary>
        public static IQueryable<Product> All() {
            return GetRepo().GetAll();
        }
        /// <summary>
        /// Returns a paged collection of objects
        /// </summary>
        /// <param name="sortBy">sortBy.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        public static PagedList<Product> GetPaged(string sortBy, int pageIndex, int pageSize, string connectionString, string providerName) {
            return GetRepo(connectionString, providerName).GetPaged(sortBy,pageIndex,pageSize);;
        }
        /// <summary>
        /// Returns a paged collection of objects
        /// </summary>
        /// <param name="sortBy">sortBy.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        public static PagedList<Product> GetPaged(string sortBy, int pageIndex, int pageSize) {
            return GetRepo().GetPaged(sortBy,pageIndex,pageSize);;
        }
        /// <summary>
        /// Returns a paged collection of objects
        /// </summary>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        public static PagedList<Product> GetPaged(int pageIndex, int pageSize, string connectionString, string providerName) {
            return GetRepo(connectionString, providerName).GetPaged(pageIndex,pageSize);
            
        }
        /// <summary>
        /// Returns a paged collection of objects
        /// </summary>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        public static PagedList<Product> GetPaged(int pageIndex, int pageSize) {
            return GetRepo().GetPaged(pageIndex,pageSize);
            
        }
        #endregion
        
        #region Exposed Properties
        
        public string KeyName()
        {
            return "ProductID";
        }
	    public object KeyValue()
        {
            return this.ProductID;
        }
        public void SetKeyValue(object value) {
            // A null or DBNull key is ignored and the current key is kept. Any other value is
            // converted to int, so a value that cannot convert throws here.
            if (value != null && value != DBNull.Value) {
                var convertedValue=value.ChangeTypeTo<int>();
                               // The key is set through the property named by KeyName, so the
                               // setter's dirty tracking runs just as it would for a direct
                               // assignment.
                               this.GetType().GetProperty(KeyName()).SetValue(this, convertedValue, null);
            }
        }
               
        public override string ToString() {
            // A null ProductName throws here, so an unfilled record cannot be printed.
            return this.ProductName.ToString();
        }
        
        public override bool Equals(object obj) {
            // Only an exact Product type compares by key, and a subclass falls back to reference
            // equality. Two unsaved records, each with key 0, compare equal.
            if(obj!=null && obj.GetType()==typeof(Product)){
                Product compareTo=(Product)obj;
                return object.Equals(compareTo.KeyValue(),this.KeyValue());
            }else{
                return base.Equals(obj);
            }
        
        }
                
        public string DescriptorValue() {
            // A null ProductName throws here, as it does in ToString.
            return this.ProductName.ToString();
        
        }
        
        public string DescriptorColumn() {
            return "ProductName";
        }
        public static string GetKeyColumn() {
            return "ProductID";
        
        }
        public static string GetDescriptorColumn() {
            return "ProductName";
        
        }
        #endregion
        
				#region ForeignKey Properties
		/// <summary>
        /// Returns the Category records related to this Product
        /// 
        /// </summary>
        public IQueryable<Northwind.DAL.Category> Categories {
           get {
               var repo=Northwind.DAL.Category.GetRepo();
               // The lambda captures this record, so the category id is read when the query is
               // enumerated, not when the property is read. The query runs against the default
               // repository.
               return repo.GetAll().Where(items=>items.CategoryID==this._CategoryID);
			
		   }
        }
		/// <summary>
        /// Returns the OrderDetail records related to this Product
        /// 
        /// </summary>
        public IQueryable<Northwind.DAL.OrderDetail> OrderDetails {
           get {
               var repo=Northwind.DAL.OrderDetail.GetRepo();
               // Enumeration uses the ProductID current at that time. An unsaved record with key 0
               // matches lines whose ProductID is 0.
               return repo.GetAll().Where(items=>items.ProductID==this._ProductID);
			
		   }
        }
		/// <summary>
        /// Returns the Product_Category_Map records related to this Product
        /// 
        /// </summary>
        public IQueryable<Northwind.DAL.Product_Category_Map> Product_Category_Maps {
           get {
               var repo=Northwind.DAL.Product_Category_Map.GetRepo();
               return repo.GetAll().Where(items=>items.ProductID==this._ProductID);
			
		   }
        }
		/// <summary>
        /// Returns the Supplier records related to this Product
        /// 
        /// </summary>
        public IQueryable<Northwind.DAL.Supplier> Suppliers {
           get {
               var repo=Northwind.DAL.Supplier.GetRepo();
               return repo.GetAll().Where(items=>items.SupplierID==this._SupplierID);
			
		   }
        }
		#endregion
        
        #region Typed Columns
        
        int _ProductID;
        string _ProductName;
        int? _SupplierID;
        int? _CategoryID;
        string _QuantityPerUnit;
        decimal? _UnitPrice;
        short? _UnitsInStock;
        short? _UnitsOnOrder;
        short? _ReorderLevel;
        bool _Discontinued;
        string _AttributeXML;
        DateTime? _DateCreated;
        Guid? _ProductGUID;
        DateTime _CreatedOn;
        string _CreatedBy;
        DateTime _ModifiedOn;
        string _ModifiedBy;
        bool _Deleted;
        
        public int ProductID 
	    {
		    get
		    {
			    return _ProductID;
		    }
		    set
		    {
			    _ProductID = value;
				IColumn column = tbl.Columns.SingleOrDefault(x=>x.Name=="ProductID");
				if (column != null)
				{
					// A change counts only after the record is loaded, so values set on a new
					// object are never tracked. The name check keeps each column in the list at
					// most once.
					if (_dirtyColumns.Any(x=>x.Name==column.Name) == false && _isLoaded)
					{
						_dirtyColumns.Add(column);
					}
				}
		    }
	    }
	    public string ProductName 
	    {
		    get
		    {
			    return _ProductName;
		    }
		    set
		    {
			    _ProductName = value;
				IColumn column = tbl.Columns.SingleOrDefault(x=>x.Name=="ProductName");
				if (column != null)
				{
					if (_dirtyColumns.Any(x=>x.Name==column.Name) == false && _isLoaded)
					{
						_dirtyColumns.Add(column);
					}
				}
		    }
	    }
	    public int? SupplierID 
	    {
		    get
		    {
			    return _SupplierID;
		    }
		    set
		    {
			    _SupplierID = value;
				IColumn column = tbl.Columns.SingleOrDefault(x=>x.Name=="SupplierID");
				if (column != null)
				{
					if (_dirtyColumns.Any(x=>x.Name==column.Name) == false && _isLoaded)
					{
						_dirtyColumns.Add(column);
					}
				}
		    }
	    }
	    public int? CategoryID 
	    {
		    get
		    {
			    return _CategoryID;
		    }
		    set
		    {
			    _CategoryID = value;
				IColumn column = tbl.Columns.SingleOrDefault(x=>x.Name=="CategoryID");
				if (column != null)
				{
					if (_dirtyColumns.Any(x=>x.Name==column.Name) == false && _isLoaded)
					{
						_dirtyColumns.Add(column);
					}
				}
		    }
	    }
	    public string QuantityPerUnit 
	    {
		    get
		    {
			    return _QuantityPerUnit;
		    }
		    set
		    {
			    _QuantityPerUnit = value;
				IColumn column = tbl.Columns.SingleOrDefault(x=>x.Name=="QuantityPerUnit");
				if (column != null)
				{
					if (_dirtyColumns.Any(x=>x.Name==column.Name) == false && _isLoaded)
					{
						_dirtyColumns.Add(column);
					}
				}
		    }
	    }
	    public decimal? UnitPrice 
	    {
		    get
		    {
			    return _UnitPrice;
		    }
		    set
		    {
			    _UnitPrice = value;
				IColumn column = tbl.Columns.SingleOrDefault(x=>x.Name=="UnitPrice");
				if (column != null)
				{
					if (_dirtyColumns.Any(x=>x.Name==column.Name) == false && _isLoaded)
					{
						_dirtyColumns.Add(column);
					}
				}
		    }
	    }
	    public short? UnitsInStock 
	    {
		    get
		    {
			    return _UnitsInStock;
		    }
		    set
		    {
			    _UnitsInStock = value;
				IColumn column = tbl.Columns.SingleOrDefault(x=>x.Name=="UnitsInStock");
				if (column != null)
				{
					if (_dirtyColumns.Any(x=>x.Name==column.Name) == false && _isLoaded)
					{
						_dirtyColumns.Add(column);
					}
				}
		    }
	    }
	    public short? UnitsOnOrder 
	    {
		    get
		    {
			    return _UnitsOnOrder;
		    }
		    set
		    {
			    _UnitsOnOrder = value;
				IColumn column = tbl.Columns.SingleOrDefault(x=>x.Name=="UnitsOnOrder");
				if (column != null)
				{
					if (_dirtyColumns.Any(x=>x.Name==column.Name) == false && _isLoaded)
					{
						_dirtyColumns.Add(column);
					}
				}
		    }
	    }
	    public short? ReorderLevel 
	    {
		    get
		    {
			    return _ReorderLevel;
		    }
		    set
		    {
			    _ReorderLevel = value;
				IColumn column = tbl.Columns.SingleOrDefault(x=>x.Name=="ReorderLevel");
				if (column != null)
				{
					if (_dirtyColumns.Any(x=>x.Name==column.Name) == false && _isLoaded)
					{
						_dirtyColumns.Add(column);
					}
				}
		    }
	    }
	    public bool Discontinued 
	    {
		    get
		    {
			    return _Discontinued;
		    }
		    set
		    {
			    _Discontinued = value;
				IColumn column = tbl.Columns.SingleOrDefault(x=>x.Name=="Discontinued");
				if (column != null)
				{
					if (_dirtyColumns.Any(x=>x.Name==column.Name) == false && _isLoaded)
					{
						_dirtyColumns.Add(column);
					}
				}
		    }
	    }
	    public string AttributeXML 
	    {
		    get
		    {
			    return _AttributeXML;
		    }
		    set
		    {
			    _AttributeXML = value;
				IColumn column = tbl.Columns.SingleOrDefault(x=>x.Name=="AttributeXML");
				if (column != null)
				{
					if (_dirtyColumns.Any(x=>x.Name==column.Name) == false && _isLoaded)
					{
						_dirtyColumns.Add(column);
					}
				}
		    }
	    }
	    public DateTime? DateCreated 
	    {
		    get
		    {
			    return _DateCreated;
		    }
		    set
		    {
			    _DateCreated = value;
				IColumn column = tbl.Columns.SingleOrDefault(x=>x.Name=="DateCreated");
				if (column != null)
				{
					if (_dirtyColumns.Any(x=>x.Name==column.Name) == false && _isLoaded)
					{
						_dirtyColumns.Add(column);
					}
				}
		    }
	    }
	    public Guid? ProductGUID 
	    {
		    get
		    {
			    return _ProductGUID;
		    }
		    set
		    {
			    _ProductGUID = value;
				IColumn column = tbl.Columns.SingleOrDefault(x=>x.Name=="ProductGUID");
				if (column != null)
				{
					if (_dirtyColumns.Any(x=>x.Name==column.Name) == false && _isLoaded)
					{
						_dirtyColumns.Add(column);
					}
				}
		    }
	    }
	    public DateTime CreatedOn 
	    {
		    get
		    {
			    return _CreatedOn;
		    }
		    set
		    {
			    _CreatedOn = value;
				IColumn column = tbl.Columns.SingleOrDefault(x=>x.Name=="CreatedOn");
				if (column != null)
				{
					if (_dirtyColumns.Any(x=>x.Name==column.Name) == false && _isLoaded)
					{
						_dirtyColumns.Add(column);
					}
				}
		    }
	    }
	    public string CreatedBy 
	    {
		    get
		    {
			    return _CreatedBy;
		    }
		    set
		    {
			    _CreatedBy = value;
				IColumn column = tbl.Columns.SingleOrDefault(x=>x.Name=="CreatedBy");
				if (column != null)
				{
					if (_dirtyColumns.Any(x=>x.Name==column.Name) == false && _isLoaded)
					{
						_dirtyColumns.Add(column);
					}
				}
		    }
	    }
	    public DateTime ModifiedOn 
	    {
		    get
		    {
			    return _ModifiedOn;
		    }
		    set
		    {
			    _ModifiedOn = value;
				IColumn column = tbl.Columns.SingleOrDefault(x=>x.Name=="ModifiedOn");
				if (column != null)
				{
					if (_dirtyColumns.Any(x=>x.Name==column.Name) == false && _isLoaded)
					{
						_dirtyColumns.Add(column);
					}
				}
		    }
	    }
	    public string ModifiedBy 
	    {
		    get
		    {
			    return _ModifiedBy;
		    }
		    set
		    {
			    _ModifiedBy = value;
				IColumn column = tbl.Columns.SingleOrDefault(x=>x.Name=="ModifiedBy");
				if (column != null)
				{
					if (_dirtyColumns.Any(x=>x.Name==column.Name) == false && _isLoaded)
					{
						_dirtyColumns.Add(column);
					}
				}
		    }
	    }
	    public bool Deleted 
	    {
		    get
		    {
			    return _Deleted;
		    }
		    set
		    {
			    _Deleted = value;
				IColumn column = tbl.Columns.SingleOrDefault(x=>x.Name=="Deleted");
				if (column != null)
				{
					if (_dirtyColumns.Any(x=>x.Name==column.Name) == false && _isLoaded)
					{
						_dirtyColumns.Add(column);
					}
				}
		    }
	    }
	    #endregion
				
		#region CreateUpdateDelete Methods
		/// <summary>
		/// Returns an ActiveRecord update DBCommand object
		/// </summary>
		/// <returns></returns>
		public DbCommand GetUpdateCommand() {
		    // ModifiedOn is stamped only when the caller has not already changed it on a loaded
		    // record, so an explicit value survives.
		    if(!_dirtyColumns.Any(x=>x.Name.ToLower()=="modifiedon")){
		        ModifiedOn=DateTime.Now;
		    }
            // In test mode an empty command is returned and no SQL is built.
            if(TestMode) return _db.DataProvider.CreateCommand(); else
			return this.ToUpdateQuery(_db.Provider).GetCommand().ToDbCommand();
		}
		/// <summary>
        /// Returns an ActiveRecord insert DBCommand object
        /// </summary>
		/// <returns></returns>
		public DbCommand GetInsertCommand() {
           if(TestMode) return _db.DataProvider.CreateCommand(); else
			return this.ToInsertQuery(_db.Provider).GetCommand().ToDbCommand();
		}
		/// <summary>
        /// Returns an ActiveRecord delete DBCommand object
        /// </summary>
		/// <returns></returns>
        public DbCommand GetDeleteCommand() {
            if(TestMode) return _db.DataProvider.CreateCommand(); else
			return this.ToDeleteQuery(_db.Provider).GetCommand().ToDbCommand();
        }
		
		/// <summary>
        /// Update the associated record in the database
        /// </summary>
		public void Update() {
			Update(_db.DataProvider);
		}
		/// <summary>
        /// Update the associated record in the database
        /// </summary>
		public void Update(IDataProvider provider) {
		    // Both stamps are set before the dirty check. On a loaded record they always make the
		    // dirty list non-empty, so the check skips the write only for records that were never
		    // loaded.
		    this.ModifiedBy = System.Environment.UserName;
		    this.ModifiedOn = System.DateTime.Now;
			if (_dirtyColumns.Count > 0){
			    _repo.Update(this,provider);
			    _dirtyColumns.Clear();
			}
			
		}
		/// <summary>
        /// Add a record to the database
        /// </summary>
		public void Add() {
		    Add(_db.DataProvider);
		}
		
		/// <summary>
        /// Update the associated record in the database
        /// </summary>
        /// <param name="username">Username.</param> 
		public void Update(string username) {
		    this.ModifiedBy = username;
		    Update();
		}
		/// <summary>
        /// Update the associated record in the database
        /// </summary>
        /// <param name="username">Username.</param>
        /// <param name="provider">Provider.</param>
		public void Update(string username, IDataProvider provider) {
		    this.ModifiedBy = username;
		    Update(provider);
		}
		/// <summary>
        /// Add a record to the database
        /// </summary>
        /// <param name="provider">Provider.</param>
		public void Add(IDataProvider provider) {
            
		    // CreatedOn is always overwritten with the local time, but a CreatedBy set by the
		    // caller is kept. ModifiedBy is handled the same way below.
		    this.CreatedOn=System.DateTime.Now;
		    if(string.IsNullOrEmpty(this.CreatedBy)) this.CreatedBy = System.Environment.UserName;
		    
		    this.ModifiedOn=System.DateTime.Now;
		    if(string.IsNullOrEmpty(this.ModifiedBy)) this.ModifiedBy = System.Environment.UserName;
		    

		    // The repository returns the generated key. If it returns null or DBNull, the key
		    // already on the record stays.
		    SetKeyValue(_repo.Add(this,provider));
		    // This is reached only if Add did not throw, so a failed insert leaves the record new
		    // and a retry will try to insert again.
		    _isNew=false;
		}
		
		/// <summary>
        /// Add a record to the database
        /// </summary>
        /// <param name="username">Username.</param>
		public void Add(string username) {
		    this.CreatedBy=username;
		    Add();
		}
		/// <summary>
        /// Add a record to the database
        /// </summary>
        /// <param name="username">Username.</param>
        /// <param name="provider">Provider.</param>
		public void Add(string username, IDataProvider provider) {
		    this.CreatedBy=username;
		    Add(provider);
		}
        
        
		/// <summary>
        /// Saves the object to the database
        /// </summary>
		public void Save() {
            Save(_db.DataProvider);
		}
		/// <summary>
        /// Saves the object to the database
        /// </summary>
        /// <param name="provider">Provider.</param>
		public void Save(IDataProvider provider) {
			// The choice between insert and update depends only on the new flag, not on whether
			// the key is set.
			if (_isNew){ 
			    Add(provider);
            }else{
			    Update(provider);
            }
		}
		/// <summary>
        /// Saves the object to the database
        /// </summary>
        /// <param name="username">Username.</param>
        /// <param name="provider">Provider.</param>
		public void Save(string username, IDataProvider provider) {
			if (_isNew){ 
			    Add(username,provider);
            }else{
			    Update(username, provider);
            }
		}
		/// <summary>
        /// Marks the record as deleted in the database
        /// </summary>
        /// <param name="provider">Provider.</param>
		public void Delete(IDataProvider provider) {
			// This is a soft delete: the row stays and only the Deleted flag is written through an
			// ordinary update. The update does not depend on dirty state.
			Deleted=true;this._repo.Update(this, provider);
		}
		/// <summary>
        /// Marks the record as deleted in the database
        /// </summary>
		public void Delete() {
			this.Delete(_db.DataProvider);
		}
		/// <summary>
        /// Marks the records matching the expression as deleted
        /// </summary>
        /// <param name="expression">Expression.</param>
		   public static void Delete(Expression<Func<Product, bool>> expression) {
            IRepository<Product> _repo=GetRepo();
            // Matching rows are loaded into memory first and then written back as a batch. This
            // always uses the default repository, and an empty match writes nothing.
            List<Product> items = _repo.GetAll().Where(expression).ToList();
            //overwrite "Deleted" with true
            items.ForEach(x=>x.Deleted=true);
            //update the set
            _repo.Update(items);
        }
        /// <summary>
        /// Destroys the specified expression.
        /// </summary>
        /// <param name="expression">Expression.</param>
        public static void Destroy(Func<Product, bool> expression) {
            // The row is removed physically here, unlike Delete, which only sets the flag.
            IRepository<Product> _repo=GetRepo();
            _repo.Delete(expression);
        }
        /// <summary>
        /// Destroys the specified key.
        /// </summary>
        /// <param name="key">Key.</param>
        public static void Destroy(object key) {
            IRepository<Product> _repo=GetRepo();
            _repo.Delete(key);
        }
		
		/// <summary>
        /// Destroys the specified key.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="provider">Provider.</param>
        public static void Destroy(object key, IDataProvider provider) {
            // The repository comes from the default database, while the given provider carries out
            // the delete.
            IRepository<Product> _repo=GetRepo();
            _repo.Delete(key, provider);
        }
        /// <summary>
        /// Destroys this instance.
        /// </summary>
        public void Destroy() {
            // This removes the row by the current key. On an unsaved record that key is 0.
            _repo.Delete(KeyValue());
        }
        /// <summary>
        /// Destroys the specified provider.
        /// </summary>
        /// <param name="provider">Provider.</param>
        public void Destroy(IDataProvider provider) {
            _repo.Delete(KeyValue(), provider);
        }
		#endregion
		
        #region Load reader

        /// <summary>
        /// Loads the specified RDR.
        /// </summary>
        /// <param name="rdr">The RDR.</param>
        public void Load(IDataReader rdr) {
            Load(rdr, true);
        }

        /// <summary>
        /// Loads the specified RDR and closes the reader if indicated.
        /// </summary>
        /// <param name="rdr">The RDR.</param>
        /// <param name="closeReader">if set to <c>true</c> [close reader].</param>
        public void Load(IDataReader rdr, bool closeReader) {
            // Only the first row is consumed. An empty reader leaves the record unloaded and does
            // not change the new flag.
            if (rdr.Read()) {
                try {
                    rdr.Load(this);
                    _isNew = false;
                    _isLoaded = true;
                } catch {
                   // If the load fails, the record is marked unloaded and the reader closed if asked
                   // before the exception is rethrown. Fields already copied keep their values.
                   _isLoaded = false;
                   if (closeReader) rdr.Dispose();
                   throw;
                }
            }else{
               _isLoaded = false;
            }

            if (closeReader) rdr.Dispose();
        }
        #endregion
        
        
    }
    
}
