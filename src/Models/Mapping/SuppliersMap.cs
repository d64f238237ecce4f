/*
 * Makes SupplierID the primary key of the Suppliers entity for Entity Framework.
 */
using System.Data.Entity.ModelConfiguration;

namespace Northwind.Model.Mapping
{
    public class SuppliersMap : EntityTypeConfiguration<Suppliers>
    {
        public SuppliersMap()
        {
            this.HasKey(t => t.SupplierID);
        }
    }
}
