namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    /// <summary>
    /// Provides a registry to Continue() and Pause() a service that is of
    /// IPausableService type.
    /// </summary>
    public interface IPausableServiceRegistry
    {
        /// <summary>
        /// Register the specified service to pausable service registry.
        /// </summary>
        /// <param name="service">The service</param>
        void Register(IPausableService service);

        /// <summary>
        /// Continues all currently paused services.
        /// </summary>
        void Continue();

        /// <summary>
        /// Pauses all running services.
        /// </summary>
        bool Pause();
    }
}
