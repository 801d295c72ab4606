/*
 * Immutable input that names a colour collection colour by id and gives it a name of one name
 * type.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using JaltaVan.Mix2WinNext.Entities.User;

    /// <summary>
    /// Command to add a name to a colour collection colour.
    /// </summary>
    public class AddColorCollectionColorNameCommand : IM2WNCommand
    {
        /// <summary>
        /// No argument is validated; the values are kept exactly as passed and are read-only
        /// afterwards.
        /// </summary>
        public AddColorCollectionColorNameCommand(int colorCollectionColorId, ColorNameTypeId colorNameTypeId, string name)
        {
            this.ColorCollectionColorId = colorCollectionColorId;
            this.ColorNameTypeId = colorNameTypeId;
            this.Name = name;
        }

        public int ColorCollectionColorId { get; }

        /// <summary>
        /// The name type is typed by ColorNameTypeId from the user entities rather than by a plain
        /// int.
        /// </summary>
        public ColorNameTypeId ColorNameTypeId { get; }

        public string Name { get; }
    }
}
