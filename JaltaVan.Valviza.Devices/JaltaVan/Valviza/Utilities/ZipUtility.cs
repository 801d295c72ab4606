using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;


namespace JaltaVan.Valviza.Utilities
{
    public static class ZipUtility
    {
        /// <summary>
        /// Zips the folder.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <param name="folder">The folder.</param>
        /// <returns></returns>
        public static string CreateZipFromFolder(string file, string folder)
        {
            return CreateZipFromFolder(file, folder, string.Empty);
        }

        /// <summary>
        /// Zips the folder.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <param name="folder">The folder.</param>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        public static string CreateZipFromFolder(string file, string folder, string password)
        {
            // An empty target name returns an empty string instead of throwing; the folder is not
            // checked here.
            if (string.IsNullOrEmpty(file))
                return string.Empty;

            try
            {
                var zipFile = new FastZip();
                if (!string.IsNullOrEmpty(password))
                {
                    zipFile.Password = password;
                }
                // The filter is a regular expression, and "." matches any name with at least one
                // character, so every file under the folder, subfolders included, is added.
                zipFile.CreateZip(file, folder, recurse: true, fileFilter: ".");

                // Returns the absolute path; a relative name is resolved against the current
                // directory.
                return new FileInfo(file).FullName;
            }
            catch (Exception e)
            {
                // Any failure is wrapped, with the original kept as the inner exception.
                throw new InvalidOperationException(
                    string.Format("Unable to zip folder {0}", folder), e);
            }
        }

        /// <summary>
        /// Unzips the single file.
        /// </summary>
        /// <param name="zipFile">The zip file.</param>
        /// <param name="file">The file.</param>
        /// <param name="folder">The folder.</param>
        public static void UnzipSingleFile(string zipFile, string file, string folder)
        {
            UnzipSingleFile(zipFile, file, folder, string.Empty);
        }

        /// <summary>
        /// Unzips the single file.
        /// </summary>
        /// <param name="zipFile">The zip file.</param>
        /// <param name="file">The file.</param>
        /// <param name="folder">The folder.</param>
        /// <param name="password">The password.</param>
        public static void UnzipSingleFile(string zipFile, string file, string folder, string password)
        {
            // A missing or unnamed archive returns silently before the file and folder checks, so
            // those arguments throw only when the archive exists.
            if (string.IsNullOrEmpty(zipFile) || !File.Exists(zipFile))
                return;

            if (string.IsNullOrEmpty(file))
                throw new ArgumentNullException("file");

            if (string.IsNullOrEmpty(folder))
                throw new ArgumentNullException("folder");

            try
            {
                var zipFiles = new FastZip();
                if (!string.IsNullOrEmpty(password))
                {
                    zipFiles.Password = password;
                }
                // The file argument is passed as the filter pattern, so it selects every entry
                // whose name the pattern matches, not only an exact name.
                zipFiles.ExtractZip(zipFile, folder, file);
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(
                    string.Format("Unable to unzip: {0}. It might be password protected", zipFile), e);
            }
        }

        /// <summary>
        /// Unzips the specified zip file.
        /// </summary>
        /// <param name="zipFile">The zip file.</param>
        /// <param name="folder">The folder.</param>
        public static void Unzip(string zipFile, string folder)
        {
            Unzip(zipFile, folder, string.Empty);
        }

        /// <summary>
        /// Unzips the specified zip file.
        /// </summary>
        /// <param name="zipFile">The zip file.</param>
        /// <param name="folder">The folder.</param>
        /// <param name="password">The password.</param>
        public static void Unzip(string zipFile, string folder, string password)
        {
            if (string.IsNullOrEmpty(zipFile) || !File.Exists(zipFile))
                return;

            try
            {
                var zipFiles = new FastZip();
                zipFiles.Password = password;
                zipFiles.ExtractZip(zipFile, folder, fileFilter: ".");

            }
            catch (Exception e)
            {
                throw new InvalidOperationException(
                    string.Format("Unable to unzip: {0}, It might be password protected", zipFile), e);
            }
        }

        /// <summary>
        /// Returns file names that are contained in zip file.
        /// </summary>
        /// <param name="fileName">Path to the zip file.</param>
        /// <returns>Array of file names.</returns>
        public static string[] GetUnzippedFileNames(string fileName)
        {
            var fileNamesList = new List<string>();

            if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
            {
                // The constructor sits outside the try, so a corrupt or unreadable archive
                // surfaces as the library's own exception rather than InvalidOperationException.
                using (var zipFile = new ZipFile(fileName))
                {
                    try
                    {
                        foreach (ZipEntry entry in zipFile)
                        {
                            // Directory entries are skipped; names are entry paths inside the
                            // archive, not paths on disk.
                            if (entry.IsFile)
                            {
                                fileNamesList.Add(entry.Name);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        throw new InvalidOperationException(
                            string.Format("Error inspecting zip file: {0}", fileName), e);
                    }
                }
            }

            // Yields an empty array when the archive is missing.
            return fileNamesList.ToArray();
        }

    }
}
