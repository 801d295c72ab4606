/*
 * Handles the "files" command. Given the V18 installation folder, it copies that folder's graphics
 * and SpectroCalRef subfolders to their configured destinations. It then copies the graphics from
 * the installer's original source folder into the same graphics destination.
 */
using System;
using System.IO;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Setup.UI.Extensions;

namespace JaltaVan.Mix2WinNext.Setup.UI.Processing
{
    internal class RequiredFilesCopyHandler : Handler
    {
        public RequiredFilesCopyHandler(ILogger logger)
            : base(logger)
        {
        }

        protected override bool CanHandle(string command, string parameter)
            => command?.Equals("files", StringComparison.OrdinalIgnoreCase) ?? false;

        protected override bool HandleInternal(string parameter)
        {
            try
            {
                // A missing or null folder is only warned about and gives false.
                if (Directory.Exists(parameter))
                {
                    var platereference = Path.Combine(parameter, "SpectroCalRef");
                    var graphics = Path.Combine(parameter, AppSettings.Graphics);

                    Logger.CopyDirectory(graphics, AppSettings.GraphicsFolder);
                    Logger.CopyDirectory(platereference, AppSettings.PlateCalRefFolder);
                    var sourceGraphics = Path.Combine(InstallerBootstrapper.OriginalSourceFolder, AppSettings.Graphics);
                    // Runs after the V18 graphics copy and targets the same destination folder, so
                    // the source copy comes last.
                    Logger.CopyDirectory(sourceGraphics, AppSettings.GraphicsFolder);
                    return true;
                }

                Logger.Warn($"Could not find original installation in \"{parameter}\".");
                return false;
            }
            catch (Exception e) when (
                e is ArgumentException ||
                e is UnauthorizedAccessException ||
                e is PathTooLongException ||
                e is IOException ||
                e is NotSupportedException)
            {
                // Listed file-system errors give false, and any copy already finished stays in
                // place.
                Logger.LogError(e, $"Error occured during the copying of data from the V18 folder located in {parameter}");
                return false;
            }
        }
    }
}
