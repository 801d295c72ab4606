/*
 * Loads user levels asynchronously, changes to a new level synchronously, and saves level updates
 * through a command object.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using Commands.Contracts.Commands;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Entities.Main;

    public interface IUserLevelService
    {
        Task<List<UserLevel>> GetUserLevelsAsync();
        void ChangeUserLevel(UserLevel newLevel);
        Task UpdateUserLevelsAsync(UpdateUserLevelsCommand command);
    }
}
