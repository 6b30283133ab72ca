using Newtonsoft.Json.Linq;
using NLog;
using Ranorex.Common.Data;
using Ranorex.Common.Types;
using Ranorex.Core.Remote;
using Ranorex.Core.Remote.Service;
using Ranorex.Libs;
using Ranorex.Libs.Threading;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Ranorex.Core
{
	/// <summary>
	/// This class provides the encapsulation of a plugin's EventHandler event data.
	/// </summary>
	public class PluginLoadedEventArgs : EventArgs
	{

		/// <summary>
		/// Creates a new instance of <see cref="PluginLoadedEventArgs"/>.
		/// </summary>
		/// <param name="plugin">Plugin the event data refers to.</param>
		public PluginLoadedEventArgs(Plugin plugin)
		{
			LoadedPlugin = plugin;
		}

		/// <summary>
		/// Returns the currently handled plugin.
		/// </summary>
		public Plugin LoadedPlugin { get; private set; }
	}


	/// <summary>
	/// Provides functionality to manage Ranorex plugins.
	/// </summary>
	public class PluginManager : MarshalByRefObject
	{
		readonly static internal Ranorex.Common.IO.IFileSystemService fileSystem = new Ranorex.Common.IO.FileSystemService();
		static readonly Logger logger = LogManager.GetCurrentClassLogger();
		public static PluginManager Instance { get; } = new PluginManager();

		static readonly string PLUGINS_DIR_NAME = "Plugins";

		readonly IDictionary<string, Plugin> loadedPlugins;

		volatile bool defaultPluginsLoaded;
		volatile bool inLoadDefaultPlugins;

		private readonly object defaultPluginsLoadedLock = new object();

		readonly List<ExtPluginEntry> loadedExtensionPlugins = new List<ExtPluginEntry>();
		readonly HashSet<AbsoluteDirPath> extensionPluginScanPathes = new HashSet<AbsoluteDirPath>();

		private PluginManager()
		{
			loadedPlugins = new SortedList<string, Plugin>();
			LoadedPlugins = new ReadOnlyDictionaryWrapper<string, Plugin>(loadedPlugins);
		}

		/// <summary>
		/// Occurs when a plugin has been loaded.
		/// </summary>
		public event PluginLoadedEventHandler PluginLoaded;


		/// <summary>
		/// Returns the list of loaded plugins.
		/// </summary>
		public IDictionary<string, Plugin> LoadedPlugins { get; private set; }

		/// <summary>
		/// Returns whether the default plugins are loaded or not.
		/// </summary>
		public bool DefaultPluginsLoaded { get { return defaultPluginsLoaded; } }

		readonly Libs.Threading.ExecuteOnce initEndpointService = new Libs.Threading.ExecuteOnce(() => RemotePluginService.Instance.Init());

		/// <summary>
		/// Returns/sets whether the loading of default plugins is suppressed. This is
		/// a useful setting for testing, for instance when you use Ranorex installed
		/// from MSI.
		/// </summary>
		public bool SuppressLoadingOfDefaultPlugins { get; set; }

		/// <summary>
		/// Gets default Ranorex plugin assembly file names.
		/// </summary>
		internal static IEnumerable<string> DefaultPluginAssemblies
		{
			get
			{
				return new[] {
					"Ranorex.Plugin.Win32",
					"Ranorex.Plugin.Delphi",
					"Ranorex.Plugin.Msaa",
					"Ranorex.Plugin.Web",
					"Ranorex.Plugin.Wpf",
					"Ranorex.Plugin.Wpf.Core",
					"Ranorex.Plugin.Uia",
					"Ranorex.Plugin.WinForms",
					"Ranorex.Plugin.WinForms.Core",
					"Ranorex.Plugin.ChromeWeb",
					"Ranorex.Plugin.FirefoxWeb",
					"Ranorex.Plugin.Flex",
					"Ranorex.Plugin.Office",
					"Ranorex.Plugin.RawText",
					"Ranorex.Plugin.Java",
					"Ranorex.Plugin.Sap",
					"Ranorex.Plugin.Qt",
					"Ranorex.Plugin.Mobile",
					"Ranorex.Plugin.Cef",
					"Ranorex.Plugin.WebDriver"
				};
			}
		}

		/// <summary>
		/// Gets the list of plugins which can cause trouble and should be ignored and not loaded
		/// when dealing with arbitrary and/or uncontrolled folders (e.g., Plugins).
		/// </summary>
		internal static IEnumerable<string> ObsoletePluginAssemblies
		{
			get
			{
				return new[] { "Ranorex.Plugin.MozillaWeb" };
			}
		}
		/// <summary>
		/// Loads plugins from the specified assembly file.
		/// </summary>
		/// <param name="assemblyPath">
		/// Filename of the assembly file.
		/// </param>
		/// <returns>The number of plugins loaded.</returns>
		public int Load(string assemblyPath)
		{
			return Load(assemblyPath, null);
		}
		/// <summary>
		/// Loads a plugin from the specified assembly file.
		/// </summary>
		/// <param name="assemblyPath">
		/// Filename of the assembly file.
		/// </param>
		/// <param name="typeName">Type name of the plugin to load.</param>
		/// <returns>The number of plugins loaded.</returns>
		public int Load(string assemblyPath, string typeName)
		{
			if (assemblyPath == null)
				throw new ArgumentNullException("assemblyPath");

			Assembly assembly;
			try
			{
				assembly = Assembly.LoadFrom(assemblyPath);
			}
			catch (Exception ex)
			{
				throw new RanorexCoreException("Failed to load plugin assembly '" +
					assemblyPath + "'.", ex);
			}

			if (typeName != null)
			{
				try
				{
					Type pluginType = assembly.GetType(typeName, true, true);
					Load(pluginType);
					return 1; // loaded one single plugin from type name.
				}
				catch (Exception ex)
				{
					throw new RanorexCoreException("Failed to load plugin '" + typeName +
						"' from assembly '" + assemblyPath + "'.", ex);
				}
			}
			else
			{
				return LoadPluginsFromAssembly(assembly);
			}
		}
		/// <summary>
		/// Loads a plugin.
		/// </summary>
		/// <param name="pluginType">
		/// Type of the plugin to load.
		/// </param>
		public void Load(Type pluginType)
		{
			object pluginInstance;
			try
			{
				pluginInstance = Activator.CreateInstance(pluginType);
			}
			catch (MissingMethodException ex)
			{
				throw new RanorexCoreException("A Ranorex plugin type is required " +
					"to provide a parameterless constructor that sets its name and " +
					"description.", ex);
			}
			Plugin plugin = pluginInstance as Plugin;
			if (plugin != null)
				Load(plugin);
			else
			{
				throw new RanorexCoreException("The specified type '" +
					pluginInstance.GetType().FullName + "' is not a Ranorex plugin.");
			}
		}
		/// <summary>
		/// Loads the specified plugin.
		/// </summary>
		/// <param name="plugin">
		/// Plugin to load.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// The plugin is <see langword="null"/>.
		/// </exception>
		public void Load(Plugin plugin)
		{
			if (plugin == null)
				throw new ArgumentNullException("plugin");

			logger.Debug(() => "Loading plugin '" + plugin.DisplayName + "'...");

			// Check if the plugin has already been loaded.
			if (loadedPlugins.ContainsKey(plugin.Name))
			{
				throw new RanorexCoreException("A plugin with name '" + plugin.Name + "' has already been loaded.");
			}

			// Initialize the plugin.
			try
			{
				plugin.Initialize();
				plugin.CheckInitialized();
			}
			catch (Exception ex)
			{
				throw new RanorexCoreException("Failed to initialize plugin '" + plugin.Name + "'.", ex);
			}


			// Add it to the list of loaded plugins.
			loadedPlugins.Add(plugin.Name, plugin);

			logger.Info(() => "Successfully loaded plugin '" + plugin.DisplayName + "'.");

			OnPluginLoaded(new PluginLoadedEventArgs(plugin));
		}
		/// <summary>
		/// Loads the default plugins.
		/// </summary>
		public void LoadDefaultPlugins()
		{
			LoadDefaultPlugins(false);
		}

		/// <summary>
		/// Loads plugins from the specified directory.
		/// </summary>
		/// <param name="directory">The directory.</param>
		/// <returns>the number of plugins loaded.</returns>
		public int LoadPluginsFromDirectory(string directory)
		{
			return LoadPluginsFromDirectory(directory, new List<string>());
		}

		/// <summary>
		/// Loads plugins from the local directory.
		/// </summary>
		/// <returns>the number of plugins loaded.</returns>
		public int LoadPluginsFromDirectory()
		{
			return LoadPluginsFromDirectory(System.IO.Path.GetDirectoryName(this.GetType().Assembly.Location));
		}

		internal static string GetPluginDirectoryName()
		{
			var adminSettingsDir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
				RanorexEnvironment.FormatVersionName("Ranorex", 1));
			return System.IO.Path.Combine(adminSettingsDir, PLUGINS_DIR_NAME);
		}

		/// <summary>
		/// For internal use only. Gets a <see cref="FlavorPlugin"/> for the given flavor name.
		/// </summary>
		/// <param name="nameOrDisplayName">Name or display name of the flavor.</param>
		/// <returns>The <see cref="FlavorPlugin"/> the flavor belongs to.</returns>
		internal FlavorPlugin GetFlavorPlugin(string nameOrDisplayName)
		{
			return (FlavorPlugin)loadedPlugins[Descriptor.CreateCaseInsensitiveIdentifier(nameOrDisplayName)];
		}

		/// <summary>
		/// Loads the default plugins unless loading them is suppressed.
		/// </summary>
		/// <param name="nonBlocking">Whether to return immediately if loading is already in progress.</param>
		internal void LoadDefaultPluginsSuppressible(bool nonBlocking)
		{
			if (!SuppressLoadingOfDefaultPlugins)
				LoadDefaultPlugins(nonBlocking);
		}

		/// <summary>
		/// Raises the <see cref="PluginLoaded"/> event.
		/// </summary>
		/// <param name="args">The event data.</param>
		protected virtual void OnPluginLoaded(PluginLoadedEventArgs args)
		{
			PluginLoadedEventHandler handler = PluginLoaded;
			if (handler != null)
				handler(this, args);
		}

		class PluginInfo
		{
			public readonly Plugin Plugin;
			public readonly IList<string> Flavors;
			public readonly IList<string> FlavorDependencies;

			public PluginInfo(Plugin plugin)
				: this(plugin, new string[0], new string[0])
			{ }

			public PluginInfo(Plugin plugin, IList<string> flavors, IList<string> flavorDependencies)
			{
				this.Plugin = plugin;
				this.Flavors = flavors;
				this.FlavorDependencies = flavorDependencies;
			}
		}
		private static IList<PluginInfo> ScanPlugin(string assemblyPath)
		{
			Assembly assembly;
			try
			{
				logger.Trace(() => "Scanning file '" + assemblyPath + "' for plugins...");
				assembly = Assembly.LoadFrom(assemblyPath);
			}
			catch (Exception ex)
			{
				// don't stop on error, just log it.
				Report.DebugException(typeof(PluginManager).Name, "Failed to load assembly from path '" + assemblyPath + "'.", ex);
				return new PluginInfo[0];
			}

			return ScanPlugin(assembly);
		}

		private static IList<PluginInfo> ScanPlugin(Assembly assembly)
		{
			logger.Trace(() => "Scanning assembly '" + assembly + "' for plugins...");

			List<PluginInfo> plugins = new List<PluginInfo>();

			// Find all plugin instances
			Type[] types = new Type[0];
			try
			{
				types = assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException ex)
			{
				// don't stop on error, just log it.
				foreach (Exception loaderEx in ex.LoaderExceptions)
					Report.DebugException(typeof(PluginManager).Name, "Failed to get types from assembly '" + assembly + "'.", loaderEx);
			}
			catch (Exception ex)
			{
				// don't stop on error, just log it.
				Report.DebugException(typeof(PluginManager).Name, "Failed to get types from assembly '" + assembly + "'.", ex);
			}

			foreach (Type type in types)
			{
				// Check if type is plugin.
				if (typeof(Plugin).IsAssignableFrom(type) && !type.IsAbstract)
				{
					try
					{
						// Create an instance.
						Plugin plugin = Activator.CreateInstance(type) as Plugin;

						PluginInfo pluginInfo = null;
						// check for flavor collections
						FlavorPlugin flavorPlugin = plugin as FlavorPlugin;
						RemotePlugin remotePlugin = plugin as RemotePlugin;
						if (flavorPlugin != null)
						{
							// has it any flavor dependencies?
							IList<string> flavorDependencies = flavorPlugin.RequiredFlavorNames;
							string[] flavors = new string[flavorPlugin.Flavors.Count];
							int i = 0;
							foreach (Flavor flavor in flavorPlugin.Flavors)
							{
								flavors[i++] = flavor.Name;
							}
							pluginInfo = new PluginInfo(plugin, flavors, flavorDependencies);
						}
						else if (remotePlugin != null && FeatureFlags.WebDriver)
						{
							RemotePluginService.Instance.Register(remotePlugin);
						}

						plugins.Add(pluginInfo ?? new PluginInfo(plugin));
					}
					catch (Exception ex)
					{
						throw new RanorexCoreException("Failed to construct plugin '" + type.FullName + "' from assembly '" + assembly.FullName + "'.", ex);
					}
				}
			}

			logger.Debug(() => "Found " + plugins.Count + " plugins in assembly '" + assembly + "'.");

			return plugins;
		}

		private static void TryAddAssemblyLocationDir(List<string> dirs, Assembly asm)
		{
			try
			{
				string loc = asm.Location;
				if (!string.IsNullOrEmpty(loc))
				{
					string name = System.IO.Path.GetDirectoryName(loc);
					dirs.Add(name);
					TryAddParentDirIfX64(dirs, name);
				}
			}
			catch (Exception ex)
			{
				logger.Debug(() => "Failed to get location directory from assembly '" + asm + "'. " + ex);
			}
		}

		private static void TryAddParentDirIfX64(List<string> dirs, string dir)
		{
			if (IntPtr.Size == 8)
			{
				try
				{
					var parent = System.IO.Directory.GetParent(dir);
					if (parent != null)
					{
						dirs.Add(parent.FullName);
					}
				}
				catch (Exception ex)
				{
					logger.Debug(() => "Failed to get parent directory of dir '" + dir + "'. " + ex);
				}
			}
		}

		private static bool IsWithinWindowsDirectory(string directory)
		{
			AbsoluteDirPath windowsDir = AbsoluteDirPath.FromString(Environment.GetFolderPath(Environment.SpecialFolder.Windows));
			AbsoluteDirPath plugInDir = AbsoluteDirPath.FromString(System.IO.Path.GetFullPath(directory));
			return windowsDir.IsAncestorOf(plugInDir);
		}

		internal void RescanExtensionPlugins()
		{
			// combine all directories to set of distinct assembly paths
			IEnumerable<ExtPluginEntry> found = extensionPluginScanPathes
				.Where(d => fileSystem.Directory.Exists(d))
				.SelectMany(sp => fileSystem.Directory.GetFiles(sp,
					Pattern.FilesOfType(FileExtension.Assemblies), SearchOption.AllDirectories))
				.Distinct(new LambdaComparer<AbsoluteFilePath>((p1, p2) => p1.File == p2.File))
				.Where(fn => PluginClassifier.Classify(fn.File.Value) == PluginClassification.Plugin)
				.Select(fp => new ExtPluginEntry { filePath = new Opt<AbsoluteFilePath>(fp), plugin = null, state = ExtPluginEntry.PluginState.Disabled });

			IEnumerable<ExtPluginEntry> added = found.Except(loadedExtensionPlugins, ExtPluginEntry.FileNameComparer);
			IEnumerable<ExtPluginEntry> knownEnabled = loadedExtensionPlugins.Where(ps => ps.state == ExtPluginEntry.PluginState.Disabled);
			IEnumerable<ExtPluginEntry> removed = loadedExtensionPlugins.Except(found, ExtPluginEntry.FileNameComparer);
			IEnumerable<ExtPluginEntry> reenabled = knownEnabled.Intersect(found, ExtPluginEntry.FileNameComparer);

			SetPluginState(removed, ExtPluginEntry.PluginState.Disabled);
			SetPluginState(reenabled, ExtPluginEntry.PluginState.Enabled);

			foreach (ExtPluginEntry pluginEntry in added)
			{
				IEnumerable<Plugin> newLoad;
				LoadPluginsFromAssembly(Assembly.LoadFrom(pluginEntry.filePath.Value.Value), out newLoad);

				loadedExtensionPlugins.AddRange(newLoad.Select(p => pluginEntry.WithLoadedPlugin(p)));
			}
		}

		private static void SetPluginState(IEnumerable<ExtPluginEntry> pluginsToDisable, ExtPluginEntry.PluginState state)
		{
			foreach (ExtPluginEntry pluginsEntry in pluginsToDisable)
			{
				FlavorPlugin fp = pluginsEntry.plugin as FlavorPlugin;
				if (fp != null)
				{
					foreach (var flavor in fp.Flavors)
					{
						flavor.Enabled = (state == ExtPluginEntry.PluginState.Enabled);
					}
					pluginsEntry.state = state;
				}
			}
		}
		internal void AddExtensionPluginScanPath(AbsoluteDirPath path)
		{
			extensionPluginScanPathes.Add(path);
		}

		internal void ClearExtensionPluginScanPaths()
		{
			extensionPluginScanPathes.Clear();
		}

		private class ExtPluginEntry
		{
			public Opt<AbsoluteFilePath> filePath = Opt<AbsoluteFilePath>.None;
			public Plugin plugin;
			public enum PluginState { Enabled, Disabled }
			public PluginState state;

			public ExtPluginEntry WithLoadedPlugin(Plugin plugin)
			{
				return new ExtPluginEntry { filePath = filePath, state = state, plugin = plugin };
			}

			internal static readonly IEqualityComparer<ExtPluginEntry> FileNameComparer = new KeyEqualityComparer<ExtPluginEntry, FileName>(e => e.filePath.Value.File);
		}

		/// <summary>
		/// For internal use only. Loads plugins from the specified directory.
		/// </summary>
		/// <param name="directory">Plugin directory to load plugins from.</param>
		/// <param name="ignoredFileNames">File names to ignore during load process.</param>
		/// <returns>Number of loaded plugins.</returns>
		private int LoadPluginsFromDirectory(string directory, IEnumerable<string> ignoredFileNames)
		{
			// Do not load plugins within the Windows directory - typically, this would make
			// 3rd-party plugins to fail or crash an application after Windows update.
			if (IsWithinWindowsDirectory(directory))
				return 0;

			logger.Info(() => "Loading plugins from directory '" + directory + "'...");

			string[] assemblyPaths = Directory.GetFiles(directory);

			List<PluginInfo> pluginsToLoad = new List<PluginInfo>();

			// scans all files within the current directory (but not subdirectories).
			foreach (string assemblyPath in assemblyPaths)
			{
				// skip default plugins
				if (ignoredFileNames.Contains(System.IO.Path.GetFileName(assemblyPath)))
					continue;

				if (PluginClassifier.Classify(assemblyPath) == PluginClassification.Plugin)
					pluginsToLoad.AddRange(ScanPlugin(assemblyPath));
			}

			int loadedPluginsCount = LoadPluginsWithDependencies(pluginsToLoad);
			logger.Info(() => "Loaded " + loadedPluginsCount + " plugins from directory '" + directory + "'.");
			return loadedPluginsCount;
		}

		private int LoadPluginsFromAssembly(Assembly assembly, out IEnumerable<Plugin> loadedPlugins)
		{
			logger.Trace(() => "Loading plugins from assembly '" + assembly + "'...");

			try
			{
				var pluginsToLoad = ScanPlugin(assembly);
				loadedPlugins = pluginsToLoad.Select(x => x.Plugin);
				return LoadPluginsWithDependencies(pluginsToLoad);
			}
			catch (Exception ex)
			{
				throw new RanorexCoreException("Failed to load plugins from assembly '" + assembly + "'.", ex);
			}
		}

		private int LoadNonDefaultPluginsFromCurrentDir()
		{
			var defaultPlugins = DefaultPluginAssemblies.Select(name => name + ".dll");

			try
			{
				return LoadPluginsFromDirectory(Environment.CurrentDirectory, defaultPlugins);
			}
			catch (Exception ex)
			{
				logger.Error(() => $"Failed to load plugins from CurrentDirectory '{Environment.CurrentDirectory}'. {ex}");
				return 0;
			}
		}

		private void LoadDefaultPlugins(bool nonBlocking)
		{
			if (defaultPluginsLoaded || RanorexEnvironment.IsDesignTime)
				return;

			if (nonBlocking) // called by Display()
			{
				 // if loading the default plugins is already in progress do nothing.
				if (!System.Threading.Monitor.TryEnter(defaultPluginsLoadedLock))
				{
					return;
				}
			}
			else // user has called LoadDefaultPlugins() explicitly.
			{
				 // wait until loading the default plugins is complete.
				System.Threading.Monitor.Enter(defaultPluginsLoadedLock);
			}
			try
			{
				// is default plugins loaded?
				if (defaultPluginsLoaded || inLoadDefaultPlugins)
					return;

				try
				{
					inLoadDefaultPlugins = true;
					logger.Info(() => "Loading default plugins...");

					// The built-in Ranorex plugins get signed when the SDK gets build.
					// Without checking for a valid signature, users could just write
					// their own malicious dlls and trick Ranorex into thinking that
					// these dlls were the official Ranorex plugin dlls.
					// That's why we also check for the assembly name and the public key token of this assembly.
					// If the public key tokens of the plugin assemblies do not match the public key token
					// of this assembly, they must have been changed.

					try
					{
						AssemblyName assemblyName = GetType().Assembly.GetName();
						var publicKeyToken = assemblyName.GetPublicKeyToken();
						foreach (string plugin in DefaultPluginAssemblies)
						{
							AssemblyName pluginAssemblyName = (AssemblyName)assemblyName.Clone();
							pluginAssemblyName.Name = plugin;
							Assembly pluginAssembly;
							try
							{
								pluginAssembly = Assembly.Load(pluginAssemblyName);
							}
							catch (Exception)
							{
								pluginAssembly = TryLoadPluginFromLocalPaths(plugin);
								if (pluginAssembly == null)
								{
									throw;
								}
							}

							if (!publicKeyToken.SequenceEqual(pluginAssembly.GetName().GetPublicKeyToken()))
							{
								throw new RanorexCoreException("Failed to verify integrity of plugin '" +
									pluginAssemblyName + "'.");
							}

							LoadPluginsFromAssembly(pluginAssembly);
						}
						logger.Info(() => "Default plugins loaded successfully.");
					}
					catch (Exception ex)
					{
						logger.Error(() => "Failed to load default plugins. Please reinstall Ranorex. " + ex);
						throw new RanorexCoreException("Failed to load default plugins. " +
							"Please reinstall Ranorex.", ex);
					}

					// Load additional plugins from common Ranorex app directory.
					try
					{
						LoadPluginsFromCommonAppDirectory();

						// Load additional plugins from bin\Plugins directory (if this exists)
						LoadPluginsInPluginFolderFromBinDirectory();

						LoadNonDefaultPluginsFromCurrentDir();

					}
					catch (Exception ex)
					{
						throw new RanorexCoreException(
							"Failed to load additional plugins from Plugins directory.", ex);
					}
				}
				finally
				{
					defaultPluginsLoaded = true;
					inLoadDefaultPlugins = false;

					if (FeatureFlags.WebDriver)
						initEndpointService.Execute();
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(defaultPluginsLoadedLock);
			}
		}

		private int LoadPluginsFromAssembly(Assembly assembly)
		{
			logger.Trace(() => "Loading plugins from assembly '" + assembly + "'...");

			try
			{
				return LoadPluginsWithDependencies(ScanPlugin(assembly));
			}
			catch (Exception ex)
			{
				throw new RanorexCoreException("Failed to load plugins from assembly '" + assembly + "'.", ex);
			}
		}

		private int LoadPluginsWithDependencies(IList<PluginInfo> pluginsToLoad)
		{
			Dictionary<string, Plugin> availableFlavorPlugins = new Dictionary<string, Plugin>();
			foreach (var plugin in loadedPlugins.Values)
			{
				FlavorPlugin flavorPlugin = plugin as FlavorPlugin;
				if (flavorPlugin != null)
				{
					foreach (Flavor flavor in flavorPlugin.Flavors)
					{
						availableFlavorPlugins.Add(flavor.Name, flavorPlugin);
					}
				}
			}
			// brush up list with flavors
			List<string> flavorsToLoad = new List<string>();
			List<Plugin> nonFlavorPlugins = new List<Plugin>();
			foreach (PluginInfo pluginInfo in pluginsToLoad)
			{
				foreach (string flavorDependency in pluginInfo.FlavorDependencies)
				{
					if (!availableFlavorPlugins.ContainsKey(flavorDependency) && !flavorsToLoad.Contains(flavorDependency))
					{
						flavorsToLoad.Insert(0, flavorDependency);
					}
				}
				foreach (string flavor in pluginInfo.Flavors)
				{
					availableFlavorPlugins[flavor] = pluginInfo.Plugin;
					if (!flavorsToLoad.Contains(flavor))
					{
						flavorsToLoad.Add(flavor);
					}
				}
				if (pluginInfo.Flavors.Count == 0)
				{
					nonFlavorPlugins.Add(pluginInfo.Plugin);
				}
			}
			int loadedPluginsCount = 0;
			foreach (string flavor in flavorsToLoad)
			{
				if (!availableFlavorPlugins.ContainsKey(flavor))
				{
					string message = "Cannot load required flavor '" + flavor + "' from any of the plugins.";
					logger.Warn(message);
					throw new RanorexCoreException(message);
				}
				Plugin flavorPlugin = availableFlavorPlugins[flavor];
				if (!loadedPlugins.ContainsKey(flavorPlugin.Name))
				{
					Load(flavorPlugin);
					loadedPluginsCount++;
				}
			}
			foreach (Plugin nonFlavorPlugin in nonFlavorPlugins)
			{
				if (!loadedPlugins.ContainsKey(nonFlavorPlugin.Name))
				{
					Load(nonFlavorPlugin);
					loadedPluginsCount++;
				}
			}
			return loadedPluginsCount;
		}

		private int LoadPluginsInPluginFolderFromBinDirectory()
		{
			var dirs = new List<string>();

			Assembly assembly = this.GetType().Assembly;
			TryAddAssemblyLocationDir(dirs, assembly);

			// if PluginManager is located elsewhere try the entry assembly.
			Assembly entryAssembly = Assembly.GetEntryAssembly();
			if (entryAssembly != null)
			{
				TryAddAssemblyLocationDir(dirs, entryAssembly);
			}

			string baseDirectory = AppDomain.CurrentDomain.BaseDirectory; // fall back to AppDomain's BaseDirectory
			dirs.Add(baseDirectory);
			TryAddParentDirIfX64(dirs, baseDirectory);

			foreach (string dir in dirs)
			{
				string pluginDirInLocationAssemblyBinPath = System.IO.Path.Combine(dir, PLUGINS_DIR_NAME);
				if (Directory.Exists(pluginDirInLocationAssemblyBinPath))
				{
					return LoadPluginsFromDirectory(pluginDirInLocationAssemblyBinPath);
				}
			}
			return 0;
		}

		/// <summary>
		/// For internal use only. Makes the plugin manager to load additional plugins from
		/// the common Ranorex application directory. This must only be called
		/// after the default plugins are loaded.
		/// </summary>
		private int LoadPluginsFromCommonAppDirectory()
		{
			// Load all plugins from common Ranorex app directory.
			string pluginDir = GetPluginDirectoryName();
			Libs.FileSystem.TryCreateDirectory(pluginDir);
			try
			{
				return LoadPluginsFromDirectory(pluginDir);
			}
			catch (Exception ex)
			{
				logger.Error(() => $"Failed to load plugins from common app directory '{pluginDir}'. {ex}");
				return 0;
			}
		}

		/// <summary>
		/// Last-resort fallback: attempts to load a plugin assembly from filesystem
		/// probing locations before surfacing a hard failure to the caller.
		/// </summary>
		/// <param name="assemblyName">Assembly simple name, e.g. "Ranorex.Plugin.Win32".</param>
		/// <returns>The loaded assembly, or null if not found locally.</returns>
		private Assembly TryLoadPluginFromLocalPaths(string assemblyName)
		{
			try
			{
				var candidatePaths = new[]
				{
					System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assemblyName + ".dll"),
					System.IO.Path.Combine(Environment.CurrentDirectory, assemblyName + ".dll"),
					System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "net48", assemblyName + ".dll"),
					System.IO.Path.Combine(Environment.CurrentDirectory, "net48", assemblyName + ".dll")
				};

				foreach (var probePath in candidatePaths)
				{
					if (File.Exists(probePath))
					{
						logger.Info(() => $"TryLoadPluginFromLocalPaths: Found '{assemblyName}' at '{probePath}', loading via LoadFrom...");
						return Assembly.LoadFrom(probePath);
					}
				}

				logger.Trace(() => "TryLoadPluginFromLocalPaths: Plugin '" + assemblyName + "' not found in local paths, will attempt Assembly.Load()");
				return null;
			}
			catch (Exception ex)
			{
				logger.Warn(() => $"TryLoadPluginFromLocalPaths: Exception while searching for '{assemblyName}': {ex}");
				return null;
			}
		}

	}
}
