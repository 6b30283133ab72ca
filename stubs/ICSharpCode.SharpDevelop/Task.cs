// Stand-in of the IDE framework's task (ICSharpCode.SharpDevelop, not served): an entry of the error list, a message
// at a position of a file.
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop
{
    public class Task
    {
        public Task(FileName fileName, string description, int column, int line, TaskType taskType)
        {
            FileName = fileName;
            Description = description;
            Column = column;
            Line = line;
            TaskType = taskType;
        }

        public FileName FileName { get; }

        public string Description { get; set; }

        public int Column { get; }

        public int Line { get; }

        public TaskType TaskType { get; }

        public virtual void JumpToPosition()
        {
            if (FileName != null)
            {
                FileService.JumpToFilePosition(FileName, Line, Column);
            }
        }

        public override string ToString()
        {
            return TaskType + ": " + FileName + "(" + Line + "," + Column + "): " + Description;
        }
    }
}
