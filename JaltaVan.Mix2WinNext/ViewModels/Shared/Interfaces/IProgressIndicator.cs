/*
 * Contract for reporting progress as an integer; the range is left to implementations.
 */
namespace JaltaVan.Mix2WinNext.ViewModels.Shared.Interfaces
{
    public interface IProgressIndicator
    {
        void Show(int progress);
    }
}
