namespace JaltaVan.Mix2WinNext.UI.Shared.Modules
{
    using System;
    using System.Linq;
    using System.Reflection;
    using Autofac;

    /// <summary>
    /// Base class for all modules used throughout the application.
    /// </summary>
    public abstract class ModuleBase : Autofac.Module
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleBase" /> class.
        /// </summary>
        protected ModuleBase()
        {
            // This is a snapshot taken at construction, so assemblies loaded into the domain after
            // the module is created are not in this array.
            this.LoadedAssemblies = AppDomain.CurrentDomain.GetAssemblies().ToArray();
        }

        /// <summary>
        /// Gets the assemblies currently loaded in the current application domain.
        /// </summary>
        protected Assembly[] LoadedAssemblies { get; }
    }
}
