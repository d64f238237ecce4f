/*
 * Declares customer data access: lookup by ID, listing every customer, and an update that reports
 * success as a bool.
 */
using System.Collections.Generic;
using Northwind.Model;

namespace Northwind.DAL.Repositories.Abstractions
{
    public interface ICustomerRepository
    {
        Customer FindById(string id);

        IList<Customer> FindAll();

        bool Update(Customer customer);
    }
}
