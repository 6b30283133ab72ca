using Ranorex.Common.Types;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    /// <summary>
    /// Messages to inform the user about upgrade progress of individual files.
    /// </summary>
    internal sealed class ProgressMessage
    {
        public const string BackUpOf = "Creating Backup of";
        private const string Upgrading = "Upgrading";
        
        private readonly FileName file;
        private readonly string fileMessageAction;
        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressMessage"/> class.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <param name="fileMessageAction">
        /// The file message action. Default is <see cref="Upgrading"/>. <see cref="BackUpOf"/> for example.
        /// </param>
        /// <param name="totalWork">The total work.</param>
        /// <param name="workDone">The work done.</param>
        public ProgressMessage(FileName file, int totalWork, int workDone, string fileMessageAction=Upgrading)
        {
            // A BackUpOf message is sent with zero total and zero work done, so listeners must
            // handle TotalWork of 0.
            file.Check();
            this.file = file;
            this.TotalWork = totalWork;
            this.WorkDone = workDone;
            this.fileMessageAction = fileMessageAction;
        }
        public int TotalWork { get; private set; }

        public int WorkDone { get; private set; }
        
        public override string ToString()
        {
            // The action text comes before the quoted file name, for example: Upgrading:
            // "a.rxrec".
            return string.Format("Please wait...\n{0}: \"{1}\"", fileMessageAction, file);
        }
    }
}
