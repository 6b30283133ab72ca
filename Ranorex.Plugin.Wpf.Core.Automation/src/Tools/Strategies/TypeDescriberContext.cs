/*
 * Bundles the helpers the strategy objects share. DepoStrategySelection takes parts of it to build
 * operators and describers, and DepoPropertyOperator passes it to AttributeTranslator. All fields
 * are readonly and set once in the constructor.
 */
using System.Collections.Generic;

using Ranorex.Plugin.Wpf.Core.Tools.Cool;
using Ranorex.Plugin.Wpf.Core.Tools.StrategyTools;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
    internal sealed class TypeDescriberContext
    {
        public readonly WpfReflectionHelper WpfReflection;
        public readonly DepoStaticTypeDescriber DepoStaticTypeDescriber;

        public readonly DepoHelper DepoHelper;
        public readonly DepoMap DepoMap;

        /// <summary>
        /// Handed unchanged to every DepoTypeDescriber built from this context.
        /// </summary>
        public readonly IDictionary<string, HashSet<string>> InstancePropertyConfiguration;
        public readonly IRoleDetector RoleDetector;

        public TypeDescriberContext(WpfReflectionHelper wpfReflection,
                                    DepoHelper depoHelper,
                                    DepoMap depoMap,
                                    IDictionary<string, HashSet<string>> instancePropertyConfiguration,
                                    IRoleDetector roleDetector)
        {
            this.DepoHelper = depoHelper;
            this.DepoMap = depoMap;
            // Taken from wpfReflection rather than passed in, so it is always that helper's
            // describer; a null wpfReflection throws here.
            DepoStaticTypeDescriber = wpfReflection.StaticTypeDescriber;
            this.WpfReflection = wpfReflection;
            this.InstancePropertyConfiguration = instancePropertyConfiguration;
            this.RoleDetector = roleDetector;
        }
    }
}
