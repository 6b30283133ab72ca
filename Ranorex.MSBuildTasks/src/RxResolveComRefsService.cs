/*
 * A .NET remoting object that hands out one ResolveComReference task instance to callers in
 * another process. It never expires, and disposing it ends the host's Windows Forms message loop.
 */
using System;
using System.Windows.Forms;
using Microsoft.Build.Tasks;
using static Ranorex.Core.IpcRemotingService;

namespace Ranorex.MSBuildTasks
{
    public class
        RxResolveComRefsService : MarshalByRefObject, IRxResolveComRefsService, IPingable, IDisposable
    {
        private readonly ResolveComReference resolveComReference = new ResolveComReference();

        public override object InitializeLifetimeService()
        {
            // A null lifetime lease means the remoting object never times out while the host runs.
            return null;
        }

        public ResolveComReference GetResolveComReferenceTack()
        {
            return resolveComReference;
        }

        public void Dispose()
        {
            // Application.Exit stops all message loops in the process hosting this service.
            Application.Exit();
        }

        public void Ping()
        {
        }
    }
}
