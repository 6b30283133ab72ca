/*
 * Wraps a WpfObjectAutomation as a RemoteObject, so the core can read and write properties, call
 * methods and walk the children of a WPF element. Calls to the automation layer go through
 * WithZombieCheck, and IZombieable.IsDead reports the isDead flag set by IZombieable.SetDead.
 * GetMethodAndPropertyInfos builds the list of attributes and methods. GetRawProperty answers both
 * the synthesized attributes and the real WPF properties, wrapping any returned handle in a new
 * WpfRemoteObject.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Ranorex.Core;
using Ranorex.Core.Proxy;
using Ranorex.Libs.PerformanceLogger;
using Ranorex.Plugin.Wpf;
using Ranorex.Plugin.Wpf.Common;
using Cf = System.Func<Ranorex.Libs.PerformanceLogger.ICollectorHierarchy<Ranorex.Libs.PerformanceLogger.PerformanceData>, object>;
using MethodInfo = Ranorex.Core.Proxy.RemoteObject.MethodInfo;
using PropertyInfo = Ranorex.Core.Proxy.RemoteObject.PropertyInfo;
using System.Windows.Threading;

namespace Ranorex.Plugin
{
	sealed class WpfRemoteObject : RemoteObject, IZombieable
	{
		// these attributes will not be visible for the user
		static readonly HashSet<CaseInsensitiveString> FilteredAttributes = new HashSet<CaseInsensitiveString>
		{
			"Name",
			"FullType", // synthesized
			"Type", // synthesized
			"BaseType", // synthesized
			"RanorexObjectID",
			"DependencyObjectTypeLineage", // synthesized
		};

		// these attributes will be sorted in the UI
		static readonly Dictionary<CaseInsensitiveString, Int32?> WellKnownAttributes = new Dictionary<CaseInsensitiveString, Int32?>
		{
			{ "Uid", 150 },
			{ "Title", 110 },
			{ "Header", 107 },
			{ "ToolTip", 10 },
			{ "Content", 10 },
		};

		/// <summary>
		/// Framework base types that BaseTypeName may report.
		/// </summary>
		static readonly HashSet<String> WellKnownTypes = new HashSet<String>
		{
			typeof(DispatcherObject).FullName,
			typeof(DependencyObject).FullName,
			typeof(Visual).FullName,
			typeof(Visual3D).FullName,
			typeof(UIElement).FullName,
			typeof(UIElement3D).FullName,
			typeof(FrameworkElement).FullName,
			typeof(ContentElement).FullName,
			typeof(FrameworkContentElement).FullName,
		};

		readonly WpfObjectAutomation remote;
		bool isDead = false;


		/// <summary>
		/// Using remote?.Handle avoids a NullReferenceException while evaluating the base argument,
		/// so the null check below can throw ArgumentNullException instead.
		/// </summary>
		public WpfRemoteObject(WpfObjectAutomation remote)
			: base(remote?.Handle)
		{
			if (remote == null) {
				throw new ArgumentNullException(nameof(remote));
			}

			this.remote = remote;
		}

		bool IZombieable.IsDead {
			get { return isDead; }
		}

		public bool IsAlive {
			get { return this.WithZombieCheck(remote.IsAlive); }
		}

		public String ShortTypeName
		{
			get
			{
				var invariant = remote.FullTypeName;
				if (invariant == null) {
					return null;
				}
				return Shorten(invariant);
			}
		}

		public String BaseTypeName
		{
			get
			{
				var hierarchy = GetTypeLineage();
				if (hierarchy == null || hierarchy.Length == 0) {
					return null;
				}

				// Scans the lineage array from its first entry and returns the first name that is
				// well known or in System.Windows.Controls; with no match it reports
				// System.Object.
				foreach (var name in hierarchy) {
					if (WellKnownTypes.Contains(name)) {
						return name;
					}

					// everything that's in System.Windows.Controls is not implementation detail, so unwrap it
					if (name.StartsWith("System.Windows.Controls.")) {
						return name;
					}
				}

				return typeof(Object).FullName;
			}
		}

		internal WpfObjectAutomation Remote {
			get { return remote; }
		}

		/// <summary>
		/// Strips namespaces, recursing into generic arguments:
		/// "System.Collections.Generic.List&lt;System.String&gt;" splits at the first &lt; and last
		/// &gt;, giving "List" + "&lt;" + "String" + "&gt;". With no dot, LastIndexOf gives -1, so
		/// begin is 0 and the name is kept whole.
		/// </summary>
		static String Shorten(String typeName)
		{
			var firstOpenAngle = typeName.IndexOf("<");
			var lastCloseAngle = typeName.LastIndexOf(">");
			if (firstOpenAngle != -1 && lastCloseAngle != -1) {
				var before = typeName.Substring(0, firstOpenAngle);
				var inside = typeName.Substring(firstOpenAngle + 1, lastCloseAngle - firstOpenAngle - 1);
				return Shorten(before) + "<" + Shorten(inside) + ">";
			}
			var begin = typeName.LastIndexOf('.') + 1;
			return typeName.Substring(Math.Min(typeName.Length, begin));
		}

		static Int32? GetWeightForAttribute(CaseInsensitiveString name)
		{
			// TryGetValue leaves the out value at default, so an attribute outside
			// WellKnownAttributes gets a null weight.
			WellKnownAttributes.TryGetValue(name, out var weight);
			return weight;
		}

		void IZombieable.SetDead()
		{
			isDead = true;
		}

		public override String ToString()
		{
			// Doubled braces print literal { and }, so the result looks like WpfRemote<Button>{…}
			// with the handle value inside the braces.
			return String.Format(CultureInfo.InvariantCulture, "WpfRemote<{0}>{{{1}}}", ShortTypeName, ((WpfHandle)handle).Value);
		}

		public override Object GetRawProperty(PropertyInfo prop)
		{
			// The performance scope records the property name only when collector verbosity is at
			// least 80.
			using var _ = Performance.ThreadScope(50, "WpfRemoteObject.GetRawProperty", ((Cf)((x) => x.Configuration.Verbosity >= 80 ? prop.InternalName : null)));
			// These synthesized names are answered here without reading a WPF property, and
			// FilteredAttributes keeps same-named reported properties out of the list.
			switch (prop.InternalName.ToUpperInvariant()) {
				case "RANOREXOBJECTID": {
					var handle = Remote.Handle;
					return handle.Value;
				}
				case "DEPENDENCYOBJECTTYPELINEAGE":
					return base.TypeLineage;
				case "FULLTYPE":
					return base.TypeName;
				case "TYPE":
					return ShortTypeName;
				case "BASETYPE":
					return BaseTypeName;
			}

			// Reads use IgnoreErrors, while writes and method calls below use
			// ThrowJustDiedException.
			var value = this.WithZombieCheck(() => remote.GetPropertyValue(prop.InternalName), ZombieCheckOptions.IgnoreErrors);
			// An empty Title string triggers a second read under the lowercase name title, whose
			// result replaces it.
			if (prop.InternalName == "Title" && (string)value == "") {
				value = this.WithZombieCheck(() => remote.GetPropertyValue("title"), ZombieCheckOptions.IgnoreErrors);
			}

			// A handle returned as a value is wrapped in a new WpfRemoteObject that shares this
			// object's WpfAutomation, so callers get an object rather than a raw handle.
			if (value is WpfHandle childHandle) {
				return new WpfRemoteObject(new WpfObjectAutomation(remote.WpfAutomation, childHandle));
			}

			return value;
		}

		public override Object GetRawListItem(Int32 idx)
		{
			// No list items are exposed, so every index yields null.
			return null;
		}

		public override void SetRawProperty(PropertyInfo prop, Object value)
		{
			this.WithZombieCheck(() => remote.SetPropertyValue(prop.InternalName, value), ZombieCheckOptions.ThrowJustDiedException);
		}

		public override Object InvokeRawMethod(MethodInfo method, params Object[] args)
		{
			return this.WithZombieCheck(() => remote.InvokeMethod(method.InternalName, args), ZombieCheckOptions.ThrowJustDiedException);
		}

		internal void BringIntoView()
		{
			this.WithZombieCheck(remote.BringIntoView);
		}

		internal void SetFocus()
		{
			this.WithZombieCheck(remote.SetFocus);
		}

		internal IEnumerable<WpfRemoteObject> GetChildren(TreeBuildConfiguration configuration, WpfRemoteObject apparentParent)
		{
			using var _ = Performance.ThreadScope(50, "WpfRemoteObject.GetChildren");
			var children = this.WithZombieCheck(() => {
				// The configuration is stored on the shared WpfAutomation inside the same
				// zombie-checked call, just before the child query that uses it.
				remote.WpfAutomation.TreeBuildConfiguration = configuration;
				// A null apparentParent passes a null handle.
				return this.remote.GetChildren(apparentParent?.Remote.Handle);
			});

			if (children == null) {
				return Enumerable.Empty<WpfRemoteObject>();
			}

			// The Select is deferred, so the wrappers are created anew on each enumeration of the
			// result.
			return children.Select(x => new WpfRemoteObject(new WpfObjectAutomation(remote.WpfAutomation, x)));
		}

		protected override string GetTechName()
		{
			return "WPF";
		}

		protected override String[] GetTypeLineage()
		{
			return remote.GetTypeInfo().TypeLineage.Value.Select(v => v.TypeName).ToArray();
		}

		protected override void GetMethodAndPropertyInfos(List<PropertyInfo> props, List<MethodInfo> methods)
		{
			var typeInfo = remote.GetTypeInfo();
			// Once marked dead, the object adds no properties or methods to the lists.
			if (isDead) {
				return;
			}

			// Combines the type's properties with remote.LocalProperties, skips filtered names and
			// drops any property whose WPF type maps to no .NET type.
			var viewProps =
				from dp in typeInfo.Properties.Concat(remote.LocalProperties)
				where !FilteredAttributes.Contains(dp.Name)
				let pi = new PropertyInfo {
					DisplayName = dp.Name,
					InternalName = dp.Name,
					InternalType = dp.WpfType.ToString(),
					ReadOnly = dp.ReadOnly,
					Type = dp.WpfType.ToType(),
					DefaultWeight = GetWeightForAttribute(dp.Name),
				}
				where pi.Type != null
				select pi
				;

			// A method is kept only when its return type and every argument type map to a .NET
			// type.
			var viewMethods =
				from mi in typeInfo.Methods
				let m = new MethodInfo {
					DisplayName = mi.Name,
					InternalName = mi.Name,
					ReturnType = mi.ResultType.ToType(),
					InternalReturnType = mi.ResultType.ToString(),
					Args = mi.Arguments.Select(x => new ArgumentInfo {
						Name = x.Name,
						Type = x.Type.ToType(),
						InternalType = x.Type.ToString(),
					}).ToArray(),
				}
				where m.ReturnType != null && m.Args.All(a => a.Type != null)
				select m
				;

			// Each capability attribute becomes a read-only virtual property whose internal name
			// equals its display name, and these are added ahead of the real properties.
			var virt = WpfCapabilities.wpfCapability.Attributes.Select(x => new PropertyInfo {
				DisplayName = x.Value.DisplayName,
				InternalName = x.Value.DisplayName,
				InternalType = x.Value.ValueType.FullName,
				ReadOnly = true,
				Type = x.Value.ValueType,
			});

			props.AddRange(virt);
			props.AddRange(viewProps);
			methods.AddRange(viewMethods);
		}

		protected override void Dispose(Boolean disposing)
		{
		}
	}
}
