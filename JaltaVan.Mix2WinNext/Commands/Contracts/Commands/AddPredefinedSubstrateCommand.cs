namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Command to add a predefined substrate with its reflectance.
    /// </summary>
    public class AddPredefinedSubstrateCommand : IM2WNCommand
    {
        /// <summary>
        /// Substrate and reflectance are passed separately. Nothing here checks that they belong
        /// together.
        /// </summary>
        public AddPredefinedSubstrateCommand(Substrate substrate, Reflectance reflectance)
        {
            this.Substrate = substrate;
            this.Reflectance = reflectance;
        }

        public Substrate Substrate { get; }

        public Reflectance Reflectance { get; }
    }
}
