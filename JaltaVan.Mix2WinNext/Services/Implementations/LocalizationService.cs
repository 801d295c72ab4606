/*
 * Loads one language's translations from the main database into a dictionary from id to text, and
 * answers lookups from that dictionary. The first Translate(long) or GetCurrentLanguage call loads
 * it lazily through EnsureLoaded. Reload and SwitchTo swap both the language and the dictionary
 * under a lock. When no ISO code is passed, the language comes from the general settings row. That
 * language's row then names the table whose rows are read.
 */
namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

    /// <summary>
    /// Translates text ids through the translation table of the current language in the main database (the table
    /// that the language's <c>Table</c> names; the language is the general setting <see cref="Settings.GENERALOPTIONLANGUAGE"/>).
    /// </summary>
    public class LocalizationService : ILocalizationService
    {
        private readonly IContextFactory<MainDbContext> _mainDbFactory;
        private readonly ILogger _logger;
        private readonly object _lock = new object();

        /// <summary>
        /// Null until the first load. After any load, even a failed one, it holds a dictionary that
        /// may be empty, so later lookups do not load again on their own.
        /// </summary>
        private IDictionary<long, string> _translations;
        private string _language;

        public LocalizationService(IContextFactory<MainDbContext> mainDbFactory, ILogger logger)
        {
            this._mainDbFactory = mainDbFactory;
            this._logger = logger;
        }

        public string Translate(long id)
        {
            this.EnsureLoaded();
            // An id that is not in the table gives null, not an exception.
            return this._translations.TryGetValue(id, out var text) ? text : null;
        }

        public string Translate(string txt)
        {
            // Only integer text is looked up: "123" gives the translation of id 123, or "123"
            // itself when the table lacks it. Text such as "abc" or "1.5" comes back unchanged.
            return long.TryParse(txt, NumberStyles.Integer, CultureInfo.InvariantCulture, out var id) ? this.Translate(id) ?? txt : txt;
        }

        public void Reload()
        {
            this.Load(null);
        }

        public void SwitchTo(string langISOCode)
        {
            this.Load(langISOCode);
        }

        public string GetCurrentLanguage()
        {
            this.EnsureLoaded();
            return this._language;
        }

        private void EnsureLoaded()
        {
            if (this._translations == null)
            {
                this.Load(null);
            }
        }

        private void Load(string isoCode)
        {
            lock (this._lock)
            {
                // The dictionary is built fresh and only stored at the end, so it replaces the old
                // one in a single assignment.
                var translations = new Dictionary<long, string>();
                try
                {
                    using (var context = this._mainDbFactory.Create())
                    {
                        // A passed code takes priority. Otherwise the language setting's value is
                        // used, which is null when that setting row is missing.
                        isoCode = isoCode ?? context.CfgGeneralSettings.FirstOrDefault(s => s.OptionName == Settings.GENERALOPTIONLANGUAGE)?.CurrentValue;
                        var table = context.Languages.FirstOrDefault(l => l.IsoCode == isoCode)?.Table;
                        // If there is no matching language row or its table name is empty, the
                        // dictionary stays empty and every Translate(long) gives null.
                        if (!string.IsNullOrEmpty(table))
                        {
                            // The table name is bracket-quoted with any ] doubled, so a]b becomes
                            // [a]]b]. The ID is cast to bigint to match the long key.
                            var sql = "SELECT CAST(ID AS BIGINT) AS Id, TranslatedText AS Text FROM [" + table.Replace("]", "]]") + "]";
                            foreach (var row in context.Database.SqlQuery<TranslationRow>(sql))
                            {
                                // Indexer assignment means a duplicate ID keeps the last row read
                                // instead of throwing.
                                translations[row.Id] = row.Text;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // The failure is only logged. The code and any rows read before the failure
                    // are still stored below.
                    this._logger.LogError(e, $"Unable to load the translations of {isoCode}");
                }

                this._language = isoCode;
                this._translations = translations;
            }
        }

        private class TranslationRow
        {
            public long Id { get; set; }

            public string Text { get; set; }
        }
    }
}
