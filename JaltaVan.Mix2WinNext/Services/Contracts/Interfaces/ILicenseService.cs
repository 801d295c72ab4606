namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System;

    /// <summary>
    /// Interface for accessing the license.
    /// </summary>
    public interface ILicenseService
    {
        /// <summary>
        /// Resets the license.
        /// </summary>
        void ResetLicense();

        /// <summary>
        /// Checks whether the license is expired and
        /// the local time is greater than or equal to 1st of April.
        /// </summary>
        /// <returns>True if it has expired Otherwise false.</returns>
        bool IsLicenseExpired();

        /// <summary>
        /// Command interface to check if license is about to expire based on next MMC reminder date.
        /// </summary>
        /// <param name="expiryDate">Date when license would or is expiring.</param>
        /// <returns>Wether or not the license is, about to expire connect to next execption date.</returns>
        bool IsLicenseAboutToExpire(out DateTime expiryDate);

        /// <summary>
        /// Checks whether the license is enabled.
        /// </summary>
        /// <returns>
        /// True if it is enabled Otherwise false.
        /// </returns>
        bool IsEnabled();

        /// <summary>
        /// Enables the license.
        /// </summary>
        void Enable();
    }
}
