/*
 * Wraps a remote WPF object automation handle as a RemoteObject, so the core can read and write
 * its properties, invoke its methods and walk its children. Remote calls are wrapped in
 * IZombieable.WithZombieCheck, and the object reports itself dead through IsDead once SetDead has
 * been called. The wrapper answers a few synthetic properties (object id, type lineage, full,
 * short and base type) itself instead of using the generic remote read. Property and method
 * metadata come from the remote type info plus local properties, filtered and weighted by the
 * static tables. Handles returned from the remote side are rewrapped on the same automation.
 */
namespace Ranorex.Plugin
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using Ranorex.Core;
	using Ranorex.Core.Contracts;
	using Ranorex.Core.Proxy;
	using Ranorex.Libs.PerformanceLogger;
	using Ranorex.Plugin.Wpf;

	internal sealed class WpfRemoteObject : RemoteObject, IZombieable
	{
		/// <summary>
		/// Set only through IZombieable.SetDead and never cleared.
		/// </summary>
		private bool isDead;

		/// <summary>
		/// The null-conditional in the base call keeps a null argument from being dereferenced
		/// there, and the check below then throws ArgumentNullException.
		/// </summary>
		public WpfRemoteObject(WpfObjectAutomation remote)
			: base(remote?.Handle)
		{
			if (remote == null)
				throw new ArgumentNullException(nameof(remote));

			Remote = remote;
		}

		bool IZombieable.IsDead => isDead;

		public bool IsAlive => (this as IZombieable).WithZombieCheck(Remote.IsAlive);

		/// <summary>
		/// Passes the remote full type name through Shorten, so 'System.Windows.Controls.Button'
		/// becomes 'Button'. It is null when the remote name is null.
		/// </summary>
		public string ShortTypeName => Remote.FullTypeName?.Apply(Shorten);

		/// <summary>
		/// Walks the lineage in the order the remote side supplies it and returns the first entry
		/// that is a well-known WPF base type or lies in System.Windows.Controls. If no entry
		/// matches it returns the full name of System.Object. A null or empty lineage gives null.
		/// </summary>
		public string BaseTypeName
		{
			get
			{
				var lineage = GetTypeLineage();
				if (lineage == null || lineage.Length == 0)
					return null;

				foreach (var type in lineage)
				{
					if (WellKnownTypes.Contains(type))
						return type;

					if (type.StartsWith("System.Windows.Controls."))
						return type;
				}

				return typeof(object).FullName;
			}
		}

		internal WpfObjectAutomation Remote { get; }

		void IZombieable.SetDead()
		{
			isDead = true;
		}

		public override string ToString()
		{
			// Doubled braces in the format string produce literal braces around the handle value.
			return string.Format(CultureInfo.InvariantCulture,
				"WpfRemote<{0}>{{{1}}}", ShortTypeName, ((WpfHandle)handle).Value);
		}

		public override object GetRawProperty(RemoteObject.PropertyInfo prop)
		{
			// The property name is attached to the performance scope only when the configured
			// verbosity is at least 80.
			using (Performance.ThreadScope(50, "WpfRemoteObject.GetRawProperty", objectAutomation =>
				(((objectAutomation.Configuration.Verbosity)) >= (((80)))) ?
					  prop.InternalName : null))
			{
				// Synthetic names are matched case-insensitively. FilteredAttributes hides the
				// same names from the remote property list, so they are not listed twice.
				switch (prop.InternalName.ToUpperInvariant())
				{
				case "RANOREXOBJECTID":
					return this.Remote.Handle.Value;
				case "DEPENDENCYOBJECTTYPELINEAGE":
					return TypeLineage;
				case "FULLTYPE":
					return TypeName;
				case "TYPE":
					return this.ShortTypeName;
				case "BASETYPE":
					return this.BaseTypeName;
				default:
					// Plain property reads use the IgnoreErrors option, unlike writes and method
					// calls, which use ThrowJustDiedException. A handle result is wrapped as a new
					// object on the same automation so callers can keep navigating.
					var result = (this as IZombieable).WithZombieCheck(() => Remote.GetPropertyValue(prop.InternalName), ZombieCheckOptions.IgnoreErrors);
					if (result is WpfHandle handle)
						return new WpfRemoteObject(new WpfObjectAutomation(Remote.WpfAutomation, handle));
					return result;
				}
			}
		}

		/// <summary>
		/// Returns null for every index.
		/// </summary>
		public override object GetRawListItem(int idx)
		{
			return null;
		}

		public override void SetRawProperty(RemoteObject.PropertyInfo prop, object value)
		{
			(this as IZombieable).WithZombieCheck(() => Remote.SetPropertyValue(prop.InternalName, value), ZombieCheckOptions.ThrowJustDiedException);
		}

		public override object InvokeRawMethod(RemoteObject.MethodInfo method, params object[] args)
		{
			return (this as IZombieable).WithZombieCheck(() => Remote.InvokeMethod(method.InternalName, args), ZombieCheckOptions.ThrowJustDiedException);
		}

		internal void BringIntoView()
		{
			(this as IZombieable).WithZombieCheck(Remote.BringIntoView);
		}

		internal void SetFocus()
		{
			(this as IZombieable).WithZombieCheck(Remote.SetFocus);
		}

		/// <summary>
		/// Children are requested with the apparent parent's handle, or null when no parent is
		/// given.
		/// </summary>
		internal IEnumerable<WpfRemoteObject> GetChildren(TreeBuildConfiguration configuration, WpfRemoteObject apparentParent)
		{
			using (Performance.ThreadScope(50, "WpfRemoteObject.GetChildren", null))
			{
				var children = (this as IZombieable).WithZombieCheck(() =>
						{
							// The configuration is written onto the automation that all wrappers
							// created from this one share, so it stays in effect for later queries
							// too.
							Remote.WpfAutomation.TreeBuildConfiguration = configuration;
							return Remote.GetChildren(apparentParent?.Remote.Handle);
						});

				// The Select is lazy, so the child wrappers are built only when the caller
				// enumerates, after the performance scope has closed. A null child list becomes an
				// empty sequence.
				return children?.Select(x =>
					new WpfRemoteObject(new WpfObjectAutomation(Remote.WpfAutomation, x)))
					?? Enumerable.Empty<WpfRemoteObject>();
			}
		}

		protected override string GetTechName()
		{
			return "WPF.Core";
		}

		protected override string[] GetTypeLineage()
		{
			// Returns null when the remote type info has no lineage value.
			return Remote.GetTypeInfo().TypeLineage.Value?.Select(v => v.TypeName).ToArray();
		}

		protected override void GetMethodAndPropertyInfos(List<RemoteObject.PropertyInfo> props, List<RemoteObject.MethodInfo> methods)
		{
			var typeInfo = this.Remote.GetTypeInfo();
			// A dead object leaves both lists untouched; the type-info fetch above still runs
			// first.
			if ((this as IZombieable).IsDead)
				return;

			// Combines the type's properties with the locally defined ones and drops the synthetic
			// names. Only WellKnownAttributes names get a default weight.
			var oraclePropertyInfoProvider = from dp in typeInfo.Properties.Concat(Remote.LocalProperties)
											 where !FilteredAttributes.Contains(dp.Name)
											 select new RemoteObject.PropertyInfo
											 {
												 DisplayName = dp.Name,
												 InternalName = dp.Name,
												 InternalType = dp.WpfType.ToString(),
												 ReadOnly = dp.ReadOnly,
												 Type = dp.WpfType.ToType(),
												 DefaultWeight = GetWeightForAttribute(dp.Name),
											 };

			// Drops properties whose WPF type has no .NET type (ToType gave null).
			var propertyInfos = from pi in oraclePropertyInfoProvider where pi.Type != null select pi;

			// A method is kept only when its return type and every argument type map to a .NET
			// type.
			var methodInfos = from mi in typeInfo.Methods
							  select new RemoteObject.MethodInfo
								{
									DisplayName = mi.Name,
									InternalName = mi.Name,
									ReturnType = mi.ResultType.ToType(),
									InternalReturnType = mi.ResultType.ToString(),
									Args = mi.Arguments.Select(x => new RemoteObject.ArgumentInfo
									{
										Name = x.Name,
										Type = x.Type.ToType(),
										InternalType = x.Type.ToString(),

									}).ToArray(),
								} into mi
							  where mi.ReturnType != null && mi.Args.All(a => a.Type != null)
							  select mi;

			// Capability attributes are listed as read-only properties under their display name,
			// ahead of the remote properties.
			var depAttributes = from x in WpfCapabilities.wpfCapability.Attributes
								select new RemoteObject.PropertyInfo
								{
									DisplayName = x.Value.DisplayName,
									InternalName = x.Value.DisplayName,
									InternalType = x.Value.ValueType.FullName,
									ReadOnly = true,
									Type = x.Value.ValueType,
								};

			props.AddRange(depAttributes);
			props.AddRange(propertyInfos);
			methods.AddRange(methodInfos);
		}

		protected override void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Strips namespaces and recurses into the text between the first '&lt;' and the last
		/// '&gt;'. For example, 'A.B.Foo&lt;C.D.Bar&gt;' splits into 'A.B.Foo' and 'C.D.Bar', which
		/// shorten to 'Foo' and 'Bar', giving 'Foo&lt;Bar&gt;'.
		/// </summary>
		private static string Shorten(string typeName)
		{
			var angleOpen = typeName.IndexOf("<");
			var angleClose = typeName.LastIndexOf(">");

			if (angleOpen != -1 && angleClose != -1)
			{
				var firstPart = typeName.Substring(0, angleOpen);
				var secondPart = typeName.Substring(angleOpen + 1, angleClose - angleOpen - 1);

				return Shorten(firstPart) + "<" + Shorten(secondPart) + ">";
			}

			// LastIndexOf gives -1 when there is no dot, so adding 1 gives 0 and the whole name is
			// kept.
			var lastDot = typeName.LastIndexOf('.') + 1;
			return typeName.Substring(Math.Min(typeName.Length, lastDot));
		}

		/// <summary>
		/// Remote property names hidden from the property list, compared case-insensitively. All of
		/// them except Name are answered by GetRawProperty itself.
		/// </summary>
		private static readonly HashSet<CaseInsensitiveString> FilteredAttributes = new HashSet<CaseInsensitiveString>
		{
			"Name",
			"FullType",
			"Type",
			"BaseType",
			"RanorexObjectID",
			"DependencyObjectTypeLineage",
		};

		/// <summary>
		/// Default weights for a few common properties. GetWeightForAttribute returns null for any
		/// other name, because TryGetValue leaves the weight unset.
		/// </summary>
		private static readonly Dictionary<CaseInsensitiveString, int?> WellKnownAttributes = new Dictionary<CaseInsensitiveString, int?>
		{
			{ "Uid", 150 },
			{ "Title", 110 },
			{ "Header", 107 },
			{ "ToolTip", 10 },
			{ "Content", 10 },
		};

		/// <summary>
		/// Framework base types at which BaseTypeName may stop, compared by full name with
		/// case-sensitive matching.
		/// </summary>
		private static readonly HashSet<string> WellKnownTypes = new HashSet<string>
		{
			typeof(System.Windows.Threading.DispatcherObject).FullName,
			typeof(System.Windows.DependencyObject).FullName,
			typeof(System.Windows.Media.Visual).FullName,
			typeof(System.Windows.Media.Media3D.Visual3D).FullName,
			typeof(System.Windows.UIElement).FullName,
			typeof(System.Windows.UIElement3D).FullName,
			typeof(System.Windows.FrameworkElement).FullName,
			typeof(System.Windows.ContentElement).FullName,
			typeof(System.Windows.FrameworkContentElement).FullName,
		};

		private static int? GetWeightForAttribute(CaseInsensitiveString name)
		{
			WellKnownAttributes.TryGetValue(name, out var weight);
			return weight;
		}
	}
}
