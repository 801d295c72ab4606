/*
 * Synchronous customer store contract: full and filtered lists, lookup by name, and create, update
 * and delete, where delete takes only an id.
 */
using System;
using System.Collections.Generic;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Queries.Contracts;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    public interface ICustomersService
    {
        IList<Customer> GetCustomers();
        IList<Customer> GetCustomers(FindCustomersQuery query);
        /// <summary>
        /// Takes the same query type as GetCustomers, narrowed to customers that have own colors.
        /// </summary>
        IList<Customer> GetCustomersWithOwnColors(FindCustomersQuery query);
        Customer GetNoCustomer();
        Customer GetCustomerByName(String name);
        void Create(Customer customer);
        void Update(Customer customer);
        void Delete(int customerID);
    }
}
