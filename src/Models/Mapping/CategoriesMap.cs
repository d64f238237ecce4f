/*
 * Makes CategoryID the primary key of the Categories entity for Entity Framework.
 */
using System.Data.Entity.ModelConfiguration;

namespace Northwind.Model.Mapping
{
    public class CategoriesMap : EntityTypeConfiguration<Categories>
    {
        public CategoriesMap()
        {
            this.HasKey(t => t.CategoryID);
        }
    }
}
