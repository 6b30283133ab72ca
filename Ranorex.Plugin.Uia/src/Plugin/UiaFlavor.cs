using System;
using System.Collections.Generic;
using System.Windows.Automation;
using Ranorex.Core;
using Ranorex.Plugin.WinApp.Interop;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Represents the Uia flavor
	/// </summary>
	public class UiaFlavor : Flavor
	{

	internal static readonly string displayName;
    internal static readonly string name;

    private const string FlavorName = "UIA";
    private static readonly bool isFrameworkInstalled;
    private static readonly UiaFlavor instance;

    static UiaFlavor()
    {
      isFrameworkInstalled = CheckFrameworkInstalled();
      instance = new UiaFlavor();

      displayName = instance.DisplayName;
      name = instance.Name;
    }

    private UiaFlavor()
      : base(FlavorName, "The UI Automation flavor.")
    { }

    /// <summary>
    /// Returns the singleton instance of UiaFlavor.
    /// </summary>
    public static UiaFlavor Instance
    {
      get { return instance; }
    }

    /// <summary>
    /// Returns the installation state of Framework for Uia v3.0.
    /// </summary>
    [Obsolete("Remove call to property: Plugin requires .NET 4 as compile-time/load-time guarantee.", true)]
    public static bool IsFrameworkInstalled
    {
      get { return isFrameworkInstalled; }
    }

    /// <summary>
    /// Gets or sets the value indicating whether expensive attributes should be created.
    /// </summary>
    public bool ExpensiveAttributesEnabled
    {
      get
      {
        return Configuration.Current.Get<bool>("plugins.wpf.ExpensiveAttributesEnabled");
      }
      set
      {
        Configuration.Current["plugins.wpf.ExpensiveAttributesEnabled"] = value;
      }
    }

    /// <summary>
    /// Gets or sets the value indicating whether technique to simulate behaviour of realized virtualized items should be used.
    /// </summary>
    public bool ForceVirtualItemRealization
    {
      get
      {
        return Configuration.Current.Get<bool>("plugins.wpf.ForceVirtualItemRealization");
      }
      set
      {
        Configuration.Current["plugins.wpf.ForceVirtualItemRealization"] = value;
      }
    }

    /// <summary>
    /// Gets or sets the value indicating whether we should use ItemContainerPattern to search for items in ICollection containers / items controls.
    /// </summary>
    public bool UseItemContainerPattern
    {
      get
      {
        return Configuration.Current.Get<bool>("plugins.wpf.UseItemContainerPattern");
      }
      set
      {
        Configuration.Current["plugins.wpf.UseItemContainerPattern"] = value;
      }
    }

    /// <summary>
    /// Gets or sets the value indicating whether native UIA support should be enabled.
    /// </summary>
    public bool EnableNativeUiaSupport
    {
      get
      {
        return Configuration.Current.Get<bool>("plugins.wpf.EnableNativeUiaSupport");
      }
      set
      {
        Configuration.Current["plugins.wpf.EnableNativeUiaSupport"] = value;
      }
    }

    /// <summary>
    ///  Gets or sets the value indicating whether WinApp will use debugger mode to enable debugging
    /// </summary>
    public bool UseWinAppDebugMode
    {
      get
      {
        return Configuration.Current.Get<bool>("plugins.wpf.UseWinAppDebugMode");
      }
      set
      {
        Configuration.Current["plugins.wpf.UseWinAppDebugMode"] = value;
      }
    }

    /// <summary>
    ///  Gets or sets the value indicating whether WinApp will filter windows based on exe name
    /// </summary>
    public bool EnableWinAppFrameFiltering
    {
      get
      {
        return Configuration.Current.Get<bool>("plugins.wpf.EnableWinAppFrameFiltering");
      }
      set
      {
        Configuration.Current["plugins.wpf.EnableWinAppFrameFiltering"] = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the focus changed event should be subscribed to or not.
    /// </summary>
    public bool SubscribeToFocusChangedEvent
    {
        get
        {
            return Configuration.Current.Get<bool>("plugins.uia.SubscribeToFocusChangedEvent");
        }
        set
        {
            Configuration.Current["plugins.uia.SubscribeToFocusChangedEvent"] = value;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to force recognition of context menus with the UIA plugin,
    /// even if the framework provides acceleratorKey and accessKey
    /// </summary>
    public bool ForceRecognitionOfContextMenusWithUIAPlugin
    {
      get
      {
        return Configuration.Current.Get<bool>("plugins.uia.ForceRecognitionOfContextMenusWithUIAPlugin");
      }
      set
      {
        Configuration.Current["plugins.uia.ForceRecognitionOfContextMenusWithUIAPlugin"] = value;
      }
    }

    /// <summary>
    /// Gets or sets the value indicating whether elements with the Window Pattern property should be supported by the UIA plugin.
    /// </summary>
    public bool SupportElementsWithWindowPatternProperty
    {
      get
      {
        return Configuration.Current.Get<bool>("plugins.uia.SupportElementsWithWindowPatternProperty");
      }
      set
      {
        Configuration.Current["plugins.uia.SupportElementsWithWindowPatternProperty"] = value;
      }
    }

    /// <inheritdoc/>
    public override bool UseDesktopImageCapture
    {
      get { return true; }
    }

    internal IList<string> GetInstalledWinAppUserModelIds()
    {
      return AppInfo.GetInstalledApps().ConvertAll(appInfo => appInfo.AppUserModelId);
    }

		private static bool CheckFrameworkInstalled()
		{
			try
			{
				AccessFramework();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(
			System.Runtime.CompilerServices.MethodImplOptions.NoInlining |
			System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
		private static void AccessFramework()
		{
			_ = AutomationElement.FrameworkIdProperty.ProgrammaticName;
		}

	}
}
