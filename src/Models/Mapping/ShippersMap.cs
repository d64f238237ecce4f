using System.Data.Entity.ModelConfiguration;

namespace Northwind.Model.Mapping
{
    public class ShippersMap : EntityTypeConfiguration<Shippers>
    {
        public ShippersMap()
        {
            this.ToTable("Shippers");
            this.HasKey(t => t.ShipperID);
        }
    }
}
