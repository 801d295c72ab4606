/*
 * Wraps the online CRM service's operations as typed calls. Each method posts an operation name,
 * an optional XML body and name-value arguments through the inherited Post or PostForXml. It then
 * reads the XML attributes of the answer into return values or DTOs. The install ID from a login
 * is passed back on every later call, and ToXml turns data sets into XML with their schema.
 */
namespace JaltaVan.Mix2WinNext.Music
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Xml.Linq;
    using JaltaVan.Mix2WinNext.Music.DTO;
    using JaltaVan.Mix2WinNext.Music.Enums;
    using JaltaVan.Mix2WinNext.Music.Interfaces;

    /// <summary>
    /// Client of the online CRM web service at the address of the Music settings.
    /// </summary>
    public class CrmClient : WebServiceClient, ICrmClient
    {
        public CrmClient(string url, string email, string encryptedPassword, string mix2WinNextId, WebProxy proxy)
            : base(url, email, encryptedPassword, mix2WinNextId, proxy)
        {
        }

        /// <summary>
        /// Its parameters match the constructor one for one, so a container can create clients for
        /// settings known only at run time.
        /// </summary>
        public delegate ICrmClient Factory(string url, string email, string encryptedPassword, string mix2WinNextId, WebProxy proxy);

        public LoginDetailsDto GetLoginDetails()
        {
            // A missing LoginSucceed attribute makes the bool cast throw, while a missing
            // InstallId becomes 0 and a missing ErrorMessage becomes null.
            var login = this.PostForXml("Login", null);
            return new LoginDetailsDto
            {
                LoginSucceed = (bool)login.Attribute("LoginSucceed"),
                InstallId = (long?)login.Attribute("InstallId") ?? 0,
                ErrorMessage = (string)login.Attribute("ErrorMessage")
            };
        }

        public void Logout(long installId)
        {
            this.Post("Logout", null, "installId", installId);
        }

        public void SyncTable(long installId, string category, DataSet dataSet)
        {
            // The two sync calls differ only in addUpdate: false here, true in SyncTableAddUpdate.
            this.Post("SyncTable", ToXml(dataSet), "installId", installId, "category", category, "addUpdate", false);
        }

        public void SyncTableAddUpdate(long installId, string category, DataSet dataSet)
        {
            this.Post("SyncTable", ToXml(dataSet), "installId", installId, "category", category, "addUpdate", true);
        }

        public bool GetMaxDeliveryID(long installId, out int maxDeliveryId, out string errorMessage)
        {
            var result = this.PostForXml("GetMaxDeliveryID", null, "installId", installId);
            // Both out values are set before returning, so they hold 0 or null even when Succeed
            // is false.
            maxDeliveryId = (int?)result.Attribute("Value") ?? 0;
            errorMessage = (string)result.Attribute("ErrorMessage");
            return (bool)result.Attribute("Succeed");
        }

        public IList<TransactionDto> GetTransactions(long installId)
        {
            // ToList parses every Transaction element now, so an unknown Type name makes
            // Enum.Parse throw here; an empty or missing FileDestination gives null.
            return this.PostForXml("GetTransactions", null, "installId", installId).Elements("Transaction").Select(t => new TransactionDto
            {
                Id = (long)t.Attribute("Id"),
                InstallId = installId,
                Type = (TransactionType)Enum.Parse(typeof(TransactionType), (string)t.Attribute("Type")),
                TableName = (string)t.Attribute("TableName"),
                SourcePath = (string)t.Attribute("SourcePath"),
                OptionName = (string)t.Attribute("OptionName"),
                Value = (string)t.Attribute("Value"),
                FileDestination = string.IsNullOrEmpty((string)t.Attribute("FileDestination")) ? null : new FileInfo((string)t.Attribute("FileDestination"))
            }).ToList();
        }

        public void ChangeTransactionStatus(long installId, long transactionId, TransactionStatus status, string message)
        {
            this.Post("ChangeTransactionStatus", null, "installId", installId, "transactionId", transactionId, "status", status, "message", message);
        }

        private static byte[] ToXml(DataSet dataSet)
        {
            using (var stream = new MemoryStream())
            {
                // WriteSchema writes the table schema ahead of the rows in the same XML.
                dataSet.WriteXml(stream, XmlWriteMode.WriteSchema);
                return stream.ToArray();
            }
        }
    }
}
