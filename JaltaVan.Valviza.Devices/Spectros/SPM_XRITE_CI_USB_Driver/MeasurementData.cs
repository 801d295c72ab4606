namespace JaltaVan.Valviza.Devices.Spectros.SPM_XRITE_CI_USB_Driver
{
   using System.Collections.Generic;
   using System.Globalization;
   using Interop.Spectros;

   /// <summary>
   /// Class for holding results of a spectro measurement to a spectro driver
   /// </summary>
   internal class MeasurementData : ISpectroMeasurementData
   {
      private bool _valid;
      private bool _sceValid;
      /// <summary>
      /// 31 entries, one per 10 nm step from 400 to 700 nm: (700 - 400) / 10 + 1 = 31. More than 31
      /// strings make the loop throw, so the set stays invalid.
      /// </summary>
      private double[] _reflections = new double[31];
      private double[] _labD6510 = new double[3];
      private double[] _reflectionsSCE = new double[31];

      #region Constructor
      /// <summary>
      /// Constructor
      /// </summary>
      internal MeasurementData(string[] reflections, string[] reflectionsSCE, string[] lab)
      {

         // CheckMark result strings become spectro reflectance measurement data..
         _valid = false;
         if (reflections != null)
         {
            try
            {
               for (int i = 0; i < reflections.Length; i++)
               {
                  // Invariant culture so a '.' decimal point parses on any locale. The device
                  // reports percent, so "45.2" becomes 0.452.
                  _reflections[i] = System.Convert.ToDouble(reflections[i], CultureInfo.InvariantCulture) / 100d;
               }
               // Set only after every entry parsed. A failure part way leaves earlier entries
               // written but the set marked invalid. Fewer than 31 strings leave the rest at zero
               // and still valid.
               _valid = true;
            }
            catch {}
         }

         // CheckMark result strings become spectro reflectance SCE measurement data..
         _sceValid = false;
         if (reflectionsSCE != null)
         {
            try
            {
               for (int i = 0; i < reflectionsSCE.Length; i++)
               {
                  _reflectionsSCE[i] = System.Convert.ToDouble(reflectionsSCE[i], CultureInfo.InvariantCulture) / 100d;
               }
               _sceValid = true;
            }
            catch {}
         }

         // Clamp only when both sets parsed, otherwise a zero-filled set would flatten the other.
         if ((_valid) && (_sceValid))
         {
            // sanity check; SCE should not be higher
            for (int i = 0; i < _reflections.Length; i++)
            {
               if (_reflectionsSCE[i] > _reflections[i])
               {
                  _reflectionsSCE[i] = _reflections[i];
               }
            }
         }



         // Unlike the spectra, Lab parsing is not guarded, so a bad string or fewer than 3 entries
         // throws out of the constructor. The values are kept as given, not scaled by 100.
         if (lab != null)
         {
            _labD6510[0] = System.Convert.ToDouble(lab[0], CultureInfo.InvariantCulture);
            _labD6510[1] = System.Convert.ToDouble(lab[1], CultureInfo.InvariantCulture);
            _labD6510[2] = System.Convert.ToDouble(lab[2], CultureInfo.InvariantCulture);
         }
         
      }

      #endregion
      #region ISpectroData interface
      /// <summary>
      /// Name of spectro measurement
      /// </summary>
      public string Name
      {
         get { return "01"; }
      }
      /// <summary>
      /// Spectro reflectance measurement data
      /// </summary>
      public double[] Reflections
      {
         // Callers get the internal array itself, not a copy.
         get { return _reflections; }
      }
      /// <summary>
      /// Wavelength interval of reflectance data
      /// </summary>
      public int WavelengthInterval
      {
         get { return 10; }  // this is the only value supported by this driver for the moment (no other is available for this device)
      }
      /// <summary>
      /// Start wavelength
      /// </summary>
      public int StartWavelength
      {
         get { return 400; } // this is the only value supported by this driver for the moment (no other is available for this device)
      }
      /// <summary>
      /// End wavelength
      /// </summary>
      public int EndWavelength
      {
         get { return 700; } // this is the only value supported by this driver for the moment (no other is available for this device)
      }
      /// <summary>
      /// The measurement was successful.
      /// </summary>
      public bool Valid
      {
         get { return _valid; }
      }
      /// <summary>
      /// CIE colorimetric data
      /// </summary>
      public double[] LabD6510
      {
         get { return _labD6510; }
      }
      /// <summary>
      /// Are reflections with SCE included?
      /// </summary>
      public bool HasReflectionsSCE
      {
         get { return _sceValid; }
      }
      /// <summary>
      /// Spectro reflectance measurement data with SCE enabled
      /// </summary>
      public double[] ReflectionsSCE
      {
         get { return _reflectionsSCE; }
      }
      /// <summary>
      /// Measurement properties (e.g. iteration etc). 
      /// </summary>
      public Dictionary<string, string> MeasurementProperties
      {
         // currently unused for JaltaVan spectrophotometers..
         get { return null; }
      }
      /// <summary>
      /// Returns true if the device only supports lab measurements (i.e. not spectral)
      /// </summary>
      public bool LabOnly
      {
         get { return false; }
      }
      /// <summary>
      /// spectro geometry
      /// </summary>
      public Interop.MeasurementDeviceGeometry SpectroGeometry
      {
         get { return Interop.MeasurementDeviceGeometry.Di8degrees; }
      }
      #endregion
   }
}
