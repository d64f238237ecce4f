/*
 * Makes OrderID the key and links each order through ShipVia to an optional Shipper, listed in its
 * Orders.
 */
using System.Data.Entity.ModelConfiguration;

namespace Northwind.Model.Mapping
{
    public class OrdersMap : EntityTypeConfiguration<Orders>
    {
        public OrdersMap()
        {
            this.HasKey(t => t.OrderID);
            this.HasOptional(t => t.Shipper)
                .WithMany(t => t.Orders)
                .HasForeignKey(d => d.ShipVia);
        }
    }
}
