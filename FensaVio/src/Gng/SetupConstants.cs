/*
 * Defines three public string constants: two settings names and one slash-rooted media channel
 * path.
 */
using System.Runtime.ConstrainedExecution;

namespace Gng
{
    public class SetupConstants
    {
        public const string KIASSettingList = "IASSettings";
        public const string KMediaChannelList = "/System/MediaChannels";
        public const string KClientPrivacySettings = "PrivacyMasking";
    }
}
