using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace Northwind.Model
{
    public class Territories
    {
        private string _TerritoryID;
        private string _TerritoryDescription;
        private int _RegionID;
        private Region _Region;
        /// <summary>
        /// Without a convention-named key, this StringLength-limited string is the entity key and
        /// must be set by the caller before saving.
        /// </summary>
        [StringLength(20)]
        public string TerritoryID { get => _TerritoryID; set => _TerritoryID = value; }

        [StringLength(50)]
        [Required]
        public string TerritoryDescription { get => _TerritoryDescription; set => _TerritoryDescription = value; }

        /// <summary>
        /// Foreign key for Region; it should match Region.RegionID when both are set, or the saved
        /// link is ambiguous.
        /// </summary>
        public int RegionID { get => _RegionID; set => _RegionID = value; }


        // Navigational property(s)
        public virtual Region Region { get => _Region; set => _Region = value; }

        /// <summary>
        /// Batch state read by the DAL's Save(IList): "added", "modified" or "removed"; not a column.
        /// </summary>
        [NotMapped]
        public string _state { get; set; }
    }
}
