/*
 * Loads tab-delimited export data into a brand database by handing CsvHelper readers to per-table
 * strategies stored in a static dictionary keyed by table name. A full table stream goes through
 * ConvertNamedMemoryStreamToTable, which counts its lines, rewinds it and passes every row to the
 * strategy's Insert. A partial update needs a "puschema" stream that maps each type to its header
 * line and a "pu" stream of rows. The header of the "pu" stream must match a configured brand's id
 * and BOVersion. Consecutive rows with the same type and operation are buffered into an in-memory
 * tab-delimited file under that schema header. ExecuteTypeOperation then replays each buffered
 * batch as an insert, update or delete.
 */
namespace JaltaVan.Mix2WinNext.MixManExportProcessor
{
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.Common.Interfaces;
    using JaltaVan.Mix2WinNext.Common.Messages;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps;
    using JaltaVan.Mix2WinNext.MixManExportProcessor.Strategies;
    using CsvHelper;
    using CsvHelper.Configuration;
    using CsvHelper.TypeConversion;
    using MissingFieldException = CsvHelper.MissingFieldException;
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// This class defines all the operations neecessary to import a PU2 csv mix man file to a brand database.
    /// </summary>
    public class ExportProcessor : IExportProcessor
    {
        #region Fields

        /// <summary>
        /// The logger.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// The messenger service.
        /// </summary>
        private readonly IMessengerService _messengerService;

        /// <summary>
        /// The import strategies.
        /// </summary>
        private static Dictionary <string, IEntityStrategy> _strategies;

        /// <summary>
        /// The default configuration.
        /// </summary>
        private readonly Configuration _defaultConfiguration = new Configuration
        {
            Delimiter = "\t",
            CultureInfo = CultureInfo.InvariantCulture,
            BadDataFound = null
        };

        /// <summary>
        /// The total count of number of records to process.
        /// </summary>
        private readonly IDictionary<string, long> _totalCount = new Dictionary<string, long>();

        /// <summary>
        /// The total count of number of records processed.
        /// </summary>
        private readonly IDictionary<string, long> _processedFor = new Dictionary<string, long>();
        #endregion;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportProcessor" /> class.
        /// </summary>
        /// <param name="logger">The reference to the logger</param>
        /// <param name="messengerService">The reference to the messenger service</param>
        /// <param name="brandDbFactory">The reference to the brand db context factory</param>
        public ExportProcessor(
            ILogger logger
            , IMessengerService messengerService
            , IContextFactory<BrandDbContext> brandDbFactory)
        {
            // The factory is the only argument checked here, since every strategy registered below
            // is built with it.
            brandDbFactory.ThrowArgumentNullIfNull(nameof(brandDbFactory));

            _logger = logger;
            _messengerService = messengerService;

            // The dictionary is static, so each new instance replaces the registry seen by all
            // instances. Keys are matched case-sensitively against stream names and against the
            // type column of partial update rows. Add throws on a repeated key, so each table name
            // can appear only once.
            _strategies = new Dictionary<string, IEntityStrategy>();

            // Each entry pairs a record type with the CsvHelper class map that reads its columns,
            // under the table name used in the data.
            _strategies.Add("Languages", new GenericStrategy<Language, LanguageMap>(brandDbFactory, logger));
            _strategies.Add("Units", new GenericStrategy<Unit, UnitMap>(brandDbFactory, logger));
            _strategies.Add("Shotsizes", new GenericStrategy<Shotsize, ShotsizeMap>(brandDbFactory, logger));
            _strategies.Add("Remarks", new GenericStrategy<Remark, RemarkMap>(brandDbFactory, logger));
            _strategies.Add("InShopCalcTypes", new GenericStrategy<InShopCalctype, InShopCalctypeMap>(brandDbFactory, logger));
            _strategies.Add("Brands", new GenericStrategy<Mix2WinNext.Database.Brand.Entities.Brand, BrandMap>(brandDbFactory, logger));
            _strategies.Add("Cansizes", new GenericStrategy<Cansize, CansizeMap>(brandDbFactory, logger));
            _strategies.Add("BrandCansizes", new GenericStrategy<BrandCansize, BrandCansizeMap>(brandDbFactory, logger));
            _strategies.Add("Colorants", new GenericStrategy<Colorant, ColorantMap>(brandDbFactory, logger));
            _strategies.Add("BrandColorants", new GenericStrategy<BrandColorant, BrandColorantMap>(brandDbFactory, logger));
            _strategies.Add("ColorCollections", new GenericStrategy<ColorCollection, ColorCollectionMap>(brandDbFactory, logger));
            _strategies.Add("BrandColorCollections", new GenericStrategy<BrandColorCollection, BrandColorCollectionMap>(brandDbFactory, logger));
            _strategies.Add("BrandLanguages", new GenericStrategy<BrandLanguage, BrandLanguageMap>(brandDbFactory, logger));
            _strategies.Add("BrandRemarks", new GenericStrategy<ClassMaps.BrandRemark, BrandRemarkMap>(brandDbFactory, logger));
            _strategies.Add("ColorClassTypes", new GenericStrategy<ColorClassType, ColorClassTypeMap>(brandDbFactory, logger));
            _strategies.Add("ColorClasses", new GenericStrategy<ColorClass, ColorClassMap>(brandDbFactory, logger));
            _strategies.Add("ColorClassNames", new GenericStrategy<ColorClassName, ColorClassNameMap>(brandDbFactory, logger));
            _strategies.Add("ColorCollectionColorColorClasses", new GenericStrategy<ClassMaps.ColorCollectionColorColorClass, ColorCollectionColorColorClassMap>(brandDbFactory, logger));
            _strategies.Add("Colors", new GenericStrategy<Color, ColorMap>(brandDbFactory, logger));
            _strategies.Add("ColorCollectionColors", new GenericStrategy<ColorCollectionColor, ColorCollectionColorMap>(brandDbFactory, logger));
            _strategies.Add("ColorNameTypes", new GenericStrategy<ColorNameType, ColorNameTypeMap>(brandDbFactory, logger));
            _strategies.Add("ColorCollectionColorNames", new GenericStrategy<ColorCollectionColorName, ColorCollectionColorNameMap>(brandDbFactory, logger));
            _strategies.Add("ColorCollectionColorRemarks", new GenericStrategy<ColorCollectionColorRemark, ColorCollectionColorRemarkMap>(brandDbFactory, logger));
            _strategies.Add("CriteriaSets", new GenericStrategy<CriteriaSet, CriteriaSetMap>(brandDbFactory, logger));
            _strategies.Add("TintingSystems", new GenericStrategy<TintingSystem, TintingSystemMap>(brandDbFactory, logger));
            _strategies.Add("Products", new GenericStrategy<Product, ProductMap>(brandDbFactory, logger));
            _strategies.Add("ColorProductAvailability", new GenericStrategy<ColorProductAvailability, ColorProductAvailabilityMap>(brandDbFactory, logger));
            _strategies.Add("Reflectances", new GenericStrategy<Reflectance, ReflectanceMap>(brandDbFactory, logger));
            _strategies.Add("ColorReflectances", new GenericStrategy<ColorReflectance, ColorReflectanceMap>(brandDbFactory, logger));
            _strategies.Add("ColorRemarks", new GenericStrategy<ClassMaps.ColorRemark, ColorRemarkMap>(brandDbFactory, logger));
            _strategies.Add("CompositeColorCollections", new GenericStrategy<CompositeColorCollection, CompositeColorCollectionMap>(brandDbFactory, logger));
            _strategies.Add("DispenseSpeedTypes", new GenericStrategy<DispenseSpeedType, DispenseSpeedTypeMap>(brandDbFactory, logger));
            _strategies.Add("Mix2WinBrands", new GenericStrategy<Mix2WinBrand, Mix2WinBrandMap>(brandDbFactory, logger));
            _strategies.Add("NonFeasibleRemarks", new GenericStrategy<NonFeasibleRemark, NonFeasibleRemarkMap>(brandDbFactory, logger));
            _strategies.Add("ProductBasepaints", new GenericStrategy<ProductBasepaint, ProductBasepaintMap>(brandDbFactory, logger));
            _strategies.Add("ProductBasepaintCansizes", new GenericStrategy<ProductBasepaintCansize, ProductBasepaintCansizeMap>(brandDbFactory, logger));
            _strategies.Add("ProductColorants", new GenericStrategy<ProductColorant, ProductColorantMap>(brandDbFactory, logger));
            _strategies.Add("ProductBasepaintConstraints", new GenericStrategy<ProductBasepaintConstraint, ProductBasepaintConstraintMap>(brandDbFactory, logger));
            _strategies.Add("ProductBasepaintKS", new GenericStrategy<ProductBasepaintKS, ProductBasepaintKSMap>(brandDbFactory, logger));
            _strategies.Add("Substrates", new GenericStrategy<Substrate, SubstrateMap>(brandDbFactory, logger));
            _strategies.Add("SpectroTypes", new GenericStrategy<SpectroType, SpectroTypeMap>(brandDbFactory, logger));
            _strategies.Add("ProductBasepaintMultiKS", new GenericStrategy<ProductBasepaintMultiKS, ProductBasepaintMultiKSMap>(brandDbFactory, logger));
            _strategies.Add("TintingSystemColorants", new GenericStrategy<TintingSystemColorant, TintingSystemColorantMap>(brandDbFactory, logger));
            _strategies.Add("ProductColorantConstraints", new GenericStrategy<ProductColorantConstraint, ProductColorantConstraintMap>(brandDbFactory, logger));
            _strategies.Add("ProductColorantKS", new GenericStrategy<ProductColorantKS, ProductColorantKSMap>(brandDbFactory, logger));
            _strategies.Add("ProductColorantMultiKS", new GenericStrategy<ProductColorantMultiKS, ProductColorantMultiKSMap>(brandDbFactory, logger));
            _strategies.Add("ProductColorCollections", new GenericStrategy<ProductColorCollection, ProductColorCollectionMap>(brandDbFactory, logger));
            _strategies.Add("ProductProductSpecifications", new GenericStrategy<ClassMaps.ProductProductSpecification, ProductProductSpecificationMap>(brandDbFactory, logger));
            _strategies.Add("ProductRemarks", new GenericStrategy<ClassMaps.ProductRemark, ProductRemarkMap>(brandDbFactory, logger));
            _strategies.Add("ProductSpecifications", new GenericStrategy<ProductSpecification, ProductSpecificationMap>(brandDbFactory, logger));
            _strategies.Add("ProductSpecificationNames", new GenericStrategy<ProductSpecificationName, ProductSpecificationNameMap>(brandDbFactory, logger));
            _strategies.Add("ProductSpecificationTypes", new GenericStrategy<ProductSpecificationType, ProductSpecificationTypeMap>(brandDbFactory, logger));
            _strategies.Add("ReadymixUndercoatNames", new GenericStrategy<ReadymixUndercoatName, ReadymixUndercoatNameMap>(brandDbFactory, logger));
            _strategies.Add("ReadymixUndercoats", new GenericStrategy<ReadymixUndercoat, ReadymixUndercoatMap>(brandDbFactory, logger));
            _strategies.Add("TintingSystemCansizes", new GenericStrategy<TintingSystemCansize, TintingSystemCansizeMap>(brandDbFactory, logger));
            _strategies.Add("Recipes", new GenericStrategy<Recipe, RecipeMap>(brandDbFactory, logger));
            _strategies.Add("RecipeColorants", new GenericStrategy<RecipeColorant, RecipeColorantMap>(brandDbFactory, logger));
            _strategies.Add("RecipeRemarks", new GenericStrategy<RecipeRemark, RecipeRemarkMap>(brandDbFactory, logger));
            _strategies.Add("RelatedProductColors", new GenericStrategy<RelatedProductColor, RelatedProductColorMap>(brandDbFactory, logger));
            _strategies.Add("RemarkNames", new GenericStrategy<RemarkName, RemarkNameMap>(brandDbFactory, logger));
            _strategies.Add("ColorSchemeTypes", new GenericStrategy<ColorSchemeType, ColorSchemeTypeMap>(brandDbFactory, logger));
            _strategies.Add("ColorSchemes", new GenericStrategy<ColorScheme, ColorSchemeMap>(brandDbFactory, logger));
        }

        #endregion

        #region public methods

        /// <summary>
        /// Converts the memory stream to database in a strategy pattern approach.
        /// </summary>
        /// <param name="namedMemoryStream">The named memory stream.</param>
        /// <param name="databaseName">Name of the database.</param>
        /// <exception cref="InvalidOperationException">An invalid file was accessed during processing.</exception>
        #pragma warning disable CS0618 // Type or member is obsolete
        public void ConvertNamedMemoryStreamToTable(MemoryTributary namedMemoryStream, string databaseName)
        {
            // A stream whose name has no registered strategy is skipped without logging or error.
            if (_strategies.ContainsKey(namedMemoryStream.Name))
            {
                _logger.Info("Processing table: " + namedMemoryStream.Name);
                // Rewinds the stream so reading starts at its first byte wherever the writer left
                // the position.
                namedMemoryStream.Position = 0;
                ConvertStreamReaderToTable(namedMemoryStream, databaseName, namedMemoryStream.Name);
            }
        }
        #pragma warning restore CS0618 // Type or member is obsolete

        /// <summary>
        /// processes a partial update.
        /// </summary>
        /// <param name="partialUpdateStreams">The partial update streams.</param>
        /// <param name="configuredMix2WinBrands">The configured mix2 win brands.</param>
        /// <param name="databaseName">Name of the database.</param>
        /// <returns>Result of the update. Possible values are successfull update, nothing to update major version mismatch or failure. </returns>
        [SuppressMessage("Globalization", "CA1303:Do not pass literals as localized parameters", Justification = "String are formatted for logging process. Logging is not localized.")]
        public BrandUpdateResults ProcessPartialUpdate(IEnumerable<MemoryTributary> partialUpdateStreams, IList<Mix2WinBrand> configuredMix2WinBrands, string databaseName)
        {
            try
            {
                // Materialises the sequence once, because it is searched twice below for the two
                // named streams.
                var updateStreams = partialUpdateStreams as IList<MemoryTributary> ?? partialUpdateStreams.ToList();

                // The name match ignores case. First throws InvalidOperationException when no
                // stream has this name, and the catch below turns that into PartialUpdateFailed.
                var puSchemaStream = updateStreams.First(pus => pus.Name.ToLower().Equals("puschema"));
                var tableColumnDefinitions = new Dictionary<string, string>();

                // Sends a progress message with empty text and zero progress before any work
                // starts.
                _messengerService.Send(new ProgressMessage(string.Empty, 0));

                puSchemaStream.Position = 0;
                // Disposing this StreamReader also closes the schema stream by default, so that
                // stream cannot be read again afterwards.
                using (var sr = new StreamReader(puSchemaStream))
                {
                    string line;

                    while ((line = sr.ReadLine()) != null)
                    {
                        // The first field is the type name and the rest is the header for its
                        // batches. For example, "Colors\tA\tB" stores "A\tB" under "Colors". A
                        // repeated type name makes Add throw ArgumentException, which the catch
                        // filter does not handle.
                        var myArray = line.Split('\t');
                        tableColumnDefinitions.Add(
                          myArray.First(),
                          string.Join("\t", myArray.Skip(1)));
                    }
                }

                // Same lookup as the schema stream, with the same failure path when the "pu"
                // stream is missing.
                var puStream = updateStreams.First(pus => pus.Name.ToLower().Equals("pu"));

                puStream.Position = 0;
                // streamToRead and streamWriter hold the batch being built: the schema header
                // followed by the data rows of one type and operation.
                using (var sr = new StreamReader(puStream))
                using (var csv = new CsvReader(sr, _defaultConfiguration))
                using (var streamToRead = new MemoryStream())
                using (var streamWriter = new StreamWriter(streamToRead))
                {
                    // An empty type means no batch has been started yet.
                    string currentType = string.Empty;                    
                    string currentTypeOperation = string.Empty;

                    // The first line is read as the header, and the numbers that follow the loop
                    // are taken from its first and last fields.
                    csv.Read();
                    csv.ReadHeader();

                    // The pattern \d*$ captures the trailing digits of the last header field, so
                    // "X12" yields 12. With no trailing digits the match is an empty string,
                    // Convert.ToInt32 throws FormatException and the result is
                    // PartialUpdateFailed.
                    var assemblyMinorVersion = Convert.ToInt32(Regex.Match(csv.Context.HeaderRecord.Last(), @"\d*$").Groups[0].Value);
                    // The trailing digits of the first header field give the id used to find the
                    // configured brand.
                    var mix2WinBrandId = Convert.ToInt32(Regex.Match(csv.Context.HeaderRecord.First(), @"\d*$").Groups[0].Value);

                    var brand = configuredMix2WinBrands.FirstOrDefault(m2Wb => m2Wb.Mix2WinBrandId == mix2WinBrandId);

                    // A brand id that is not configured returns MigrationNotExecuted before any
                    // row is applied.
                    if (brand == null)
                    {
                        _logger.LogError("DB  M2W" + mix2WinBrandId + " not available");
                        return BrandUpdateResults.MigrationNotExecuted;
                    }

                    var brandMinorVersion = brand.BOVersion;

                    // The value from the header must equal the brand's BOVersion exactly.
                    // Otherwise nothing is applied and MajorVersionMismatch is returned.
                    if (!brandMinorVersion.Equals(assemblyMinorVersion))
                    {
                        _logger.LogError(string.Format("PU2 {0} MAJOR version mismatch current major version:{1} pu2 major version:{2}", databaseName, brand.BOVersion, assemblyMinorVersion));
                        return BrandUpdateResults.MajorVersionMismatch;
                    }

                    // Starts at the brand's PUVersion and takes the version of each applied row,
                    // so it stays unchanged when no row is newer than the brand.
                    int maxAssemblyPUVersion = brand.PUVersion;
                    while (csv.Read())
                    {
                        // Column 0 holds the row's version, column 1 its type and column 2 its
                        // operation code. Data fields start at column 4.
                        var assemblyPUVersion = csv.GetField<int>(0);

                        // Rows at or below the brand's PUVersion are logged and skipped. With
                        // PUVersion 5, rows of versions 4 and 5 are skipped and a row of version 6
                        // is applied.
                        if (assemblyPUVersion <= brand.PUVersion)
                        {
                            _logger.LogError(
                              string.Format(
                                "PU2 {0} skipping updates of minor version {1} since brand is already on minor version {2}",
                                databaseName,
                                assemblyPUVersion,
                                brand.PUVersion));
                            continue;
                        }

                        maxAssemblyPUVersion = assemblyPUVersion;
                        var type = csv.GetField<string>(1);
                        var operation = csv.GetField<string>(2);

                        // When the type or operation changes, the finished batch is applied before
                        // the new row is buffered. Only consecutive rows form a batch, so a type
                        // that reappears later in the file is applied again as a separate batch,
                        // keeping file order.
                        if (!string.IsNullOrEmpty(currentType))
                        {
                            if (!currentType.Equals(type) || !currentTypeOperation.Equals(operation))
                            {
                                ExecuteTypeOperation(databaseName, streamWriter, streamToRead, currentType, currentTypeOperation);
                            }
                        }

                        // Starts a new batch. SetLength(0) drops the previous batch's bytes and
                        // moves the position back to 0, so the schema header becomes the first
                        // line. A type missing from the schema makes the indexer throw
                        // KeyNotFoundException, which the catch filter does not handle.
                        if (type != currentType || operation != currentTypeOperation)
                        {
                            streamToRead.SetLength(0);
                            streamWriter.WriteLine(tableColumnDefinitions[type]);
                        }

                        // Dropping the first four fields leaves only the data fields, in the
                        // column order of the schema header written above.
                        var lineToWrite = string.Join("\t", csv.Context.Record.Skip(4));
                        streamWriter.WriteLine(lineToWrite);

                        currentType = type;
                        currentTypeOperation = operation;
                    }

                    // The loop only applies a batch when the next row differs, so the last batch
                    // is applied here.
                    if (!string.IsNullOrEmpty(currentType))
                    {
                        ExecuteTypeOperation(databaseName, streamWriter, streamToRead, currentType, currentTypeOperation);
                    }

                    // No row was newer than the brand's PUVersion, so nothing was applied.
                    if (maxAssemblyPUVersion == brand.PUVersion)
                    {
                        return BrandUpdateResults.NothingToUpdate;
                    }
                }

                return BrandUpdateResults.PartialUpdateSuccessful;
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is ArgumentNullException || ex is FormatException || ex is OverflowException)
            {
                // Only these four exception types become PartialUpdateFailed, and all others
                // propagate to the caller. InvalidOperationException covers a missing stream,
                // while FormatException and OverflowException cover unparsable version numbers.
                return BrandUpdateResults.PartialUpdateFailed;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Performs the appropriate type operation for a given type.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        /// <param name="streamWriter">The stream writer.</param>
        /// <param name="writeableStream">The writeable stream.</param>
        /// <param name="type">The type.</param>
        /// <param name="typeOperation">The type operation.</param>
        private void ExecuteTypeOperation(string databaseName, TextWriter streamWriter, Stream writeableStream, string type, string typeOperation)
        {
            // Pushes the writer's buffered text into the stream. Without this, the last rows of
            // the batch could be missing from the copy.
            streamWriter.Flush();
            writeableStream.Position = 0;
            // Copies into a separate stream because disposing the StreamReader below closes the
            // stream it reads. The caller's buffer stays open for the next batch.
            var readableStream = new MemoryStream();
            writeableStream.CopyTo(readableStream);

            readableStream.Position = 0;
            using (var readStream = new StreamReader(readableStream))
            using (var csv = new CsvReader(readStream, _defaultConfiguration))
            {
                // A type without a registered strategy is ignored, even though its rows were
                // buffered.
                var strategy = _strategies.ContainsKey(type) ? _strategies[type] : null;
                if (strategy != null)
                {
                    // The operation codes are case-sensitive: "A" inserts, "U" updates and "D"
                    // deletes. Any other code leaves the batch unapplied without error.
                    if (typeOperation.Equals("A"))
                    {
                        strategy.Insert(csv, databaseName);
                    }
                    else if (typeOperation.Equals("U"))
                    {
                        strategy.Update(csv, databaseName);
                    }
                    else if (typeOperation.Equals("D"))
                    {
                        strategy.Delete(csv, databaseName);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the line count of a stream reader.
        /// </summary>
        /// <param name="streamReader">The stream reader.</param>
        /// <param name="stream">The stream.</param>
        /// <returns>
        /// The stream reader line count.
        /// </returns>
        private static long GetLineCount(StreamReader streamReader, Stream stream)
        {
            // Counting reads to the end, which leaves both the reader and the underlying stream at
            // the end.
            var lineCount = 0;
            while (streamReader.ReadLine() != null)
            {
                   lineCount++;
            }

            // Resets the position of the stream
            var preamble = streamReader.CurrentEncoding.GetPreamble();
            // Reads as many leading bytes as the reader's encoding preamble has, to tell whether
            // the data starts with a byte order mark.
            var head = new byte[preamble.Length];
            stream.Position = 0;
            var read = stream.Read(head, 0, head.Length);
            // A matching preamble puts the stream just past it, for example after the three UTF-8
            // mark bytes; otherwise the stream goes to 0. DiscardBufferedData then drops the
            // characters the reader already buffered, so the next read starts from this new
            // position.
            stream.Position = read == preamble.Length && head.SequenceEqual(preamble) ? preamble.Length : 0;
            streamReader.DiscardBufferedData();

            // An empty stream gives 0, and the count includes the header line.
            return lineCount;
        }

        /// <summary>
        /// Converts the stream reader to table.
        /// </summary>
        /// <param name="stream">The stream reader.</param>
        /// <param name="databaseName">Name of the database.</param>
        /// <param name="table">The table.</param>
        /// <exception cref="InvalidOperationException">An invalid file was accessed during processing.</exception>
        private void ConvertStreamReaderToTable(
          MemoryTributary stream
          , string databaseName
          , string table)
        {

            // Disposing this reader also closes the MemoryTributary passed in.
            using (var streamReader = new StreamReader(stream))
            {
                // Counting happens before the CsvReader is created, because GetLineCount moves the
                // stream back to the start of the content.
                var lineCount = GetLineCount(streamReader, stream);

                using (var csv = new CsvReader(streamReader, _defaultConfiguration))
                {
                    // The line count and a zero processed count are recorded under the table name,
                    // replacing any earlier values for that table. This class only writes these
                    // dictionaries.
                    _totalCount[table] = lineCount;
                    _processedFor[table] = 0;

                    // Repeats the key check made by the public caller and also rejects a null
                    // strategy.
                    if (_strategies.ContainsKey(table) && _strategies[table] != null)
                    {
                        try
                        {
                            _strategies[table].Insert(csv, databaseName);
                        }
                        catch (MissingFieldException mse)
                        {
                            // CsvHelper's MissingFieldException, aliased at the top of the file,
                            // is logged with the table name and rethrown as the documented
                            // InvalidOperationException with the original as inner exception.
                            _logger.LogError(mse, "While processing table " + table + ", an invalid file was encountered during import process (" + mse.Message + ").");
                            throw new InvalidOperationException("An invalid file was accessed during processing.", mse);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
