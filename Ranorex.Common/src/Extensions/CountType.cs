namespace Ranorex.Common.Extensions
{
    /// <summary>
    /// How many elements a sequence holds: none, exactly one, or more than one.
    /// </summary>
    public enum CountType
    {
        None,
        One,
        Many
    }
}
