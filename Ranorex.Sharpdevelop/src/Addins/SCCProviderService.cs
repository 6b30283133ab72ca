using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using Microsoft.Win32;

using Ranorex.Common.Types;

namespace Ranorex.Addins
{
  /// <summary>
  /// Discovers the installed SCC providers and manages the loaded provider instances.
  /// </summary>
  internal static class SCCProviderService
  {
    private const string sccProviderRegPath = @"Software\\SourceCodeControlProvider";
    private const string installedProvidersRegPath = "InstalledSCCProviders";

    private static readonly IList<SCCProviderInfo> availableProviderInfos;
    private static readonly IList<SCCProvider> loadedProviders;

    static SCCProviderService()
    {
      availableProviderInfos = new List<SCCProviderInfo>();
      loadedProviders = new List<SCCProvider>();

      // Get local machine's SCC providers
      var sccProviderKey = Registry.LocalMachine.OpenSubKey(sccProviderRegPath, false);
      if (sccProviderKey == null)
        return;

      var installedProvidersKey = sccProviderKey.OpenSubKey(installedProvidersRegPath, false);
      if (installedProvidersKey == null)
        return;

      // Enumerate Scc providers
      foreach (string sccProviderName in installedProvidersKey.GetValueNames())
      {
        try
        {
          var registryPathstring = (string)installedProvidersKey.GetValue(sccProviderName);

          if (registryPathstring == null)
          {
            throw new RanorexException("Could not find registry path '" +
                                       Path.Combine(installedProvidersKey.Name, sccProviderName) + "'.");
          }

          var providerInfo = new SCCProviderInfo(sccProviderName, registryPathstring);

          // set short name
          if (providerInfo.Name == SCCProviderUtil.TfsProviderName)
            providerInfo.ShortName = SCCProviderUtil.TfsProviderShortName;

          // add to available providers
          availableProviderInfos.Add(providerInfo);
        }
        catch (Exception ex)
        {
          LoggingService.Error("Could not resolve SCC provider '" + sccProviderName + "' from registry: ", ex);
        }
      }
    }

    /// <summary>
    /// Used by SCCProvider to create the dialog.
    /// </summary>
    public static System.Windows.Forms.Form DummyParentForm
    {
      get
      {
        if (dummyParentForm == null)
        {
          var mainForm = WorkbenchSingleton.MainWindow;
          mainForm.LocationChanged += mainForm_LocationChanged;

          dummyParentForm = new System.Windows.Forms.Form {
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None,
            Location = new System.Drawing.Point(0, 0),
            Size = new System.Drawing.Size(1, 1),
            TopMost = false,
            TopLevel = true
          };

          dummyParentForm.Show(WorkbenchSingleton.MainWin32Window);
          dummyParentForm.Hide();
          ResetLocation(mainForm);
        }

        return dummyParentForm;
      }
    }

    static void ResetLocation(Window mainForm)
    {
      dummyParentForm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      dummyParentForm.Location = new System.Drawing.Point((int)mainForm.Left + ((int)mainForm.Width - dummyParentForm.Width) / 2,
                                           (int)mainForm.Top + ((int)mainForm.Height - dummyParentForm.Height) / 2);
    }

    static void mainForm_LocationChanged(object sender, EventArgs e)
    {
      Window window = sender as Window;

      if (window != null)
      {
        ResetLocation(window);
      }
    }

    /// <summary>
    /// Gets the available scc providers.
    /// </summary>
    public static IList<SCCProviderInfo> AvailableProviderInfos
    {
      get { return availableProviderInfos; }
    }

    /// <summary>
    /// Gets or sets the info object for the current project.
    /// </summary>
    public static SCCProviderProjectInfo CurrentProjectInfo
    {
      get;
      set;
    }

    /// <summary>
    /// Returns the loaded SCCProvider for the given provider info, or creates and caches
    /// a new one if the provider is available.
    /// </summary>
    public static SCCProvider GetOrCreateSCCProvider(SCCProviderInfo providerInfo)
    {
      if (providerInfo == null)
        throw new ArgumentNullException("providerInfo");

      // try loaded providers
      foreach (var provider in loadedProviders)
      {
        if (provider.Info == providerInfo)
          return provider;
      }

      // try available providers
      foreach (var info in availableProviderInfos)
      {
        if (info == providerInfo)
        {
          var provider = new SCCProvider(providerInfo);
          loadedProviders.Add(provider);
          return provider;
        }
      }

      throw new ArgumentException("Can not create SCCProvider for: '" + providerInfo.Name + "'.");
    }

    /// <summary>
    /// Gets a scc provider info struct from a provider name
    /// </summary>
    /// <param name="sccProviderName"></param>
    /// <returns></returns>
    public static SCCProviderInfo GetSCCProviderInfo(string sccProviderName)
    {
      foreach (var providerInfo in availableProviderInfos)
      {
        if (providerInfo.Name == sccProviderName)
          return providerInfo;
      }

      return null;
    }

    /// <summary>
    /// Returns the loaded SCCProvider with the given name, or creates and caches a new one
    /// if the provider is available. Returns none if no provider was found or an
    /// initialization error occurs.
    /// </summary>
    public static Opt<SCCProvider> GetOrCreateSCCProvider(string sccProviderName)
    {
      try
      {
        // try to get loaded provider
        foreach (var provider in loadedProviders)
        {
          if (provider.Info.Name == sccProviderName)
          {
            return Opt.From(provider);
          }
        }

        // try create provider from available info
        foreach (var info in availableProviderInfos)
        {
          if (info.Name == sccProviderName)
          {
            var provider = new SCCProvider(info);
            loadedProviders.Add(provider);
            return Opt.From(provider);
          }
        }

        return Opt<SCCProvider>.None;
      }
      catch (Exception ex)
      {
        LoggingService.Error("Failed to create SCCProvider.", ex);
        return Opt<SCCProvider>.None;
      }
    }

    /// <summary>
    /// Removes all providers, e.g. before we want to load it again
    /// </summary>
    public static void ClearProviders()
    {
      foreach (var provider in loadedProviders)
        provider.Dispose();

      loadedProviders.Clear();
    }

    static System.Windows.Forms.Form dummyParentForm = null;
  }
}
