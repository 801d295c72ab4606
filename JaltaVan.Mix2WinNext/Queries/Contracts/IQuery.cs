namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    /// <summary>
    /// Marks a query whose handler returns a <typeparamref name="TOutput"/>.
    /// </summary>
    /// <typeparam name="TOutput">Result type.</typeparam>
    public interface IQuery<TOutput>
    {
    }
}
