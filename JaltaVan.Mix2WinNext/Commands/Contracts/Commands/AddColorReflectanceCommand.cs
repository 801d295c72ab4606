/*
 * Links a reflectance to a colour for one tinting system, using ids only. The declared result is a
 * Result wrapping the new ColorReflectance.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using CSharpFunctionalExtensions;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    /// <summary>
    /// Command to add a reflectance to a colour.
    /// </summary>
    public class AddColorReflectanceCommand : ICommandWithResult<Result<ColorReflectance>>
    {
        /// <summary>
        /// The three ints are stored unchecked, so zero or unknown ids reach the handler exactly as
        /// given.
        /// </summary>
        public AddColorReflectanceCommand(int colorId, int reflectanceId, int tintingSystemId)
        {
            this.ColorId = colorId;
            this.ReflectanceId = reflectanceId;
            this.TintingSystemId = tintingSystemId;
        }

        public int ColorId { get; }

        public int ReflectanceId { get; }

        public int TintingSystemId { get; }
    }
}
