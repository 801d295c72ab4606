/*
 * Carries the colour and the colour collection to link. Its declared result is a
 * CSharpFunctionalExtensions Result of ColorCollectionColor, so a caller gets either the value or
 * a failure.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using CSharpFunctionalExtensions;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    /// <summary>
    /// Command to add a colour to a colour collection.
    /// </summary>
    public class AddColorCollectionColorCommand : ICommandWithResult<Result<ColorCollectionColor>>
    {
        /// <summary>
        /// Both entities are stored by reference as given, without null checks.
        /// </summary>
        public AddColorCollectionColorCommand(Color color, ColorCollection colorCollection)
        {
            this.Color = color;
            this.ColorCollection = colorCollection;
        }

        public Color Color { get; }

        public ColorCollection ColorCollection { get; }
    }
}
