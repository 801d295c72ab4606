/*
 * Wraps user reads and writes. Listing goes through the query invoker by result type alone, while
 * delete, update and add each forward their command object unchanged to the command invoker. Every
 * method returns the invoker's task without awaiting it, so none adds validation, work or error
 * handling of its own.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class UserService : IUserService
    {
        private readonly IQueryHandlerInvoker _queryHandlerInvoker;
        private readonly ICommandHandlerInvoker _commandHandlerInvoker;

        /// <summary>
        /// Parameters come as commands then queries, the reverse of the field order, which matters
        /// when constructing this by hand.
        /// </summary>
        public UserService(ICommandHandlerInvoker commandHandlerInvoker,
            IQueryHandlerInvoker queryHandlerInvoker)
        {
            _commandHandlerInvoker = commandHandlerInvoker;
            _queryHandlerInvoker = queryHandlerInvoker;
        }

        public Task<List<User>> GetUsersAsync()
        {
            return _queryHandlerInvoker.InvokeAsync<List<User>>();
        }

        public Task DeleteUserAsync(DeleteUserCommand command)
        {
            return _commandHandlerInvoker.InvokeAsync(command);
        }

        public Task UpdateUserAsync(UpdateUserCommand command)
        {
            return _commandHandlerInvoker.InvokeAsync(command);
        }

        public Task AddUserAsync(AddUserCommand command)
        {
            return _commandHandlerInvoker.InvokeAsync(command);
        }
    }
}
