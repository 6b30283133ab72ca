// Stand-in of the IDE framework's message view category (ICSharpCode.SharpDevelop, not served): a category of the output pad; its text is
// printed, not kept.
using System;

namespace ICSharpCode.SharpDevelop.Gui
{
    public class MessageViewCategory
    {
        public MessageViewCategory(string category, string displayCategory)
        {
            Category = category;
            DisplayCategory = displayCategory;
        }

        public string Category { get; }

        public string DisplayCategory { get; }

        public static void Create(ref MessageViewCategory category, string name, string displayCategory)
        {
            if (category == null)
                category = new MessageViewCategory(name, displayCategory);
        }

        public void ClearText()
        {
        }

        public void AppendText(string value)
        {
            Console.Write(value);
        }

        public void AppendLine(string value) => AppendText(value + Environment.NewLine);
    }
}
