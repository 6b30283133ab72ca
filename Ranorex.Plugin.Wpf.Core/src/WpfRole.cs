/*
 * The base for roles that map Ranorex roles onto remote WPF objects. Subclasses set Role and may
 * override the EnsureVisible behavior, attribute name translation and action handling. Attribute
 * reads and writes go through the remote object's Get and Set using the translated name. A Text
 * read first tries the text of a single TextBlock child, and the listed attributes report empty
 * strings as null.
 */
namespace Ranorex.Plugin
{
	using System;
	using System.Linq;
	using Ranorex.Core;
	using Ranorex.Plugin.Wpf;

	// Shims the presentation layer, decouples the role logic from the WPF system.
	// Contains all backend-specific logic used to implement the role logic.
	// Maps the roles to the WPF system.
	internal abstract class WpfRole : IWpfRole
	{
		public abstract Role Role { get; }

		public virtual EnsureVisibleBehaviorType EnsureVisibleBehaviorType => EnsureVisibleBehaviorType.Always;

		public static IWpfRole From(DetectedRole role)
		{
			return WpfRoleMap.GetRole(role);
		}

		public virtual object InvokeAction(WpfCoreFlavorElement element, string name, object[] args)
		{
			return InvokeActionBase(element, name, args);
		}

		public virtual void SetAttributeValue(WpfCoreFlavorElement element, string name, object value)
		{
			element.WpfRemoteObject.Set(TranslateAttributeName(name), value);
		}

		public virtual object GetAttributeValue(WpfCoreFlavorElement element, string name)
		{
			// TEXT is matched ignoring case; a single TextBlock child's text wins over the
			// element's own value, and a null result falls back to it.
			if (string.Equals(name, "TEXT", StringComparison.OrdinalIgnoreCase))
			{
				var text = GetTextFromSingleTextBlockChild(element);
				if (text != null)
					return text;
			}

			var value = element.WpfRemoteObject.Get(TranslateAttributeName(name));

			// The check uses the untranslated name; a value that is not a string also becomes null
			// here, and "" for Name becomes null.
			if (EmptyToNullAttributes.Contains(name.ToUpperInvariant()))
				return TakeFullStringOrNull(value);

			return value;
		}

		internal static object TakeStringableOrNull(object value)
		{
			if (IsNotHumanReadableText(value))
				return null;

			return value;
		}

		internal static string TakeFullStringOrNull(object value)
		{
			// empty string = not available
			var result = value as string;
			// Only the empty string maps to null; whitespace-only text is kept.
			if (result == string.Empty)
				return null;

			return result;
		}

		internal virtual string TranslateAttributeName(string roleAttributeName)
		{
			return roleAttributeName;
		}

		protected static object InvokeActionOnSelectable(WpfCoreFlavorElement element, string name, object[] args)
		{
			// Select first calls the remote "select" method; if that is NotSupported, IsSelected
			// is set to true instead, other errors are raised by Check, and any RanorexException
			// is wrapped as "Selection refused.".
			if (name.ToUpperInvariant() == "SELECT")
			{
				try
				{
					var res = element.WpfRemoteObject.Remote.InvokeMethod("select");
					if (res.IsErr)
					{
						var err = res.UnwrapErr();
						if (err.Error == WpfErrorCase.NotSupported)
							element.WpfRemoteObject.Set("IsSelected", true);
						else
							err.Check();
					}
				}
				catch (RanorexException firstException)
				{
					throw new RanorexException("Selection refused.", firstException);
				}
				return null;
			}

			return InvokeActionBase(element, name, args);
		}

		protected static string GetTextFromSingleTextBlockChild(WpfCoreFlavorElement element)
		{
			// Uses the same single-TextBlock test as the children rule, so text hidden from the
			// tree is still reported on the parent.
			var children = element.WpfRemoteObject.GetChildren(WpfCoreConfiguration.GetTreeBuildConfiguration(), element.ApparentParent?.WpfRemoteObject).ToArray();
			if (children.Length == 1 && children[0].TypeName == typeof(System.Windows.Controls.TextBlock).FullName)
				return children[0].Get<string>("Text");

			return null;
		}

		private static bool IsNotHumanReadableText(object value)
		{
			// excludes types with limited (non-string) textual representation
			// excludes inaccessible objects / MBROs
			return value is WpfRemoteObject || value is MarshalByRefObject || value is WpfUnremoteable;
		}

		private static object InvokeActionBase(WpfCoreFlavorElement element, string name, object[] args)
		{
			return element.WpfRemoteObject.Invoke(name, args);
		}

		/// <summary>
		/// Stored in upper case because names are compared after ToUpperInvariant.
		/// </summary>
		private static readonly string[] EmptyToNullAttributes = new[] { "UID", "NAME", "HEADER", "TEXT" };
	}
}
