/*
 * Exposes the export id and delivery time from a dispense export response.
 */
using System;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.ExternalResponses {
  public interface IDispenseExportResponseParser {
    string UniqueDispenseJobExportId { get; }

    DateTime DateDelivered { get; }
  }
}
