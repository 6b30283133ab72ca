/*
 * Glue rule from win32 to mobile that only attaches an Android emulator limitation to matching
 * emulator windows and adds no mobile elements itself.
 */
using NLog;
using Ranorex.Core;
using Ranorex.Core.Remoting;
using Ranorex.Core.Utils;
using Ranorex.Core.Utils.Help;
using Ranorex.Plugin.Mobile.JalvaLor.Elements;
using Ranorex.Plugin.Mobile.Utils;

namespace Ranorex.Plugin.Mobile.JalvaLor.Rules
{
    public class EmulatorWindowRule : LineageGlueRule
    {
        public const string EmulatorWindowRuleName = @"EmulatorWindowRule";

        public EmulatorWindowRule() : base(EmulatorWindowRuleName, @"Adds a technology limitation to the emulator window.", @"win32", @"mobile", Action.Replace)
        {
        }

        public override void Execute(GlueRuleExecutionState state)
        {
            Element sourceParent = state.SourceElement.Parent;
            // Matches only a window whose parent has the Host role and whose process name is
            // exactly emulator-arm; any other process name gets no limitation.
            if(sourceParent != null && (Capability)sourceParent.Role == (Capability)Role.Host && state.SourceElement.GetAttributeValueText(@"processname") == @"emulator-arm")
            {
                state.SourceElement.Limitations.Add(CreateAndroidEmulatorLimitation());
            }
        }

        private static TechnologyLimitation CreateAndroidEmulatorLimitation()
        {
            // The name, the technology label and the warning text from core resources describe the
            // limitation, and the help keyword links it to the emulator help topic.
            return TechnologyLimitation.Build(@"Android Emulator Window", @"Android", CoreResourcesLimitationWarnings.MobileAndroidEmulatorLimitation).Help(HelpKeywords.LimitationAndroidEmulator).Create();
        }
    }
}
