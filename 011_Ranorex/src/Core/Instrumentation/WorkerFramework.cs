using System;
using System.ComponentModel;
using Ranorex.Core.Controls;
using Ranorex.Core.IO;
using Ranorex.Core.Remoting;
using Ranorex.Core.Testing;
using Ranorex.Core.Messaging;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Ranorex.Libs;
using Ranorex.Common.Logging;
using Ranorex.Core.Settings;
using PluginResources = Ranorex.Core.CoreResources;
using Ranorex.Common;
using Ranorex.Common.Utl;
using Ranorex.Core.Utils;
using Ranorex.Core.Propeller.Sturgeon.Json;
using Ranorex.Core.ProcessUtil;
using Ranorex.Contracts;
using Ranorex.Core.Win;
using Ranorex.Core.Instrumentation;
using Ranorex.Common.Utl;
using System.Text.Encodings.Web;
using System.Text.Json.Serialization;

namespace Ranorex.Core.Instrumentation
{
    internal interface IWorker : IMessagePublisher
    {
        event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        /// <summary>
        /// Current progress.
        /// </summary>
        int Progress { get; }

        /// <summary>
        /// Runs the async action.
        /// </summary>
        void Run();
    }

    internal interface IDeployingWorker : IWorker
    {
        /// <summary>
        /// Checks if deployment has finished.
        /// </summary>
        /// <param name="e">Event args</param>
        bool IsDeploying( ProgressChangedEventArgs e );
    }
}
