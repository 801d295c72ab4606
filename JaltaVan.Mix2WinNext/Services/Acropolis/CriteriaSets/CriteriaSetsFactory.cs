/*
 * Loads four named criteria sets (OptCriterion, PreoptCriterion, PickAndCalculate, PickAndTryColo)
 * from an XML criteria file that may be stored plain or AES-encrypted behind a fixed-length
 * header. Create(string) first tries LoadFromEncryptedFile, which decrypts with a key and IV that
 * the static constructor derives once from KEYPHRASE. It then feeds the result into
 * Create(Stream), and falls back to reading the file as plain XML if that throws. Create(Stream)
 * reads the XML into a DataSet, and each table becomes a CriteriaSet via HandleCriterion and
 * GetCriteria, with ValidRecord gating every row.
 */
namespace JaltaVan.Mix2WinNext.Services.Acropolis.CriteriaSets
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml;
    using JaltaVan.VALTETIA.Acropolis.Engine.Criteria;
    using JaltaVan.VALTETIA.Interfaces;

    internal class CriteriaSetsFactory
    {
        /// <summary>
        /// Names are wrapped in ";;" on both sides so ValidRecord can match a whole name by
        /// substring search; the list must stay in step with the function switch in GetCriteria.
        /// </summary>
        private const string FUNCTIONNAMES = ";;DECMCD6510;;DECMCA10;;DECMCTL8410;;MI;;BASEPREF;;NUMBEROFPASTES;;PRICE;;ROBUSTNESS;;COLORINCONSTANCY;;OPACITY;;CONTRASTRATIO;;SUMABSDELTAREFLECTION;;DOSINGERRORDE00;;DHUE-D65;;INGREDIENTPENALTY;;DECMCD65105;;HIDINGTHICKNESS;;";
        private const string WEIGHINGFORMULANAMES = ";;LINEAR;;SQUARED;;MONOTIZEDSQUARED;;LOGARITHMIC;;MONOTIZEDLOGARITHMIC+1;;";
        private const string KEYPHRASE = "<criteria-key-phrase-placeholder>";
        /// <summary>
        /// Only the length of this array (16) is used: LoadFromEncryptedFile skips that many
        /// leading bytes before decrypting.
        /// </summary>
        private static byte[] _signature = { 0x7B, 0x4E, 0x63, 0xA6, 0xDE, 0x2B, 0xEA, 0x08, 0x19, 0x59, 0xEF, 0xFF, 0x2D, 0x58, 0x07, 0x21 };
        /// <summary>
        /// Both arrays are 16-byte MD5 hashes, which fits a 128-bit AES key and the 128-bit
        /// Rijndael block size required for the IV.
        /// </summary>
        private static byte[] md5Key;
        private static byte[] md5IV;

        /// <summary>
        /// Runs once before the first use of the class, so md5Key and md5IV are set before any call
        /// to LoadFromEncryptedFile.
        /// </summary>
        static CriteriaSetsFactory()
        {
            GenerateKey();
            GenerateIV();
        }

        internal static CriteriaSets Create(string fileName)
        {
            // Null, empty or nonexistent paths yield null rather than an exception.
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            if (!File.Exists(fileName))
            {
                return null;
            }

            // A non-null result means the file decrypted into readable criteria XML; plain XML
            // files make decryption or parsing throw, which leads to null here and the plain read
            // below.
            CriteriaSets cs = LoadFromEncryptedFile(fileName);
            if (cs != null)
            {
                return cs;
            }

            using (FileStream fs = File.OpenRead(fileName))
            {
                return Create(fs);
            }
        }

        internal static CriteriaSets Create(Stream stream)
        {
            DataSet cds = new DataSet("criteria");
            // DTDs are rejected and no resolver is set, so the XML cannot pull in external
            // entities or files.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (XmlReader reader = XmlReader.Create(stream, settings))
            {
                cds.ReadXml(reader);
            }

            // A table that is absent gives an empty set, but a table with any invalid row gives
            // null, so callers can see null for any of these four properties.
            CriteriaSets css = new CriteriaSets
            {
                OptCriteria = (ICriteriaSet)HandleCriterion(cds, "OptCriterion"),
                PreOptCriteria = (ICriteriaSet)HandleCriterion(cds, "PreoptCriterion"),
                PickAndCalculate = (ICriteriaSet)HandleCriterion(cds, "PickAndCalculate"),
                PickAndTryColo = (ICriteriaSet)HandleCriterion(cds, "PickAndTryColo")
            };

            return css;
        }

        private static CriteriaSet HandleCriterion(DataSet criteriaData, string tableName)
        {
            // Missing tables are not an error; the criterion group is then simply empty.
            if (criteriaData.Tables.Contains(tableName))
            {
                return GetCriteria(criteriaData, tableName);
            }

            return new CriteriaSet();
        }

        private static CriteriaSet GetCriteria(DataSet criteriaData, string tableName)
        {
            // Making Name the primary key makes the DataTable enforce unique names across the
            // table's rows.
            criteriaData.Tables[tableName].PrimaryKey = new[] { criteriaData.Tables[tableName].Columns["Name"] };
            DataRowCollection drc = criteriaData.Tables[tableName].Rows;

            CriteriaSet cs = new CriteriaSet();
            foreach (DataRow dataRow in drc)
            {
                string name = dataRow["name"] as string;
                string function = dataRow["function"] as string;
                double weight = 0;
                double relevance = 0;
                // A value that fails to parse leaves weight at 0, which still passes ValidRecord's
                // non-negative check; NumberStyles.Any with the invariant culture accepts forms
                // such as "1,000.5".
                double.TryParse(dataRow["weight"].ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out weight);
                double.TryParse(dataRow["relevance"].ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out relevance);
                string weighingFormula = dataRow["weighingFormula"] as string;
                bool enabled = Convert.ToBoolean(dataRow["enabled"]);

                if (ValidRecord(function, weight, relevance, weighingFormula))
                {
                    // ValidRecord has already checked the formula against WEIGHINGFORMULANAMES, so
                    // one of the cases below always matches and this default is only a
                    // placeholder.
                    WeighingFormula wf = WeighingFormula.Linear;
                    switch (weighingFormula.ToUpper())
                    {
                        case "LINEAR":
                            wf = WeighingFormula.Linear;
                            break;
                        case "SQUARED":
                            wf = WeighingFormula.Squared;
                            break;
                        case "MONOTIZEDSQUARED":
                            wf = WeighingFormula.MonotisedSquared;
                            break;
                        case "LOGARITHMIC":
                            wf = WeighingFormula.Logarithmic;
                            break;
                        case "MONOTIZEDLOGARITHMIC+1":
                            wf = WeighingFormula.LogarithmicPlus;
                            break;
                    }

                    CriterionFunction cf = CriterionFunction.BasepaintPreference;
                    switch (function.ToUpper())
                    {
                        case "BASEPREF":
                            cf = CriterionFunction.BasepaintPreference;
                            break;
                        case "COLORINCONSTANCY":
                            cf = CriterionFunction.ColorInconstancyIndex;
                            break;
                        case "CONTRASTRATIO":
                            cf = CriterionFunction.ContrastRatio;
                            break;
                        case "DECMCA10":
                            cf = CriterionFunction.DecorativeMCA;
                            break;
                        case "DECMCD6510":
                            cf = CriterionFunction.DecorativeMCD65_10;
                            break;
                        case "DECMCTL8410":
                            cf = CriterionFunction.DecorativeMCTL84_10;
                            break;
                        case "DHUE-D65":
                            cf = CriterionFunction.DhueCIEDE2000;
                            break;
                        case "DOSINGERRORDE00":
                            cf = CriterionFunction.DosingErrorDE00;
                            break;
                        case "INGREDIENTPENALTY":
                            cf = CriterionFunction.IngredientsPenalty;
                            break;
                        case "MI":
                            cf = CriterionFunction.MaterialInconstancyIndex;
                            break;
                        case "NUMBEROFPASTES":
                            cf = CriterionFunction.NumberOfPastes;
                            break;
                        case "OPACITY":
                            cf = CriterionFunction.OpacityThickness;
                            break;
                        case "PRICE":
                            cf = CriterionFunction.Price;
                            break;
                        case "ROBUSTNESS":
                            cf = CriterionFunction.Robustness;
                            break;
                        case "SUMABSDELTAREFLECTION":
                            cf = CriterionFunction.SumAbsoluteDeltaReflection;
                            break;
                        case "DECMCD65105":
                            cf = CriterionFunction.DecorativeMCD6510Dehue;
                            break;
                        // HIDINGTHICKNESS passes validation but maps to
                        // CriterionFunction.Undefined.
                        case "HIDINGTHICKNESS":
                            cf = CriterionFunction.Undefined;
                            break;
                    }

                    cs.Add(new Criteria(name, cf, weight, relevance, wf, enabled));
                }
                else
                {
                    // One bad row discards the whole table: the method returns null and drops the
                    // rows already added.
                    return null;
                }
            }

            return cs;
        }

        private static bool ValidRecord(string function, double weight, double relevance, string weighingFormula)
        {
            bool valid = true;
            // Wrapping in ";;" avoids partial matches: "DECMCD65" gives ";;DECMCD65;;", which is
            // not found even though "DECMCD6510" is listed, and an empty name gives ";;;;", which
            // never occurs.
            if (FUNCTIONNAMES.IndexOf(";;" + function.ToUpper() + ";;") < 0)
            {
                return false;
            }

            if (weight < 0)
            {
                return false;
            }

            if (relevance < 0)
            {
                return false;
            }

            if (WEIGHINGFORMULANAMES.IndexOf(";;" + weighingFormula.ToUpper() + ";;") < 0)
            {
                return false;
            }

            return valid;
        }

        private static void GenerateKey()
        {
            MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider();
            StringBuilder key = new StringBuilder(GetBlub(false));
            // Swaps each adjacent pair of characters, so "abcd" becomes "badc"; with an odd length
            // the last character stays where it is.
            for (int i = 1; i < key.Length; i += 2)
            {
                char tmp = key[i - 1];
                key[i - 1] = key[i];
                key[i] = tmp;
            }

            // Encoding.Unicode is UTF-16 little-endian, so each character contributes two bytes to
            // the hash input.
            byte[] data = Encoding.Unicode.GetBytes(key.ToString());
            md5Key = md5Provider.ComputeHash(data);
        }

        private static void GenerateIV()
        {
            MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider();
            string key = GetBlub(true);
            byte[] data = Encoding.Unicode.GetBytes(key);
            md5IV = md5Provider.ComputeHash(data);
        }

        private static string GetBlub(bool swap)
        {
            string key = KEYPHRASE;
            if (!swap)
            {
                return key;
            }
            else
            {
                // Moves the first 8 characters to the end, e.g. "abcdefghij" becomes "ijabcdefgh",
                // so the IV hash input differs from the key's.
                return key.Remove(0, 8) + key.Substring(0, 8);
            }
        }

        private static CriteriaSets LoadFromEncryptedFile(string fileName)
        {
            try
            {
                RijndaelManaged rm = new RijndaelManaged();
                // Zero padding adds no padding bytes that decryption checks, so a wrong key or a
                // plain file usually fails later, when the XML is parsed, rather than here.
                rm.Padding = PaddingMode.Zeros;
                ICryptoTransform ict = rm.CreateDecryptor(md5Key, md5IV);
                using (FileStream inFileStream = File.OpenRead(fileName))
                {
                    // The first 16 bytes are skipped as a header and are never compared; a file
                    // shorter than that throws here and is treated as not encrypted.
                    byte[] data = new byte[inFileStream.Length - _signature.Length];
                    inFileStream.Position = _signature.Length;
                    inFileStream.Read(data, 0, data.Length);
                    // Decryption happens lazily as ReadXml pulls bytes through the CryptoStream,
                    // so both decryption and XML errors reach the catch below.
                    return Create(new CryptoStream(new MemoryStream(data), ict, CryptoStreamMode.Read));
                }
            }
            catch (Exception)
            { // it's not an encrypted file.
            }

            return null;
        }
    }
}
