/*
 * Resolves the test suite monitor and its sink from the service locator. CreateMonitor lets
 * resolution exceptions propagate, while TryGetMonitorSink turns any exception into false and a
 * null sink.
 */
using System;
using Ranorex.Libs;
using Ranorex.Libs.LightInject;

namespace Ranorex.Core.Monitoring
{
    internal static class TestSuiteMonitorFactory
    {
        public static ITestSuiteMonitor CreateMonitor()
        {
            return Services.Locator.GetInstance<ITestSuiteMonitor>();
        }

        public static bool TryGetMonitorSink(out ITestSuiteMonitorSink monitor)
        {
            try
            {
                monitor = Services.Locator.GetInstance<ITestSuiteMonitorSink>();
                return true;
            }
            catch (Exception)
            {
                monitor = null;
                return false;
            }
        }
    }
}
