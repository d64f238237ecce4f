/*
 * Makes TerritoryID the primary key of the Territories entity for Entity Framework.
 */
using System.Data.Entity.ModelConfiguration;

namespace Northwind.Model.Mapping
{
    public class TerritoriesMap : EntityTypeConfiguration<Territories>
    {
        public TerritoriesMap()
        {
            this.HasKey(t => t.TerritoryID);
        }
    }
}
