/*
 * Simulates a spectrophotometer by replaying reflection and Lab D65/10 rows from a CSV file
 * instead of talking to hardware. Status, instruction and error members return fixed values, and
 * Init, Calibrate, Reset and DBClear report success without doing anything. Each Measure call
 * rereads the whole file into MeasurementsFromFile, keyed by line number, and moves
 * RowCounterReflections, the shared cursor that Measurement later uses to copy out one row.
 * Parsing runs ReadLineFromCsv, CleanLine, AddLineFromCsvToDictonary and ValidateValues in that
 * order. Rows with too few values, out-of-range reflections or an unexpected value count are
 * stored as ErrorDefaultMeasurement.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using JaltaVan.Valviza.Devices.Common;
using JaltaVan.Valviza.Devices.Interfacing;
using JaltaVan.Valviza.Devices.Interop.Communications;
using JaltaVan.Valviza.Devices.Interop.Interfacing;
using JaltaVan.Valviza.Devices.Interop.Logging;
using JaltaVan.Valviza.Devices.Spectros.Interfacing;
using JaltaVan.Valviza.Devices.Interop.Spectros;
using JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing;
using JaltaVan.Valviza.Devices.Spectros.SPM_SimulatedDevice_Helpers;

namespace JaltaVan.Valviza.Devices.Spectros
{
    /// <summary>
    /// The main driver that is returned when a driver assembly load is requested. This class implements the ISpectroDriver interface of the IDevice.Interop library directly and simulates a spectro by reading measurements from a csv file.
    /// The class is used by Mix2Win and EField.
    /// </summary>
    public abstract class SPM_Simulated_Driver : ISpectroDriver, IDisposable
    {
        #region Fields and Properties

        /// <summary>
        /// Fields
        /// </summary>
        protected int HighCountNumber;
        /// <summary>
        /// Together with HighCountNumber, this is the exact reflection value count that selects the
        /// short layout (16 values per set) or the long one (31 per set); neither field is assigned
        /// in this class.
        /// </summary>
        protected int LowCountNumber;
        /// <summary>
        /// Number of reflection sets per CSV row and per returned measurement: 1 gives Reflections
        /// only, 2 gives Reflections plus ReflectionsSCE, and with any other value
        /// AddLineFromCsvToDictonary stores nothing for the row.
        /// </summary>
        protected int NumberOfSimulatedReflectionsReturned;

        /// <summary>
        /// Divisor for reflection values, set by an F (1) or P (100) marker and kept for every
        /// later line and later Measure call until another marker changes it; Lab values are never
        /// divided.
        /// </summary>
        protected int DivideBy = 1;
        /// <summary>
        /// File name joined to the folder from GetSpectroFile; it is not assigned anywhere else in
        /// this class.
        /// </summary>
        protected string FileNameCsv = string.Empty;
        /// <summary>
        /// Rows from the last read of the CSV, keyed by zero-based line number; Measure replaces it
        /// with a new dictionary on every call.
        /// </summary>
        protected Dictionary<int, ISpectroMeasurementData> MeasurementsFromFile = new Dictionary<int, ISpectroMeasurementData>();
        /// <summary>
        /// Index of the row that Measurement returns; -1 means Measure has not run yet, and the
        /// first Measure call moves it to 0.
        /// </summary>
        protected int RowCounterReflections = -1;

        /// <summary>
        /// Stored for blank lines and for a missing file; the same instance is shared by every key
        /// that uses it.
        /// </summary>
        protected TestMeasurement DefaultMeasurement = new TestMeasurement();
        /// <summary>
        /// Stored for lines that fail parsing, validation or the value count check; one shared
        /// instance for all such keys.
        /// </summary>
        protected TestMeasurement ErrorDefaultMeasurement = new TestMeasurement();
        #endregion

        // Constants
        #region Constants

        protected const char Delimiter = ',';

        /// <summary>
        /// Literal text, not control characters, which CleanLine strips from each line.
        /// </summary>
        protected const string LineBreak = "<CR><LF>";

        /// <summary>
        /// Tolerance used when comparing a parsed value with WrongResult.
        /// </summary>
        protected const double Tolerance = 1e-07;

        /// <summary>
        /// Value ConvertListValues yields for a string that does not parse as a number, so that
        /// ValidateValues rejects it.
        /// </summary>
        protected const int WrongResult = -1;

        protected const int LowestAllowedValue = 0;

        /// <summary>
        /// Inclusive upper bound for a reflection after division by DivideBy.
        /// </summary>
        protected const double HighestAllowedValue = 1.1;

        protected const string LabSymbolCsv = "L";

        protected const string FractionSymbolCsv = "F";

        protected const string PercentageSymbolCsv = "P";

        /// <summary>
        /// The last three values of each row are taken as the Lab D65/10 triple.
        /// </summary>
        protected const int LabD6510Count = 3;

        protected const int FirstLineIndexValue = 0;

        protected const int DefaultValueNoDivide = 1;

        protected const int DefaultValueWithDivide = 100;

        /// <summary>
        /// A single space; CleanLine removes every space before splitting, so " 0.5 , 0.6" reads as
        /// "0.5,0.6".
        /// </summary>
        protected const string EmptyStringValue = " ";

        protected const int BaseValidateNumber = 0;

        /// <summary>
        /// Slice length for each set in the short layout, and also where the SCE slice starts in
        /// that layout.
        /// </summary>
        protected const int LowValidateNumber = 16;

        /// <summary>
        /// Slice length for each set in the long layout, and also where the SCE slice starts in
        /// that layout.
        /// </summary>
        protected const int HighValidateNumber = 31;
        #endregion

        #region ISpectroDriver Members

        #region Properties

        public string Firmware { get { return "Simulated Device FIRMWARE"; } }

        public string SerialNumber { get { return "Simulated Device Serial Number"; } }

        public string LastLabD65_10 { get { return "Simulated LABD65_10"; } }

        public string Instruction { get { return "This is a simulated INSTRUCTION, press NEXT to continue"; } }

        public int InstructionID { get { return 0; } }

        public string InstructionPicture { get { return "DF100measure.bmp"; } }

        public int InstructionPictureID { get { return 0; } }

        public bool InstructionShowOnly { get { return false; } }

        public bool ShowInstruction { get { return true; } }

        public string LastError { get { return "Simulated Device LAST ERROR"; } }

        public int LastErrorID { get { return 0; } }

        /// <summary>
        /// A new SpectroFeatures object is built on every read of this property.
        /// </summary>
        public ISpectroFeatures Features { get { return new SpectroFeatures(false, false, true, false, false, false, true, false, false); } }

        public Dictionary<string, string> CalibrationStatusData { get { return null; } }
        #endregion

        #region Methods

        public void Dispose()
        {
        }
        #endregion

        #endregion

        #region ISpectroDriver_SupportingMembers

        #region Properties

        public string Name { get; set; }
        public string DriverAssembly { get; }
        public ISpectroParameters Parameters { get; set; }
        #endregion

        #region Methods

        public void Abort()
        {
        }

        public InitResult Init(IDeviceLogger logger, ISimpleCalculator calulator, IConnectionDevice injectedDevice)
        {
            // Ignores the logger, calculator and device; nothing is stored, so the simulation
            // needs no setup.
            return InitResult.Ok;
        }

        public InitResult Init(IDeviceLogger logger, ISimpleCalculator calulator)
        {
            return InitResult.Ok;
        }

        public void Disconnect()
        {
        }

        public DBClearResult DBClear(DBClearStage stage)
        {
            return DBClearResult.Ok;
        }

        public ResetResult Reset(ResetStage stage)
        {
            return ResetResult.Ok;
        }

        public bool RequiresCalibration()
        {
            // Always false, so callers never run a calibration step against the simulation.
            return false;
        }

        public CalibrateResult Calibrate(CalibrationStage stage)
        {
            return CalibrateResult.Ok;
        }

        /// <summary>
        /// After rereading the file, the cursor advances by one, wrapping to 0 after the last row,
        /// and for Start or Direct it steps back one when above 0. Start and Direct therefore keep
        /// the current row, and any other stage advances it. Example with 3 rows and cursor 1: Next
        /// makes it 2; Start then wraps it to 0 and leaves it there; a second Start goes 0 to 1 and
        /// back to 0.
        /// </summary>
        public MeasureResult Measure(MeasureStage stage)
        {
            MeasurementsFromFile = new Dictionary<int, ISpectroMeasurementData>();
            var csvFileName = GetSpectroFile();
            if (File.Exists(csvFileName))
            {
                using (var reader = new StreamReader(csvFileName))
                {
                    var measureLine = 0;
                    // Peek returns -1 only at end of stream, so every line is read, blank ones
                    // included.
                    while (reader.Peek() >= 0)
                    {
                        // Read comma seperated values from the file
                        var line = reader.ReadLine();

                        // Read next values
                        ReadLineFromCsv(line, measureLine);
                        // Incremented for every line, including blank and marker lines, so keys
                        // match zero-based positions in the file.
                        measureLine++;
                    }
                }
            }
            else
            {
                // With no file there is a single row at key 0, so the cursor always lands on 0 and
                // Measurement returns DefaultMeasurement.
                MeasurementsFromFile.Clear();
                MeasurementsFromFile.Add(FirstLineIndexValue, DefaultMeasurement);
            }

            // Try reading another measurement
            if (RowCounterReflections >= MeasurementsFromFile.Count - 1)
            {
                RowCounterReflections = 0;
            }
            else
            {
                RowCounterReflections++;
            }

            if (stage != MeasureStage.Start && stage != MeasureStage.Direct)
            {
                // The cursor has already advanced here, so the next Measurement call returns the
                // following row.
                return MeasureResult.EmptyMeasurement;
            }

            if (RowCounterReflections > 0)
            {
                // Undoes the advance so that Start and Direct serve the row already selected; at 0
                // the wrapped or first position is kept.
                RowCounterReflections--;
            }

            return MeasureResult.Ok;
        }

        public ISpectroMeasurementData Measurement(int measurementIndex)
        {
            // The index is ignored; this returns a copy of the row at RowCounterReflections.
            return RetrieveMeasurement();
        }

        public ISpectroMeasurementData Measurement(string measurementName)
        {
            // The name is ignored; the result is the same as Measurement by index.
            return RetrieveMeasurement();
        }

        public string[] MeasurementIdentifications()
        {
            // No measurement names exist in the simulation, so the array is always empty.
            return new string[0];
        }

        /// <summary>
        /// Reads a single line from the Csv
        /// </summary>
        /// <param name="line">line to read</param>
        /// <param name="measureLine">number of read line</param>
        protected virtual void ReadLineFromCsv(string line, int measureLine)
        {
            // If line is empty, add default value
            if (string.IsNullOrEmpty(line))
            {
                // Blank lines still take a key, so later keys stay aligned with their file line
                // positions.
                MeasurementsFromFile.Add(measureLine, DefaultMeasurement);
                return;
            }

            // Clean up the line , by removing the L or F from it, if present
            var values = CleanLine(line);

            // Read the device config
            switch (values[0].ToUpper())
            {
                // Only the first value is checked as a marker. F means values are already
                // fractions (divisor 1), and RemoveAll then strips every F or f entry on the line,
                // not just the first. A line holding only the marker keeps no values, so
                // AddLineFromCsvToDictonary stores ErrorDefaultMeasurement under its key.
                case FractionSymbolCsv:
                    DivideBy = DefaultValueNoDivide;
                    values.RemoveAll(x => x.ToUpper() == FractionSymbolCsv); 
                    break;
                // P means values are percentages: divisor 100, so 55 becomes 0.55; every P or p
                // entry is removed.
                case PercentageSymbolCsv:
                    DivideBy = DefaultValueWithDivide;
                    values.RemoveAll(x => x.ToUpper() == PercentageSymbolCsv);
                    break;
            }

            // A divisor set on this line already applies to this line's own reflections.
            AddLineFromCsvToDictonary(values, measureLine);
        }

        /// <summary>
        /// Cleans up the line by removing L, F and P from it (if present)
        /// </summary>
        /// <param name="line">line that is red</param>
        /// <returns>cleared up line</returns>
        private List<string> CleanLine(string line)
        {
            // The literal marker text is removed first, then all spaces, before any splitting.
            line = line.Replace(LineBreak, string.Empty).Replace(EmptyStringValue, string.Empty);
            // Splits on commas, then removes only entries that are exactly "L"; a lowercase l
            // stays, and F or P entries are left for ReadLineFromCsv.
            var values = line.Split(Delimiter).ToList();

            // Remove the 'L' symbol from csv
            values.RemoveAll(x => x == LabSymbolCsv);
            return values;
        }

        /// <summary>
        /// Convertes a list of strings to a list of doubles
        /// </summary>
        /// <param name="listValues">sring list of doubles</param>
        /// <param name="divideBy">value to divide the parsed data by</param>
        /// <returns>double values</returns>
        private List<double> ConvertListValues(List<string> listValues, int divideBy = DefaultValueNoDivide)
        {
            // Parses with the invariant culture, so the decimal separator is a dot. A failed parse
            // gives -1 without division. Example: "55" with divideBy 100 gives 0.55, and "abc"
            // gives -1.
            return listValues.Select(d => double.TryParse(d, NumberStyles.Float, CultureInfo.InvariantCulture, out var x) ? x / divideBy : WrongResult).ToList();
        }

        /// <summary>
        /// Converts values to double lists and adds it to a list
        /// </summary>
        /// <param name="values">list of values to convert</param>
        /// <param name="measureLinePosition">line of measurement currently read</param>
        private void AddLineFromCsvToDictonary(List<string> values, int measureLinePosition)
        {
            // Get the Lab values and remove them from the values list
            var labD6510Range = values.Skip(Math.Max(FirstLineIndexValue, values.Count() - LabD6510Count)).ToList();

            // With fewer than three values the start index of RemoveRange is negative, so it
            // throws; the catch stores the row as ErrorDefaultMeasurement.
            try
            {
                values.RemoveRange(values.Count - LabD6510Count, LabD6510Count);
            }
            catch
            {
                MeasurementsFromFile.Add(measureLinePosition, ErrorDefaultMeasurement);
                return;
            }

            // Convert the strings to doubles
            var labVals = ConvertListValues(labD6510Range);
            // Only reflections are divided by DivideBy; the Lab values above keep their parsed
            // scale.
            var reflection = ConvertListValues(values, DivideBy);

            // Validate the numbers
            if (!ValidateValues(reflection))
            {
                // Only reflections are validated; Lab values, which may be negative, are stored as
                // parsed, including -1 for a Lab entry that does not parse.
                MeasurementsFromFile.Add(measureLinePosition, ErrorDefaultMeasurement);
                return;
            }

            // Add it to the dictionary as a new test measurement class
            switch (NumberOfSimulatedReflectionsReturned)
            {
                // One set: the count must equal LowCountNumber or HighCountNumber exactly, and the
                // first 16 or 31 values become Reflections with no SCE data.
                case 1:
                    double[] refVals;
                    if (reflection.Count == LowCountNumber)
                    {
                        refVals = reflection.GetRange(BaseValidateNumber, LowValidateNumber).ToArray();
                        var labValsArray = labVals.GetRange(BaseValidateNumber, LabD6510Count).ToArray();
                        MeasurementsFromFile.Add(measureLinePosition, new TestMeasurement
                        {
                            Reflections = refVals,
                            LabD6510 = labValsArray,
                            ReflectionsSCE = null
                        });
                    }
                    else if (reflection.Count == HighCountNumber)
                    {
                        refVals = reflection.GetRange(BaseValidateNumber, HighValidateNumber).ToArray();
                        var labValsArray = labVals.GetRange(BaseValidateNumber, LabD6510Count).ToArray();
                        MeasurementsFromFile.Add(measureLinePosition, new TestMeasurement
                        {
                            Reflections = refVals,
                            LabD6510 = labValsArray,
                            ReflectionsSCE = null
                        });
                    }
                    else
                    {
                        MeasurementsFromFile.Add(measureLinePosition, ErrorDefaultMeasurement);
                        return;
                    }
                    break;

                // Two sets: the first slice becomes Reflections and the next slice of equal
                // length, starting at 16 or 31, becomes ReflectionsSCE. GetRange therefore needs
                // at least 32 or 62 values in the matching count.
                case 2:
                    double[] refValsSpin;
                    double[] refValsSCE;
                    if (reflection.Count == LowCountNumber)
                    {
                        refValsSpin = reflection.GetRange(BaseValidateNumber, LowValidateNumber).ToArray();
                        refValsSCE = reflection.GetRange(LowValidateNumber, LowValidateNumber).ToArray();
                        var labValsArray = labVals.GetRange(BaseValidateNumber, LabD6510Count).ToArray();
                        MeasurementsFromFile.Add(measureLinePosition, new TestMeasurement
                        {
                            Reflections = refValsSpin,
                            LabD6510 = labValsArray,
                            ReflectionsSCE = refValsSCE
                        });
                    }
                    else if (reflection.Count == HighCountNumber)
                    {
                        refValsSpin = reflection.GetRange(BaseValidateNumber, HighValidateNumber).ToArray();
                        refValsSCE = reflection.GetRange(HighValidateNumber, HighValidateNumber).ToArray();
                        var labValsArray = labVals.GetRange(BaseValidateNumber, LabD6510Count).ToArray();
                        MeasurementsFromFile.Add(measureLinePosition, new TestMeasurement
                        {
                            Reflections = refValsSpin,
                            LabD6510 = labValsArray,
                            ReflectionsSCE = refValsSCE
                        });
                    }
                    else
                    {
                        MeasurementsFromFile.Add(measureLinePosition, ErrorDefaultMeasurement);
                        return;
                    }
                    break;
            }
        }

        /// <summary>
        /// Validates returned values, they can not be lower then 0 or higher then 1.1. Values cannot be egal to -1
        /// </summary>
        /// <param name="valuesToValidate">double values to validate</param>
        /// <returns>Are all values valid</returns>
        private bool ValidateValues(List<double> valuesToValidate)
        {
            // Both bounds are inclusive, so 0 and 1.1 pass and 1.1000001 fails; a value within
            // Tolerance of WrongResult also fails.
            return valuesToValidate.TrueForAll(x => x >= LowestAllowedValue && x <= HighestAllowedValue) &&
                   valuesToValidate.TrueForAll(x => Math.Abs(x - WrongResult) > Tolerance);
        }

        /// <summary>
        /// Retrieves a measurement
        /// </summary>
        /// <returns>returns measured data</returns>
        private ISpectroMeasurementData RetrieveMeasurement()
        {
            // Measure always assigns the dictionary, so this fallback to a single
            // DefaultMeasurement row only applies if it was set to null elsewhere.
            if (MeasurementsFromFile == null)
            {
                MeasurementsFromFile = new Dictionary<int, ISpectroMeasurementData>
                {
                    { FirstLineIndexValue, DefaultMeasurement }
                };
            }

            // When one set is configured, SCE is null; any other setting copies ReflectionsSCE
            // too. ToArray copies each array, so callers can change the result without touching
            // the stored row.
            if (NumberOfSimulatedReflectionsReturned == 1)
            {
                return new TestMeasurement
                {
                    Reflections = MeasurementsFromFile[RowCounterReflections].Reflections.ToArray(),
                    ReflectionsSCE = null,
                    LabD6510 = MeasurementsFromFile[RowCounterReflections].LabD6510.ToArray()
                };
            }

            return new TestMeasurement
            {
                Reflections = MeasurementsFromFile[RowCounterReflections].Reflections.ToArray(),
                ReflectionsSCE = MeasurementsFromFile[RowCounterReflections].ReflectionsSCE.ToArray(),
                LabD6510 = MeasurementsFromFile[RowCounterReflections].LabD6510.ToArray()
            };
        }

        /// <summary>
        /// Gets csv replacement file
        /// </summary>
        /// <returns>file + path</returns>
        private string GetSpectroFile()
        {
            var line = string.Empty;

            // When PlateCalRefPath is blank the folder stays empty, so Path.Combine returns
            // FileNameCsv alone, which resolves against the process working directory.
            if (!string.IsNullOrWhiteSpace(Parameters.PlateCalRefPath))
            {
                line = Parameters.PlateCalRefPath;
            }

            Utils.CreateFolder(line);
            return Path.Combine(line, FileNameCsv);
        }
        #endregion

        #endregion
    }
}
