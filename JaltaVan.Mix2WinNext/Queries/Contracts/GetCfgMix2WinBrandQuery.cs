namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using JaltaVan.Mix2WinNext.Models.Shared.Brands;

    /// <summary>
    /// Query to get a Mix2Win brand of the main database.
    /// </summary>
    public class GetCfgMix2WinBrandQuery : IQuery<CfgMix2WinBrand>
    {
        /// <summary>
        /// Both ids are nullable and stored as given; nothing here requires that at least one is
        /// set.
        /// </summary>
        public GetCfgMix2WinBrandQuery(int? mix2WinBrandId, int? globalId)
        {
            this.Mix2WinBrandId = mix2WinBrandId;
            this.GlobalId = globalId;
        }

        public int? Mix2WinBrandId { get; }

        public int? GlobalId { get; }
    }
}
