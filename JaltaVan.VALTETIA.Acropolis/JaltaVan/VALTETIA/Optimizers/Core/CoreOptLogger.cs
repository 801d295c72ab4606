/*
 * Writes an XML-style optimization log to a file. Start picks an unused timestamped file name
 * under LogFilePath, writes the XML declaration and an opening log element, and switches logging
 * on. Each Add or Write method builds its text only while logging is on and hands it to AddRaw,
 * which appends it to the file. Any exception in Start or AddRaw quietly switches logging off, so
 * later calls write nothing. Stop appends the elapsed time and the closing log element, then
 * switches logging off.
 */
using System;
using System.IO;
using System.Text;
namespace JaltaVan.VALTETIA.Optimizers.Core {
  /// <summary>
  /// Log Optimization info to File
  /// </summary>
  public class CoreOptLogger {
    private DateTime _startTime = new DateTime();
    // default to user temp directory
    private string _logFilePath = "%TEMP%";
    private string _logFileName = "CoreOptLogger.xml";
    private bool _currentlyLogging = false;

    internal CoreOptLogger() { }
    /// <summary>
    /// Dir path
    /// </summary>
    public string LogFilePath {
      get { return this._logFilePath; }
      set {
        // The FileInfo exists only to test whether the directory exists. If it does not, the path
        // becomes empty and later file paths start with a bare backslash.
        FileInfo tmpFI = new FileInfo(value + "\\" + this._logFileName);
        if (tmpFI.Directory.Exists) {
          this._logFilePath = value;
        } else {
          this._logFilePath = String.Empty;
        }
      }
    }
    /// <summary>
    /// Flag of opt for using
    /// </summary>
    public bool Logging { get { return this._currentlyLogging; } }
    /// <summary>
    /// Start process of optimals
    /// </summary>
    public void Start() {
      try {
        _currentlyLogging = true;
        int count = 0;
        _startTime = DateTime.Now;
        // The file name is the start time in yyMMddHH_mmss form, a counter and the fixed suffix.
        // If the name with counter 0 exists, the loop tries 1, 2 and so on until it finds an
        // unused name, so CreateText never overwrites an earlier log.
        string prefix = _startTime.ToString("yyMMddHH_mmss");
        this._logFileName = prefix + "_" + count.ToString() + "_" + "CoreOptLogger.xml";
        while (File.Exists(this._logFilePath + "\\" + this._logFileName)) {
          count++;
          this._logFileName = prefix + "_" + count.ToString() + "_" + "CoreOptLogger.xml";
        }
        using (StreamWriter sw = File.CreateText(this._logFilePath + "\\" + this._logFileName)) {
          sw.WriteLine("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>");
          sw.WriteLine("<log>");
        }
      } catch {
        _currentlyLogging = false;
      }
    }
    /// <summary>
    /// Stop the process of optimals
    /// </summary>
    public void Stop() {
      if (this._currentlyLogging) {
        // The elapsed time is measured from the moment Start set _startTime.
        this.AddRaw("<EndedAt>" + DateTime.Now.Subtract(_startTime).TotalMilliseconds.ToString() + "</EndedAt>");
        this.AddRaw("</log>");
      }
      this._currentlyLogging = false;
    }
    /// <summary>
    /// Added matrix to File with name and default lenght
    /// </summary>
    /// <param name="name"></param>
    /// <param name="matrix"></param>
    /// <param name="ubound0"></param>
    /// <param name="ubound1"></param>
    internal void AddMatrix(string name, double[,] matrix, int ubound0, int ubound1) {
      if (this._currentlyLogging) {
        StringBuilder sb = new StringBuilder(1024);
        sb.AppendFormat("<mat><name>{0}</name>\n", name);
        // ubound0 and ubound1 are counts, not upper indexes, because the loops use <. For example,
        // 2 and 3 log the top-left 2x3 block.
        for (int i = 0; i < ubound0; i++) {
          sb.AppendFormat("<row><idx>{0}</idx>", i);
          for (int j = 0; j < ubound1; j++) {
            // The three-section format adds a leading space to positive values and zero, so
            // columns line up. For example, 1234.5 becomes " 1.23E+03".
            sb.AppendFormat("<elem>{0}</elem>", matrix[i, j].ToString(CoreOptConstants.NUMBERFORMAT));
          }
          sb.Append("</row>\n");
        }
        sb.Append("</mat>");
        this.AddRaw(sb.ToString());
      }
    }
    /// <summary>
    /// Added vector to File with name
    /// </summary>
    /// <param name="name"></param>
    /// <param name="vector"></param>
    internal void AddVector(string name, double[] vector) {
      if (this._currentlyLogging) {
        StringBuilder sb = new StringBuilder(1024);
        sb.AppendFormat("<vec><name>{0}</name>\n", name);
        for (int i = 0; i < vector.Length; i++) {
          // Values here use default formatting, not NUMBERFORMAT.
          sb.AppendFormat("<elem><idx>{0}</idx><val>{1}</val></elem>\n", i, vector[i]);
        }
        sb.Append("</vec>");
        this.AddRaw(sb.ToString());
      }
    }
    /// <summary>
    /// Added params to File with matrix
    /// </summary>
    /// <param name="parameters"></param>
    /// <param name="lower"></param>
    /// <param name="lowerEps"></param>
    /// <param name="upper"></param>
    /// <param name="upperEps"></param>
    /// <param name="activeConstraints"></param>
    internal void AddParameters(double[] parameters, double[] lower, double[] lowerEps, double[] upper, double[] upperEps, bool[] activeConstraints) {
      if (this._currentlyLogging) {
        StringBuilder sb = new StringBuilder(1024);
        sb.Append("<parameters>\n");
        string equLwrUpr = String.Empty;
        for (int i = 0; i < parameters.Length; i++) {
          // An active parameter is tagged by comparing it with the eps bounds: at or below
          // lowerEps gives "lwr", at or above upperEps gives "upr", both gives "equ", and neither
          // gives "???". Inactive parameters get "-". Only lower and upper are written out, not
          // the eps bounds.
          if (activeConstraints[i]) {
            if (parameters[i] <= lowerEps[i]) {
              if (parameters[i] >= upperEps[i]) {
                equLwrUpr = "equ";
              } else {
                equLwrUpr = "lwr";
              }
            } else {
              if (parameters[i] >= upperEps[i]) {
                equLwrUpr = "upr";
              } else {
                equLwrUpr = "???";
              }
            }
          } else {
            equLwrUpr = "-";
          }
          sb.AppendFormat("<param><num>{0}</num><val>{1}</val><lwr>{2}</lwr><upr>{3}</upr><act>{4}</act></param>\n",
            i,
            parameters[i].ToString(CoreOptConstants.NUMBERFORMAT),
            lower[i].ToString(CoreOptConstants.NUMBERFORMAT),
            upper[i].ToString(CoreOptConstants.NUMBERFORMAT),
            equLwrUpr);
        }
        sb.Append("</parameters>");
        this.AddRaw(sb.ToString());
      }
    }
    /// <summary>
    /// The trimmed name becomes both the opening and closing tag. The strings are concatenated
    /// between them exactly as given.
    /// </summary>
    internal void AddElement(string elementName, params string[] strings) {
      if (this._currentlyLogging) {
        StringBuilder sb = new StringBuilder(1024);
        sb.AppendFormat("<{0}>", elementName.Trim());
        for (int i = 0; i < strings.Length; i++) {
          sb.Append(strings[i]);
        }
        sb.AppendFormat("</{0}>", elementName.Trim());
        this.AddRaw(sb.ToString());
      }
    }
    internal void AddText(string text) {
      if (this._currentlyLogging) {
        StringBuilder sb = new StringBuilder(text.Length + 15);
        sb.AppendFormat("<text>{0}</text>", text);
        this.AddRaw(sb.ToString());
      }
    }
    internal void WriteLineText(string text) {
      if (this._currentlyLogging) {
        this.AddRaw(text + "\n");
      }
    }
    internal void WriteText(string text) {
      if (this._currentlyLogging) {
        this.AddRaw(text);
      }
    }
    /// <summary>
    /// Each call opens the file, appends and closes it again, so an entry is on disk as soon as the
    /// call returns. WriteLine adds its own newline, so WriteLineText's extra "\n" leaves a blank
    /// line.
    /// </summary>
    private void AddRaw(string text) {
      try {
        using (StreamWriter sw = File.AppendText(this._logFilePath + "\\" + this._logFileName)) {
          sw.WriteLine(text);
        }
      } catch {
        this._currentlyLogging = false;
      }
    }
  }
}
