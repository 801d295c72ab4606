namespace JaltaVan.Mix2WinNext.ViewModels.Shared
{
    /// <summary>
    /// A named relay command with a parameter of type <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">The type of the command parameter.</typeparam>
    public interface INamedRelayCommand<T> : INamedRelayCommand
    {
    }
}
