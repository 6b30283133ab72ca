/*
 * Base role for WPF elements, forwarding attribute reads, writes and actions to the element's
 * remote object. Subclasses supply the Role and may override the ensure-visible behavior,
 * attribute name translation or action handling. Reads of TEXT prefer the text of a single
 * TextBlock child, and a fixed set of attributes turns empty or non-string values into null.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ranorex.Core;
using Ranorex.Core.Proxy;
using Ranorex.Plugin.Wpf;
using Ranorex.Plugin.Wpf.Common;
using DetectedRole = Ranorex.Plugin.Wpf.DetectedRole;

namespace Ranorex.Plugin
{
	abstract class WpfRole : IWpfRole
	{
		/// <summary>
		/// Upper-case names compared against the upper-cased requested name; for these attributes
		/// an empty string or a non-string value is returned as null.
		/// </summary>
		static readonly String[] EmptyToNullAttributes = new String[]
		{
			"UID",
			"NAME",
			"HEADER",
			"TEXT",
		};

		public abstract Role Role { get; }

		public virtual EnsureVisibleBehaviorType EnsureVisibleBehaviorType {
			get { return EnsureVisibleBehaviorType.Always; }
		}

		public static IWpfRole From(DetectedRole role)
		{
			return WpfRoleMap.GetRole(role);
		}

		public virtual object InvokeAction(WpfFlavorElement element, String name, Object[] args)
		{
			return InvokeActionBase(element, name, args);
		}

		public virtual void SetAttributeValue(WpfFlavorElement element, String name, Object value)
		{
			element.WpfRemoteObject.Set(TranslateAttributeName(name), value);
		}

		public virtual Object GetAttributeValue(WpfFlavorElement element, String name)
		{
			// For TEXT, the Text of a lone TextBlock child takes precedence over the element's own
			// attribute; a null result falls through to the normal lookup.
			if (name.ToUpperInvariant() == "TEXT") {
				var text = GetTextFromSingleTextBlockChild(element);
				if (text != null) {
					return text;
				}
			}

			var value = element.WpfRemoteObject.Get(TranslateAttributeName(name));

			if (EmptyToNullAttributes.Contains(name.ToUpperInvariant())) {
				return TakeFullStringOrNull(value);
			}

			return value;
		}

		internal static Object TakeStringableOrNull(Object value)
		{
			if (IsNotHumanReadableText(value)) {
				return null;
			}
			return value;
		}

		/// <summary>
		/// An empty string and any non-string value both map to null, so an empty Name reads as
		/// null.
		/// </summary>
		internal static String TakeFullStringOrNull(Object value)
		{
			if (value is String s) {
				if (String.IsNullOrEmpty(s)) {
					return null;
				}
				return s;
			}
			return null;
		}

		internal virtual String TranslateAttributeName(String roleAttributeName)
		{
			return roleAttributeName;
		}

		protected static Object InvokeActionOnSelectable(WpfFlavorElement element, String name, Object[] args)
		{
			// Select calls the remote select method and sets IsSelected when that method is
			// missing; any other error is raised through Check and rethrown wrapped as Selection
			// refused.
			if (name.ToUpperInvariant() == "SELECT") {
				try {
					var res = element.WpfRemoteObject.Remote.InvokeMethod("select");
					if (res.IsErr) {
						var err = res.UnwrapErr();
						if (err.Error == WpfErrorCase.MissingMethod) {
							// try fallback using IsSelected property
							element.WpfRemoteObject.Set("IsSelected", true);
						} else {
							err.Check();
						}
					}
				} catch (RanorexException e) {
					throw new RanorexException("Selection refused.", e);
				}
				return null;
			}

			return InvokeActionBase(element, name, args);
		}

		protected static String GetTextFromSingleTextBlockChild(WpfFlavorElement element)
		{
			// The apparent parent is passed only under the CommandLine tree selection; in every
			// other case null is passed.
			var children = element.WpfRemoteObject.GetChildren(WpfConfiguration.GetTreeBuildConfiguration(), WpfConfiguration.WpfApplicationTrees == WpfTreeSelection.CommandLine ? element.ApparentParent?.WpfRemoteObject : null).ToArray();
			if (children.Length == 1 && children[0].TypeName == typeof(TextBlock).FullName) {
				return children[0].Get<String>("Text");
			}
			return null;
		}

		static Boolean IsNotHumanReadableText(Object value)
		{
			return value is WpfRemoteObject || value is MarshalByRefObject || value is WpfUnremoteable;
		}

		static Object InvokeActionBase(WpfFlavorElement element, String name, Object[] args)
		{
			return element.WpfRemoteObject.Invoke(name, args);
		}
	}
}
