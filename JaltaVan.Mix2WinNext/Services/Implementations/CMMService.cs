namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    using System;
    using System.Globalization;
    using System.Linq;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

    /// <summary>
    /// An implementation of <see cref="ICMMService"/>
    /// </summary>
    public class CMMService : ICMMService
    {
        /// <summary>
        /// One row per key: AddOrSet updates the first row with that EntryType in place and inserts
        /// a new row only when none exists.
        /// </summary>
        private readonly IContextFactory<MainDbContext> _mainDbFactory;
        private readonly IComputerInfo _computerInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="CMMService" /> class.
        /// </summary>
        /// <param name="mainDbFactory">The main database factory.</param>
        /// <param name="computerInfo">The computer info.</param>
        public CMMService(IContextFactory<MainDbContext> mainDbFactory, IComputerInfo computerInfo)
        {
            _mainDbFactory = mainDbFactory;
            _computerInfo = computerInfo;
        }

        /// <summary>
        /// Called when [user database backupped].
        /// </summary>
        public void OnUserDatabaseBackupped()
        {
            AddOrSet("LastUserDbBackup", DateTime.Now);
        }

        /// <summary>
        /// Called when [main database backupped].
        /// </summary>
        public void OnMainDatabaseBackupped()
        {
            AddOrSet("LastMainDbBackup", DateTime.Now);
        }

        /// <summary>
        /// Called when [set expiry date].
        /// </summary>
        /// <param name="date">The date.</param>
        public void OnSetExpiryDate(DateTime date)
        {
            AddOrSet("ExpireDate", date);
        }

        /// <summary>
        /// Called when [set last updated].
        /// </summary>
        public void OnSetLastUpdated()
        {
            AddOrSet("LastUpdated", DateTime.Now);
        }

        /// <summary>
        /// Updates the printer status.
        /// </summary>
        public void UpdatePrinterStatus()
        {
            // The printer status text becomes the stored value; the date text is used only if that
            // status is null or empty.
            AddOrSet("PrinterStatus", DateTime.Now, _computerInfo.DefaultPrinterStatus);
        }

        /// <summary>
        /// Writes the entry to the database.
        /// </summary>
        /// <param name="key">The entry type.</param>
        /// <param name="date">Date.</param>
        /// <param name="entryValue">Value for this entry</param>
        private void AddOrSet(string key, DateTime date, string entryValue = null)
        {
            using (var db = _mainDbFactory.Create())
            {
                var entry = db.ExtSysInfoCmm.FirstOrDefault(e => e.EntryType == key);

                if (entry == null)
                {
                    entry = new ExtSysInfoCmm
                    {
                        EntryType = key
                    };
                    db.ExtSysInfoCmm.Add(entry);
                }

                entry.EntryDate = date;
                // A null or empty value falls back to the date text, so EntryValue is always set.
                if (!string.IsNullOrEmpty(entryValue))
                {
                    entry.EntryValue = entryValue;
                }
                else
                {
                    // The invariant culture keeps slashes and month-first order on every machine;
                    // only the day part is kept here, and the time stays in EntryDate.
                    entry.EntryValue = date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                }
                
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Called when [booted].
        /// </summary>
        public void OnBooted()
        {
            // Unlike AddOrSet, this always inserts a new row, so every boot leaves its own
            // BL_BOOTED entry.
            using (var db = _mainDbFactory.Create())
            {
                var entry = new ExtSysInfoCmm
                {
                    EntryType = "BL_BOOTED"
                };
                db.ExtSysInfoCmm.Add(entry);

                entry.EntryDate = DateTime.Now;
                entry.EntryValue = DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                db.SaveChanges();
            }
        }
    }
}
