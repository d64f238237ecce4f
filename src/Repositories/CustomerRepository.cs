/*
 * Reads customers through a NorthwindEntities context that each method creates and disposes, so
 * calls share no context state and returned entities outlive the context that loaded them.
 */
using System.Collections.Generic;
using System.Linq;
using Northwind.Model;
using Northwind.DAL.Repositories.Abstractions;

namespace Northwind.DAL.Repositories
{
    public class CustomerRepository : ICustomerRepository
    {
        public Customer FindById(string id)
        {
            using (NorthwindEntities context = new NorthwindEntities())
            {
                // FirstOrDefault yields null when no customer has the given ID.
                Customer customer = context.Customers.Where(c => c.CustomerID == id).FirstOrDefault();
                return customer;
            }
        }

        public IList<Customer> FindAll()
        {
            using (NorthwindEntities context = new NorthwindEntities())
            {
                // ToList runs the query now, before the using block disposes the context.
                List<Customer> customers = context.Customers.Select(c => c).ToList();
                return customers;
            }
        }

        public bool Update(Customer customer)
        {
            return true;
        }
    }
}
