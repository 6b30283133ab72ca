/*
 * Gives one remote WPF object a typed surface of property, XAML, focus, layout and method calls,
 * each forwarded through the shared automation wrapper together with the calling thread's id. The
 * constructor copies the role, type and local property descriptions out of the handle's aux data
 * and then keeps only the bare handle. Property access first resolves a description, locally and
 * then type-wide, to choose between instance, synthetic, XAML and dependency property paths.
 * During an active cache session, visibility and enabled state are seeded into the session cache
 * and read from there before any remote call.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using Ranorex.Core;
using Ranorex.Plugin.Wpf;
using Ranorex.Plugin.Wpf.Common;

namespace Ranorex.Plugin
{
	internal  sealed partial class WpfObjectAutomation
	{
		  internal readonly WpfType WpfType;
		
		  private readonly WpfAutomationWrapper wpf;
		
		  private readonly WpfHandle handle;
		
		  private readonly DetectedRole role;
		
		  private readonly IDictionary<string, WpfPropertyDescription> localProperties;
		
		
		  public WpfObjectAutomation(WpfAutomationWrapper wpf, WpfHandle handle)
		{
			if (wpf == null)
			{
				throw new ArgumentNullException(nameof(wpf));
			}
			if (handle.Value == WpfHandle.HandleNotSet)
			{
				throw new ArgumentException("handle must point to register object", nameof(handle));
			}
			if (handle.Aux == null)
			{
				throw new ArgumentException("handle's Aux data must be set", nameof(handle));
			}
			this.wpf = wpf;
			// Only the handle value is kept; the aux data is dropped once its role, type and
			// properties have been copied below, so later remote calls carry the bare handle.
			this.handle = new WpfHandle(handle.Value, null);
			role = handle.Aux.DetectedRole;
			WpfType = handle.Aux.WpfType;
			// Names are compared case-insensitively. A later description whose name collides is
			// stored under name$type if that key is still free, for example a second text property
			// of the DependencyProperty kind becomes text$DependencyProperty. Otherwise the
			// handler offers no key.
			localProperties = EnumerableExtensions.ToDictionaryWithConflictHandler<string, WpfPropertyDescription, WpfPropertyDescription>(
				handle.Aux.LocalProperties,
				StringComparer.InvariantCultureIgnoreCase,
				x => x.Name,
				x => x,
				(dict, value) =>
				{
					string alternativeKey = $"{value.Name}${value.PropertyType}";
					if (!dict.ContainsKey(alternativeKey))
					{
						return Opt.From(alternativeKey);
					}
					return Opt<string>.None;
				});
			// Seeding the session cache lets IsVisible and an IsEnabled dependency read answer
			// without a remote call for as long as the session lasts.
			if (CacheSessionContext.IsActive)
			{
				if (handle.Aux.IsVisible.HasValue)
				{
					CacheSessionContext.Set(GetKey("IsVisible"), handle.Aux.IsVisible.Value);
				}
				if (handle.Aux.IsEnabled.HasValue)
				{
					CacheSessionContext.Set(GetKey("IsEnabled"), handle.Aux.IsEnabled.Value);
				}
			}
		}
		
		  public WpfAutomationWrapper WpfAutomation
		{
			get { return wpf; }
		}
		
		  public WpfHandle Handle
		{
			get { return handle; }
		}
		
		  public DetectedRole Role
		{
			get { return role; }
		}
		
		  public string FullTypeName
		{
			// Uses the first entry of the type lineage that the wrapper caches for this WpfType.
			get { return GetTypeInfo().TypeLineage.Value[0].TypeName; }
		}
		
		  public IEnumerable<WpfPropertyDescription> LocalProperties
		{
			get { return localProperties.Values; }
		}
		
		  /// <summary>
		  /// Every remote call passes this id, matching the per-thread tree build configuration and
		  /// cache session that WpfAutomationWrapper keeps under the same id.
		  /// </summary>
		  private int Tid
		{
			get { return Thread.CurrentThread.ManagedThreadId; }
		}
		
		  public Res<Unit, WpfError> BringIntoView()
		{
			return wpf.Wpf.BringIntoView(Tid, handle);
		}
		
		  public Res<Unit, WpfError> SetFocus()
		{
			return wpf.Wpf.SetFocus(Tid, handle);
		}
		
		  public Res<Rect, WpfError> GetScreenRectangle()
		{
			return wpf.Wpf.GetScreenRectangle(Tid, handle);
		}
		
		  public Res<WpfHandle[], WpfError> GetChildren(WpfHandle? apparentParent)
		{
			return wpf.Wpf.GetChildren(Tid, handle, apparentParent);
		}
		
		  public WpfTypeInfo GetTypeInfo()
		{
			return WpfAutomation.GetStaticTypeInfo(WpfType);
		}
		
		  public Res<bool, WpfError> IsAlive()
		{
			return wpf.Wpf.IsAlive(handle);
		}
		
		  public Res<bool, WpfError> IsVisible()
		{
			// FromCache returns null, not an error, when no session is active or nothing is
			// cached, so the ?? operator falls through to the remote query.
			return FromCache<bool>("IsVisible") ?? wpf.Wpf.IsVisible(Tid, handle);
		}
		
		  public Res<string, WpfError> GetXaml(string propertyName)
		{
			return ResCombinators.Map<object, WpfError, string>(
				wpf.Wpf.GetPropertyValue(Tid, handle, new WpfPropertyRef(WpfPropertyType.XamlProperty, propertyName)),
				x => x as string);
		}
		
		  public Res<Unit, WpfError> SetXaml(string propertyName, string xamlText)
		{
			return wpf.Wpf.SetPropertyValue(Tid, handle, new WpfPropertyRef(WpfPropertyType.XamlProperty, propertyName), xamlText);
		}
		
		  public Res<object, WpfError> GetPropertyValue(string name)
		{
			// A description of the DependencyProperty kind, or no description at all, falls past
			// the switch to the dependency property path, so unknown names are still tried as
			// dependency properties.
			WpfPropertyDescription? description = TryGetPropertyDescription(name);
			if (description.HasValue)
			{
				switch (description.Value.PropertyType)
				{
					case WpfPropertyType.InstanceProperty:
						return GetInstancePropertyValue(name);
					case WpfPropertyType.SyntheticProperty:
						return GetSyntheticPropertyValue(name);
					case WpfPropertyType.XamlProperty:
						return ResCombinators.Map<string, WpfError, object>(GetXaml(name), x => x);
				}
			}
			return GetDependencyPropertyValue(name);
		}
		
		  public Res<Unit, WpfError> SetPropertyValue(string name, object value)
		{
			WpfPropertyDescription? description = TryGetPropertyDescription(name);
			if (description.HasValue)
			{
				switch (description.Value.PropertyType)
				{
					case WpfPropertyType.InstanceProperty:
						return SetInstancePropertyValue(name, value);
					case WpfPropertyType.SyntheticProperty:
						return SetSyntheticPropertyValue(name, value);
					case WpfPropertyType.XamlProperty:
						// XAML values must be strings; any other value throws instead of coming
						// back as an error result.
						if (!(value is string))
						{
							throw new ArgumentOutOfRangeException(nameof(value), "value must be a string");
						}
						return SetXaml(name, value as string);
				}
			}
			return SetDependencyPropertyValue(name, value);
		}
		
		  public Res<Unit, WpfError> SetSyntheticPropertyValue(string name, object value)
		{
			return wpf.Wpf.SetPropertyValue(Tid, handle, new WpfPropertyRef(WpfPropertyType.SyntheticProperty, name), value);
		}
		
		  public Res<object, WpfError> GetSyntheticPropertyValue(string name)
		{
			return wpf.Wpf.GetPropertyValue(Tid, handle, new WpfPropertyRef(WpfPropertyType.SyntheticProperty, name));
		}
		
		  public Res<object, WpfError> GetInstancePropertyValue(string name)
		{
			return wpf.Wpf.GetPropertyValue(Tid, handle, new WpfPropertyRef(WpfPropertyType.InstanceProperty, name));
		}
		
		  public Res<Unit, WpfError> SetInstancePropertyValue(string name, object value)
		{
			return wpf.Wpf.SetPropertyValue(Tid, handle, new WpfPropertyRef(WpfPropertyType.InstanceProperty, name), value);
		}
		
		  public Res<object, WpfError> GetDependencyPropertyValue(string name)
		{
			// Only IsEnabled, matched case-sensitively, is answered from the session cache that
			// the constructor seeded.
			if (name == "IsEnabled")
			{
				Res<object, WpfError> cached = FromCache<object>(name);
				if (cached is not null)
				{
					return cached;
				}
			}
			return wpf.Wpf.GetPropertyValue(Tid, handle, new WpfPropertyRef(WpfPropertyType.DependencyProperty, name));
		}
		
		  public Res<Unit, WpfError> SetDependencyPropertyValue(string name, object value)
		{
			return wpf.Wpf.SetPropertyValue(Tid, handle, new WpfPropertyRef(WpfPropertyType.DependencyProperty, name), value);
		}
		
		  public Res<object, WpfError> InvokeMethod(string name, params object[] arguments)
		{
			return wpf.Wpf.InvokeMethod(Tid, handle, name, arguments);
		}
		
		  private WpfPropertyDescription? TryGetPropertyDescription(string name)
		{
			WpfPropertyDescription description;
			// Local properties match names case-insensitively, while the type-wide fallback in
			// WpfAutomationWrapper matches them case-sensitively.
			if (localProperties.TryGetValue(name, out description))
			{
				return description;
			}
			return wpf.TryGetPropertyInfo(WpfType, name);
		}
		
		  private Res<TValue, WpfError> FromCache<TValue>(string name)
		{
			object cached;
			if (CacheSessionContext.IsActive && CacheSessionContext.TryGetValue(GetKey(name), out cached))
			{
				// The cached object is cast directly to TValue, so the entry must hold that type:
				// bool for IsVisible, any object for IsEnabled.
				return WpfResult.From((TValue)cached);
			}
			return null;
		}

		  private string GetKey(string name)
		{
			// Keys combine the handle value and the name, for example handle 42 with IsVisible
			// gives 42-IsVisible, which keeps entries of different objects apart within one
			// session.
			return handle.Value + "-" + name;
		}
	}
}
