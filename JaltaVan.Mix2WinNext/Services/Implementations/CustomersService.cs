/*
 * Handles customer reads and writes by wrapping each request in a query or command object and
 * passing it to the matching injected handler. Besides plain create, update and delete, it
 * supplies a placeholder customer named NoCust through a get-or-create lookup.
 */
using System;
using System.Collections.Generic;
using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class CustomersService : ICustomersService
    {
        private readonly IQueryHandler<FindCustomersQuery, IList<Customer>> _getAllCustomersQueryHandler;
        private readonly IQueryHandler<GetCustomerByNameQuery, Customer> _getCustomerQueryHandler;
        private readonly ICommandHandler<CreateCustomerCommand> _createCustomerCommandHandler;
        private readonly ICommandHandler<UpdateCustomerCommand> _updateCustomerCommandHandler;
        private readonly ICommandHandler<DeleteCustomerCommand> _deleteCustomerCommandHandler;

        public CustomersService(
            IQueryHandler<FindCustomersQuery, IList<Customer>> getAllCustomersQueryHandler,
            IQueryHandler<GetCustomerByNameQuery, Customer> getCustomerQueryHandler,
            ICommandHandler<CreateCustomerCommand> createCustomerCommandHandler,
            ICommandHandler<UpdateCustomerCommand> updateCustomerCommandHandler,
            ICommandHandler<DeleteCustomerCommand> deleteCustomerCommandHandler)
        {
            _getAllCustomersQueryHandler = getAllCustomersQueryHandler;
            _getCustomerQueryHandler = getCustomerQueryHandler;
            _createCustomerCommandHandler = createCustomerCommandHandler;
            _updateCustomerCommandHandler = updateCustomerCommandHandler;
            _deleteCustomerCommandHandler = deleteCustomerCommandHandler;
        }

        public IList<Customer> GetCustomers()
        {
            // A default FindCustomersQuery is passed, so the result is whatever that query selects
            // with no filters set.
            var query = new FindCustomersQuery();
            return _getAllCustomersQueryHandler.Handle(query);
        }

        public IList<Customer> GetCustomers(FindCustomersQuery query)
        {
            return _getAllCustomersQueryHandler.Handle(query);
        }

        public IList<Customer> GetCustomersWithOwnColors(FindCustomersQuery query)
        {
            // Sets the flag on the caller's query object, so reusing that object later keeps the
            // own-colors filter.
            query.OnlyCustomersWithOwnColors = true;
            return _getAllCustomersQueryHandler.Handle(query);
        }

        public Customer GetNoCustomer()
        {
            // Get-or-create: looks up the placeholder customer by name and, if it is missing,
            // creates it as active with GDPR consent stamped at the current local time. It then
            // reads the customer back, so the returned object comes from the handler rather than
            // being the instance passed to create.
            var noCustCmd = _getCustomerQueryHandler.Handle(new GetCustomerByNameQuery("NoCust"));

            if (noCustCmd == null)
            {
                _createCustomerCommandHandler.Handle(new CreateCustomerCommand(new Customer
                {
                    Name = "NoCust",
                    Active = true,
                    GdprConsent = DateTime.Now
                }));

                // Re-querying after creation yields null if the created customer still cannot be
                // found by that name.
                noCustCmd = _getCustomerQueryHandler.Handle(new GetCustomerByNameQuery("NoCust"));
            }

            return noCustCmd;
        }

        public Customer GetCustomerByName(string name)
        {
            return _getCustomerQueryHandler.Handle(new GetCustomerByNameQuery(name));
        }

        public void Create(Customer customer)
        {
            _createCustomerCommandHandler.Handle(new CreateCustomerCommand(customer));
        }

        public void Update(Customer customer)
        {
            _updateCustomerCommandHandler.Handle(new UpdateCustomerCommand(customer));
        }

        public void Delete(int customerId)
        {
            // Removal is keyed by id only, whereas the single-customer lookups here go by name.
            _deleteCustomerCommandHandler.Handle(new DeleteCustomerCommand(customerId));
        }
    }
}
