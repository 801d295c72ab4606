namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Command to mark a colour collection of a brand as preferred or not.
    /// </summary>
    public class SetColorCollectionPreferredStateCommand : IM2WNCommand
    {
        /// <summary>
        /// Unlike the other commands, these properties are settable. Set all three before sending,
        /// as nothing enforces them.
        /// </summary>
        public ExtendedBrand Brand { get; set; }

        public BrandColorCollection Collection { get; set; }

        public bool IsPreferred { get; set; }
    }
}
