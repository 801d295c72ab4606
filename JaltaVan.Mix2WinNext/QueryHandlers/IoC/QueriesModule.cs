/*
 * This Autofac module scans the current assembly and registers every type that closes a query or
 * query-handler generic interface under each interface it implements. Callers can then resolve a
 * handler by its closed interface type. It also registers the invoker, the colour-search cache
 * provider and a file-system abstraction.
 */
using System.IO.Abstractions;
using System.Reflection;
using JaltaVan.Mix2WinNext.QueryHandlers.Colors.Caching;
using Autofac;
using JaltaVan.Mix2WinNext.Queries.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers.IoC
{
    public class QueriesModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // Query classes are registered as well as handlers, so they can be resolved from the
            // container.
            builder.RegisterAssemblyTypes(Assembly.GetExecutingAssembly())
                .AsClosedTypesOf(typeof(IQuery<>)).AsImplementedInterfaces();

            builder.RegisterAssemblyTypes(Assembly.GetExecutingAssembly())
                .AsClosedTypesOf(typeof(IQueryHandler<,>)).AsImplementedInterfaces();

            // Sync and async, and input and no-input, handlers each need their own scan, because
            // each open generic interface is matched separately.
            builder.RegisterAssemblyTypes(Assembly.GetExecutingAssembly())
                .AsClosedTypesOf(typeof(IQueryHandler<>)).AsImplementedInterfaces();

            builder.RegisterAssemblyTypes(Assembly.GetExecutingAssembly())
                .AsClosedTypesOf(typeof(IAsyncQueryHandler<,>)).AsImplementedInterfaces();

            builder.RegisterAssemblyTypes(Assembly.GetExecutingAssembly())
                .AsClosedTypesOf(typeof(IAsyncQueryHandler<>)).AsImplementedInterfaces();

            builder.RegisterType<QueryHandlerInvoker>().As<IQueryHandlerInvoker>();

            // SingleInstance shares one cache across every resolution; the other registrations use
            // Autofac's default of a new instance per dependency.
            builder.RegisterType<SearchColorCacheProvider>().As<ISearchColorCacheProvider>().SingleInstance();

            builder.RegisterType<FileSystem>().As<IFileSystem>();
        }
    }
}
