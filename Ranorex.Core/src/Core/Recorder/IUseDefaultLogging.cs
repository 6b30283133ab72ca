namespace Ranorex.Core.Recorder
{
    /// <summary>
    /// IUseDefaultLogging item.
    /// </summary>
    public interface IUseDefaultLogging
    {
        /// <summary>
        /// UseDefaultLogging property.
        /// </summary>
        bool? UseDefaultLogging
        {
            get;
            set;
        }

        /// <summary>
        /// GetDefaultMessage.
        /// </summary>
        string GetDefaultMessage();
    }
}
