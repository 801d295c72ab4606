/*
 * Start and Stop, a connection check, and both on-demand and scheduled runs for backup uploads and
 * transactions.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    public interface IMusicService
    {
        bool CheckConnection();

        void UploadDatabaseBackups();

        void ScheduleDatabaseBackupUploads();

        void ProcessTransactions();

        void ScheduleTransactions();

        void Start();

        void Stop();
    }
}
