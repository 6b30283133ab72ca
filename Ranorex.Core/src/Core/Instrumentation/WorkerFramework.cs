using System;
using System.ComponentModel;
using Ranorex.Core.Controls;
using Ranorex.Core.Remoting;
using Ranorex.Core.Testing;
using Ranorex.Core.Messaging;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Ranorex.Libs;
using PluginResources = Ranorex.Core.CoreResources;
using Ranorex.Common;
using Ranorex.Core.Utils;
using Ranorex.Contracts;
using Ranorex.Core.Instrumentation;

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
