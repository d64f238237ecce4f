/*
 * Makes EmployeeID the key and links each employee through ReportsTo to an optional Employee1,
 * listed in that employee's Employees1.
 */
using System.Data.Entity.ModelConfiguration;

namespace Northwind.Model.Mapping
{
    public class EmployeesMap : EntityTypeConfiguration<Employees>
    {
        public EmployeesMap()
        {
            this.HasKey(t => t.EmployeeID);
            this.HasOptional(t => t.Employee1)
                .WithMany(t => t.Employees1)
                .HasForeignKey(d => d.ReportsTo);
        }
    }
}
