/*
 * Reads and updates user levels through an async query handler and an async command handler, and
 * announces a level change over the messenger. The read and update methods return the handlers'
 * tasks directly, without awaiting them.
 */
namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Commands.Contracts;
    using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
    using JaltaVan.Mix2WinNext.Common.Interfaces;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

    /// <summary>
    /// The user levels of the main database, and the level the program runs at.
    /// </summary>
    public class UserLevelService : IUserLevelService
    {
        private readonly IAsyncQueryHandler<List<UserLevel>> _findUserLevelsQueryHandler;
        private readonly IAsyncCommandHandler<UpdateUserLevelsCommand> _updateUserLevelsCommandHandler;
        private readonly IMessengerService _messengerService;

        public UserLevelService(
            IAsyncQueryHandler<List<UserLevel>> findUserLevelsQueryHandler,
            IAsyncCommandHandler<UpdateUserLevelsCommand> updateUserLevelsCommandHandler,
            IMessengerService messengerService)
        {
            this._findUserLevelsQueryHandler = findUserLevelsQueryHandler;
            this._updateUserLevelsCommandHandler = updateUserLevelsCommandHandler;
            this._messengerService = messengerService;
        }

        public Task<List<UserLevel>> GetUserLevelsAsync()
        {
            return this._findUserLevelsQueryHandler.HandleAsync();
        }

        /// <summary>
        /// Tells the program that it runs at another user level now.
        /// </summary>
        public void ChangeUserLevel(UserLevel newLevel)
        {
            // The two sends run in order: the level object first, then the change notice, which
            // goes out only after the first Send returns.
            this._messengerService.Send(newLevel);
            this._messengerService.Send(new OnUserLevelChangedMessage());
        }

        public Task UpdateUserLevelsAsync(UpdateUserLevelsCommand command)
        {
            // The task is returned unawaited, so any error reaches whoever awaits it.
            return this._updateUserLevelsCommandHandler.HandleAsync(command);
        }
    }
}
