using Ranorex.Core;
using Ranorex.Core.Testing;

namespace Ranorex.Controls
{
    /// <summary>
    /// module group node as part of the test suite
    /// </summary>
    public sealed class ModuleBrowserGroupNode : ModuleBrowserModuleNode
    {
        /// <summary>
        /// constructor
        /// </summary>
        public ModuleBrowserGroupNode( string name, CaseInsensitiveString id, string fileName )
            :
            base(name, id, fileName, ModuleType.Group)
        {
            Image = Images.ModuleGroup16;
        }
    }
}
