using System.Runtime.Serialization;

namespace RexAssistant.Core.Models
{
    /// <summary>
    /// Specifies the role of the author of a ChatMessage interaction.
    /// </summary>
    public enum ChatMessageRole
    {
        /// <summary>
        /// Represents a message from the human user
        /// </summary>
        [EnumMember(Value = "user")]
        User = 0,

        /// <summary>
        /// Represents a message from the AI assistant
        /// </summary>
        [EnumMember(Value = "assistant")]
        Assistant = 1
    }
}
