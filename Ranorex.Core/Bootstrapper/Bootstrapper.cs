using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Ranorex.Core;
using Ranorex.Libs;
using Ranorex.Libs.LightInject;

namespace Ranorex
{
    /// <summary>
    /// Sets up the services of a program's process before its first use of the core.
    /// The core's test-run path (<see cref="Ranorex.Core.Testing.TestSuiteRunner"/>) resolves them from the
    /// process-wide locator; tools call <c>Bootstrapper.SetupCore()</c> first and chain their own setup to it.
    /// </summary>
    public sealed class Bootstrapper
    {
        private static readonly Bootstrapper instance = new Bootstrapper();

        private Bootstrapper()
        {
        }

        /// <summary>
        /// Registers the core's services in the locator.
        /// </summary>
        public static Bootstrapper SetupCore()
        {
            BaseServices.RegisterInLocator();
            return instance;
        }

        /// <summary>
        /// Registers the core's services, then the caller's own in the same locator.
        /// </summary>
        internal static Bootstrapper Setup(Action<IServiceRegistry> setup)
        {
            SetupCore();
            setup(Services.Locator);
            return instance;
        }

        /// <summary>
        /// Names of the assemblies a test project references: the core, its libraries, this bootstrapper and the default plug-ins.
        /// </summary>
        public static IEnumerable<string> GetReferencedRanorexAssemblyNames()
        {
            return new[] { "Ranorex.Core", "Ranorex.Common", "Ranorex.Libs", "Ranorex.Libs.Util", "Ranorex.Core.Resolver", "Ranorex.Bootstrapper" }
                .Concat(PluginManager.DefaultPluginAssemblies);
        }

        /// <summary>
        /// Those of <see cref="GetReferencedRanorexAssemblyNames"/> that this installation holds.
        /// </summary>
        public static IEnumerable<Assembly> GetRequiredRanorexAssemblies()
        {
            foreach (var name in GetReferencedRanorexAssemblyNames())
            {
                Assembly assembly;
                try
                {
                    assembly = Assembly.Load(new AssemblyName(name));
                }
                catch (FileNotFoundException)
                {
                    continue;
                }
                yield return assembly;
            }
        }
    }
}
