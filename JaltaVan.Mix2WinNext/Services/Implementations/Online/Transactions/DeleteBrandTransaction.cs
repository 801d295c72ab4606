/*
 * Carries out a DeleteBrand online transaction. It runs the DeleteBrandDatabaseCommand for the
 * name in TableName, removes the matching CfgBrands row from the main database, and reports the
 * outcome to the CRM client. The CRM status is Transfered only when a row was found and removed. A
 * missing row or any exception reports Failed.
 */
namespace JaltaVan.Mix2WinNext.Services.Implementations.Online.Transactions
{
    using System;
    using System.Data.SqlClient;
    using System.Linq;

    using JaltaVan.Mix2WinNext.Commands.Contracts;
    using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Music.DTO;
    using JaltaVan.Mix2WinNext.Music.Enums;
    using JaltaVan.Mix2WinNext.Music.Interfaces;

    public class DeleteBrandTransaction : IOnlineTransaction
    {
        private ICrmClient _crmClient;

        private TransactionDto _transaction;

        private readonly ILogger _logger;

        private readonly IContextFactory<MainDbContext> _mainDbFactory;

        private readonly ICommandHandler<DeleteBrandDatabaseCommand> _deleteBrandCommandHandler;

        public DeleteBrandTransaction(
            ICrmClient crmClient,
            TransactionDto transaction,
            ILogger logger,
            ICommandHandler<DeleteBrandDatabaseCommand> deleteBrandCommandHandler,
            IContextFactory<MainDbContext> mainDbFactory)
        {
            this._crmClient = crmClient;
            this._transaction = transaction;
            this._logger = logger;
            this._deleteBrandCommandHandler = deleteBrandCommandHandler;
            this._mainDbFactory = mainDbFactory;
        }

        public void Processs()
        {
            try
            {
                this._logger.Info($"execute transaction:{this._transaction.Id}: Delete brand {this._transaction.TableName}.", LogCategory.Event.ToString());

                // The database command runs before the brand row is looked up, so when no row
                // matches, the command has already run and the status still becomes Failed.
                this._deleteBrandCommandHandler.Handle(new DeleteBrandDatabaseCommand(this._transaction.TableName));

                using (var mainDbContext = this._mainDbFactory.Create())
                {
                    // A row matches when either its DatabaseName or its BrandName equals
                    // TableName, and only the first match is removed, so a second row with the
                    // same name stays.
                    var deleteBrand = mainDbContext.CfgBrands.FirstOrDefault(
                        e => e.DatabaseName == this._transaction.TableName ||
                             e.BrandName == this._transaction.TableName);

                    if (deleteBrand != null)
                    {
                        mainDbContext.CfgBrands.Remove(deleteBrand);
                        // SaveChanges runs before the status call, so the CRM is told Transfered
                        // only after the removal is committed.
                        mainDbContext.SaveChanges();

                        this._crmClient.ChangeTransactionStatus(
                            this._transaction.InstallId,
                            this._transaction.Id,
                            TransactionStatus.Transfered,
                            "brand " + this._transaction.TableName + " deleted");
                    }
                    else
                    {
                        this._crmClient.ChangeTransactionStatus(
                            this._transaction.InstallId,
                            this._transaction.Id,
                            TransactionStatus.Failed,
                            "brand " + this._transaction.TableName + " does not exists");
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from the command, the database or the first status call lands
                // here, is logged, and is reported as Failed; an exception thrown by this second
                // status call is not caught.
                this._logger.LogError(e, "Failed to delete brand " + this._transaction.TableName + ".", LogCategory.Event.ToString());
                this._crmClient.ChangeTransactionStatus(this._transaction.InstallId, this._transaction.Id, TransactionStatus.Failed, "Failed to delete brand " + this._transaction.TableName);
            }
        }

        /// <summary>
        /// Only the CRM client and the transaction pass through this delegate, so the logger,
        /// command handler and context factory come from whatever binds it.
        /// </summary>
        public delegate DeleteBrandTransaction Factory(ICrmClient crmClient, TransactionDto transaction);
    }
}
