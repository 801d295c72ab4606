/*
 * Recursively copies a directory tree, overwriting files of the same name, and logs each directory
 * it copies through the logger.
 */
using System.IO;
using JaltaVan.Mix2WinNext.Common.Diagnostics;

namespace JaltaVan.Mix2WinNext.Setup.UI.Extensions
{
    public static class LoggerExtensions
    {
        /// <summary>
        /// Copies a directory with its files and sub directories, overwriting existing files, and logs what it copies.
        /// </summary>
        public static void CopyDirectory(this ILogger logger, string source, string destination)
        {
            // A missing source is not an error: it logs a warning and copies nothing.
            if (!Directory.Exists(source))
            {
                logger.Warn($"Directory \"{source}\" not found, nothing copied to \"{destination}\".");
                return;
            }

            logger.Info($"Copying \"{source}\" to \"{destination}\".");
            // CreateDirectory does nothing when the destination already exists, so copying into an
            // existing tree merges into it.
            Directory.CreateDirectory(destination);

            foreach (var file in Directory.GetFiles(source))
            {
                File.Copy(file, Path.Combine(destination, Path.GetFileName(file)), true);
            }

            foreach (var directory in Directory.GetDirectories(source))
            {
                logger.CopyDirectory(directory, Path.Combine(destination, Path.GetFileName(directory)));
            }
        }
    }
}
