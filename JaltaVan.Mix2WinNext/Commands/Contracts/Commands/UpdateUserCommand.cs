namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Command to update a user.
    /// </summary>
    public class UpdateUserCommand : IM2WNCommand
    {
        /// <summary>
        /// Stores the user reference as given; null is not rejected.
        /// </summary>
        public UpdateUserCommand(User user)
        {
            this.User = user;
        }

        public User User { get; }
    }
}
