/*
 * Static logger that queues formatted lines in memory and appends them to Acropolis.log on a
 * background task. Init must run first: until it sets _filePath, Log drops every entry. Log
 * filters each entry by level, queues it under the _logLines lock, then asks WriteLinesToLogFile
 * to start a writer task. The _isWriting flag ensures only one writer task runs at a time, and
 * that task keeps draining the queue until it is empty. Before each append the file is rotated
 * once it grows past _maxLogSize, keeping up to _maxLogFiles numbered copies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using JaltaVan.VALTETIA.Acropolis.Results;
using JaltaVan.VALTETIA.Interfaces;

namespace JaltaVan.VALTETIA.Acropolis.Logging
{
    /// <summary>
    /// class to help with logging optimizer actions
    /// </summary>
    internal class Logger
    {
        const string TAB = "\t";

        /// <summary>
        /// Private constructor so no instance can be created at this moment
        /// </summary>
        private Logger()
        {
        }
        /// <summary>
        /// Initializes the object so the optimizer can start logging.<br/>
        /// The following physical files will be created by the logger:
        /// <ul>
        /// <li>Acropolis.log: created in the given folder. These logging files contain general Acropolis activity</li>
        /// </ul>
        /// <b>Note:</b> The latest activities are added at the bottom of the file.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="level"></param>
        internal static void Init(string path, int level)
        {
            // Null and empty paths are rejected here so the later string concatenation always
            // yields a usable file name.
            if (path == null)
            {
                throw new System.ArgumentNullException("path cannot be null");
            }

            if (path.Length == 0)
            {
                throw new System.ArgumentException("path cannot be zero length string");
            }

            lock (_logLock)
            {
                _LogPath = path;

                // Adds a trailing separator so the file name joins cleanly, e.g. "logs" becomes
                // "logs\" and the log file becomes "logs\Acropolis.log"; a path already ending in
                // a backslash is left as is.
                if (!_LogPath.EndsWith("\\"))
                {
                    _LogPath += "\\";
                }

                _filePath = _LogPath + "Acropolis.log";
                _level = level;
            }
        }

        /// <summary>
        /// Returns the folder with its trailing backslash, or null before Init has run.
        /// </summary>
        internal static string LogPath
        {
            get { return _LogPath; }
        }

        internal static void Log(LogEntry logData)
        {
            // A null _filePath means Init has not been called, so the entry is silently discarded.
            if (_filePath == null)
            {
                return;
            }

            // Higher numbers are less important: with _level at 2, entries of level 0 to 2 are
            // kept and level 3 or above is dropped.
            if (logData.Level > _level)
            {
                return;
            }

            lock (_logLines)
            {
                // The line is formatted now, with the current level, so later changes to the entry
                // do not affect what is written.
                _logLines.Add(logData.ToString(_level));
            }

            WriteLinesToLogFile();
        }

        /// <summary>
        /// Check if we are not writing, when not start a new thread to write the loglines
        /// </summary>
        static void WriteLinesToLogFile()
        {
            lock (_logLock)
            {
                // The check and the setting of _isWriting happen under the same lock, so two
                // concurrent callers cannot both start a writer task.
                if (_isWriting)
                {
                    return;
                }

                if (_logLines.Count == 0)
                {
                    return;
                }

                if (_filePath == null)
                {
                    return;
                }

                _isWriting = true;
            }

            // The write runs on the thread pool, so Log returns without waiting for disk I/O.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                int count;

                try
                {
                    // Repeats while lines were queued during the previous write, so a burst of Log
                    // calls is handled by one task.
                    do
                    {
                        // Rotation is checked before the StreamWriter opens the file, so the file
                        // can be renamed while this task has no handle on it.
                        CheckLogFileSize(_filePath);

                        using (StreamWriter msgLogFile =
                            new StreamWriter(_filePath, true))
                        {
                            msgLogFile.AutoFlush = true;

                            StringBuilder sb = new StringBuilder();
                            // get current log lines and clear list
                            lock (_logLines)
                            {
                                foreach (string logLine in _logLines)
                                {
                                    sb.AppendLine(logLine);
                                }
                                _logLines.Clear();
                            }

                            msgLogFile.Write(sb.ToString());
                            msgLogFile.Flush();
                        } // using - autoflush
                        
                        lock (_logLines)
                        {
                            count = _logLines.Count;
                        }
                    }
                    while (count > 0);
                }
                finally
                {
                    // Cleared in finally so that a failed write does not leave _isWriting set,
                    // which would stop every later Log call from starting a writer.
                    lock (_logLock)
                    {
                        _isWriting = false;
                    }
                }
            });
        }

        /// <summary>
        /// Checks if the logfile is not too large, if so create new file
        /// </summary>
        static bool CheckLogFileSize(string filePath)
        {
            // Holds _logLock for the whole check and rotation; CreateNewLogFile and RollbackFiles
            // rely on this lock being held.
            lock (_logLock)
            {
                try
                {
                    FileInfo fi = new FileInfo(filePath);

                    if (fi.Exists)
                    {
                        // 5242880 bytes is 5 × 1024 × 1024, so a file larger than 5 MiB is rotated
                        // before the next append.
                        if (fi.Length > _maxLogSize)
                        {
                            CreateNewLogFile(filePath);
                        }

                        return true;
                    }

                    return false; // file does not exist
                }
                catch (Exception ex)
                {
                    string str = ex.Message.ToString();
                    return false;
                }
            }
        }

        /// <summary>
        /// Only called when already inside lock.
        /// </summary>
        static void CreateNewLogFile(string filePath)
        {
            // The numbered copies are shifted first so that the ".1" name is free when the current
            // file is moved to it.
            RollbackFiles(filePath);
            File.Move(filePath, filePath + ".1");
        }

        static void RollbackFiles(string filePath)
        {
            try
            {
                // if the highest filenumber exists delete it
                string fileFrom = filePath + "." + _maxLogFiles; // .10

                if (System.IO.File.Exists(fileFrom))
                {
                    System.IO.File.Delete(fileFrom);
                }

                // rollback .9 to .10, etc files
                string fileTo;
                // Runs in descending order so each target name has already been vacated: with 10
                // files, .9 moves to .10, then .8 to .9, down to .1 to .2.
                for (int idx = (_maxLogFiles - 1); idx > 0; idx--) // 9, 8, ..., 1
                {
                    //from: ..log.5
                    fileFrom = filePath + "." + idx;

                    if (System.IO.File.Exists(fileFrom))
                    {
                        //to: ..log.6
                        fileTo = filePath + "." + (idx + 1);
                        System.IO.File.Move(fileFrom, fileTo);
                    }
                }
            }
            catch (Exception ex)
            {
                // This runs inside the writer task with _logLock held; the lock is re-entrant on
                // the same thread, and since _isWriting is already true the entry is only queued
                // and is picked up by the current drain loop. At level 9 it is kept only when the
                // configured level is 9 or higher.
                Log(new LogEntry(
                    9,
                    DateTime.Now, "Logging",
                    "Error", "RollbackFiles", ex.Message));
            }
        }

        /// <summary>
        /// Log a collection with recipes
        /// </summary>
        internal static void LogRecipes(string currentAction, int level, string infoType, IRecipeCollection recipes)
        {
            // Both arguments are checked before anything is logged, so an invalid call writes no
            // partial output.
            if (recipes == null)
                throw new ArgumentNullException("recipes");
            if (string.IsNullOrEmpty(infoType))
                throw new ArgumentNullException("infoType");

            LogAction(currentAction, level, infoType, "RECIPES", "Count: " + recipes.RecipeCount);
            if (recipes.RecipeCount > 0)
            {
                // The product ID is taken from the first recipe only.
                LogAction(currentAction, level, infoType, "ProductID", recipes.Recipes[0].ProductID.ToString());

                for (int ix = 0; ix < recipes.RecipeCount; ix++)
                {
                    IRecipe recipe = recipes.Recipes[ix];

                    // Every line of one recipe carries the same "[ix]" prefix, so the lines
                    // belonging to a recipe can be grouped in the file.
                    LogAction(currentAction, level, infoType, "RECIPE", "[" + ix + "] " + recipe.ToString());
                    //algorithm properties of this recipe
                    LogAction(currentAction, level, infoType, "ALGORITHM", " Method/Category:" +
                        recipe.Method + "/" + recipe.Category);

                    //qualities
                    RecipeQualitiesInfo qualities = recipe.Qualities;

                    LogAction(currentAction, level, infoType, "OveralQuality", "[" + ix + "] " + qualities.OverallQuality.ToString("0.000"));
                    LogAction(currentAction, level, infoType, "Lab A-10", "[" + ix + "] " + qualities.LabA_10.ToString());
                    LogAction(currentAction, level, infoType, "Lab D65-10", "[" + ix + "] " + qualities.LabD65_10.ToString());
                    LogAction(currentAction, level, infoType, "LayerThickness", "[" + ix + "] " + qualities.LayerThickness.ToString());
                    LogAction(currentAction, level, infoType, "RGB D65-10", "[" + ix + "] " + qualities.RGBD65_10.ToString());
                    LogAction(currentAction, level, infoType, "RGB A-10", "[" + ix + "] " + qualities.RGBA_10.ToString());
                    LogAction(currentAction, level, infoType, "Theo.Reflections", "[" + ix + "] " + qualities.Reflections.ToString());
                    LogAction(currentAction, level, infoType, "RelativePrice", "[" + ix + "] " + qualities.RelativePrice.ToString());
                    LogAction(currentAction, level, infoType, "Robustness", "[" + ix + "] " + qualities.Robustness.ToString("0.000"));
                    LogAction(currentAction, level, infoType, "DosingErrordE2000", "[" + ix + "] " + qualities.DosingErrordE2000.ToString("0.000"));
                    LogAction(currentAction, level, infoType, "ColorInconstancy", "[" + ix + "] " + qualities.ColorInconstancy.ToString("0.000"));
                    LogAction(currentAction, level, infoType, "NumberOfPastes", "[" + ix + "] " + qualities.NumberOfPastes.ToString("0.000"));
                    LogAction(currentAction, level, infoType, "Opacity", "[" + ix + "] " + qualities.Opacity.ToString("0.000"));
                    LogAction(currentAction, level, infoType, "ContrastRatio", "[" + ix + "] " + qualities.ContrastRatio.ToString("0.000"));
                    //differences
                    RecipeSampleDifferencesInfo differences = recipe.Differences;

                    LogAction(currentAction, level, infoType, "dEcmc D65-10", "[" + ix + "] " + differences.dEcmcD65_10.ToString("0.000"));
                    LogAction(currentAction, level, infoType, "dEcmc A-10", "[" + ix + "] " + differences.dEcmcA_10.ToString("0.000"));
                    LogAction(currentAction, level, infoType, "dEcmc TL84-10", "[" + ix + "] " + differences.dEcmcTL84_10.ToString("0.000"));
                    LogAction(currentAction, level, infoType, "MI", "[" + ix + "] " + differences.MID65_A_10.ToString("0.000"));
                }
            }
        }

        /// <summary>
        /// Log a collection with which collection colors are hit.
        /// </summary>
        internal static void LogCollectionColors(int level, string infoType, string currentAction, ICollectionColorsInfo colors)
        {
            if (string.IsNullOrEmpty(infoType))
                throw new ArgumentNullException("infoType");

            // Only the summary count is written when the collection is empty.
            LogAction(currentAction, level, infoType, "COLORS", "Count: " + colors.ColorCount);
            if (colors.ColorCount > 0)
            {
                LogAction(currentAction, level, infoType, "ProductID", colors.ProductID.ToString());
                // Method and category are read from the first color and logged once for the whole
                // collection.
                LogAction(currentAction, level, infoType, "ALGORITHM", " Method/Category:" + colors.Colors[0].Method + "/" + colors.Colors[0].Category);
                for (int ix = 0; ix < colors.ColorCount; ix++)
                {
                    IColorCollectionInfo color = colors.Colors[ix];

                    LogAction(currentAction, level, infoType, "COLOR", "[" + ix + "] " + color.ToString());

                    LogAction(currentAction, level, infoType, "Lab D65-10", "[" + ix + "] " + color.LabD6510.ToString());
                    LogAction(currentAction, level, infoType, "dEcmc D65-10", "[" + ix + "] " + color.dEcmcD6510.ToString("0.000"));
                    LogAction(currentAction, level, infoType, "RGB D65-10", "[" + ix + "] " + color.RGBD65_10.ToString());
                }
            }
        }

        /// <summary>
        /// Generic logging
        /// </summary>
        internal static void LogAction(string currentAction, int level, string infoType, string item, string info)
        {
            // The timestamp is taken when LogAction is called, not when the background task writes
            // the line.
            Log(new LogEntry(level, DateTime.Now, currentAction,infoType, item, info));
        }

        /// <summary>
        /// Remains null until Init runs; Log and the writer task use null as the sign that logging
        /// is off.
        /// </summary>
        private static string _filePath;
        private static string _LogPath;

        /// <summary>
        /// Default level used before Init changes it.
        /// </summary>
        private static int _level = 2;
        private static long _maxLogSize = 5242880; // 5 MB
        /// <summary>
        /// Highest copy number kept by RollbackFiles; the ".10" copy is deleted at the next
        /// rotation.
        /// </summary>
        private static int _maxLogFiles = 10;

        /// <summary>
        /// Guards the path fields, the _isWriting flag and file rotation; the queue is guarded
        /// separately by locking _logLines itself.
        /// </summary>
        private static object _logLock = new object();
        private static List<string> _logLines = new List<string>();
        private static bool _isWriting = false;
    }
}
