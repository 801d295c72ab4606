/*
 * Builds an XML text of the user database's deliveries that have a delivery date, in date order.
 * Each delivery becomes one Sale element under a SalesData root. Its attributes carry the id,
 * date, brand, product, base paint and colour names, can size, number of cans, total price, VAT
 * and currency symbol.
 */
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    /// <summary>
    /// Finds the sales data: every delivered delivery of the user database, oldest first, as XML.
    /// </summary>
    public class FindSalesDataQueryHandler : AsyncContextQueryHandler<UserDbContext, FindSalesDataQuery, string>
    {
        public FindSalesDataQueryHandler(IContextFactory<UserDbContext> userDbContextFactory)
            : base(userDbContextFactory)
        {
        }

        /// <summary>
        /// ConfigureAwait(false) lets the rest of the method run on any thread. The XML is built in
        /// memory only after all rows are loaded.
        /// </summary>
        protected override async Task<string> HandleInternalAsync(UserDbContext context, FindSalesDataQuery parameters)
        {
            // Leaving out deliveries without a date is what keeps DeliveryDate.Value below from
            // throwing.
            var deliveries = await context.Deliveries.AsNoTracking()
                .Where(d => d.DeliveryDate != null)
                .OrderBy(d => d.DeliveryDate)
                .ToListAsync()
                .ConfigureAwait(false);

            // Null names are written as empty attributes because XAttribute throws on a null
            // value. The date goes through XmlConvert in Unspecified mode, which writes an ISO
            // 8601 text without a time-zone offset whatever the DateTime kind. Numbers are
            // formatted by XAttribute independently of the current culture.
            return new XElement("SalesData", deliveries.Select(d => new XElement("Sale",
                new XAttribute("DeliveryId", d.DeliveryId),
                new XAttribute("Date", XmlConvert.ToString(d.DeliveryDate.Value, XmlDateTimeSerializationMode.Unspecified)),
                new XAttribute("Brand", d.BrandName ?? string.Empty),
                new XAttribute("Product", d.ProductName ?? string.Empty),
                new XAttribute("Basepaint", d.BasepaintName ?? string.Empty),
                new XAttribute("Color", d.ColorName ?? string.Empty),
                new XAttribute("CanSize", d.CanSizeContents),
                new XAttribute("NumberOfCans", d.NumberOfCans),
                new XAttribute("TotalPrice", d.TotalPrice),
                new XAttribute("VatTotal", d.VatTotal),
                new XAttribute("Currency", d.CurrencySymbol ?? string.Empty)))).ToString();
        }
    }
}
