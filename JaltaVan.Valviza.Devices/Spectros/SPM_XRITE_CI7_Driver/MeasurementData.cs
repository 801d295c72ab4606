using System.Collections.Generic;
using JaltaVan.Valviza.Devices.Interop;
using JaltaVan.Valviza.Devices.Interop.Spectros;
using System;
using System.Globalization;

namespace JaltaVan.Valviza.Devices.Spectros.SPM_XRITE_CI7_Driver
{
	/// <summary>
	/// Class holding measurement data.
	/// </summary>
	internal class MeasurementData : ISpectroMeasurementData
	{
		#region Private declarations
		private bool _valid;
		private double[] _reflections = new double[31];
		private double[] _labD6510 = new double[3];

		private bool _hasreflectionsSCE;
		private double[] _reflectionsSCE = new double[31];

		private Dictionary<string, string> _measurementproperties;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="MeasurementData"/> class.
		/// </summary>
		/// <param name="reflections">Reflection data string array.</param>
		/// <param name="lab">The L*a*b* data string array.</param>
		/// <param name="reflectionsSCE">the reflections SCE data string array.</param>
		/// <param name="MeasurementProperties">Additional measurement meta data.</param>
		internal MeasurementData(string[] reflections, string[] lab, string[] reflectionsSCE, Dictionary<string, string> MeasurementProperties)
		{
			this._measurementproperties = null;
			if (MeasurementProperties != null)
			{
				this._measurementproperties = MeasurementProperties;
			}

			// reflections
			if (reflections != null)
			{
				try
				{
					// The first four fields are skipped. The 31 slots cover 400 to 700 nm in 10 nm
					// steps: (700 - 400) / 10 + 1 = 31.
					int j = 4;
					int r = 31;

					this._reflections = new double[r];
					for (int i = j; i < reflections.Length; i++)
					{
						// Each value is divided by 100, so "45.2" becomes 0.452.
						this._reflections[i - j] = Convert.ToDouble(reflections[i], CultureInfo.InvariantCulture) / 100d;

						// Reflections should never be negative.
						if (this._reflections[i - j] < 0)
						{
							this._reflections[i - j] = 0;
						}

						// Fields after the 31st are ignored. With fewer fields, the remaining
						// slots stay 0.
						if (((i - j) + 1) >= r)
						{
							break;
						}
					}

					this._valid = true;
				}
				catch
				{
					// A field that fails to parse clears Valid, but the values read before it stay
					// in the array.
					this._valid = false;
				}
			}
			else
			{
				this._valid = false;
			}

			// reflections SCE
			_hasreflectionsSCE = false;
			if (reflectionsSCE != null)
			{
				try
				{
					int j = 4;
					int r = 31;

					this._reflectionsSCE = new double[r];
					// This mirrors the reflections loop: skip four fields, scale by 1/100, clamp
					// at 0, and stop after 31.
					for (int i = j; i < reflectionsSCE.Length; i++)
					{
						this._reflectionsSCE[i - j] = Convert.ToDouble(reflectionsSCE[i], CultureInfo.InvariantCulture) / 100d;

						// Reflections should never be negative.
						if (this._reflectionsSCE[i - j] < 0)
						{
							this._reflectionsSCE[i - j] = 0;
						}

						if (((i - j) + 1) >= r)
						{
							break;
						}
					}

					// A parse failure is ignored here, so HasReflectionsSCE stays false while the
					// array may be partly filled.
					this._hasreflectionsSCE = true;
				}
				catch
				{
				}
			}

			// LAB
			if (lab != null)
			{
				// These conversions are outside any try, so a bad value or fewer than three
				// entries throws from the constructor. A null lab leaves 0, 0, 0.
				this._labD6510[0] = Convert.ToDouble(lab[0], CultureInfo.InvariantCulture);
				this._labD6510[1] = Convert.ToDouble(lab[1], CultureInfo.InvariantCulture);
				this._labD6510[2] = Convert.ToDouble(lab[2], CultureInfo.InvariantCulture);
			}
		}

		#region Implemented interfaces
		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
		public string Name
		{
			get { return "01"; }
		}

		/// <summary>
		/// Gets the reflections.
		/// </summary>
		/// <value>
		/// The reflections.
		/// </value>
		public double[] Reflections
		{
			// This returns the stored array itself, so changes made by a caller show up in this
			// instance.
			get { return _reflections; }
		}

		/// <summary>
		/// Gets the wavelength interval.
		/// </summary>
		/// <value>
		/// The wavelength interval.
		/// </value>
		public int WavelengthInterval
		{
			get { return 10; }
		}

		/// <summary>
		/// Gets the start wavelength.
		/// </summary>
		/// <value>
		/// The start wavelength.
		/// </value>
		public int StartWavelength
		{
			get { return 400; }
		}

		/// <summary>
		/// Gets the end wavelength.
		/// </summary>
		/// <value>
		/// The end wavelength.
		/// </value>
		public int EndWavelength
		{
			get { return 700; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is valid.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is valid; otherwise, <c>false</c>.
		/// </value>
		public bool Valid
		{
			get { return this._valid; }
		}
		#endregion

		/// <summary>
		/// Gets the LAB in D65 10.
		/// </summary>
		/// <value>
		/// The LAB in D65 10.
		/// </value>
		public double[] LabD6510
		{
			get
			{
				return this._labD6510;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance has reflectionsSCE.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance has reflectionsSCE; otherwise, <c>false</c>.
		/// </value>
		public bool HasReflectionsSCE
		{
			get
			{
				return this._hasreflectionsSCE;
			}
		}

		/// <summary>
		/// Gets the ReflectionsSCE.
		/// </summary>
		/// <value>
		/// The ReflectionsSCE.
		/// </value>
		public double[] ReflectionsSCE
		{
			get
			{
				return this._reflectionsSCE;
			}
		}

		/// <summary>
		/// Dictionary containing additional meta data.
		/// </summary>
		public Dictionary<string, string> MeasurementProperties
		{
			get { return this._measurementproperties; }
		}

		/// <summary>
		/// True in case no reflection data is available
		/// </summary>
		public bool LabOnly
		{
			// This is false even when the reflections failed to parse.
			get { return false; }
		}

		/// <summary>
		/// Always sphere for CI7
		/// </summary>
		public MeasurementDeviceGeometry SpectroGeometry
		{
			get
			{
				return MeasurementDeviceGeometry.Spheric;
			}
		}
	}
}
