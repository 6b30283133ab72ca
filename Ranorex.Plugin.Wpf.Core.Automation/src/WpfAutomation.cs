/*
 * Exposes automation operations on WPF elements that callers refer to by handles. Each element
 * method resolves its handle to a DependencyObject through depoMap, picks an operator from
 * DepoStrategySelection, and does the element work on that element's dispatcher through
 * DipoHelper.DispatchOn. Results come back as Res values wrapped in already-completed Tasks.
 * SetTreeBuildConfiguration must run first, because context stays null until then and most methods
 * read its tree builder and role detector. Values going out pass through FromLocalToRemotable,
 * which turns elements into handles carrying auxiliary data that is cached statically per handle
 * Guid. Values coming in pass through FromRemotableToLocal.
 */
using Ranorex.Core.Contracts;
using Ranorex.Libs.WinApi;
using Ranorex.Plugin.Wpf.Core.Extensions;
using Ranorex.Plugin.Wpf.Core.Roles;
using Ranorex.Plugin.Wpf.Core.Tools.Base;
using Ranorex.Plugin.Wpf.Core.Tools.Cool;
using Ranorex.Plugin.Wpf.Core.Tools.StrategyTools;
using Ranorex.Plugin.Wpf.Core.Tools.Strategies;
using Ranorex.Plugin.Wpf.Core.TreeBuilding.Base;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Ranorex.Plugin.Wpf.Core
{
	public sealed class WpfAutomation : IWpfAutomation, IPingable
	{
		/// <summary>
		/// Separates the type name from the property name in each AllowedInstanceProperties entry,
		/// for example "Button|Content".
		/// </summary>
		internal const char TupleDelimiter = '|';
		private readonly DepoHelper depoHelper;
		private readonly DepoMap depoMap;
		private readonly WpfReflectionHelper wpfReflection;
		private readonly Roles.RoleTypeGuesser roleGuesser;
		private ClientContext context;
		/// <summary>
		/// Static, so every WpfAutomation instance shares it. It is keyed by the handle's Guid.
		/// Nothing in this class removes entries, so the first aux data computed for a handle is
		/// returned with it from then on.
		/// </summary>
		private static readonly ConcurrentDictionary<Guid, WpfElementAuxData> _AuxCache = new ConcurrentDictionary<Guid, WpfElementAuxData>();
		/// <summary>
		/// One DependencyPropertyCache is shared by depoHelper and by the type describer inside
		/// wpfReflection. context is deliberately left unset here.
		/// </summary>
		public WpfAutomation()
		{
			var dependencyPropertyCache = new DependencyPropertyCache();
			depoMap = new DepoMap();
			depoHelper = new DepoHelper(dependencyPropertyCache);

			WpfReflectionHelper reflectionHelper = new WpfReflectionHelper(new DepoStaticTypeDescriber(dependencyPropertyCache));
			wpfReflection = reflectionHelper;
			roleGuesser = new RoleTypeGuesser();
		}
		/// <summary>
		/// Reports Environment.Version, which is the runtime version of the current process.
		/// </summary>
		public Task<Res<Version, WpfError>> GetFrameworkVersion()
		{
			return Task.FromResult(WpfResult.From(Environment.Version));
		}
		public Task<Res<WpfHandle, WpfError>> GetRoot(IntPtr hwnd)
		{
			// DispatchOn resolves the window handle to its element and runs the lambda on that
			// element's dispatcher. The tree builder may then swap in a different root.
			return Task.FromResult(DipoHelper.DispatchOn(hwnd, (depo) =>
			{
				DependencyObject rootCandidate = context.TreeBuilder.RefineRootElement(depo);
				return WpfResult.From(GetHandleWithAux(context, rootCandidate).Value);
			}));
		}
		/// <summary>
		/// Each call builds a fresh ClientContext, replacing the previous tree builder, role
		/// detector and instance property configuration.
		/// </summary>
		public Task<Res<Unit, WpfError>> SetTreeBuildConfiguration(TreeBuildConfiguration configuration)
		{
			var flagsInfo = FlagsInfo.From(configuration);
			IRoleDetector heuristicRoleDetector = DepoStrategySelection.GetHeuristicRoleDetectorFactory(roleGuesser);
			ITreeBuilder treeBuilder = GetTreeBuilder(heuristicRoleDetector, flagsInfo);
			context = new ClientContext(treeBuilder, heuristicRoleDetector);

			context.InstancePropertyConfiguration = ReadInstancePropertyConfiguration(configuration);

			return Task.FromResult(WpfResult.Nil());
		}
		public Task<Res<WpfHandle[], WpfError>> GetDependencyObjectLineageFromPoint(IntPtr hwnd, RxPoint point)
		{
			return Task.FromResult(DipoHelper.DispatchOn(hwnd, (visual) =>
			{
				var res = TreeBuilding.Base.FromPointHelper.GetDependencyObjectLineageFromPointPlain(context, visual, point.ToPoint());
				// If no lineage is found, res is null and the null check below reports
				// NoElementFound. An empty lineage instead yields an empty array and counts as
				// success.
				var handleList = res?.Choose(depo => GetHandleWithAux(context, depo)).ToArray();
				if (handleList == null)
				{
					return WpfResult.ErrorFrom<WpfHandle[]>(WpfErrorCase.NoElementFound);
				}
				return WpfResult.From(handleList);
			}));
		}
		public Task<Res<RxRect, WpfError>> GetScreenRectangle(WpfHandle handle)
		{
			// The operator is chosen on the calling thread, but the rectangle is read on the
			// element's dispatcher.
			var depo = depoMap.DepoFromHandle(handle);
			if (depo == null)
			{
				return Task.FromResult(WpfResult.ErrorFrom<RxRect>(WpfErrorCase.UnknownHandle));
			}

			var vo = DepoStrategySelection.GetVisualOperator(depo);

			var result = DipoHelper.DispatchOn(depo, () =>
			{
				// UpdateElement returning false is treated as a stale handle. A null rectangle
				// from the operator also ends up as UnknownHandle in the AndThen step.
				if (context.TreeBuilder.UpdateElement(depo))
				{
					return WpfResult.From(vo.GetScreenRectangle(depo));
				}
				return WpfResult.ErrorFrom<Rect?>(WpfErrorCase.UnknownHandle);
			}).AndThen(res =>
			{
				if (!res.HasValue)
				{
					return WpfResult.ErrorFrom<RxRect>(WpfErrorCase.UnknownHandle);
				}
				return WpfResult.From(res.Value.ToRect());
			});
			return Task.FromResult(result);
		}
		/// <summary>
		/// An unknown handle yields false rather than an error. This method uses the partial
		/// describer context and does not dispatch, so it never touches context and can run before
		/// configuration.
		/// </summary>
		public Task<Res<bool, WpfError>> IsAlive(WpfHandle handle)
		{
			var depo = depoMap.DepoFromHandle(handle);
			if (depo == null)
			{
				return Task.FromResult(WpfResult.From(false));
			}
			var po = DepoStrategySelection.GetPropertyOperator(GetPartialTypeDescriberContext(), depo);
			return Task.FromResult(WpfResult.From(po.IsAlive(depo)));
		}
		public Task<Res<WpfTypeInfo, WpfError>> GetTypeInfo(WpfType wpfType)
		{
			return Task.FromResult(WpfResult.From(wpfReflection.GetWpfTypeInfo(wpfType)));
		}
		public Task<Res<Unit, WpfError>> BringIntoView(WpfHandle handle)
		{
			var depo = depoMap.DepoFromHandle(handle);
			if (depo == null)
			{
				return Task.FromResult(WpfResult.ErrorFrom<Unit>(WpfErrorCase.UnknownHandle));
			}

			var visual = depo;
			var vo = DepoStrategySelection.GetVisualOperator(visual);

			return Task.FromResult(DipoHelper.DispatchOn(depo, () =>
			{
				if (context.TreeBuilder.UpdateElement(visual))
				{
					vo.BringIntoView(visual);
					return WpfResult.Nil();
				}
				return WpfResult.ErrorFrom<Unit>(WpfErrorCase.UnknownHandle);
			}));
		}
		/// <summary>
		/// A false result from SetFocus is reported as NotAnInputElement, which is kept separate
		/// from the stale-handle case.
		/// </summary>
		public Task<Res<Unit, WpfError>> SetFocus(WpfHandle handle)
		{
			var depo = depoMap.DepoFromHandle(handle);
			if (depo == null)
			{
				return Task.FromResult(WpfResult.ErrorFrom<Unit>(WpfErrorCase.UnknownHandle));
			}
			var visual = depo;
			var typeDescriberContext = GetTypeDescriberContext(context);
			var ao = DepoStrategySelection.GetActionOperator(typeDescriberContext, visual);
			return Task.FromResult(DipoHelper.DispatchOn(depo, () =>
			{
				if (context.TreeBuilder.UpdateElement(visual))
				{
					var success = ao.SetFocus(visual);
					if (success)
					{
						return WpfResult.From(Unit.Value);
					}

					return WpfResult.ErrorFrom<Unit>(WpfErrorCase.NotAnInputElement);
				}
				return WpfResult.ErrorFrom<Unit>(WpfErrorCase.UnknownHandle);
			}));
		}
		public Task<Res<bool, WpfError>> IsVisible(WpfHandle handle)
		{
			var depo = depoMap.DepoFromHandle(handle);
			if (depo == null)
			{
				return Task.FromResult(WpfResult.ErrorFrom<bool>(WpfErrorCase.UnknownHandle));
			}

			var visual = depo;
			var vo = DepoStrategySelection.GetVisualOperator(visual);

			return Task.FromResult(DipoHelper.DispatchOn(depo, () =>
			{
				if (context.TreeBuilder.UpdateElement(visual))
				{
					// A null visibility means the operator could not decide, and it is reported as
					// UnknownProperty rather than as false.
					bool? res = vo.IsVisible(visual);
					if (res != null)
					{
						return WpfResult.From(res.Value);
					}
					return WpfResult.ErrorFrom<bool>(WpfErrorCase.UnknownProperty);
				}
				return WpfResult.ErrorFrom<bool>(WpfErrorCase.UnknownHandle);
			}));
		}
		/// <summary>
		/// The getter is chosen before dispatching, so an unsupported property type or a null name
		/// is rejected without going to the UI thread.
		/// </summary>
		public Task<Res<object, WpfError>> GetPropertyValue(WpfHandle handle, WpfPropertyRef property)
		{
			var depo = depoMap.DepoFromHandle(handle);
			if (depo == null)
			{
				return Task.FromResult(WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownHandle));
			}
			if (property.Name == null)
			{
				return Task.FromResult(WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownProperty));
			}

			var visual = depo;
			var typeDescriberContext = GetTypeDescriberContext(context);
			var po = DepoStrategySelection.GetPropertyOperator(typeDescriberContext, visual);

			Func<Res<object, WpfError>> getter;
			switch (property.Type)
			{
				case WpfPropertyType.DependencyProperty:
					getter = () => po.GetDependencyPropertyValue(visual, property.Name);
					break;
				case WpfPropertyType.InstanceProperty:
					getter = () => po.GetInstancePropertyValue(visual, property.Name);
					break;
				case WpfPropertyType.SyntheticProperty:
					getter = () => po.GetSyntheticPropertyValue(visual, property.Name);
					break;
				case WpfPropertyType.XamlProperty:
					// GetXaml's result is only upcast to object so that all four branches share
					// one getter type.
					getter = () => po.GetXaml(visual, property.Name).Map(x => x as object);
					break;
				default:
					return Task.FromResult(WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownProperty, property.Name));
			}
			return Task.FromResult(DipoHelper.DispatchOn(depo, () =>
			{
				if (context.TreeBuilder.UpdateElement(visual))
				{
					var res = getter();
					// The conversion runs on the dispatcher so that a DependencyObject result can
					// be mapped to a handle with its aux data.
					return res.Map(x => FromLocalToRemotable(context, x));
				}
				return WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownHandle);
			}));
		}
		/// <summary>
		/// An unknown handle yields a one-element error array, whatever the number of properties
		/// requested. Otherwise there is one result per property, in request order.
		/// </summary>
		public Task<Res<object, WpfError>[]> GetPropertyValues(WpfHandle handle, WpfPropertyRef[] properties)
		{
			var depo = depoMap.DepoFromHandle(handle);
			if (depo == null)
			{
				return Task.FromResult(new[] { WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownHandle) });
			}

			var visual = depo;
			var typeDescriberContext = GetTypeDescriberContext(context);
			IPropertyOperator po = DepoStrategySelection.GetPropertyOperator(typeDescriberContext, visual);
			IEnumerable<Func<Res<object, WpfError>>> getters = GetGetters(visual, po, properties);
			// This DispatchOn overload receives the update check and the getters separately, so
			// the check and all reads happen in one dispatch.
			var res = DipoHelper.DispatchOn(depo, () => context.TreeBuilder.UpdateElement(visual), getters).ToArray();
			return Task.FromResult(res);
		}
		/// <summary>
		/// A lazy iterator: getters are created as DispatchOn enumerates them. Each lambda captures
		/// its own foreach variable, so each one reads its own property. An unknown type becomes an
		/// error getter instead of aborting the batch.
		/// </summary>
		private static IEnumerable<Func<Res<object, WpfError>>> GetGetters(DependencyObject depo, IPropertyOperator po, WpfPropertyRef[] properties)
		{
			var visual = depo;
			foreach (var property in properties)
			{
				switch (property.Type)
				{
					case WpfPropertyType.DependencyProperty:
						yield return () => po.GetDependencyPropertyValue(visual, property.Name);
						break;
					case WpfPropertyType.InstanceProperty:
						yield return () => po.GetInstancePropertyValue(visual, property.Name);
						break;
					case WpfPropertyType.SyntheticProperty:
						yield return () => po.GetSyntheticPropertyValue(visual, property.Name);
						break;
					case WpfPropertyType.XamlProperty:
						yield return () => po.GetXaml(visual, property.Name).Map(x => x as object);
						break;
					default:
						yield return () => WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownProperty, property.Name);
						break;
				}
			}
		}
		public Task<Res<Unit, WpfError>> SetPropertyValue(WpfHandle handle, WpfPropertyRef property, object value)
		{
			DependencyObject depo = depoMap.DepoFromHandle(handle);
			if (depo == null)
			{
				return Task.FromResult(WpfResult.ErrorFrom<Unit>(WpfErrorCase.UnknownHandle));
			}
			if (property.Name == null)
			{
				return Task.FromResult(WpfResult.ErrorFrom<Unit>(WpfErrorCase.UnknownProperty));
			}

			var visual = depo;
			var typeDescriberContext = GetTypeDescriberContext(context);
			var po = DepoStrategySelection.GetPropertyOperator(typeDescriberContext, visual);
			// Conversion happens on the calling thread. A value that cannot be translated throws
			// NotSupportedException out of this method instead of producing a Res error. A
			// WpfHandle unknown to depoMap arrives as null.
			object argument = FromRemotableToLocal(value);
			Func<Res<Unit, WpfError>> setter;
			switch (property.Type)
			{
				case WpfPropertyType.DependencyProperty:
					setter = () => po.SetDependencyPropertyValue(visual, property.Name, argument);
					break;
				case WpfPropertyType.InstanceProperty:
					setter = () => po.SetInstancePropertyValue(visual, property.Name, argument);
					break;
				case WpfPropertyType.XamlProperty:
					// A non-string argument becomes null through the as-cast.
					setter = () => po.SetXaml(visual, property.Name, argument as string);
					break;
				case WpfPropertyType.SyntheticProperty:
					setter = () => po.SetSyntheticPropertyValue(visual, property.Name, argument);
					break;
				default:
					return Task.FromResult(WpfResult.ErrorFrom<Unit>(WpfErrorCase.UnknownProperty, property.Name));
			}
			return Task.FromResult(DipoHelper.DispatchOn(depo, () =>
			{
				if (context.TreeBuilder.UpdateElement(visual))
				{
					return setter();
				}
				return WpfResult.ErrorFrom<Unit>(WpfErrorCase.UnknownHandle);
			}));
		}
		public Task<Res<object, WpfError>> InvokeMethod(WpfHandle handle, string name, AutomationArgumentInfo[] arguments)
		{
			var depo = depoMap.DepoFromHandle(handle);
			if (depo == null)
			{
				return Task.FromResult(WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownHandle));
			}
			// The null name is still passed along so that the error carries the method name field.
			if (name == null)
			{
				return Task.FromResult(WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownMethod, name));
			}

			var visual = depo;
			var typeDescriberContext = GetTypeDescriberContext(context);
			var ao = DepoStrategySelection.GetActionOperator(typeDescriberContext, visual);

			return Task.FromResult(DipoHelper.DispatchOn(depo, () =>
			{
				if (context.TreeBuilder.UpdateElement(visual))
				{
					// The arguments go to the action operator exactly as received. Only the return
					// value is converted to a remotable form.
					var result = ao.InvokeMethod(visual, name, arguments);
					return result.Map(x => FromLocalToRemotable(context, x));
				}
				return WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownHandle);
			}));
		}
		public Task<Res<WpfHandle[], WpfError>> GetChildren(WpfHandle handle, WpfHandle? apparentParent)
		{
			var depo = depoMap.DepoFromHandle(handle);
			if (depo == null)
			{
				return Task.FromResult(WpfResult.ErrorFrom<WpfHandle[]>(WpfErrorCase.UnknownHandle));
			}


			// The apparent parent is optional. When it is supplied but cannot be resolved, the
			// call fails rather than carrying on as if none had been given.
			var apDepo = apparentParent == null ? null :
				depoMap.DepoFromHandle(apparentParent.Value);
			if (apparentParent != null && apDepo == null)
			{
				return Task.FromResult(WpfResult.ErrorFrom<WpfHandle[]>(WpfErrorCase.UnknownHandle));
			}

			return Task.FromResult(DipoHelper.DispatchOn(depo, () => GetChildrenInternal(depo, apDepo)));
		}

		/// <summary>
		/// Runs on the dispatcher. Each live child is mapped to its handle, and Choose keeps the
		/// children that map to one. Each handle is then resolved back to its element to attach aux
		/// data.
		/// </summary>
		private Res<WpfHandle[], WpfError> GetChildrenInternal(DependencyObject depo, DependencyObject apDepo)
		{
			if (context.TreeBuilder.UpdateElement(depo))
			{
				return WpfResult.From(context.TreeBuilder.GetLiveChildren(depo, apDepo)
												  .Choose(depoMap.HandleFromDepo)
												  .Select(x => AddAuxData(context, x, depoMap.DepoFromHandle(x)))
												  .ToArray());
			}
			return WpfResult.ErrorFrom<WpfHandle[]>(WpfErrorCase.UnknownHandle);
		}
		/// <summary>
		/// Answers only whether this endpoint responds, so it is always true.
		/// </summary>
		public Task<bool> Ping()
		{
			return Task.FromResult(true);
		}
		public Task<Res<bool, WpfError>> ReleaseUiaResources()
		{
			// The function returns an HRESULT. Zero means success, and any other code is reported
			// with its value.
			int statusCode = NativeMethods.UiaDisconnectAllProviders();
			if (statusCode != 0)
			{
				return Task.FromResult(WpfResult.ErrorFrom<bool>(WpfErrorCase.UnexpectedException, $"UiaDisconnectAllProviders function exited with status code {statusCode}."));
			}
			return Task.FromResult(WpfResult.From(true));
		}

		/// <summary>
		/// The order of checks matters. An unsealed DependencyObject must become a handle before
		/// the generic serializable test. IntPtr is itself serializable, so it must be wrapped
		/// before that test as well. A sealed DependencyObject skips the handle mapping and is
		/// handled by the later checks.
		/// </summary>
		private object FromLocalToRemotable(ClientContext ctx, object value)
		{
			if (value == null)
			{
				return null;
			}
			if (value is MarshalByRefObject)
			{
				return value;
			}
			if (value is DependencyObject visual && !visual.IsSealed)
			{
				// If the element has no handle, the boxed null nullable comes back as null.
				return GetHandleWithAux(ctx, visual);
			}
			if (value is IntPtr intptr)
			{
				return new SerializableIntPtr(intptr);
			}
			var type = value.GetType();
			if (type.IsSerializable)
			{
				return value;
			}
			else if (type.IsClass)
			{
				if (value is IFormattable)
				{
					return value.ToString();
				}
				return null;
			}
			else
			{
				return default(WpfUnremoteable);
			}
		}
		/// <summary>
		/// Reverses FromLocalToRemotable: handles go back to elements (null if unknown) and
		/// SerializableIntPtr goes back to IntPtr. Anything else that is neither
		/// marshal-by-reference nor serializable throws.
		/// </summary>
		private object FromRemotableToLocal(object value)
		{
			if (value == null)
			{
				return null;
			}
			if (value is MarshalByRefObject)
			{
				return value;
			}
			if (value is WpfHandle wpfHandle)
			{
				return depoMap.DepoFromHandle(wpfHandle);
			}
			if (value is SerializableIntPtr sip)
			{
				return sip.ToIntPtr();
			}
			if (value.GetType().IsSerializable)
			{
				return value;
			}
			throw new NotSupportedException("Argument cannot be translated.");
		}
		private WpfHandle? GetHandleWithAux(ClientContext ctx, DependencyObject value)
		{
			var res = depoMap.HandleFromDepo(value);
			if (res == null)
			{
				return null;
			}
			else
			{
				return AddAuxData(ctx, res.Value, value);
			}
		}
		/// <summary>
		/// On a cache hit, no operator work is done and the cached snapshot is attached to the
		/// handle. Because entries are kept, visibility and enablement reflect the element's state
		/// when its handle was first described.
		/// </summary>
		private WpfHandle AddAuxData(ClientContext ctx, WpfHandle handle, DependencyObject value)
		{
			if (_AuxCache.TryGetValue(handle.Value, out var hit))
			{
				return new WpfHandle(handle.Value, hit);
			}
			var typeDescriberContext = GetTypeDescriberContext(ctx);
			var wpfTypeDescriber = DepoStrategySelection.GetTypeDescriber(typeDescriberContext, value);
			var vo = DepoStrategySelection.GetVisualOperator(value);
			var po = DepoStrategySelection.GetPropertyOperator(typeDescriberContext, value);

			var wpfType = wpfTypeDescriber.GetWpfTypeOf(value);
			// An undetermined visibility is recorded as false.
			var isVisible = vo.IsVisible(value) ?? default;


			var isEnabledRes = po.GetDependencyPropertyValue(value, "IsEnabled")
																	.Map(x => x as bool?);
			var isEnabled = isEnabledRes.UnwrapOrDefault();

			var properties = wpfTypeDescriber.GetLocalWpfPropertiesOf(value);
			var role = ctx.RoleDetector.GetRole(value);

			var aux = new WpfElementAuxData(role, wpfType, isVisible, isEnabled, properties);


			// Another thread may have cached the same handle meanwhile. The first entry stored is
			// kept.
			return new WpfHandle(handle.Value, _AuxCache.GetOrAdd(handle.Value, aux));
		}
		/// <summary>
		/// Builds the full context from the current configuration and role detector, so context
		/// must already be set.
		/// </summary>
		private TypeDescriberContext GetTypeDescriberContext(ClientContext ctx)
		{
			return new TypeDescriberContext(wpfReflection, depoHelper, depoMap, ctx.InstancePropertyConfiguration, ctx.RoleDetector);
		}
		/// <summary>
		/// Leaves out instance property configuration and role detector, so it works without a
		/// configured context.
		/// </summary>
		private TypeDescriberContext GetPartialTypeDescriberContext()
		{
			return new TypeDescriberContext(wpfReflection, depoHelper, depoMap, null, null);
		}
		/// <summary>
		/// The factory chooses the tree builder implementation from the flags parsed out of the
		/// configuration.
		/// </summary>
		private ITreeBuilder GetTreeBuilder(IRoleDetector roleDetector, FlagsInfo flagsInfo)
		{
			var treeBuilderFactory = new TreeBuilderFactory(depoHelper, depoMap, roleDetector);
			return treeBuilderFactory.GetTreeBuilder(flagsInfo);
		}

		/// <summary>
		/// Groups the allowed property names by type name. For example, "Button|Content" and
		/// "Button|Tag" give {"Button": {"Content", "Tag"}}. An entry such as "A|B|C" or "A" does
		/// not split into exactly two parts and is skipped. Repeated pairs collapse in the HashSet.
		/// </summary>
		private static Dictionary<string, HashSet<string>> ReadInstancePropertyConfiguration(TreeBuildConfiguration configuration)
		{
			var res = new Dictionary<string, HashSet<string>>();

			foreach (string pair in configuration.Common.AllowedInstanceProperties)
			{
				string[] splitted = pair.Split(TupleDelimiter);
				if (splitted.Length == 2)
				{
					if (!res.ContainsKey(splitted[0]))
					{
						res[splitted[0]] = new HashSet<string>();
					}
					res[splitted[0]].Add(splitted[1]);
				}
			}
			return res;
		}



	}
}
