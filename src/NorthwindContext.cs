/*
 * Defines the Entity Framework context for the Northwind database. It sets the context-wide
 * options once and uses the connection string named in configuration. It exposes one set per
 * entity, and OnModelCreating registers a mapping class for each of the eleven entities. The DAL
 * classes create a short-lived instance of it for each operation.
 */
using Northwind.Model;
using System.Data.Entity.Infrastructure;
using System.Data.Entity;
using Northwind.Model.Mapping;
using Northwind.DAL.Common;

namespace Northwind.DAL
{
    /// <summary>
    /// 数据库操作类
    /// </summary>
    public class NorthwindContext : DbContext
    {
        /// <summary>
        /// Runs once per AppDomain before the first context is built, so the initializer setting
        /// applies to every instance.
        /// </summary>
        static NorthwindContext()
        {
            // A null initializer stops Entity Framework from creating or checking the database
            // schema, so the tables must already exist.
            Database.SetInitializer<NorthwindContext>(null);
        }

        /// <summary>
        /// The "Name=" form makes Entity Framework require a connection string with that name in
        /// the application configuration file.
        /// </summary>
        public NorthwindContext()
            : base("Name=ConnectionString")
        {
            // Without proxies, queries return plain entity instances, and navigation properties
            // are not filled in on access.
            this.Configuration.ProxyCreationEnabled = false;
            this.Configuration.LazyLoadingEnabled = true;
            this.Configuration.AutoDetectChangesEnabled=true;//用于开启或关闭实体变更后，自动变更跟踪。设为关闭后加快批量写入速度，而影响当前容器中的对实体的跟踪。
        }
		/// <summary>
        /// 管理员表
        /// </summary>
        public DbSet<Admin> Admins { get; set; }
        /// <summary>
        /// Categories
        /// </summary>
        public DbSet<Categories> Categoriess { get; set; }
        /// <summary>
        /// Customers
        /// </summary>
        public DbSet<Customers> Customerss { get; set; }
        /// <summary>
        /// Employees
        /// </summary>
        public DbSet<Employees> Employeess { get; set; }
        /// <summary>
        /// OrderDetails
        /// </summary>
        public DbSet<OrderDetails> OrderDetailss { get; set; }
        /// <summary>
        /// Orders
        /// </summary>
        public DbSet<Orders> Orderss { get; set; }
        /// <summary>
        /// Products
        /// </summary>
        public DbSet<Products> Productss { get; set; }
        /// <summary>
        /// Region
        /// </summary>
        public DbSet<Region> Regions { get; set; }
        /// <summary>
        /// Shippers
        /// </summary>
        public DbSet<Shippers> Shipperss { get; set; }
        /// <summary>
        /// Suppliers
        /// </summary>
        public DbSet<Suppliers> Supplierss { get; set; }
        /// <summary>
        /// Territories
        /// </summary>
        public DbSet<Territories> Territoriess { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Removing this convention stops Entity Framework from using an EdmMetadata table to
            // compare the model with the database.
            modelBuilder.Conventions.Remove<IncludeMetadataConvention>();
            // Each Map class supplies the table, key and column mapping for its entity, and is
            // added once per model build.
            modelBuilder.Configurations.Add(new AdminMap());
            modelBuilder.Configurations.Add(new CategoriesMap());
            modelBuilder.Configurations.Add(new CustomersMap());
            modelBuilder.Configurations.Add(new EmployeesMap());
            modelBuilder.Configurations.Add(new OrderDetailsMap());
            modelBuilder.Configurations.Add(new OrdersMap());
            modelBuilder.Configurations.Add(new ProductsMap());
            modelBuilder.Configurations.Add(new RegionMap());
            modelBuilder.Configurations.Add(new ShippersMap());
            modelBuilder.Configurations.Add(new SuppliersMap());
            modelBuilder.Configurations.Add(new TerritoriesMap());
        }
    }
}
