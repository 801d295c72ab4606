/*
 * Sets the current application version through one call that takes no input and returns nothing.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    public interface IApplicationVersionService
    {
        void SetCurrentApplicationVersion();
    }
}
