namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Command to delete a user.
    /// </summary>
    public class DeleteUserCommand : IM2WNCommand
    {
        /// <summary>
        /// Takes the User entity, not its id, kept by reference.
        /// </summary>
        public DeleteUserCommand(User user)
        {
            this.User = user;
        }

        public User User { get; }
    }
}
