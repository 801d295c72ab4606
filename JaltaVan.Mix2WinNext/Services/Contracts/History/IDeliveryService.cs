/*
 * Registers dispensed jobs as deliveries and sets a delivery date by id. It also searches order
 * deliveries, rebuilds a measurement from a delivery reflectance, updates a delivery's customer
 * and exports sales data as an XML string.
 */
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Models.Shared.Spectro;
using JaltaVan.Mix2WinNext.Queries.Contracts.Queries.Deliveries;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaltaVan.Mix2WinNext.Services.Contracts.History
{
    public interface IDeliveryService
    {
        Task RegisterDeliveryAsync(IHistoryUdcpDispenseJob dispensedJob);

        /// <summary>
        /// A call that omits the date binds to the one-argument overload, not this one, because C#
        /// prefers the candidate that needs no defaults filled in.
        /// </summary>
        Task RegisterDeliveryAsync(IHistoryUdcpDispenseJob dispensedJob, DateTime? deliveryDate = null);

        Task<bool> SetDeliveryDateAsync(int deliveryId, DateTime? deliveryDate);

        Task<List<OrderDeliveryCustomer>> SearchAsync(FindOrderDeliveriesQuery query);

        SpectroMeasuredColor GetDeliveryMeasurement(DeliveryReflectance deliveryReflectance);

        Task UpdateCustomerAsync(Delivery delivery, Customer customer);

        Task<string> GetSalesDataAsXmlAsync();
    }
}
