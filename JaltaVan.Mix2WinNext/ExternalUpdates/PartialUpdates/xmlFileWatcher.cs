/*
 * Imports translations from an XML language set into the main database table named after the
 * language. The document's first /LanguageSet/Languages/Language value names the table, and
 * exactly one table with that name must exist. Each valid Translation node is then upserted by Id.
 * A failing row is logged and skipped. Any other exception marks the whole file as failed. After a
 * processed file, the localization service is reloaded.
 */
using System;
using System.Xml;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using System.Data.SqlClient;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.PartialUpdates
{
    [Startup(StartupType.Direct)]
    public class xmlFileWatcher : DirectoryWatcher
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="xmlFileWatcher"/> class.
        /// </summary>
        /// <param name="localizationService">The localization service.</param>
        /// <param name="logger">The logger.</param>
        /// <param name="pausableServiceRegistry">The pausable service registry.</param>
        public xmlFileWatcher(ILocalizationService localizationService, ILogger logger, IPausableServiceRegistry pausableServiceRegistry)
            : base(pausableServiceRegistry, logger, AppSettings.PartialUpdatesFolder)
        {
            _localizationService = localizationService;
        }

        /// <summary>
        /// The localization service
        /// </summary>
        private readonly ILocalizationService _localizationService;

        /// <summary>
        /// Gets the filter.
        /// </summary>
        protected override string Filter => "xml";

        /// <inheritdoc />
        protected override async Task ProcessAsync(System.IO.FileSystemEventArgs args)
        {
            var xmlFile = args.FullPath;
            // All XML loading and database work runs on a thread-pool task.
            await Task.Run(() =>
            {
                try
                {
                    Logger.Info($"Parse {xmlFile}");
                    var doc = new XmlDocument();
                    // With XmlResolver set to null, Load does not fetch external DTDs or entities
                    // referenced by the file.
                    doc.XmlResolver = null;
                    doc.Load(xmlFile);

                    // Only the first Language node is read. A missing node yields null through ?.
                    // and takes the failure branch.
                    string language = doc.SelectSingleNode("/LanguageSet/Languages/Language")?.InnerText;
                    if (string.IsNullOrEmpty(language))
                    {
                        Logger.LogError($"No language found in {xmlFile}");
                        OnRequestDone(xmlFile, AppSettings.PartialUpdateFailed);
                        return;
                    }

                    using (var sqlCn = new SqlConnection(ConnectionStrings.MainDbConnectionString))
                    {
                        sqlCn.Open();
                        // The language name is passed as a parameter and matched against
                        // INFORMATION_SCHEMA.TABLES. A count other than 1 (none, or the same name
                        // in several schemas) fails the file.
                        string sqlStatement = "SELECT count(table_name) FROM   INFORMATION_SCHEMA.TABLES WHERE  TABLE_NAME = @tableName";
                        using (var checkTable = new SqlCommand(sqlStatement, sqlCn))
                        {
                            checkTable.Parameters.AddWithValue("@tableName", language);
                            int count = (int)checkTable.ExecuteScalar();
                            if (count != 1)
                            {
                                Logger.LogError($"language {language} found in {xmlFile} does not exists in database");
                                OnRequestDone(xmlFile, AppSettings.PartialUpdateFailed);
                                return;
                            }
                        }

                        // The name is bracket-quoted and each ']' is doubled so it stays one
                        // identifier, e.g. Fr]x becomes [Fr]]x].
                        var tableName = "[" + language.Replace("]", "]]") + "]";
                        var translations = doc.SelectNodes("/LanguageSet/Translation");
                        if (translations != null)
                        {
                            foreach (XmlNode translation in translations)
                            {
                                long id = GetLong(translation, "ID", -1);
                                long autoInc = GetLong(translation, "Autoinc", -1);
                                string text = GetText(translation, "TranslatedText", string.Empty);
                                // Rows are skipped when ID or Autoinc is missing or unparsable
                                // (default -1), or when TranslatedText is empty. For example,
                                // <ID>abc</ID> gives -1, and that row is skipped.
                                if ((id >= 0) && (autoInc >= 0) && !string.IsNullOrEmpty(text))
                                {
                                    // An existing Id has only TranslatedText updated. A new Id is
                                    // inserted with font size 0, null colours and translated set
                                    // to 0.
                                    sqlStatement = string.Format("if EXISTS (SELECT * FROM {0} where Id=@id)\r\n\t" // table name
                  + " begin\r\n\t\t" // start if
                  + " update {0} set TranslatedText=@text where id=@id\r\n\t" // table name
                  + " end\r\n\t" // end if
                  + " else\r\n\t" // else
                  + " begin\r\n\t\t" // start else
                  + " insert into {0} (autoinc,id,translatedtext,fontsize,fontcolor,backgroundcolor,translated) values(@autoInc,@id,@text,0,null,null,0)\r\n\t" // table name
                  + " end", tableName); // end else
                                    // A per-row try lets one failing row be logged without
                                    // stopping the remaining rows.
                                    try
                                    {
                                        using (var insertDataCommand = new SqlCommand(sqlStatement, sqlCn))
                                        {
                                            insertDataCommand.Parameters.AddWithValue("@id", id);
                                            insertDataCommand.Parameters.AddWithValue("@autoInc", autoInc);
                                            insertDataCommand.Parameters.AddWithValue("@text", text);
                                            insertDataCommand.ExecuteNonQuery();
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.LogError(ex, $"Failed to update {language} id:{id} txt:{text}");
                                    }
                                }
                            }
                        }
                    }

                    Logger.Info($"Finished processing {xmlFile}");
                    // The file is reported as processed even if some rows failed, because row
                    // errors were caught above.
                    OnRequestDone(xmlFile, AppSettings.PartialUpdateProcessed);
                    // Reload runs after the database writes so that the new texts are picked up.
                    _localizationService.Reload();
                }
                catch (Exception ex)
                {
                    // Load, connection and table-check errors end here, and the file is reported
                    // as failed.
                    Logger.LogError(ex, $"Failed processing {xmlFile}");
                    OnRequestDone(xmlFile, AppSettings.PartialUpdateFailed);
                }
            });
        }

        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="tag">The tag.</param>
        /// <param name="defaultTxt">The default text.</param>
        /// <returns></returns>
        private static string GetText(XmlNode node, string tag, string defaultTxt)
        {
            // GetText returns the default for a null node or a missing tag. A present but empty
            // tag returns an empty string, which the caller treats as a skip.
            if (node == null)
            {
                return defaultTxt;
            }

            return node.SelectSingleNode(tag)?.InnerText ?? defaultTxt;
        }

        /// <summary>
        /// Gets the long.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="tag">The tag.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        private static long GetLong(XmlNode node, string tag, long defaultValue)
        {
            if (node == null)
            {
                return defaultValue;
            }

            // GetLong returns the default for a missing tag or unparsable text. For example, "42"
            // gives 42, while "4.2" gives the default.
            var tagNode = node.SelectSingleNode(tag);
            if (tagNode == null || tagNode.InnerText == null)
            {
                return defaultValue;
            }

            if (long.TryParse(tagNode.InnerText, out var returnValue))
            {
                return returnValue;
            }

            return defaultValue;
        }
    }
}
