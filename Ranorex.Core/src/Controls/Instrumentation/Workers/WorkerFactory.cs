/*
 * Maps the technology named in CommonOptions to the worker that applies its instrumentation
 * settings.
 */
using System;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;

namespace Ranorex.Controls.Instrumentation.Workers
{
    internal class WorkerFactory
    {
        public static IWorker CreateWorker(CommonOptions options)
        {
            // Each branch casts options to the subtype for its technology, so a mismatched options
            // object throws InvalidCastException.
            switch (options.Technology)
            {
                case CommonOptions.Technologies.Android:
                    {
                        // Android and iOS workers are both created by the remote instrumentation
                        // service, with null as the second argument.
                        return RemoteServiceLocator.Instrumentation.CreateInstrumentationWorker(options, null);
                    }
                case CommonOptions.Technologies.Ios:
                    {
                        return RemoteServiceLocator.Instrumentation.CreateInstrumentationWorker(options, null);
                    }
                case CommonOptions.Technologies.Chrome:
                    {
                        return new ChromeWorker((ChromeOptions)options, false);
                    }
                case CommonOptions.Technologies.Chromium:
                    {
                        // The Chromium constructor receives false for installMessageHostOnly;
                        // Chrome gets the same false as its second argument.
                        return new ChromiumWorker((ChromiumOptions)options, false);
                    }
                case CommonOptions.Technologies.EdgeChromium:
                    {
                        var edgeChromiumOptions = (EdgeChromiumOptions)options;
                        // SilentMode is inverted here: a silent run turns off opening the
                        // extension's store page.
                        return new EdgeChromiumWorker(edgeChromiumOptions, !edgeChromiumOptions.SilentMode);
                    }
                case CommonOptions.Technologies.FireFox:
                    {
                        return new FirefoxWorker((FireFoxOptions)options);
                    }
                case CommonOptions.Technologies.Flex:
                    {
                        return new FlexWorker((FlexOptions)options);
                    }
                default:
                    {
                        // Any technology without a branch is rejected with an ArgumentException
                        // that names options.
                        throw new ArgumentException("Unknown page/technology specified.", "options");
                    }
            }
        }
    }
}
