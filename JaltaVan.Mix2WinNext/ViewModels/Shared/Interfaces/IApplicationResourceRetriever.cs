/*
 * Abstracts looking up an application resource by key and returns it as an untyped object.
 */
using JetBrains.Annotations;

namespace JaltaVan.Mix2WinNext.ViewModels.Shared.Interfaces
{
    [UsedImplicitly]
    public interface IApplicationResourceRetriever
    {
        object FindResource(string resource);
    }
}
