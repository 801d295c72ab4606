/*
 * Copies one export file into a target directory under its original file name, creating the
 * directory if needed, and reports whether the copy now exists.
 */
namespace JaltaVan.Mix2WinNext.MixManExportProcessor
{
    using System.IO;
    using Common;

    public class Retriever : IRetriever
    {
        private readonly string _exportPath;
        private readonly string _targetFilePath;
        private readonly string _targetDirectory;

        public Retriever(string exportPath, string targetDirectory)
        {
            exportPath.ThrowArgumentNullIfNull(nameof(exportPath));
            targetDirectory.ThrowArgumentNullIfNull(nameof(targetDirectory));

            _exportPath = exportPath;
            _targetDirectory = targetDirectory;
            // Only the file name of the export path is kept, so "C:\in\export.zip" with target
            // "D:\work" gives "D:\work\export.zip".
            _targetFilePath = Path.Combine(_targetDirectory, Path.GetFileName(_exportPath));
        }

        public bool Retrieve()
        {
            var success = false;

            if (!File.Exists(_exportPath))
            {
                throw new FileNotFoundException($"{_exportPath} could not be found.");
            }

            if (!Directory.Exists(_targetDirectory))
            {
                Directory.CreateDirectory(_targetDirectory);
            }

            // File.Copy without the overwrite flag throws if the target file already exists, so
            // Retrieve works once per target path unless that file is removed first.
            File.Copy(_exportPath, _targetFilePath);

            if (File.Exists(_targetFilePath))
            {
                success = true;
            }

            return success;
        }
    }
}
