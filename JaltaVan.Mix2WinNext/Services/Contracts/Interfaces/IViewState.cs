namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    /// <summary>
    /// The state of a view model, kept in the navigation history and given back on return.
    /// </summary>
    public interface IViewState
    {
    }
}
