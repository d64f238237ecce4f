/*
 * Maps the Admin entity to a table named Admin; everything else follows conventions.
 */
using System.Data.Entity.ModelConfiguration;

namespace Northwind.Model.Mapping
{
    public class AdminMap : EntityTypeConfiguration<Admin>
    {
        public AdminMap()
        {
            this.ToTable("Admin");
        }
    }
}
