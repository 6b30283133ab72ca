/*
 * Gives dependency objects Guid handles stored in a read-only attached property, and keeps a
 * lock-protected weak-value map from each handle back to its object. Handles are created lazily on
 * first request. Each instance's constructor starts a background janitor thread, unless it has
 * been disabled, that culls entries for collected objects about once a minute. DepoFromHandle
 * yields null for a handle that was never mapped here or whose object has been collected.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using Ranorex.Plugin.Wpf.Core.Collections;
using Ranorex.Plugin.Wpf.Core.Common;
using Ranorex.Plugin.Wpf.Core.Tools.Cool;

namespace Ranorex.Plugin.Wpf.Core.Tools.Cool
{
  internal sealed class DepoMap
  {
    #region Class Properties

    /// <summary>
    /// Every access goes through Access() inside a using block, which covers the lookup, the add
    /// and the cull.
    /// </summary>
    private readonly Locked<WeakValueDictionary<Guid, DependencyObject>> Proxies = Locked.From(new WeakValueDictionary<Guid, DependencyObject>());

    internal static readonly string RanorexHandleAttributeName;
    internal static readonly DependencyProperty RxHandleProperty;
    private static readonly DependencyPropertyKey RxHandleKey;

    #endregion

    #region Janitor Thread Methods

    /// <summary>
    /// The flag is static and read in the constructor, so disabling it affects only maps created
    /// afterwards.
    /// </summary>
    private static bool UseJanitorThread = true;

    static DepoMap()
    {
      RanorexHandleAttributeName = DepoMapCore.RanorexDependencyPropertyPrefix + "DependencyObjectHandle";

      // The default HandleNotSet marks objects that have no handle yet.
      RxHandleKey = DepoHelper.RegisterRanorexDepoProperty(RanorexHandleAttributeName, typeof (Guid), typeof (DependencyObject), new PropertyMetadata(WpfHandle.HandleNotSet));
      RxHandleProperty = RxHandleKey.DependencyProperty;
    }

    public DepoMap()
    {
      if (UseJanitorThread)
        StartJanitorThread();
    }

    public static void __ForTestingOnly__DisableJanitorThread()
    {
      UseJanitorThread = false;
    }

    #endregion

    #region DependencyObject handling

    public DependencyObject DepoFromHandle(WpfHandle handle)
    {
      using (var w = this.Proxies.Access())
      {
        DependencyObject depo;
        if (w.Value.TryGetValue(handle.Value, out depo))
        {
          return depo;
        }
        return null;
      }
    }

    public WpfHandle? HandleFromDepo(DependencyObject value)
    {
      Guid? handle = GetOrSetRanorexObjectId(value);
      // Null comes back only for sealed objects, which cannot receive a handle.
      return handle.HasValue ? new WpfHandle(handle.Value, null) : default(WpfHandle?);
    }

    internal static Guid GetRanorexObjectId(DependencyObject value)
    {
      return (Guid)value.GetValue(RxHandleProperty);
    }

    internal Guid? GetOrSetRanorexObjectId(DependencyObject value)
    {
      Guid handle = GetRanorexObjectId(value);
      if (WpfHandle.HandleNotSet == handle) // not buffered, yet
      {
        // SetValue cannot be used on a sealed object, so no handle is created and null is
        // returned.
        if (value.IsSealed) // protected against Style.Setters
        {
          return default(Guid?);
        }

        handle = Guid.NewGuid();
        // The property is written before the map entry, so the object carries its handle even if
        // the map is read later.
        value.SetValue(RxHandleKey, handle);

        using (var w = this.Proxies.Access())
        {
          w.Value.Add(handle, value);
        }
      }
      else
      {
        using (var w = this.Proxies.Access())
        {
          // The attached property is static and shared by every DepoMap instance. A handle set
          // through another instance is therefore added to this map on first request.
          if (!w.Value.ContainsKey(handle))
          {
            w.Value.Add(handle, value);
          }
        }
      }

      return handle;
    }
    #endregion

    #region Janitor Thread Methods
    private void StartJanitorThread()
    {
      var thread = new Thread(() =>
                                     {
          var errorStreak = 0;
          while (!Environment.HasShutdownStarted)
          {
            try
            {
              // Sleeping comes first, so the first cull happens one minute after start.
              Thread.Sleep(TimeSpan.FromMinutes(1));
              using (var w = this.Proxies.Access())
              {
                w.Value.CullTheDead();
              }
              errorStreak = 0;
            }
            catch (Exception)
            {
              // The check runs before the increment, so the twelfth consecutive failure rethrows
              // and ends the loop; any success resets the count.
              if (errorStreak++ > 10)
                throw;
            }
          }
                                     }
                             )
                    {
                      // A background thread does not keep the process alive, and below-normal
                      // priority keeps it behind the UI thread.
                      IsBackground = true,
                      Name = "RanorexDependencyObjectMappingJanitor",
                      Priority = ThreadPriority.BelowNormal
                    };

      try
      {
        // A failure to start is ignored; the map still works, but dead entries are not culled.
        thread.Start();
      }
      catch
      {
      }
    }
    #endregion
  }
}
