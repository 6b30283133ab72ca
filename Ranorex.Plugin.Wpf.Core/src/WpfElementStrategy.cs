using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Ranorex.Core;
using Ranorex.Core.Contracts;
using Ranorex.Plugin.Wpf;
using RxPoint = Ranorex.Plugin.Wpf.RxPoint;

namespace Ranorex.Plugin
{
	/// <summary>
	///  Provides a WPF Instance for the associated <see cref="WpfCoreFlavorElement"/> and <see cref="WpfCoreCustomFlavorElement"/>
	/// 
	/// This class is immutable.
	/// </summary>
	internal sealed class WpfChildElementStrategy : IWpfElementStrategy
	{
		private WpfChildElementStrategy()
		{
		}

		public static IWpfElementStrategy Instance { get; } = new WpfChildElementStrategy();

		IEnumerable<string> IWpfElementStrategy.CapabilityNames => Enumerable.Empty<string>();

		int IWpfElementStrategy.MinimumPathAttributeCount => 0;

		bool? IWpfElementStrategy.CacheElementForRelativePathRoot(WpfCoreFlavorElement element)
		{
			return null;
		}

		bool IWpfElementStrategy.CanReplace(WpfCoreFlavorElement self, FlavorElement other)
		{
			if (self is null)
			{
				throw new ArgumentNullException(nameof(self));
			}

			// Treat WPF elements as interchangeable.
			if (self.IsEqual(other))
			{
				return true;
			}

			return false;
		}

		WpfRequestHandler IWpfElementStrategy.GetAttributeHandler(string attributeName)
		{
			return WpfRequestHandler.Role;
		}

		WpfRequestHandler IWpfElementStrategy.GetInvokeHandler(string actionName)
		{
			return WpfRequestHandler.Role;
		}

		bool IWpfElementStrategy.TryGetAttributeValue(WpfCoreFlavorElement self, string name, out object result)
		{
			result = null;
			return false;
		}

		Rectangle IWpfElementStrategy.GetElementRectangle(WpfCoreFlavorElement self)
		{
			return ToWinFormsRectangle(self.WithZombieCheck(
				() => self.WpfRemoteObject.Remote.GetScreenRectangle(),
				ZombieCheckOptions.IgnoreErrors));
		}

		LinkedList<FlavorElement> IWpfElementStrategy.GetLineageToPoint(WpfCoreFlavorElement root, Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.None;
			return null;
		}

		void IWpfElementStrategy.OnChildrenElementsCreated(WpfCoreFlavorElement self, GlueRuleExecutionState state)
		{
		}

		private static Rectangle ToWinFormsRectangle(RxRect value)
		{
			return new Rectangle(GetIntPixel(value.X), GetIntPixel(value.Y), GetIntPixel(value.Width), GetIntPixel(value.Height));
		}

		private static int GetIntPixel(double value)
		{
			return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, value));
		}
	}

	/// <summary>
	///  Provides a WPF Instance for the associated <see cref="WpfCoreFlavorElement"/> and <see cref="WpfCoreCustomFlavorElement"/>
	/// 
	/// This class is immutable.
	/// </summary>
	internal sealed class WpfRootElementStrategy : IWpfElementStrategy
	{
		private static readonly string[] syntheticAttributes =
		{
			WpfCapabilities.Win32OwnerWindowLevelAttributeName.ToUpperInvariant(),
			WpfCapabilities.Win32ParentWindowLevelAttributeName.ToUpperInvariant(),
		};

		private readonly Capability nativeWindowCapability =
			ElementEngine.Instance.Capabilities["nativewindow"];

		private WpfRootElementStrategy()
		{
		}

		public static IWpfElementStrategy Instance { get; } = new WpfRootElementStrategy();

		IEnumerable<string> IWpfElementStrategy.CapabilityNames =>
			new[] { "nativewindow", WpfCapabilities.wpfWin32Capability.Name };

		int IWpfElementStrategy.MinimumPathAttributeCount => 0;

		bool? IWpfElementStrategy.CacheElementForRelativePathRoot(WpfCoreFlavorElement element)
		{
			if (element.WpfRemoteObject.TypeLineage.Contains("System.Windows.Controls.Primitives.PopupRoot"))
			{
				return false;
			}

			return null;
		}

		bool IWpfElementStrategy.CanReplace(WpfCoreFlavorElement self, FlavorElement other)
		{
			if (self is null)
			{
				throw new ArgumentNullException(nameof(self));
			}

			// Treat WPF elements as interchangeable.
			if (self.IsEqual(other))
			{
				return true;
			}

			var otherWin32 = other.AsEquivalentWin32FlavorElement();
			if (otherWin32 == null)
			{
				return false;
			}

			// Any other element is replaceable as long as it is a wpf candidate and for the same window/control.
			return WpfCoreFlavor.IsWpfCandidate(otherWin32) &&
			       otherWin32.Handle == self.ContainingElement.Handle;
		}

		WpfRequestHandler IWpfElementStrategy.GetAttributeHandler(string attributeName)
		{
			var name = attributeName.ToUpperInvariant();
			if (syntheticAttributes.Contains(name) || name == "WPFNATIVE")
			{
				return WpfRequestHandler.Strategy;
			}

			if (name == "APPICON" || nativeWindowCapability.Attributes.ContainsKey(attributeName))
			{
				return WpfRequestHandler.ContainingElement;
			}

			return WpfRequestHandler.Role;
		}

		WpfRequestHandler IWpfElementStrategy.GetInvokeHandler(string actionName)
		{
			if (actionName.ToUpperInvariant() == "CLOSE")
			{
				return WpfRequestHandler.ContainingElement;
			}

			return WpfRequestHandler.Role;
		}

		bool IWpfElementStrategy.TryGetAttributeValue(WpfCoreFlavorElement self, string name, out object result)
		{
			var upperCaseName = name.ToUpperInvariant();
			if (syntheticAttributes.Contains(upperCaseName))
			{
				var syntheticAttributeResult = self.WpfRemoteObject.Remote.GetSyntheticPropertyValue(name);
				if (syntheticAttributeResult.IsOk)
				{
					result = syntheticAttributeResult.Unwrap();
					return true;
				}
			}
			else if (upperCaseName == "WPFNATIVE")
			{
				result = true;
				return true;
			}

			result = null;
			return false;
		}

		Rectangle IWpfElementStrategy.GetElementRectangle(WpfCoreFlavorElement self) =>
			self.ContainingElement.ElementRectangle;

		LinkedList<FlavorElement> IWpfElementStrategy.GetLineageToPoint(
			WpfCoreFlavorElement root,
			Point screenLocation,
			out FindRefineMode refineMode)
		{
			// Configure and build the tree in case it has not happened yet.
			root.WpfRemoteObject.Remote.WpfAutomation.TreeBuildConfiguration = WpfCoreConfiguration.GetTreeBuildConfiguration();

			// Check for WPF elements.
			var lineageTask =
				root
					.WpfRemoteObject
					.Remote
					.WpfAutomation
					.Wpf
					.GetDependencyObjectLineageFromPoint(
						hwnd: root.ContainingElement.Handle,
						point: ToRxPoint(screenLocation));
			if (lineageTask.Result.IsErr)
			{
				// If there is an error, likely WPF does not work fully in its lineage.
				// SkipSiblings for points within elements rectangle will cause element to be replaced with it's lineage childen.
				// SkipAll for points outside of the rectangle to give other plug-ins a chance.
				if (root.ElementRectangle.Contains(screenLocation))
				{
					// Here the SkipSiblings mode should be used to propagate the not-found result
					// (instead of skipping all siblings and a repeated lineage search being run)
					refineMode = FindRefineMode.None;
					return null;
				}

				refineMode = FindRefineMode.None;
				return null;
			}

			// Convert to element lineage.
			LinkedList<FlavorElement> hitTestResults = new LinkedList<FlavorElement>();
			WpfCoreFlavorElement parent = null;
			foreach (WpfHandle handle in lineageTask.Result.UnwrapWpf())
			{
				var newElement =
					new WpfCoreFlavorElement(
						wpfRemoteObject: new WpfObjectAutomation(
							wpf: root.WpfRemoteObject.Remote.WpfAutomation,
							handle: handle),
						containingElement: root.ContainingElement,
						apparentParent: parent,
						strategy: WpfChildElementStrategy.Instance);
				hitTestResults.AddLast(newElement);
				parent = newElement;
			}

			if (hitTestResults.Count > 0)
			{
				if (hitTestResults.First.Value.IsEqual(root))
				{
					hitTestResults.RemoveFirst();
				}

				if (hitTestResults.Count > 0 &&
				    ((WpfCoreFlavorElement)hitTestResults.Last.Value).WpfRemoteObject.TypeLineage.Contains(typeof(System.Windows.Interop.HwndHost).FullName))
				{
					refineMode = FindRefineMode.ContinueForeignChildren;
					return hitTestResults;
				}

				refineMode = FindRefineMode.None;
				return hitTestResults;
			}

			// Point could not be found.
			refineMode = FindRefineMode.None;
			return null;
		}

		void IWpfElementStrategy.OnChildrenElementsCreated(WpfCoreFlavorElement self, GlueRuleExecutionState state)
		{
			MsaaWindowRule.AddTitleBarElements(state, self.ContainingElement);
		}

		internal static RxPoint ToRxPoint(Point point)
		{
			return new RxPoint(point.X, point.Y);
		}
	}
}
