/*
 * One chat entry: the sender's role, its text and its time.
 */
using System;

namespace RexAssistant.Core.Models
{
    public class ChatMessage
    {
        public ChatMessageRole Role { get; set; }
        public string Content { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }
}
