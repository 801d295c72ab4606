namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System;

    /// <summary>
    /// Navigation actions available on the service.
    /// </summary>
    public interface INavigationService
    {
        /// <summary>
        /// Navigates to the specified type of view model.
        /// View models should be resolved using IoC.
        /// </summary>
        /// <param name="typeofViewModel">Type of the viewmodel.</param>
        void NavigateTo(Type typeofViewModel);

        /// <summary>
        /// Navigates to the specified type of the view model.
        /// </summary>
        /// <param name="typeofViewModel">Type of the view model.</param>
        /// <param name="state">the IViewState.</param>
        /// <param name="storeInHistory">Tells whether to store this navigation in
        /// history or not.</param>
        void NavigateTo(Type typeofViewModel, IViewState state, bool storeInHistory = true);

        /// <summary>
        /// Navigate back to previous view.
        /// </summary>
        void GoBack();

        /// <summary>
        /// Goes back.
        /// </summary>
        /// <param name="screen">The screen to go back to.</param>
        void GoBack(ScreenType screen);

        /// <summary>
        /// Determines whether this service can go back.
        /// </summary>
        bool CanGoBack();

        /// <summary>
        /// Determines whether this instance can go back.
        /// </summary>
        /// <param name="screen">The screen.</param>
        bool CanGoBack(ScreenType screen);

        /// <summary>
        /// Goes to home.
        /// </summary>
        /// <param name="state">The state.</param>
        void GoHome(IViewState state = null);

        /// <summary>
        /// Gets the current view.
        /// </summary>
        Type CurrentView { get; }
    }
}
