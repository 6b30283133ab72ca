// Stand-in of the IDE framework's message view category (ICSharpCode.SharpDevelop, not served): a category of the output pad; its text is
// kept and each line printed.
using System;
using System.Text;

namespace ICSharpCode.SharpDevelop.Gui
{
    public class MessageViewCategory
    {
        readonly StringBuilder text = new StringBuilder();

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
            lock (text)
                text.Clear();
        }

        public void AppendText(string value)
        {
            lock (text)
                text.Append(value);
            Console.Write(value);
        }

        public void AppendLine(string value) => AppendText(value + Environment.NewLine);
    }
}
