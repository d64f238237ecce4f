using System.Data.Entity.ModelConfiguration;

namespace Northwind.Model.Mapping
{
    public class RegionMap : EntityTypeConfiguration<Region>
    {
        public RegionMap()
        {
            // Table and key come from the model's annotations and EF's conventions.
        }
    }
}
