/*
 * Carries the colour's ID, which name type to change and the new name for this command's handler.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using JaltaVan.Mix2WinNext.Entities.User;

    /// <summary>
    /// Command to change a name of a colour collection colour.
    /// </summary>
    public class UpdateColorCollectionColorNameCommand : IM2WNCommand
    {
        /// <summary>
        /// No values are checked here; an unknown ID or a null name reaches the handler unchanged.
        /// </summary>
        public UpdateColorCollectionColorNameCommand(int colorCollectionColorId, ColorNameTypeId colorNameTypeId, string name)
        {
            this.ColorCollectionColorId = colorCollectionColorId;
            this.ColorNameTypeId = colorNameTypeId;
            this.Name = name;
        }

        public int ColorCollectionColorId { get; }

        public ColorNameTypeId ColorNameTypeId { get; }

        public string Name { get; }
    }
}
