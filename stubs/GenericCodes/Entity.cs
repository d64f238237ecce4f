// Stand-in for GenericCodes.Core.Entities.Entity, an outside base class that no package
// registry serves. Written from its callers (Categories, Products, Suppliers): it raises
// INotifyPropertyChanged.PropertyChanged for the property a setter names.
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GenericCodes.Core.Entities
{
    public abstract class Entity : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
