using System;
using System.Reflection;
using System.Reflection.Emit;

namespace Mix2WinNext.Tests.Databases
{
    /// <summary>
    /// Stands in for WPF's PresentationCore, which Mono does not ship: the brand entity <c>Brand</c> holds a
    /// <c>System.Windows.Media.Imaging.BitmapImage</c> (ignored by its EF configuration), so the type cannot load without it.
    /// Supplies an assembly of that name with an empty <c>BitmapImage</c> when the runtime fails to find the real one.
    /// </summary>
    public static class PresentationCoreStandIn
    {
        /// <summary>
        /// The assembly is built once, and only when a resolve first asks for it.
        /// </summary>
        private static readonly Lazy<Assembly> Assembly = new Lazy<Assembly>(() =>
        {
            var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("PresentationCore"), AssemblyBuilderAccess.Run);
            // CreateType makes the type loadable. An empty type is enough because the EF
            // configuration ignores the property.
            assembly.DefineDynamicModule("PresentationCore").DefineType("System.Windows.Media.Imaging.BitmapImage", TypeAttributes.Public).CreateType();
            return assembly;
        });

        static PresentationCoreStandIn()
        {
            // The comma limits the match to the assembly itself, not to names like
            // "PresentationCore.X". The handler runs only after a normal load fails, so a real
            // PresentationCore is still used where present. Returning null leaves other names to
            // other handlers.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) => args.Name.StartsWith("PresentationCore,", StringComparison.Ordinal) ? Assembly.Value : null;
        }

        /// <summary>Installs the stand-in (once).</summary>
        public static void Install()
        {
        }

        /// <summary>Installs the stand-in as the test assembly loads, before any test of any folder runs.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void InstallOnLoad() => Install();
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>The C# compiler's module initializer marker, which .NET Framework 4.8 does not ship.</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
