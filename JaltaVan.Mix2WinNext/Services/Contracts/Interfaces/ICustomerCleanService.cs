namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System;

    /// <summary>
    /// Defines how the database are cleaned when more than 500 entries is recorded, overriding the oldest existing entries in both customer colors tables
    /// and deleting entries in purposes tables with zero points customer color entries.
    /// </summary>
    /// <seealso cref="System.IDisposable" />
    public interface ICustomerCleanService : IDisposable
    {
        /// <summary>
        /// initializeDelay is optional and is null when omitted. IsInitialized exposes whether
        /// initialization has happened.
        /// </summary>
        void Initialize(TimeSpan? initializeDelay = null);

        bool IsInitialized { get; }
    }
}
