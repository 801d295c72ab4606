/*
 * Builds the Autofac container once and makes it available in two ways: through
 * CommonServiceLocator, and through IoC.Initialize, whose resolve callbacks read
 * ServiceLocator.Current. Modules are registered first and defaults second into one
 * ContainerBuilder, which is then built. Initialize must run before anything resolves through IoC,
 * because both callbacks depend on the locator provider it installs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Services.Contracts;
using JaltaVan.Mix2WinNext.UI.Shared.Modules;
using Autofac;
using Autofac.Extras.CommonServiceLocator;
using CommonServiceLocator;

namespace JaltaVan.Mix2WinNext.DatabaseController
{
    [ExcludeFromCodeCoverage]
    internal static class AutofacModule
    {
        #region Fields

        /// <summary>
        /// Guards Initialize so that repeated calls keep the first container and do not build
        /// another one.
        /// </summary>
        private static bool _isInitialized;

        #endregion

        #region Methods

        public static void Initialize()
        {
            if (_isInitialized)
            {
                return;
            }

            // The flag is set before the build, so if building throws, later calls still return at
            // the guard without trying again.
            _isInitialized = true;

            var containerBuilder = GetContainerBuilder();
            var autofacServiceLocator = new AutofacServiceLocator(containerBuilder.Build());
            ServiceLocator.SetLocatorProvider(() => autofacServiceLocator);

            IoC.Initialize(GetInstance, GetAllInstances);
        }

        private static ContainerBuilder GetContainerBuilder()
        {
            Contract.Ensures(Contract.Result<ContainerBuilder>() != null);
            
            var containerBuilder = new ContainerBuilder();
            RegisterModules(containerBuilder);
            // Defaults are registered after the modules, and for a single resolve Autofac uses the
            // last registration. ConsoleLogger therefore serves ILogger even if a module also
            // registers one.
            RegisterDefaults(containerBuilder);

            return containerBuilder;
        }

        private static void RegisterModules(ContainerBuilder builder)
        {
            Contract.Requires(builder != null);

            builder.RegisterModule(new LoggingModule());
            builder.RegisterModule(new QueryHandlers.IoC.QueriesModule());
            builder.RegisterModule(new CommandHandlers.IoC.CommandsModule());
            builder.RegisterModule(new ServicesModule());
            builder.RegisterModule(new DatabasesModule());
        }

        private static void RegisterDefaults(ContainerBuilder builder)
        {
            Contract.Requires(builder != null);

            builder.RegisterType<ConsoleLogger>().As<ILogger>().SingleInstance();
            // Controller is registered as one shared instance, so its constructor and its
            // connection string setup run once per container.
            builder.RegisterType<Controller>().SingleInstance();
        }

        private static object GetInstance(Type service, string key)
        {
            Contract.Ensures(Contract.Result<object>() != null);

            // Resolves through whichever locator SetLocatorProvider installed, which is the
            // container built in Initialize.
            return ServiceLocator.Current.GetInstance(service, key);
        }

        private static IEnumerable<object> GetAllInstances(Type service)
        {
            Contract.Ensures(Contract.Result<IEnumerable<object>>() == null || Contract.Result<IEnumerable<object>>() is IReadOnlyCollection<object>);

            return ServiceLocator.Current.GetAllInstances(service);
        }

        #endregion
    }
}
