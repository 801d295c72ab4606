namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Command to add a user.
    /// </summary>
    public class AddUserCommand : IM2WNCommand
    {
        /// <summary>
        /// The User entity is kept by reference, not copied.
        /// </summary>
        public AddUserCommand(User user)
        {
            this.User = user;
        }

        public User User { get; }
    }
}
