/*
 * Makes CustomerID the primary key of the Customers entity for Entity Framework.
 */
using System.Data.Entity.ModelConfiguration;

namespace Northwind.Model.Mapping
{
    public class CustomersMap : EntityTypeConfiguration<Customers>
    {
        public CustomersMap()
        {
            this.HasKey(t => t.CustomerID);
        }
    }
}
