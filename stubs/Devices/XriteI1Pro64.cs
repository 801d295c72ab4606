// Stand-in for the X-Rite i1Pro SDK .NET wrapper (XRite_SDK.XriteI1Pro64, XriteI1Exception), a vendor library
// that drives an i1Pro instrument over USB. It cannot be had here: LoadDevices finds no instrument, so the
// XriteI1ProDriver reports "spectro not found". Only the members the driver calls.
using System;
using System.Collections.Generic;

namespace XRite_SDK
{
    /// <summary>An i1Pro instrument found by <see cref="LoadDevices"/>.</summary>
    public sealed class XriteI1Pro64 : IDisposable
    {
        private XriteI1Pro64()
        {
        }

        /// <summary>Measurement modes of the instrument.</summary>
        public enum MeasurementModeType
        {
            eReflectanceSpot
        }

        /// <summary>Results the SDK reports.</summary>
        public enum Result
        {
            eDeviceNotConnected,
            eDeviceNotCalibrated
        }

        /// <summary>
        /// Handlers are discarded here, so neither event ever fires in this stub, unlike the SDK,
        /// which reports instruments connected or removed.
        /// </summary>
        public static event Action<XriteI1Pro64> OnDeviceConnected
        {
            add { }
            remove { }
        }

        public static event Action<XriteI1Pro64> OnDeviceDisconnected
        {
            add { }
            remove { }
        }

        public string SerialNumber => throw NotConnected();

        public string HardwareRevision => throw NotConnected();

        public string MeasurementGeometryKey => throw NotConnected();

        public bool NeedsCalibration => throw NotConnected();

        public int SampleCount => throw NotConnected();

        public MeasurementModeType MeasurementMode
        {
            get => throw NotConnected();
            set => throw NotConnected();
        }

        /// <summary>The instruments connected to this computer: none here.</summary>
        public static IEnumerable<XriteI1Pro64> LoadDevices()
        {
            return new XriteI1Pro64[0];
        }

        public void Open() => throw NotConnected();

        public void Close()
        {
        }

        public void Calibrate(MeasurementModeType mode) => throw NotConnected();

        public void TriggerMeasurement(MeasurementModeType mode) => throw NotConnected();

        public float[] GetSample(int index) => throw NotConnected();

        public void Dispose()
        {
        }

        private static XriteI1Exception NotConnected()
        {
            return new XriteI1Exception(Result.eDeviceNotConnected);
        }
    }

    /// <summary>An error reported by the i1Pro SDK.</summary>
    public class XriteI1Exception : Exception
    {
        public XriteI1Exception(XriteI1Pro64.Result result)
            : base("i1Pro: " + result)
        {
            this.Result = result;
        }

        public XriteI1Pro64.Result Result { get; }
    }
}
