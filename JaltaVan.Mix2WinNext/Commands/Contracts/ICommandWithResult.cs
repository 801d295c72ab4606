namespace JaltaVan.Mix2WinNext.Commands.Contracts
{
    /// <summary>
    /// Marks a command whose handler returns a result.
    /// </summary>
    /// <typeparam name="TResult">Result type.</typeparam>
    public interface ICommandWithResult<TResult>
    {
    }
}
