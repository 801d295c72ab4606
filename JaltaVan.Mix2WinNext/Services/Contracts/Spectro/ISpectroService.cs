/*
 * Defines the spectrophotometer service: initialize, check the connection and calibration, measure
 * with a gloss correction, and fetch the last measurement or remote measurements. Calibrate and
 * Measure report their outcome through callbacks that receive a success flag.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Spectro
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Models.Shared.Spectro;

    /// <summary>
    /// Each member has an explicit number from 0 to 5, so reordering the members does not change
    /// their values.
    /// </summary>
    public enum GlossLevel
    {
        Low = 0,
        Medium = 1,
        High = 2,
        Auto = 3,
        GG85 = 4,
        Optimum = 5
    }

    public interface IRemoteMeasurement
    {
        /// <summary>
        /// The id is nullable, so a remote measurement may have no id.
        /// </summary>
        int? RemoteMeasurementId { get; }
        string Name { get; }
    }

    public interface ISpectroService
    {
        bool SupportsLABOnly { get; }

        void Init();
        bool IsConnected();        
        bool DeviceFound();
        bool NeedsCalibration();
        void Calibrate(Action<bool> calibrationFinished);
        /// <summary>
        /// continueMeasuring receives a list of measured colors and returns a bool. It defaults to
        /// null, so callers can leave it out.
        /// </summary>
        Task Measure(GlossLevel glossCorrectionToApply, Action<bool, SpectroMeasuredColor> measurementFinished, Func<List<SpectroMeasuredColor>, bool> continueMeasuring = null);
        void Close();
        bool CanMeasureSCE();

        SpectroMeasuredColor GetLastMeasurement();

        bool SupportsRemoteMeasurements();

        void ClearRemoteMeasurements();

        IEnumerable<IRemoteMeasurement> GetRemoteMeasurements();

        SpectroMeasuredColor GetRemoteMeasurement(IRemoteMeasurement remoteMeasurement);
    }
}
