/*
 * Carries the list of user levels for this command's handler to update.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Command to update the user levels.
    /// </summary>
    public class UpdateUserLevelsCommand : IM2WNCommand
    {
        /// <summary>
        /// Stored as given; a null or empty list is not rejected here.
        /// </summary>
        public UpdateUserLevelsCommand(IList<UserLevel> userLevels)
        {
            this.UserLevels = userLevels;
        }

        public IList<UserLevel> UserLevels { get; }
    }
}
