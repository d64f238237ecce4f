using System.Data.Entity.ModelConfiguration;

namespace Northwind.Model.Mapping
{
    public class ProductsMap : EntityTypeConfiguration<Products>
    {
        public ProductsMap()
        {
            this.ToTable("Products");
            this.HasKey(t => t.ProductID);
        }
    }
}
