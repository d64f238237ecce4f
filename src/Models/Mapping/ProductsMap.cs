/*
 * Makes ProductID the primary key of the Products entity.
 */
using System.Data.Entity.ModelConfiguration;

namespace Northwind.Model.Mapping
{
    public class ProductsMap : EntityTypeConfiguration<Products>
    {
        public ProductsMap()
        {
            this.HasKey(t => t.ProductID);
        }
    }
}
