using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Ranorex.Core;
using Xunit;

namespace Ranorex.PluginLoading.Tests
{
    using Path = System.IO.Path;

    /// <summary>
    /// Loads the plug-ins from the output folder as the core's programs do. The element engine's licensing system
    /// refuses here, and registering a plug-in's flavors, capabilities and rules is the engine's work
    /// (FlavorPlugin.Initialize), so the load is followed up to that point: assembly lookup, integrity check,
    /// type scan, construction, declared flavors, capabilities, rules and adapters, and the order by flavors.
    /// </summary>
    public class PluginLoadingTests
    {
        /// <summary>
        /// One entry per plug-in assembly referenced by this project: the assembly as
        /// <c>PluginManager.DefaultPluginAssemblies</c> names it, the plug-in's name, its flavors and the
        /// flavors its glue rules need from other plug-ins; last, where its types need a Windows assembly that Mono
        /// lacks, that assembly's name (the manager's scan then stops on the type that needs it).
        /// </summary>
        public static readonly PluginEntry[] Plugins =
        {
            new PluginEntry("Ranorex.Plugin.Win32", "win32", new[] { "win32" }, new string[0]),
            new PluginEntry("Ranorex.Plugin.Delphi", "delphi", new[] { "delphi" }, new[] { "win32" }),
            new PluginEntry("Ranorex.Plugin.Msaa", "msaa", new[] { "msaa" }, new[] { "win32" }),
            new PluginEntry("Ranorex.Plugin.Uia", "uia", new[] { "uia" }, new string[0], "UIAutomationClient"),
            new PluginEntry("Ranorex.Plugin.WinForms", "winforms", new[] { "winforms" }, new[] { "win32" }),
            new PluginEntry("Ranorex.Plugin.WinForms.Core", "winforms.core", new[] { "winforms.core" }, new[] { "win32" }),
            new PluginEntry("Ranorex.Plugin.RawText", "rawtext", new[] { "rawtext" }, new[] { "win32" }),
            new PluginEntry("Ranorex.Plugin.Web", "web", new[] { "web" }, new[] { "win32" }),
            new PluginEntry("Ranorex.Plugin.FirefoxWeb", "firefoxweb", new[] { "firefoxweb" }, new[] { "win32" }),
            new PluginEntry("Ranorex.Plugin.ChromeWeb", "chromeweb", new[] { "chromeweb" }, new[] { "msaa", "win32" }),
            new PluginEntry("Ranorex.Plugin.WebDriver", "webdriver", new[] { "webdriver" }, new string[0], "PresentationFramework",
                new[] { "webdriver.remote" }),
            new PluginEntry("Ranorex.Plugin.Java", "java", new[] { "java" }, new[] { "win32", "web", "chromeweb", "firefoxweb" }),
            new PluginEntry("Ranorex.Plugin.Sap", "sap", new[] { "sap" }, new[] { "win32" }),
            new PluginEntry("Ranorex.Plugin.Flex", "flex", new[] { "flex" }, new[] { "web", "win32", "winforms" }),
            new PluginEntry("Ranorex.Plugin.Office", "office", new[] { "office" }, new[] { "win32" }),
            new PluginEntry("Ranorex.Plugin.Qt", "qt", new[] { "qt", "qtweb" }, new[] { "qtweb", "win32" }),
            new PluginEntry("Ranorex.Plugin.Wpf", "wpf", new[] { "wpf" }, new[] { "win32" }, "PresentationCore"),
            new PluginEntry("Ranorex.Plugin.Wpf.Core", "wpf.core", new[] { "wpf.core" }, new[] { "win32" }, "PresentationCore"),
            new PluginEntry("Ranorex.Plugin.Cef", "cefweb", new[] { "cefweb" }, new[] { "win32", "wpf", "wpf.core", "winforms", "qt", "java" }),
            new PluginEntry("Ranorex.Plugin.Mobile", "mobile", new[] { "mobile" }, new[] { "win32" }, "PresentationFramework",
                new[] { "mobile.android.remote", "mobile.ios.remote" }),
        };

        public sealed class PluginEntry
        {
            public PluginEntry(string assembly, string name, string[] flavors, string[] requiredFlavors, string windowsAssembly = null,
                string[] remotePlugins = null)
            {
                RemotePlugins = remotePlugins ?? new string[0];
                WindowsAssembly = windowsAssembly;
                Assembly = assembly;
                Name = name;
                Flavors = flavors;
                RequiredFlavors = requiredFlavors;
            }

            public string Assembly { get; }
            public string Name { get; }
            public string[] Flavors { get; }
            public string[] RequiredFlavors { get; }
            public string WindowsAssembly { get; }
            public string[] RemotePlugins { get; }

            public override string ToString() { return Assembly; }
        }

        public static IEnumerable<object[]> PluginData => Plugins.Select(p => new object[] { p });

        static string OutputDir => Path.GetDirectoryName(typeof(PluginLoadingTests).Assembly.Location);

        static IEnumerable<Exception> Chain(Exception e)
        {
            for (; e != null; e = e.InnerException)
                yield return e;
        }

        [Fact]
        public void DefaultPluginsLoadFromTheOutputFolderUpToTheLicensingSystem()
        {
            var e = Assert.Throws<RanorexCoreException>(() => PluginManager.Instance.LoadDefaultPlugins());
            var messages = Chain(e).Select(x => x.Message).ToList();

            // the first default plug-in was found beside the core, passed the integrity check, was created by the
            // scan and ordered first; its registration with the element engine meets the licensing system
            Assert.Equal("Failed to load default plugins. Please reinstall Ranorex.", messages[0]);
            Assert.StartsWith("Failed to load plugins from assembly 'Ranorex.Plugin.Win32,", messages[1]);
            Assert.Equal("Failed to initialize plugin 'win32'.", messages[2]);
            Assert.IsType<TypeInitializationException>(Chain(e).ElementAt(3));
            Assert.Equal("LicensingSystem: clock tampered.", messages.Last());
            Assert.Empty(PluginManager.Instance.LoadedPlugins);
        }

        [Theory]
        [MemberData(nameof(PluginData))]
        public void EachPluginDeclaresItsFlavorsCapabilitiesAndRulesAndComesAfterTheFlavorsItNeeds(PluginEntry entry)
        {
            var defaults = PluginManager.DefaultPluginAssemblies.ToList();
            Assert.Contains(entry.Assembly, defaults);

            // created as the manager's scan creates it: every non-abstract plug-in type, parameterless
            var path = Path.Combine(OutputDir, entry.Assembly + ".dll");
            var onMono = Type.GetType("Mono.Runtime") != null;
            var assembly = Assembly.LoadFrom(path);
            Type[] types;
            var viewsNeedWindows = false;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e) when (entry.WindowsAssembly != null && onMono)
            {
                // views of the plug-in need the Windows assembly: the manager's scan reads no type of the assembly
                // and finds no plug-in in it; the plug-in's own types load
                Assert.Contains("'" + entry.WindowsAssembly + ",", e.LoaderExceptions.First().Message);
                PluginManager.Instance.Load(path);
                Assert.False(PluginManager.Instance.LoadedPlugins.ContainsKey(entry.Name));
                types = e.Types.Where(t => t != null).ToArray();
                viewsNeedWindows = true;
            }
            if (entry.WindowsAssembly != null && onMono && !viewsNeedWindows)
            {
                var e = Assert.Throws<RanorexCoreException>(() => PluginManager.Instance.Load(path));
                Assert.StartsWith("Failed to load plugins from assembly '" + entry.Assembly + ",", e.Message);
                Assert.Contains(Chain(e.InnerException), x => x.Message.Contains("'" + entry.WindowsAssembly + ","));
                return;
            }
            // a plug-in assembly may also hold remote plug-ins beside its flavor plug-in
            var plugins = types
                .Where(t => typeof(Core.Plugin).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(Activator.CreateInstance).ToList();
            var plugin = plugins.OfType<FlavorPlugin>().Single();
            Assert.Equal(entry.RemotePlugins, plugins.OfType<Core.Remote.RemotePlugin>().Select(p => p.Name).OrderBy(n => n, StringComparer.Ordinal));

            Assert.Equal(entry.Name, plugin.Name);
            Assert.Equal(entry.Flavors, plugin.Flavors.Select(f => f.Name));
            Assert.Equal(entry.RequiredFlavors.OrderBy(n => n), plugin.RequiredFlavorNames.OrderBy(n => n));

            // Initialize registers each capability only with an adapter type mapped to it (the browser plug-ins'
            // elements take the Web plug-in's capabilities and declare none)
            foreach (var capability in plugin.Capabilites)
                Assert.Contains(plugin.AdapterTypes, a => string.Equals(a.Key, capability.Name, StringComparison.OrdinalIgnoreCase));
            Assert.NotEmpty(plugin.GlueRules);
            foreach (var rule in plugin.GlueRules)
                Assert.Contains(rule.OutputFlavorName, entry.Flavors.Concat(entry.RequiredFlavors));

            // the default plug-ins load one assembly after the other: a flavor needed must come from an earlier one
            // (a flavor of the plug-in's own, other than the one named like the plug-in, counts as required too)
            foreach (var required in entry.RequiredFlavors.Except(entry.Flavors))
            {
                var provider = Plugins.Single(p => p.Flavors.Contains(required));
                Assert.True(defaults.IndexOf(provider.Assembly) < defaults.IndexOf(entry.Assembly),
                    entry.Assembly + " needs flavor '" + required + "' of " + provider.Assembly);
            }
        }

        [Fact]
        public void APluginWhoseRequiredFlavorIsNotLoadedIsRefusedByTheManager()
        {
            // nothing supplies "win32" to the manager (the Win32 plug-in cannot register without a licence)
            var e = Assert.Throws<RanorexCoreException>(
                () => PluginManager.Instance.Load(Path.Combine(OutputDir, "Ranorex.Plugin.Delphi.dll")));

            Assert.StartsWith("Failed to load plugins from assembly 'Ranorex.Plugin.Delphi,", e.Message);
            Assert.Equal("Cannot load required flavor 'win32' from any of the plugins.", e.InnerException.Message);
            Assert.False(PluginManager.Instance.LoadedPlugins.ContainsKey("delphi"));
        }
    }
}
