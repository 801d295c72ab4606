/*
 * Read-only IRemoteMeasurement holding a measurement's name and an optional numeric id, both fixed
 * at construction. The id may be null.
 */
namespace JaltaVan.Mix2WinNext.Services.Models
{
    using JaltaVan.Mix2WinNext.Services.Contracts.Spectro;

    internal class RemoteMeasurement : IRemoteMeasurement
    {
        public RemoteMeasurement(
            int? remoteMeasurementId,
            string name)
        {
            RemoteMeasurementId = remoteMeasurementId;
            Name = name;
        }

        public int? RemoteMeasurementId { get; }

        public string Name { get; }
    }
}
