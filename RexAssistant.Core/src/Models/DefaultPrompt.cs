/*
 * Plain holder for a prompt's id, category and question text.
 */
namespace RexAssistant.Core.Models
{
    public class DefaultPrompt
    {
        public string Id { get; set; }
        public string Category { get; set; }
        public string Question { get; set; }
    }
}
