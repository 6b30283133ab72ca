namespace Ranorex.Core.Recorder
{
    /// <summary>
    /// Stands for a null value and shows as the null value text.
    /// </summary>
    internal class NullValueWrapper
    {
        public override string ToString()
        {
            return ValidationRecordItem.NullValueString;
        }
    }
}
