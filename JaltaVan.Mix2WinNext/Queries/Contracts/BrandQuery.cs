namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query on the database of a brand.
    /// </summary>
    /// <typeparam name="TOutput">Result type.</typeparam>
    public abstract class BrandQuery<TOutput> : IQuery<TOutput>
    {
        /// <summary>
        /// The brand decides which brand database the query runs on. It is set once here and cannot
        /// change afterwards.
        /// </summary>
        protected BrandQuery(ExtendedBrand extendedBrand)
        {
            this.ExtendedBrand = extendedBrand;
        }

        public ExtendedBrand ExtendedBrand { get; }
    }
}
