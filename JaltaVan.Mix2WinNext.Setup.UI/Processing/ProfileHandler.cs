/*
 * Handles the "profile" command by loading the profile file named in the parameter through the
 * profile settings processor. The processor's result is reported back as the handler's result.
 */
using System;
using System.IO;
using System.Security;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.ExternalUpdates.Contracts.Profiles;

namespace JaltaVan.Mix2WinNext.Setup.UI.Processing
{
    internal class ProfileHandler : Handler
    {
        private readonly IProfileSettingsProcessor _profileSettingsProcessor;

        public ProfileHandler(ILogger logger, IProfileSettingsProcessor profileSettingsProcessor)
            : base(logger)
        {
            _profileSettingsProcessor = profileSettingsProcessor;
        }

        protected override bool CanHandle(string command, string parameter)
            => command?.Equals("profile", StringComparison.OrdinalIgnoreCase) ?? false;

        protected override bool HandleInternal(string parameter)
        {
            try
            {
                // The processor receives both the bare file name and the full path; GetFullPath
                // resolves a relative parameter against the current directory.
                var fileName = Path.GetFileName(parameter);
                var path = Path.GetFullPath(parameter);
                // A missing file is logged and gives false without calling the processor.
                if (File.Exists(path))
                {
                    Logger.Info("Installing profile: " + parameter);
                    var success = _profileSettingsProcessor.Load(fileName, path, false);

                    var msg = success ? "Profile succesfully installed." : "Profile installation failed.";
                    Logger.Info(msg);
                    return success;
                }

                Logger.Info("Could not find profile in location: " + parameter);
                return false;
            }
            catch (Exception e)
            when (e is SecurityException || e is ArgumentException || e is NotSupportedException || e is PathTooLongException)
            {
                // Only security, argument, unsupported-format and path-length errors are caught
                // here, a null parameter included, and they give false; other exceptions from the
                // processor propagate up the chain.
                Logger.LogError(e, "Profile " + parameter + " could not be processed, is it a valid M2WN profile?");
            }

            return false;
        }
    }
}
