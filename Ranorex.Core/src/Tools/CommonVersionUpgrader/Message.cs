using Ranorex.Common.Types;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    /// <summary>
    /// Messages to show the user the upgrade progress of individual files.
    /// </summary>
    internal sealed class Message
    {
        /// <summary>
        /// A string path passes through normalization and may stay non-absolute; the
        /// AbsoluteFilePath overload is checked first.
        /// </summary>
        public Message(MessageLevel messageLevel, string message, string filePath)
        {
            Level = messageLevel;
            Msg = message;
            File = FileWrapper.FromString(filePath);
        }

        public Message(MessageLevel messageLevel, string message, AbsoluteFilePath filePath)
        {
            Level = messageLevel;
            Msg = message;
            File = new FileWrapper(filePath);
        }
        /// <summary>
        /// The level of the message.
        /// </summary>
        public enum MessageLevel
        {
            /// <summary>
            /// Represents a upgrade error.
            /// </summary>
            Error,
            /// <summary>
            /// Represents a upgrade warning.
            /// </summary>
            Warning,
            /// <summary>
            /// Represents an information message, just for the user.
            /// </summary>
            Info
        }

        public MessageLevel Level { get; private set; }

        public string Msg { get; private set; }

        public FileWrapper File { get; private set; }

        public override string ToString()
        {
            return "Level: " + Level + ", Message: " + Msg + ", File: " + File;
        }

        /// <summary>
        /// Returns the string that is used in the upgrade report
        /// </summary>
        /// <returns>The message as it is used in the upgrade report</returns>
        public string ToFormattedMessage()
        {
            // The level is left out here, because the report groups messages by level itself.
            return Msg + ", File: " + File;
        }

    }
}
