namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    /// <summary>
    /// Command to add a shot size.
    /// </summary>
    public class AddShotsizeCommand : IM2WNCommand
    {
        /// <summary>
        /// The Shotsize entity is kept by reference and is not validated here.
        /// </summary>
        public AddShotsizeCommand(Shotsize shotsize)
        {
            this.Shotsize = shotsize;
        }

        public Shotsize Shotsize { get; }
    }
}
