/*
 * Plain license status holder with enabled, expired and about-to-expire flags and an expiry date.
 */
using System;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    public class LicenseUpdate
    {
        public bool IsEnabled { get; set; }

        public bool IsExpired { get; set; }

        public bool AboutToExpire { get; set; }

        public DateTime ExpiryDate { get; set; }
    }
}
