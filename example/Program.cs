// Example caller of the library: signs an admin in, adds and pages customers, changes one and
// prints what it reads back. Start the SQL Server stand-in first (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using Northwind.DAL;
using Northwind.Model;

namespace Northwind.Example
{
    public static class Program
    {
        /// <summary>
        /// Returns 1 when sign-in or the update fails and 0 otherwise; a customer that cannot be
        /// added is only reported.
        /// </summary>
        public static int Main()
        {
            var admins = new AdminDAL();
            // Adds the admin account when none is found by that name, so the sign-in below has a
            // row to match on a new database.
            if (admins.GetOneByName("admin") == null)
                admins.Insert(new Admin { Name = "admin", PassWord = "admin123", Logins = 0 });
            Admin admin = admins.Exists("admin", "admin123");
            if (admin == null)
            {
                Console.WriteLine("Sign-in failed: " + admins.GetLastError());
                return 1;
            }
            Console.WriteLine("Signed in as " + admin.Name + " (ID " + admin.ID + ")");

            var customers = new CustomersDAL();
            var newCustomers = new[]
            {
                new Customers { CustomerID = "ALFKI", CompanyName = "Alfreds Futterkiste", City = "Berlin" },
                new Customers { CustomerID = "ANATR", CompanyName = "Ana Trujillo Emparedados", City = "Mexico D.F." },
                new Customers { CustomerID = "AROUT", CompanyName = "Around the Horn", City = "London" },
            };
            // A customer is inserted only when GetOne finds no row with its ID, so a second run
            // adds nothing.
            foreach (Customers customer in newCustomers)
                if (customers.GetOne(customer.CustomerID) == null && !customers.Insert(customer))
                    Console.WriteLine("Could not add " + customer.CustomerID + ": " + customers.GetLastError());

            int total = 0;
            // The total is unknown until page 0 has been read, so that page always runs; later
            // pages run while page * 2 < total, so a total of 3 reads pages 0 and 1, matching the
            // (3 + 1) / 2 = 2 pages printed.
            for (int page = 0; page == 0 || page * 2 < total; page++)
            {
                Hashtable result = customers.GetPages(2, page, null, true, "CustomerID", total);
                total = (int)result["total"];
                Console.WriteLine("Customers, page " + (page + 1) + " of " + (total + 1) / 2 + ":");
                foreach (Hashtable row in (IList<Hashtable>)result["data"])
                    Console.WriteLine("  " + row["CustomerID"] + "  " + row["CompanyName"] + ", " + row["City"]);
            }

            Customers alfki = customers.GetOne("ALFKI");
            string oldCity = alfki.City;
            // Swaps between Berlin and Hamburg so the update always changes the value, whatever an
            // earlier run left.
            alfki.City = oldCity == "Berlin" ? "Hamburg" : "Berlin";
            if (!customers.Update(alfki))
            {
                Console.WriteLine("Update failed: " + customers.GetLastError());
                return 1;
            }
            Customers read = customers.GetOne("ALFKI");
            Console.WriteLine("Moved " + read.CustomerID + " from " + oldCity + " to " + read.City + "; read back: " + read.CompanyName + ", " + read.City);
            return 0;
        }
    }
}
