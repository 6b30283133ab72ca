/*
 * Creates instrumentation helpers: a deploying worker from options and a BackgroundWorker, a path
 * service, and iOS and Android utilities.
 */
using Ranorex.Core.Instrumentation;

using System.ComponentModel;

namespace Ranorex.Core.Remoting
{
	internal interface IInstrumentationFactory
	{
		IDeployingWorker CreateInstrumentationWorker(CommonOptions options, BackgroundWorker backgroundWorker);
		IPathService CreatePathService();
        IIosUtil CreateIosUtil();
        IAndroidUtil CreateAndroidUtil();
    }
}
