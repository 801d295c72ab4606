/*
 * Manages users asynchronously: it lists them, and it deletes, updates or adds a user, with each
 * write driven by its own command object.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using Commands.Contracts.Commands;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Entities.Main;

    public interface IUserService
    {
        Task<List<User>> GetUsersAsync();
        Task DeleteUserAsync(DeleteUserCommand command);
        Task UpdateUserAsync(UpdateUserCommand command);
        Task AddUserAsync(AddUserCommand command);
    }
}
