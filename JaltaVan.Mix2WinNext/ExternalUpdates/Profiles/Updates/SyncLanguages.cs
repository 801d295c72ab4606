/*
 * Copies the profile's language list into the main database, matching rows on IsoCode, and saves.
 * It then looks for a languages.zip beside the profile file, extracts it with a decrypted password
 * into the partial-updates folder, and runs every .sql file in its Languages subfolder. Each file
 * rebuilds the table named after it while keeping old rows. The static logger is set at the start
 * of Process and used by the helpers. Any failure is logged and Process returns normally.
 */
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types;
using System;
using System.IO;
using System.Linq;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Updates
{
    public class SyncLanguages
    {
        #region Fields
        /// <summary>
        /// Assigned on every Process call and read by DeleteFolder and ImportLanguage, so those
        /// helpers depend on Process having run first.
        /// </summary>
        private static ILogger _logger;       
        #endregion

        #region Public Methods
        public static void Process(MainDbContext mainDb, Profile profile, string fullPath, IZipFileHandler zipFileHandler, ILogger logger)
        {
            _logger = logger;
            try
            {
                if (profile.Languages == null)
                {
                    return;
                }

                // An absent or empty list also skips the zip import below.
                if (profile.Languages.Count == 0)
                {
                    return;
                }
             
                // Loaded once and searched in memory. Added rows are not put into this list, so a
                // profile listing the same IsoCode twice adds it twice.
                var languages = mainDb.Languages.ToList();

                _logger.Info("Profile: import languages");

                foreach (ProfileLanguage language in profile.Languages)
                {
                    var p = languages.FirstOrDefault(e => e.IsoCode == language.IsoCode);
                    if (p == null)
                    {
                        _logger.Info("Profile: import languages: add " + language.Name);
                        p = new Language();
                        p.IsoCode = language.IsoCode;
                        mainDb.Languages.Add(p);
                    }
                    // These fields are overwritten for both new and existing rows: Table takes the
                    // Name, Font is cleared and Valid is set true.
                    p.LanguageId = language.LanguageId;
                    p.Name = language.Name;
                    p.Table = language.Name;
                    p.Font = null;
                    p.SublanguageId = language.SublanguageId;
                    p.LanguageGroupId = language.LanguageGroupId;
                    p.CodePage = language.CodePage;
                    p.CharSet = language.CharSet;
                    p.Valid = true;
                }

                // Saved before any file work, so language rows persist even if the zip import
                // fails.
                mainDb.SaveChanges();

                var fn = Path.Combine(AppSettings.PartialUpdatesFolder, "Languages");
                // Clears files left by an earlier run so that only this zip's files are imported.
                DeleteFolder(fn);
                // The zip must sit in the same directory as the profile file at fullPath.
                var zipFn = Path.Combine(Path.GetDirectoryName(fullPath), "languages.zip");
                if (!File.Exists(zipFn))
                {
                    return;
                }
                _logger.Info("Profile: import languages: unzip: " + zipFn);
                // Extracts into PartialUpdatesFolder; the Languages subfolder read below is
                // expected to come from the archive.
                zipFileHandler.Unzip(zipFn, AppSettings.PartialUpdatesFolder, SecureConfigManager.GetDecryptedValue("EncryptedProfilePassword"));
                if (Directory.Exists(fn))
                {
                    foreach (string sqlfn in Directory.GetFiles(fn))
                    {
                        // The extension check ignores case. For example, "French.SQL" is imported
                        // into table "French".
                        if (Path.GetExtension(sqlfn).ToLower() != ".sql")
                        {
                            continue;
                        }
                        ImportLanguage(mainDb, Path.GetFileNameWithoutExtension(sqlfn), sqlfn);
                    }
                }
                DeleteFolder(fn);
            }
            catch (Exception ex)
            {
                // Only reached for failures outside ImportLanguage, which catches its own.
                _logger.Info("Profile: import languages failed");
                _logger.LogError(ex);
            }
        }

        /// <summary>
        /// Deletes recursively and ignores any error, so a folder that cannot be deleted does not
        /// abort the import.
        /// </summary>
        private static void DeleteFolder(string folder)
        {
            try
            {
                if (Directory.Exists(folder))
                {
                    _logger.Info("Profile: import languages: delete " + folder);
                    Directory.Delete(folder, true);
                }
            }
            catch (Exception)
            {
                // Swallow exception
            }
        }

        /// <summary>
        /// Brackets the name and doubles any closing bracket inside it. For example, "a]b" becomes
        /// "[a]]b]".
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Drops the table's primary keys, renames the table with a suffix, runs the script to
        /// create a fresh table, copies over old rows whose ID the new table lacks, then drops the
        /// renamed copy. Because the copy uses SELECT *, both tables need matching column order.
        /// Rows from the script take precedence over old rows.
        /// </summary>
        private static void ImportLanguage(MainDbContext mainDb, string tableName, string sqlFile)
        {
            _logger.Info("Profile: import " + tableName + ": from  " + sqlFile);
            // For example, "French" becomes "French_before_language_import".
            string tableNameOld = tableName + "_before_language_import";
            try
            {
                // Drop any primary keys
                var pkeys = mainDb.Database.SqlQuery<string>("SELECT CONSTRAINT_NAME FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS WHERE CONSTRAINT_TYPE='PRIMARY KEY' AND TABLE_NAME=@p0", tableName).ToList();
                foreach (string pkey in pkeys)
                {
                    // Keys are dropped before the rename because constraint names stay with a
                    // renamed table and must be unique within the schema, so the script's new key
                    // could otherwise clash.
                    mainDb.Database.ExecuteSqlCommand("ALTER TABLE " + QuoteIdentifier(tableName) + " DROP CONSTRAINT " + QuoteIdentifier(pkey));
                }

                // Rename table if it exists
                mainDb.Database.ExecuteSqlCommand("IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME=@p0) EXEC sp_rename @p0, @p1", tableName, tableNameOld);

                // Create new table
                string sql = File.ReadAllText(sqlFile);
                // The whole file runs as a single command and is expected to create a table named
                // tableName.
                mainDb.Database.ExecuteSqlCommand(sql);

                // Copy old data
                mainDb.Database.ExecuteSqlCommand("IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME=@p0) INSERT INTO " + QuoteIdentifier(tableName) + " SELECT * FROM " + QuoteIdentifier(tableNameOld) + " T1 WHERE NOT EXISTS(SELECT * FROM " + QuoteIdentifier(tableName) + " T2 WHERE T2.ID=T1.ID)", tableNameOld);

                // Delete temp table
                mainDb.Database.ExecuteSqlCommand("IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME=@p0) DROP TABLE " + QuoteIdentifier(tableNameOld), tableNameOld);
            }
            catch (Exception ex)
            {
                                    // Errors are caught per file, so one failing script does not
                                    // stop the remaining files. A failure partway can leave the
                                    // renamed copy in place.
                                    _logger.LogError(ex);
                // The inner exception's message is logged as well when it is not blank.
                if (!string.IsNullOrWhiteSpace(ex.InnerException?.Message)) _logger.LogError("InnerException: " + ex.InnerException?.Message);
            }
        }
        #endregion
    }
}
