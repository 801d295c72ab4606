namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using CSharpFunctionalExtensions;

    /// <summary>
    /// Query to read the marketing version from a file.
    /// </summary>
    public class GetMarketingVersionQuery : IQuery<Maybe<string>>
    {
        /// <summary>
        /// The result is a Maybe, so a missing or unreadable file can give no value.
        /// </summary>
        public GetMarketingVersionQuery(string filePath)
        {
            this.FilePath = filePath;
        }

        public string FilePath { get; }
    }
}
