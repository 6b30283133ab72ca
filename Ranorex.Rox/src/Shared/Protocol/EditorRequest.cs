/*
 * Base for requests that hold a cursor line and column and the buffer text.
 */
namespace Ranorex.Rox.Shared.Protocol
{
    public abstract class EditorRequest
    {
        public int Line { get; set; }
        public int Column { get; set; }
        public string Buffer { get; set; }
    }
}
