namespace JaltaVan.Mix2WinNext.Commands.Contracts
{
    /// <summary>
    /// Marks a command that a command handler handles.
    /// </summary>
    public interface IM2WNCommand
    {
    }
}
