namespace Ranorex.Core.Utils.KeystrokeOptimization
{
    /// <summary>
    /// Represents the signal after each key either here the key release
    /// or another modifier which is not covered here or it is simply the end of the string.
    /// </summary>
    internal enum KeySignal
    {
        Default,
        Shift,
        Repeat,
        Modifier,
        End,
        Space,
        Back,
        Capital,
        CapitalLetter,
        CapitalNonLetter,
    }
}
