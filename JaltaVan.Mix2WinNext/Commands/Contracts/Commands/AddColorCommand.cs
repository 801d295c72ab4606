/*
 * Asks for a new colour, described only by whether it is a Gccr colour and whether it is a
 * readymix colour. The declared result is a Result wrapping the created Color.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using CSharpFunctionalExtensions;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    /// <summary>
    /// Command to add a colour.
    /// </summary>
    public class AddColorCommand : ICommandWithResult<Result<Color>>
    {
        /// <summary>
        /// The two flags are independent, so both may be true.
        /// </summary>
        public AddColorCommand(bool isGccrColor, bool isReadymixColor)
        {
            this.IsGccrColor = isGccrColor;
            this.IsReadymixColor = isReadymixColor;
        }

        public bool IsGccrColor { get; }

        public bool IsReadymixColor { get; }
    }
}
