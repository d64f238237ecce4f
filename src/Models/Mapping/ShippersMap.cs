/*
 * Makes ShipperID the primary key of the Shippers entity.
 */
using System.Data.Entity.ModelConfiguration;

namespace Northwind.Model.Mapping
{
    public class ShippersMap : EntityTypeConfiguration<Shippers>
    {
        public ShippersMap()
        {
            this.HasKey(t => t.ShipperID);
        }
    }
}
