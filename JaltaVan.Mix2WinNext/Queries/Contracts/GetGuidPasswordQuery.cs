namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using JaltaVan.Mix2WinNext.Common.Interfaces;

    /// <summary>
    /// Query to generate a unique colour number.
    /// </summary>
    public class GetGuidPasswordQuery : IQuery<GuidPassword>
    {
        /// <summary>
        /// Carries no parameters; the result is a GuidPassword value.
        /// </summary>
        public GetGuidPasswordQuery()
        {
        }
    }
}
