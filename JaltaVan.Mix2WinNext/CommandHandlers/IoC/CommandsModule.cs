/*
 * Scans this assembly for types that close any of three generic command-handler interfaces,
 * registers each under the interfaces it implements, and maps the invoker to its interface.
 */
using JaltaVan.Mix2WinNext.Commands.Contracts;
using Autofac;

namespace JaltaVan.Mix2WinNext.CommandHandlers.IoC
{
    /// <summary>
    /// Module used to register particular command handlers within container when using assembly scanning.
    /// </summary>
    public class CommandsModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            // Resolving a closed interface such as ICommandHandler<SomeCommand> returns its
            // matching handler, since registration is by interface only.
            builder.RegisterAssemblyTypes(ThisAssembly).AsClosedTypesOf(typeof(ICommandHandler<>)).AsImplementedInterfaces();

            builder.RegisterAssemblyTypes(ThisAssembly).AsClosedTypesOf(typeof(IAsyncCommandHandler<>)).AsImplementedInterfaces();

            builder.RegisterAssemblyTypes(ThisAssembly).AsClosedTypesOf(typeof(IAsyncCommandHandlerWithResult<,>)).AsImplementedInterfaces();

            // Uses Autofac's default lifetime, a new instance per resolve.
            builder.RegisterType<CommandHandlerInvoker>().As<ICommandHandlerInvoker>();
        }
    }
}
