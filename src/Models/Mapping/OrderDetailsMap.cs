using System.Data.Entity.ModelConfiguration;

namespace Northwind.Model.Mapping
{
    public class OrderDetailsMap : EntityTypeConfiguration<OrderDetails>
    {
        public OrderDetailsMap()
        {
            // Table and the two-column key come from the model's annotations.
        }
    }
}
