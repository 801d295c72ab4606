/*
 * Autofac module for logging. It tries to create the configured log folder, ignoring any failure,
 * and registers NLogger as the single shared ILogger.
 */
using System;
using Autofac;
using System.IO;

namespace JaltaVan.Mix2WinNext.UI.Shared.Modules
{
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.Log;

    public class LoggingModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            try
            {
                Directory.CreateDirectory(AppSettings.LogFolder);
            }
            catch (Exception)
            {
            }

            builder.RegisterType<NLogger>().As<ILogger>().SingleInstance();
        }
    }
}
