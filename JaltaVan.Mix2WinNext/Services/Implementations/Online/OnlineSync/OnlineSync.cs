/*
 * Pushes a snapshot of local configuration, reference data and delivery history to an online CRM
 * service. Sync lets only one run proceed at a time by using an interlocked counter, and it opens
 * one CRM client for the whole run. It then sends categories in a fixed order: system and version
 * datasets built in memory, then settings and reference tables read from the main database, then
 * deliveries read from the user database in ID batches, and finally it logs out. Upload failures
 * are logged per category and the run continues, but database errors end the run. Deliveries are
 * incremental: only rows above the highest delivery ID already online are read and sent.
 */
namespace JaltaVan.Mix2WinNext.Services.Implementations.Online.OnlineSync
{
    using System;
    using System.Data;
    using System.Data.SqlClient;

    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.Music.DTO;
    using JaltaVan.Mix2WinNext.Music.Enums;
    using JaltaVan.Mix2WinNext.Music.Interfaces;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

    public class OnlineSync
    {
        /// <summary>
        /// Width of each delivery ID window, not a row count. With online max 250 and local max
        /// 480, the batches cover 251–350, 351–450 and 451–550.
        /// </summary>
        private const int MAXDELIVERYBATCH = 100;

        /// <summary>
        /// Number of Sync calls currently inside the method; only a call that raises it from 0 to 1
        /// does any work. It is shared across threads, so it is only changed through Interlocked.
        /// </summary>
        private int _onlineSyncCounter;

        /// <summary>
        /// Builds an ICrmClient from URL, e-mail, encrypted password, ID and proxy; Sync disposes
        /// each client it gets through a using block.
        /// </summary>
        private readonly JaltaVan.Mix2WinNext.Music.CrmClient.Factory _crmClientFactory;

        private readonly IMix2WinNextInformationService _versionInfo;
        private readonly IDispenserService _dispenserService;
        private readonly ILogger _logger;
        private readonly ICMMService _cmmService;

        public OnlineSync(JaltaVan.Mix2WinNext.Music.CrmClient.Factory crmClientFactory, IMix2WinNextInformationService versionInfo, IDispenserService dispenserService, ICMMService cmmService, ILogger logger)
        {
            this._crmClientFactory = crmClientFactory;
            this._versionInfo = versionInfo;
            this._cmmService = cmmService;
            this._dispenserService = dispenserService;
            this._logger = logger;
        }

        /// <summary>
        /// The sync.
        /// </summary>
        /// <param name="settings">
        /// The settings.
        /// </param>
        public void Sync(OnlineSettings settings)
        {
            try
            {
                // The increment comes before the settings check so the finally always has
                // something to balance. A call arriving during a run sees 2 and skips without
                // waiting or queuing; because of the short-circuit, HasOnlineSettings is only
                // evaluated when the counter is 1.
                if (System.Threading.Interlocked.Increment(ref _onlineSyncCounter) == 1 && settings.HasOnlineSettings())
                {
                    try
                    {
                        LoginDetailsDto loginDetails = settings.GetLoginDetails();

                        // When the login details are not accepted, no client is created, nothing
                        // is sent and nothing is logged.
                        if (settings.HasCorrectLoginDetails(loginDetails))
                        {
                            // The using disposes the client on every path, but Logout is reached
                            // only when nothing escapes to the outer catch.
                            using (ICrmClient crmClient = this._crmClientFactory(settings.CrmUrl, settings.UserEmail, settings.EncryptedPassword, settings.Mix2WinNextID, settings.CreateWebProxy()))
                            {
                                // Update firmware last updated setting before synchronization of the CFG_MIXMAN-IOSETTINGS
                                this._cmmService.OnSetLastUpdated();

                                // An exception from either CMM call lands in the outer catch and
                                // ends the run before any table is sent.
                                this._cmmService.UpdatePrinterStatus();

                                // Sync system info
                                this._logger.Info($"Sync system info", LogCategory.Event.ToString());
                                // The table is built before SyncDatasetTable's try block, so an
                                // exception during Build aborts the whole run instead of just this
                                // category.
                                this.SyncDatasetTable(crmClient, loginDetails.InstallId, "SysInfo", SysInfoTable.Build());

                                // Sync version info
                                this._logger.Info($"Sync version info", LogCategory.Event.ToString());
                                this.SyncDatasetTable(crmClient, loginDetails.InstallId, "Version", VersionInfoTable.Build(this._versionInfo, this._dispenserService));

                                // Sync setting tables
                                this.SyncCfgTable(crmClient, loginDetails.InstallId, "Acropolis", "CFGAcropolis");
                                this.SyncCfgTable(crmClient, loginDetails.InstallId, "Color", "CFGColor");
                                this.SyncCfgTable(crmClient, loginDetails.InstallId, "Dispenser", "CFGDispenserOptions");
                                this.SyncCfgTable(crmClient, loginDetails.InstallId, "Price", "CFGPriceSettings");
                                this.SyncCfgTable(crmClient, loginDetails.InstallId, "Printer", "CFGPrinterSettings");
                                this.SyncCfgTable(crmClient, loginDetails.InstallId, "Spectro", "CFGSpectroOptions");
                                this.SyncCfgTable(crmClient, loginDetails.InstallId, "General", "CFGGeneralSettings");
                                this.SyncCfgTable(crmClient, loginDetails.InstallId, "Music", "CFGMusicSettings");
                                // Only valid brands are sent, and each row gets a constant
                                // SchemaTimeStamp column from the query itself.
                                this.SyncMainDbTable(crmClient, loginDetails.InstallId, "Brands", @"select *, '1970/1/1' as SchemaTimeStamp from CFGBrands where BrandValid=1");

                                // Sync configuration tables
                                // Sync device start tables
                                this.SyncMainDbTable(crmClient, loginDetails.InstallId, "TintingSystem", @"select * from CFGTintingSystems");
                                this.SyncMainDbTable(crmClient, loginDetails.InstallId, "Colorants", @"select * from CFGColorants");
                                this.SyncMainDbTable(crmClient, loginDetails.InstallId, "CanisterColorant", @"select * from CFGCanisterColorant");
                                this.SyncMainDbTable(crmClient, loginDetails.InstallId, "TintingSystem_Colorants", @"select * from CFGTintingSystem_Colorants");
                                // ComponentID is sent as a constant 0 rather than read from the
                                // table.
                                this.SyncMainDbTable(crmClient, loginDetails.InstallId, "DispenserConfig", @"select DispenserID, DispenserName, 0 AS ComponentID, CanisterCount from CFGDispenser");
                                this.SyncMainDbTable(crmClient, loginDetails.InstallId, "SpectroConfig", @"select * from CFGSpectro");
                                this.SyncMainDbTable(crmClient, loginDetails.InstallId, "Dispenser_Tintingsystems", @"select * from CFGDispenser_TintingSystems");
                                this.SyncMainDbTable(crmClient, loginDetails.InstallId, "DispenserMC", @"select * from CFGDispenserMC");
                                this.SyncMainDbTable(crmClient, loginDetails.InstallId, "ClientLanguage", @"select * from Language");
                                this.SyncMainDbTable(crmClient, loginDetails.InstallId, "ClientRole", @"select * from Roles");
                                this.SyncMainDbTable(crmClient, loginDetails.InstallId, "ClientUsers", @"select * from Users");
                                this.SyncMainDbTable(crmClient, loginDetails.InstallId, "ClientUserlevels", @"select * from Userlevels");

                                // Sync delivery info
                                this.SyncDeliveries(crmClient, loginDetails.InstallId);

                                // Skipped whenever an exception escapes to the outer catch, for
                                // example a connection or SQL error raised inside SyncDbTable.
                                crmClient.Logout(loginDetails.InstallId);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Ends the run at the first escaping error; categories already uploaded
                        // stay online, and the finally still releases the counter.
                        this._logger.LogError(e, "Online sync failed", LogCategory.Event.ToString());
                    }
                }
            }
            finally
            {
                // Runs on every path, including calls that were rejected, so the counter returns
                // to 0 once the running sync and any overlapping calls have left.
                System.Threading.Interlocked.Decrement(ref _onlineSyncCounter);
            }
        }

        /// <summary>
        /// ROW_NUMBER ordered by OptionName gives each row a 1-based ROWID in name order, so
        /// options "A" and "B" get 1 and 2. The local table must therefore have an OptionName
        /// column. The table name is placed inside brackets in the SQL text, and every caller
        /// passes a fixed name.
        /// </summary>
        private void SyncCfgTable(ICrmClient crmClient, long installId, string onlineCategory, string localTable)
        {
            // Query table & rows
            // Add extra field 'ROWID'
            string queryString = @"SELECT ROW_NUMBER() OVER (ORDER BY OptionName ASC) as ROWID, * ";
            queryString += "FROM [dbo].[" + localTable + "]";

            // Post query string 
            this.SyncMainDbTable(crmClient, installId, onlineCategory, queryString);
        }

        /// <summary>
        /// Sends a query result from the main database; every configuration and reference table in
        /// Sync goes through here.
        /// </summary>
        private void SyncMainDbTable(ICrmClient crmClient, long installId, string onlineCategory, string sql)

        {
            // Use a connection string with the selected DB
            this.SyncDbTable(crmClient, installId, ConnectionStrings.MainDbConnectionString, onlineCategory, sql);
        }

        private void SyncUserTable(ICrmClient crmClient, long installId, string onlineCategory, string sql)
        {
            // Use a connection string with the selected DB
            this.SyncDbTable(crmClient, installId, ConnectionStrings.UserDbConnectionString, onlineCategory, sql);
        }

        /// <summary>
        /// Opening the connection and filling the DataSet happen outside the try block. A
        /// connection or SQL error therefore escapes to Sync's catch and stops the rest of the run,
        /// while an upload error is only logged and the next category proceeds.
        /// </summary>
        private void SyncDbTable(ICrmClient crmClient, long installId, string connectionString, string onlineCategory, string sql)
        {
            this._logger.Log(LogLevel.Debug, $"sync category {onlineCategory}.", LogCategory.Event.ToString());
            using (var conn = new SqlConnection(connectionString))
            {
                conn.Open();
                using (var cmd = new SqlCommand(sql, conn))
                {
                    using (var da = new SqlDataAdapter(cmd))
                    {
                        var ds = new DataSet();
                        da.Fill(ds);
                        try
                        {
                            crmClient.SyncTable(installId, onlineCategory, ds);
                        }
                        catch (Exception e)
                        {
                            this._logger.LogError(e, $"Online sync failed for {onlineCategory} error:{e.Message}", LogCategory.Event.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same upload error handling as SyncDbTable, for datasets the caller has already built.
        /// </summary>
        private void SyncDatasetTable(ICrmClient crmClient, long installId, string onlineCategory, DataSet dataSet)
        {
            try
            {
                crmClient.SyncTable(installId, onlineCategory, dataSet);
            }
            catch (Exception e)
            {
                this._logger.LogError(e, $"Online sync failed for {onlineCategory} error:{e.Message}", LogCategory.Event.ToString());
            }
        }

        private void SyncDeliveries(ICrmClient crmClient, long installId)
        {
            this._logger.Info("Sync deliveries", LogCategory.Event.ToString());
            try
            {
                // ISNULL in GetMaxDeliveryID turns an empty Deliveries table into 0, which is
                // treated here as nothing to send.
                int maxDeliveryID = this.GetMaxDeliveryID();
                if (maxDeliveryID == 0)
                {
                    this._logger.Info("No deliveries found to synchronize", LogCategory.Event.ToString());
                    return;
                }

                int webServiceMaxDeliveryID;
                string errorMessage;
                // On success the out value is the highest delivery ID already online; on failure
                // the delivery sync stops with only an info log.
                if (!crmClient.GetMaxDeliveryID(installId, out webServiceMaxDeliveryID, out errorMessage))
                {
                    this._logger.Info($"Failed to get online max delivery id {errorMessage}", LogCategory.Event.ToString());
                    return;
                }

                int minID = webServiceMaxDeliveryID;
                int batchMaxID;

                // Example: local max 480 and online max 480 or higher means nothing new, so no
                // query is run.
                if (minID >= maxDeliveryID)
                {
                    this._logger.Info($"No new deliveries found to synchronize local:{maxDeliveryID} online:{webServiceMaxDeliveryID}", LogCategory.Event.ToString());
                    return;
                }

                // Each pass covers the range (minID, minID + 100]. With local 480 and online 250,
                // passes cover 251–350, 351–450 and 451–550; minID then becomes 550, which is at
                // least 480, so the loop stops.
                while (minID < maxDeliveryID)
                {
                    batchMaxID = minID + MAXDELIVERYBATCH;

                    // The "OR … <= 0" terms drop a bound when it is zero or less. If the online
                    // max is 0, the first batch takes every ID up to 100. The LEFT JOIN keeps
                    // deliveries with no customer row, giving CustomerID null, and style 126
                    // formats the date as an ISO 8601 string.
                    string queryString = $@"SELECT A.*, Convert(NVARCHAR(50), A.DeliveryDate, 126) as DeliveryDateStr, B.CustomerID
                                FROM Deliveries A
                                LEFT JOIN Order_Delivery_Customer B
                                ON A.DeliveryID = B.DeliveryID
                                WHERE (A.DeliveryID > {minID} OR {minID} <= 0) AND (A.DeliveryID <= {batchMaxID} OR {batchMaxID} <= 0)";
                    // minID and batchMaxID are ints computed here, placed straight into the SQL
                    // text.
                    DataSet ds = this.GetUserDbQueryAsDataset(queryString);

                    // Add new columns
                    ds.Tables[0].Columns.Add("ProdBaseBrandID", typeof(int));
                    // These columns and ProdBaseBrandID are added after the fill, so every row
                    // carries them with no value.
                    ds.Tables[0].Columns.Add("BrandColorID", typeof(int));
                    ds.Tables[0].Columns.Add("BrandColorCollectionID", typeof(int));
                    
                    // Post query string 
                    int nrOfRows = ds.Tables[0].Rows.Count;
                    // When a window holds no deliveries, colorants and signatures for that window
                    // are not queried either.
                    if (nrOfRows > 0)
                    {
                        this._logger.Info($"  Sync online Deliveries with {nrOfRows} records from{minID}->{batchMaxID}", LogCategory.Event.ToString());

                        // Order_Delivery_Colorant
                        queryString = $"SELECT * FROM DeliveredColorants A WHERE (A.DeliveryID > {minID} OR {minID} <= 0) AND (A.DeliveryID <= {batchMaxID} OR {batchMaxID} <= 0)";
                        // Uses the same ID window as the deliveries, so only child rows belonging
                        // to this batch are sent.
                        DataSet ds3 = this.GetUserDbQueryAsDataset(queryString);

                        // Post query string 
                        if (ds3.Tables[0].Rows.Count > 0)
                        {
                            this._logger.Info($"  Sync online DeliveredColorants with {ds3.Tables[0].Rows.Count} records", LogCategory.Event.ToString());

                            // Insert/update here too, see CALLISTO-330 below
                            crmClient.SyncTableAddUpdate(installId, "DeliveredColorants", ds3);
                        }

                        // DeliverySignature
                        queryString = $"SELECT * FROM DeliverySignature A WHERE (A.DeliveryID > {minID} OR {minID} <= 0) AND (A.DeliveryID <= {batchMaxID} OR {batchMaxID} <= 0)";
                        DataSet ds4 = this.GetUserDbQueryAsDataset(queryString);

                        // Post query string 
                        if (ds4.Tables[0].Rows.Count > 0)
                        {
                            this._logger.Info($"  Sync online deliveredSignatures with {ds4.Tables[0].Rows.Count} records", LogCategory.Event.ToString());
                            crmClient.SyncTableAddUpdate(installId, "DeliverySignature", ds4);
                        }

                        // See CALLISTO-330. To prevent that overwriteData overwrites existing deliveries, we use the insert/update option here
                        // The deliveries go last: the next sync starts above the highest delivery online, so a batch whose colorants or signatures failed is sent again
                        crmClient.SyncTableAddUpdate(installId, "Deliveries", ds);
                    }

                    // Advances even after an empty batch, so a run of unused IDs cannot stall the
                    // loop.
                    minID = batchMaxID;
                }

                this._logger.Info("Successfully Synchronized delivery details", LogCategory.Event.ToString());
            }
            catch (Exception e)
            {
                // An exception in any batch ends the delivery sync; earlier batches stay online,
                // and the next run resumes above the online max.
                this._logger.LogError(e, " Failed to sync deliveries", LogCategory.Event.ToString());
            }
        }

        /// <summary>
        /// The (int) unbox needs ExecuteScalar to return a boxed int, so the DeliveryID column must
        /// be of SQL type int.
        /// </summary>
        private int GetMaxDeliveryID()
        {
            using (var conn = new SqlConnection(JaltaVan.Mix2WinNext.Common.ConnectionStrings.UserDbConnectionString))
            {
                conn.Open();
                const string sql = "select ISNULL(max(deliveryid),0) from Deliveries";
                using (var cmd = new SqlCommand(sql, conn))
                {
                    var maxDeliveryID = (int)cmd.ExecuteScalar();
                    return maxDeliveryID;
                }
            }
        }

        /// <summary>
        /// Opens a fresh connection for each call; the filled DataSet stays usable after the
        /// connection closes. Callers read Tables[0], so the query must return at least one result
        /// set.
        /// </summary>
        private DataSet GetUserDbQueryAsDataset(string sql)
        {
            using (var conn = new SqlConnection(JaltaVan.Mix2WinNext.Common.ConnectionStrings.UserDbConnectionString))
            {
                conn.Open();
                using (var cmd = new SqlCommand(sql, conn))
                {
                    using (var da = new SqlDataAdapter(cmd))
                    {
                        var ds = new DataSet();
                        da.Fill(ds);
                        return ds;
                    }
                }
            }
        }

        /// <summary>
        /// Parameterless delegate that returns an OnlineSync instance.
        /// </summary>
        public delegate OnlineSync Factory();
    }
}
