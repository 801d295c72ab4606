/*
 * Wraps the running WPF application's resource lookup behind IApplicationResourceRetriever, so
 * code holding the interface can fetch a resource by key through Application.Current.
 */
using JaltaVan.Mix2WinNext.Common;
using JetBrains.Annotations;
using System.Windows;
using JaltaVan.Mix2WinNext.ViewModels.Shared.Interfaces;


namespace JaltaVan.Mix2WinNext.Common.Shared
{
    [UsedImplicitly]
    public class ApplicationResourceRetriever : IApplicationResourceRetriever
    {
        public object FindResource(string resource)
        {
            return Application.Current.FindResource(resource);
        }
    }
}
