/*
 * Loads XYZ weighting tables and white points from XML, selected by illuminant, observer, first
 * wavelength, step and count. Each loaded table is cached in a static Hashtable under a key built
 * from those values. A lookup reads the embedded resource named after the illuminant when the
 * table type is Internal, and falls back to a file of that name otherwise or when the resource is
 * absent. It parses the single matching WeightTable element and stores the result once, under a
 * lock. AvailableWeightTables separately scans every embedded table file and describes each table
 * as a comma-separated record.
 */
using JaltaVan.Valviza.ColorCalculations.Interop;
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Collections;
using System.Threading;
using System.Globalization;

namespace JaltaVan.Valviza.ColorCalculations.WeightTables
{
    internal class WeightTableProvider
    {
        /// <summary>
        /// Mutable holder, so the static readonly reference keeps one instance whose value the
        /// WeightTableType setter changes; it has no ToString override, so cache keys get its type
        /// name as prefix.
        /// </summary>
        private class WeightTableTypeSettings
        {
            internal WeightTableTypes WeightTableType = WeightTableTypes.Internal;

        }

        /// <summary>
        /// Private constructor: everything is reached through static members.
        /// </summary>
        private WeightTableProvider()
        {
        }

        private static readonly WeightTableTypeSettings _weightTableType = new WeightTableTypeSettings();
        /// <summary>
        /// Maps setup keys to loaded WeightTables structs; entries are only removed by the
        /// WeightTableType setter.
        /// </summary>
        private static readonly Hashtable _usedWeightTables = new Hashtable(6);
        
        
        /// <summary>
        /// Guards both loading and insertion into the cache.
        /// </summary>
        private static object LockObject = new object();

        /// <summary>
        /// Outputs the cached weight arrays themselves, not copies, so changes a caller makes to
        /// them show in every later lookup with the same key. Key example: D65, CIE10degree, 400,
        /// 10, 31 appends D65CIE10degree4001031 to the prefix.
        /// </summary>
        internal static void GetWeightTables(string ill, string obs, int offset, int step, int count,
            ref double[] XWeights, ref double[] YWeights, ref double[] ZWeights,
            ref double X0, ref double Y0, ref double Z0)
        {
            string setupKey = _weightTableType + ill + obs + offset.ToString() + step.ToString() + count.ToString();
                         
            LoadWeightTable(ill, obs, offset, step, count, setupKey);

            WeightTables weightTable = (WeightTables)_usedWeightTables[setupKey];

            XWeights = weightTable.XWeights;
            YWeights = weightTable.YWeights;
            ZWeights = weightTable.ZWeights;
            X0 = weightTable.X0;
            Y0 = weightTable.Y0;
            Z0 = weightTable.Z0;
        }

        /// <summary>
        /// Double-checked load: the outer test skips the lock for keys already cached, and the
        /// repeated test inside the lock stops two threads that both missed from parsing twice. If
        /// neither source exists, GetWTFromStream throws and nothing is cached.
        /// </summary>
        private static void LoadWeightTable(string ill, string obs, int offset, int step, int count, string setupKey)
        {
            if (!_usedWeightTables.ContainsKey(setupKey))
            {
                lock (LockObject)
                {
                    // read weights and whitepoint from XML file
                    if (!_usedWeightTables.ContainsKey(setupKey))
                    {
                        System.IO.Stream weightTableStream = null;

                        if (_weightTableType.WeightTableType == WeightTableTypes.Internal)
                        {
                            // The resource name becomes
                            // JaltaVan.Valviza.ColorCalculations.WeightTables.<ill>.xml.
                            weightTableStream = GetEmbeddedWeightTableStream(ill + ".xml");
                        }

                        if (weightTableStream == null)
                        {
                            // A relative file name, resolved against the process's current
                            // directory.
                            weightTableStream = GetExternalWeightTableStream(ill + ".xml");
                        }

                        WeightTables weightTable = GetWTFromStream(ill, obs, offset, step, count, weightTableStream);

                        if (!_usedWeightTables.ContainsKey(setupKey))
                        {
                            _usedWeightTables.Add(setupKey, weightTable);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the table if needed and outputs only its white point.
        /// </summary>
        internal static void GetWeightTables(string ill, string obs, int offset, int step, int count,
                                             ref double X0, ref double Y0, ref double Z0)
        {

            string setupKey = _weightTableType+ill + obs + offset.ToString() + step.ToString() + count.ToString();

            LoadWeightTable(ill, obs, offset, step, count, setupKey);
            WeightTables weightTable = (WeightTables)_usedWeightTables[setupKey];
            X0 = weightTable.X0;
            Y0 = weightTable.Y0;
            Z0 = weightTable.Z0;
        }

        /// <summary>
        /// Reads the cached white point directly when present, otherwise loads through
        /// GetWeightTables; either way X0, Y0 and Z0 come from the same cached entry.
        /// </summary>
        internal static void GetWhitePoint(string ill, string obs, int offset, int step, int count, ref double X0, ref double Y0, ref double Z0)
        {

            string setupKey = _weightTableType + ill + obs + offset.ToString() + step.ToString() + count.ToString();

            if (!_usedWeightTables.ContainsKey(setupKey))
            {
                GetWeightTables(ill, obs, offset, step, count, ref X0, ref Y0, ref Z0);
            }
            else
            {
                WeightTables weightTable = (WeightTables)_usedWeightTables[setupKey];
                X0 = weightTable.X0;
                Y0 = weightTable.Y0;
                Z0 = weightTable.Z0;
            }

        }

        /// <summary>
        /// Setting a different value clears every cached table, which is what keeps entries of
        /// different types apart since their keys share one prefix; setting the same value keeps
        /// the cache.
        /// </summary>
        internal static WeightTableTypes WeightTableType
        {
            get { return _weightTableType.WeightTableType; }
            set
            {
                if (_weightTableType.WeightTableType != value)
                {
                    if (_usedWeightTables.Count > 0)
                    {
                        _usedWeightTables.Clear();
                    }
                }
                _weightTableType.WeightTableType = value;
            }
        }
        /// <summary>
        /// Throws ApplicationException when no stream is given, when no WeightTable element matches
        /// all five attributes, or when more than one does. The stream is closed once loading
        /// succeeds.
        /// </summary>
        private static WeightTables GetWTFromStream(string ill, string obs, int offset, int step, int count, System.IO.Stream weightTableStream)
        {

            XmlDocument weightTableDocument = new XmlDocument();
            if (weightTableStream != null)
            {
                weightTableDocument.Load(weightTableStream);
                weightTableStream.Close();
            }
            else
            {
                throw new System.ApplicationException("Requested weightable resource not available:" + _weightTableType + " - " + ill + ".xml");
            }

            StringBuilder xPath = new StringBuilder(100);
            xPath.Append("//WeightTable");
            // Attribute values go into the XPath as given, so they must match the XML text
            // exactly, for example Offset='400'.
            xPath.AppendFormat("[@Offset='{0}'][@Step='{1}'][@Count='{2}'][@Illuminant='{3}'][@Observer='{4}']",
                offset.ToString(), step.ToString(), count.ToString(), ill, obs);

            XmlNodeList weightNodes = weightTableDocument.SelectNodes(xPath.ToString());

            if ((weightNodes == null || weightNodes.Count <= 0))
            {
                throw new ApplicationException("Requested weightable not available");
            }

            if ((weightNodes == null || weightNodes.Count != 1))
            {
                throw new ApplicationException("Ambiguous weightable definition");
            }

            // Arrays are sized by count and filled in document order; fewer Weight elements leave
            // trailing zeros, while more overflow the array and are wrapped by the catch below.
            WeightTables weightTable = new WeightTables(count);
            XmlElement xe = null;
            try
            {
                IEnumerator ie = weightNodes[0].ChildNodes.GetEnumerator();

                int index = 0;

                while (ie.MoveNext())
                {
                    // Every child node is cast to XmlElement, so a comment node under WeightTable
                    // fails the cast and reaches the catch.
                    xe = (XmlElement)ie.Current;

                    // Parsing with en-US keeps '.' as the decimal separator whatever the thread's
                    // culture is.
                    CultureInfo c = new CultureInfo("en-US", false);

                    if (xe.Name == "WhitePoint")
                    {
                        weightTable.X0 = Convert.ToDouble(xe.GetAttribute("X0"), c);
                        weightTable.Y0 = Convert.ToDouble(xe.GetAttribute("Y0"), c);
                        weightTable.Z0 = Convert.ToDouble(xe.GetAttribute("Z0"), c);
                    }
                    else if (xe.Name == "Weight")
                    {
                        weightTable.XWeights[index] = Convert.ToDouble(xe.GetAttribute("XValue"), c);
                        weightTable.YWeights[index] = Convert.ToDouble(xe.GetAttribute("YValue"), c);
                        weightTable.ZWeights[index] = Convert.ToDouble(xe.GetAttribute("ZValue"), c);
                        index++;
                    }
                }
            }
            catch (Exception e)
            {
                // The message records the table request, the last element reached and the current
                // culture's number symbols, with the parse error kept as the inner exception.
                string d = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                string g = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator;
                string n = Thread.CurrentThread.CurrentCulture.NumberFormat.NegativeSign;

                StringBuilder sb = new StringBuilder();

                sb.AppendFormat("Illuminant: {0}, Observer: {1}, offset: {2}, step: {3}, count: {4} ", ill, obs, offset, step, count);
                sb.AppendFormat("Wave:{0}, X:{1}, Y:{2}, Z:{3}", xe.GetAttribute("Wave"), xe.GetAttribute("XValue"), xe.GetAttribute("YValue"), xe.GetAttribute("ZValue"));
                sb.AppendFormat("decSep: {0}, grpSep: {1}, negSgn: {2}", d, g, n);

                throw new ApplicationException(sb.ToString(), e);
            }

            return weightTable;
        }

        /// <summary>
        /// The string[] fills the params object[] of string.Format, giving namespace.name; the
        /// result is null when no such resource is embedded.
        /// </summary>
        private static Stream GetEmbeddedWeightTableStream(string weightTableResourceName)
        {
            string areaNamespace = "JaltaVan.Valviza.ColorCalculations.WeightTables";
            string[] resourceNamespaceElements = { areaNamespace, weightTableResourceName };
            string resourceToUse = string.Format("{0}.{1}", resourceNamespaceElements);
            return Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceToUse);
        }

        /// <summary>
        /// Returns one record per WeightTable element in every embedded XML resource under the
        /// WeightTables namespace: illuminant, observer, offset, step, count, last wavelength,
        /// observer number and label. With no tables, the result is an array holding one empty
        /// string.
        /// </summary>
        internal static string[] AvailableWeightTables()
        {
            Assembly a = Assembly.GetExecutingAssembly();

            string[] manifestResources = a.GetManifestResourceNames();
            string areaNamespace = "JaltaVan.Valviza.ColorCalculations.WeightTables";
            System.IO.Stream weightTableStream = null;
            XmlDocument doc = new XmlDocument();
            string result = "";
            foreach (string mr in manifestResources)
            {

                if (mr.StartsWith(areaNamespace) && mr.EndsWith(".xml"))
                {

                    weightTableStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(mr);
                    doc.Load(weightTableStream);
                    weightTableStream.Close();

                    // loop through all weight tables and build string
                    XmlNodeList availableWeightTables = doc.SelectNodes("//WeightTables");
                    IEnumerator ieWeightTables = availableWeightTables.GetEnumerator();

                    XmlElement weightTablesElemenent = null;
                    IEnumerator ieWeightTable = null;

                    XmlElement weightTableElement = null;

                    while (ieWeightTables.MoveNext())
                    {
                        weightTablesElemenent = (XmlElement)ieWeightTables.Current;
                        // Enumerating an XmlElement walks its child nodes, each of which is cast
                        // as a WeightTable element.
                        ieWeightTable = weightTablesElemenent.GetEnumerator();

                        while (ieWeightTable.MoveNext())
                        {
                            weightTableElement = (XmlElement)ieWeightTable.Current;
                            // Convert.ToInt32 uses the current culture; a missing attribute yields
                            // an empty string, which it rejects with a FormatException.
                            int offset = Convert.ToInt32(weightTableElement.GetAttribute("Offset"));
                            int step = Convert.ToInt32(weightTableElement.GetAttribute("Step"));
                            int count = Convert.ToInt32(weightTableElement.GetAttribute("Count"));
                            string illuminant = weightTableElement.GetAttribute("Illuminant");
                            string observer = weightTableElement.GetAttribute("Observer");
                            // Last sampled wavelength: offset 400, step 10 and count 31 give 30 ×
                            // 10 + 400 = 700.
                            int visibleEnd =  ((count - 1) * step) + offset;

                            int observerAsInt = 99; // 99 is user defined observer
                            string observerAsString = "user";
                            // Observers not listed here keep the values set above.
                            switch (observer)
                            {
                                case "CIE2degree":
                                    observerAsInt = (int)JaltaVan.Valviza.ColorCalculations.Interop.Observers.CIE2degree;
                                    observerAsString = "2°";
                                    break;
                                case "CIE10degree":
                                    observerAsInt = (int)JaltaVan.Valviza.ColorCalculations.Interop.Observers.CIE10degree;
                                    observerAsString = "10°";
                                    break;
                                case "CIE2degreeSVO":
                                    observerAsInt = (int)JaltaVan.Valviza.ColorCalculations.Interop.Observers.CIE2degreeSVO;
                                    observerAsString = "2°(SVO)";
                                    break;
                                case "CIE10degreeSVO":
                                    observerAsInt = (int)JaltaVan.Valviza.ColorCalculations.Interop.Observers.CIE10degreeSVO;
                                    observerAsString = "10°(SVO)";
                                    break;

                            }

                            if (result != "")
                            {
                                result = result + ";";
                            }
                            result = result + illuminant + "," + observer + "," + offset.ToString() + "," + step.ToString() + "," + count.ToString() + "," + visibleEnd.ToString() + "," + observerAsInt.ToString() + "," + observerAsString.ToString();

                        }
                    }
                }
            }
            return result.Split(';');
        }
        /// <summary>
        /// Returns an open FileStream that the caller must close, or null when the file is absent.
        /// </summary>
        private static Stream GetExternalWeightTableStream(string weightTableResourceName)
        {
            if (File.Exists(weightTableResourceName))
            {
                return File.OpenRead(weightTableResourceName);
            }
            return null;
        }
    }
}
