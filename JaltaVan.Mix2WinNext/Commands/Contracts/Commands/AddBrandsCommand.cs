namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    /// <summary>
    /// Command to add the brands of a brand database to the main database.
    /// </summary>
    public class AddBrandsCommand : IM2WNCommand
    {
        /// <summary>
        /// Brands is kept by reference. A lazy sequence runs only when the handler enumerates it.
        /// </summary>
        public AddBrandsCommand(IEnumerable<Mix2WinBrand> brands, string databaseName)
        {
            this.Brands = brands;
            this.DatabaseName = databaseName;
        }

        public IEnumerable<Mix2WinBrand> Brands { get; }

        public string DatabaseName { get; }
    }
}
