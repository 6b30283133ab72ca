using System;

namespace RexAssistant.Core.OptionPanels
{
    /// <summary>
    /// Testable decision logic for the Options panel's SaveOptions. Returned false means the user cancelled the
    /// disable confirmation and the caller must restore the checkbox to its checked state.
    /// </summary>
    public static class EllaRaAssistantOptionsPanelDecision
    {
        public static bool Apply(
            bool newValue,
            bool currentValue,
            Func<bool> confirmDisable,
            Action teardown,
            Action<bool> persist)
        {
            if (newValue == currentValue)
                return true;

            if (!newValue)
            {
                if (!confirmDisable())
                    return false;

                teardown();
            }

            persist(newValue);
            return true;
        }
    }
}
