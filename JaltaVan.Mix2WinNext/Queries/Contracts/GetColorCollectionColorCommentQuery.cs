namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using JaltaVan.Mix2WinNext.Entities.User;

    /// <summary>
    /// Query to get the comment of a colour collection colour.
    /// </summary>
    public class GetColorCollectionColorCommentQuery : IQuery<ColorCollectionColorComment>
    {
        /// <summary>
        /// Needs only the collection colour id; no brand is passed, unlike the remarks query.
        /// </summary>
        public GetColorCollectionColorCommentQuery(int colorCollectionColorId)
        {
            this.ColorCollectionColorId = colorCollectionColorId;
        }

        public int ColorCollectionColorId { get; }
    }
}
