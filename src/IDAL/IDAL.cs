namespace Northwind.IDAL
{
    // The interfaces the DAL classes implement. Nothing in the project calls through them,
    // so they declare no members.
    public interface IAdmin { }
    public interface ICustomers { }
    public interface IEmployees { }
    public interface IOrderDetails { }
    public interface IOrders { }
    public interface IProducts { }
    public interface IRegion { }
    public interface IShippers { }
    public interface ISuppliers { }
    public interface ITerritories { }
}
