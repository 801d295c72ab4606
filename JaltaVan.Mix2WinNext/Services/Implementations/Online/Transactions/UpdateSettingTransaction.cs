/*
 * Applies a Settings online transaction. It writes Value into the CurrentValue column of the row
 * with a matching OptionName, in the main-database table named by SourcePath. It then reports
 * Transfered or Failed to the CRM client.
 */
namespace JaltaVan.Mix2WinNext.Services.Implementations.Online.Transactions
{
    using System;
    using System.Text.RegularExpressions;

    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Music.DTO;
    using JaltaVan.Mix2WinNext.Music.Enums;
    using JaltaVan.Mix2WinNext.Music.Interfaces;

    /// <summary>
    /// The update setting transaction.
    /// </summary>
    public class UpdateSettingTransaction : IOnlineTransaction
    {
        /// <summary>
        /// The crm client.
        /// </summary>
        private ICrmClient _crmClient;

        /// <summary>
        /// The transaction.
        /// </summary>
        private TransactionDto _transaction;

        /// <summary>
        /// The main db factory.
        /// </summary>
        private IContextFactory<MainDbContext> _mainDbFactory;

        private readonly ILogger _logger;

        public UpdateSettingTransaction(
            ICrmClient crmClient,
            TransactionDto transaction, IContextFactory<MainDbContext> mainDbFactory, 
            ILogger logger)
        {
            this._crmClient = crmClient;
            this._transaction = transaction;
            this._mainDbFactory = mainDbFactory;
            this._logger = logger;
        }

        /// <summary>
        /// The processs.
        /// </summary>
        public void Processs()
        {
            this._logger.Info($"execute update setting:{this._transaction.Id}: {this._transaction.SourcePath}.{this._transaction.OptionName} = {this._transaction.Value}", LogCategory.Event.ToString());

            using (var mainDbContext = this._mainDbFactory.Create())
            {
                try
                {
                    // SourcePath is spliced into the SQL text, so it must consist only of letters,
                    // digits, underscores, dots and square brackets; for example "[dbo].[Options]"
                    // passes, while "dbo.Options x" fails on the space and ends as Failed.
                    if (!Regex.IsMatch(this._transaction.SourcePath, @"^[\w\.\[\]]+$"))
                    {
                        throw new ArgumentException("Invalid table name");
                    }

                    string sql = "update "
                                 + this._transaction.SourcePath + " set CurrentValue={0} where OptionName={1}";

                    // Value and OptionName go in as the {0} and {1} parameters, with null sent as
                    // an empty string, and because the affected row count is not read, zero
                    // matching rows still reports Transfered.
                    mainDbContext.Database.ExecuteSqlCommand(sql, this._transaction.Value ?? string.Empty, this._transaction.OptionName ?? string.Empty);

                    this._crmClient.ChangeTransactionStatus(this._transaction.InstallId, this._transaction.Id, TransactionStatus.Transfered, string.Empty);
                }
                catch (Exception)
                {
                    // Every exception, including the table name check, ends with this same Failed
                    // message and is not logged, while an exception from creating the context
                    // happens before the try and propagates.
                    this._crmClient.ChangeTransactionStatus(this._transaction.InstallId, this._transaction.Id, TransactionStatus.Failed, "failed to update setting");
                }
            }
        }

        public delegate UpdateSettingTransaction Factory(ICrmClient crmClient, TransactionDto transaction);
    }
}
