using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Project;

using Ranorex.Addins;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;
using Ranorex.Sharpdevelop;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using static Ranorex.Core.RxTelemetry;
using Events = Ranorex.Core.RxTelemetry.Events;

namespace Ranorex.Addins
{
    /// <summary>
    /// SharpDevelop add-in command. It adds a new Ranorex recording to an existing SharpDevelop project
    /// </summary>
    public class AddRecorderItemCommand : AbstractCommand
    {
        /// <summary>
        /// Adds a new Ranorex recording to the selected project.
        /// </summary>
        /// <returns>IList of newly added or existing FileProjectItems</returns>
        public static IList<FileProjectItem> AddNewRecording()
        {
            return RecorderUtil.AddNewRecordModule();
        }

        /// <summary>
        /// Runs the command.
        /// </summary>
        public override void Run()
        {
            Client.Track(Events.AddTestModule.Event(Events.AddTestModule.Type.Recording, Events.AddTestModule.Trigger.ProjectContextMenu));
            AddNewRecording();
        }
    }
}
