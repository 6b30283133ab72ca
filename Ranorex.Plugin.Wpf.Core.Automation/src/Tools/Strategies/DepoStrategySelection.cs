/*
 * Picks the strategy object for each concern (children, visuals, actions, properties, type
 * description and heuristic roles) from what the DependencyObject is. A null object gets a Null
 * implementation, a DepoGroup gets a Dog implementation, and any other object gets a Depo one.
 * Child enumerators and visual operators are shared instances, while action and property operators
 * and most describers are built anew on each call from the TypeDescriberContext.
 * DogChildrenEnumerator calls back into GetChildrenEnumerator for each leaf, so groups nested in
 * groups resolve recursively.
 */
using Ranorex.Plugin.Wpf.Core.Roles;
using Ranorex.Plugin.Wpf.Core.Roles.Rules;
using Ranorex.Plugin.Wpf.Core.Tools.Cool;
using Ranorex.Plugin.Wpf.Core.Tools.StrategyTools;
using DependencyObjectHandle = System.Windows.DependencyObject;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
    internal static class DepoStrategySelection
    {
        public static IChildrenEnumerator GetChildrenEnumerator(DependencyObjectHandle depo)
        {
            if (depo == null) return NullChildrenEnumerator.Instance;
            return depo is DepoGroup ? DogChildrenEnumerator.Instance : DepoChildrenEnumerator.Instance;
        }

        public static IVisualOperator GetVisualOperator(this DependencyObjectHandle depo)
        {
            if (depo == null) return NullVisualOperator.Instance;
            return depo is DepoGroup ? (IVisualOperator)DogVisualOperator.Instance : (IVisualOperator)DepoVisualOperator.Instance;
        }

        public static IActionOperator GetActionOperator(TypeDescriberContext context, DependencyObjectHandle depo)
        {
            if (depo == null) return NullActionOperator.Instance;
            // A new operator is built on every call; nothing is cached between calls.
            return depo is DepoGroup ? new DogActionOperator(context) : new DepoActionOperator(context.WpfReflection, context);
        }

        public static IPropertyOperator GetPropertyOperator(TypeDescriberContext context, DependencyObjectHandle depo)
        {
            if (depo == null) return NullPropertyOperator.Instance;
            return depo is DepoGroup
                       ? new DogPropertyOperator(context)
                       : new DepoPropertyOperator(context.DepoHelper, new DepoTypeDescriber(context.RoleDetector, context.WpfReflection, context.InstancePropertyConfiguration), context);
        }

        public static ITypeDescriber GetTypeDescriber(TypeDescriberContext context, DependencyObjectHandle depo)
        {
            if (depo == null) return NullTypeDescriber.Instance;
            return depo is DepoGroup ? (ITypeDescriber)new DogTypeDescriber(context) : new DepoTypeDescriber(context.RoleDetector, context.WpfReflection, context.InstancePropertyConfiguration);
        }

        /// <summary>
        /// Selection here goes by WpfType rather than by instance: Empty gets the null describer, a
        /// group type wraps the given describer, and any other type gets it back unchanged.
        /// </summary>
        public static IStaticTypeDescriber SelectStaticTypeDescriber(DepoStaticTypeDescriber std, WpfType type)
        {
            if (type == WpfType.Empty) return NullStaticTypeDescriber.Instance;
            return type.IsDepoGroup ? (IStaticTypeDescriber)new DogStaticTypeDescriber(std) : std;
        }

        public static IRoleDetector GetHeuristicRoleDetector(this RoleTypeGuesser rtg, DependencyObjectHandle depo)
        {
            if (depo == null) return NullRoleDetector.Instance;
            return depo is DepoGroup ? (IRoleDetector)new HeuristicDogRoleDetector(rtg) : new HeuristicDepoRoleDetector(rtg);
        }

        public static IRoleDetector GetHeuristicRoleDetectorFactory(RoleTypeGuesser rtg)
        {
            return new HeuristicRoleDetectorFactory(rtg);
        }

        /// <summary>
        /// Defers the choice to each call, so one detector object serves both groups and plain
        /// objects; every call builds a new heuristic detector for the value passed in.
        /// </summary>
        private sealed class HeuristicRoleDetectorFactory : IRoleDetector
        {
            private readonly RoleTypeGuesser rtg;

            public HeuristicRoleDetectorFactory(RoleTypeGuesser rtg)
            {
                this.rtg = rtg;
            }

            /// <summary>
            /// The same preference is returned whatever kind of object is later detected.
            /// </summary>
            public IRolePreference Preference { get { return RoleEvaluator.Instance; } }

            public DetectedRole GetRole(DependencyObjectHandle value)
            {
                return DepoStrategySelection.GetHeuristicRoleDetector(rtg, value).GetRole(value);
            }

            public DependencyObjectHandle GetRoleLeader(DependencyObjectHandle value)
            {
                return DepoStrategySelection.GetHeuristicRoleDetector(rtg, value).GetRoleLeader(value);
            }
        }
    }
}
