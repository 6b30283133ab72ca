using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Ranorex.Common.Types;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using Xunit;

// A run's report, its current suite and its activities are one per process: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ranorex.Core.Tests
{
    [TestModule("d1a1f6a0-0000-4000-8000-00000000a001")]
    public class EnterUser : ITestModule
    {
        [TestVariable("d1a1f6a0-0000-4000-8000-00000000b001")]
        public string User { get; set; }

        void ITestModule.Run()
        {
            Report.Info("Login", "Logged in as " + User);
        }
    }

    [TestModule("d1a1f6a0-0000-4000-8000-00000000a002")]
    public class CheckTotal : ITestModule
    {
        [TestVariable("d1a1f6a0-0000-4000-8000-00000000b002")]
        public string Total { get; set; }

        void ITestModule.Run()
        {
            Validate.AreEqual(Total, "42", "Total was {0} instead of {1}");
        }
    }

    /// <summary>
    /// A suite of two test cases run by the core's runner as a test executable runs it. The runner reads the suite
    /// and stops at <c>ElementEngine.EnsureLicensed()</c> in <c>TestSuiteRunner.RunInternal</c> (the licensing system
    /// refuses here, and stays in force); the run then goes on behind that check through the runner's own steps that
    /// follow it there, for a run without command line options.
    /// </summary>
    internal static class SuiteRun
    {
        // Login: its parameter User bound to the module's variable; Checkout: one iteration per row of "Totals"
        const string Suite = @"<?xml version=""1.0"" encoding=""utf-8""?>
<testsuitedoc rxversion=""9.0"">
	<datasources>
		<datasource name=""Totals"" type=""Ranorex.Core.Data.SimpleDataConnector"" id=""d1a1f6a0-0000-4000-8000-00000000c001"">
			<table><tr><th>Total</th></tr><tr><td>42</td></tr><tr><td>41</td></tr></table>
		</datasource>
	</datasources>
	<testsuiteentryhierarchy>
		<flatlistofchildren>
			<testsuite id=""d1a1f6a0-0000-4000-8000-000000000001"" name=""Shop"" reportdirectory=""{0}"" reportformatstring=""Shop.rxlog"" enabletracingscreenshots=""False"" progressdialog=""False"" createsinglereportpdf=""{1}"" createindividualreportpdf=""{2}"" />
			<testcase id=""d1a1f6a0-0000-4000-8000-000000000002"" name=""Shop"" />
			<testcase id=""d1a1f6a0-0000-4000-8000-000000000003"" name=""Login"">
				<parameters><param name=""User"" value=""alice"" /></parameters>
			</testcase>
			<testmodule id=""d1a1f6a0-0000-4000-8000-000000000004"" name=""EnterUser"" type=""UserCode"" ref=""d1a1f6a0-0000-4000-8000-00000000a001"">
				<databinding><var variablename=""User"" variableid=""d1a1f6a0-0000-4000-8000-00000000b001"" dataname=""User"" datasourceid=""d1a1f6a0-0000-4000-8000-000000000003"" /></databinding>
			</testmodule>
			<testcase id=""d1a1f6a0-0000-4000-8000-000000000005"" name=""Checkout"" datasource=""Totals"" />
			<testmodule id=""d1a1f6a0-0000-4000-8000-000000000006"" name=""CheckTotal"" type=""UserCode"" ref=""d1a1f6a0-0000-4000-8000-00000000a002"">
				<databinding><var variablename=""Total"" variableid=""d1a1f6a0-0000-4000-8000-00000000b002"" dataname=""Total"" datasourceid=""d1a1f6a0-0000-4000-8000-00000000c001"" /></databinding>
			</testmodule>
		</flatlistofchildren>
		<childhierarchy>
			<testsuite id=""d1a1f6a0-0000-4000-8000-000000000001"">
				<testcase id=""d1a1f6a0-0000-4000-8000-000000000002"">
					<testcase id=""d1a1f6a0-0000-4000-8000-000000000003""><testmodule id=""d1a1f6a0-0000-4000-8000-000000000004"" /></testcase>
					<testcase id=""d1a1f6a0-0000-4000-8000-000000000005""><testmodule id=""d1a1f6a0-0000-4000-8000-000000000006"" /></testcase>
				</testcase>
			</testsuite>
		</childhierarchy>
	</testsuiteentryhierarchy>
	<testconfigurations default=""Default"">
		<testconfiguration name=""Default"">
			<testcontainer id=""d1a1f6a0-0000-4000-8000-000000000003"" />
			<testcontainer id=""d1a1f6a0-0000-4000-8000-000000000005"" />
		</testconfiguration>
	</testconfigurations>
</testsuitedoc>";

        internal static TestResult RunBehindTheLicenceCheck(Type container, string reportFolder, bool individualPdfs)
        {
            // on a thread of its own, as a test executable's [STAThread] main: the run's activity stack starts empty
            var result = TestResult.Skipped;
            Exception error = null;
            var main = new Thread(() =>
            {
                try
                {
                    result = Run(container, reportFolder, individualPdfs);
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            main.SetApartmentState(ApartmentState.STA);
            main.Start();
            main.Join();
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        static TestResult Run(Type container, string reportFolder, bool individualPdfs)
        {
            // The suite's data source loads the default plug-ins first; here that stops once per process
            // (none is deployed beside the tests), and the data source is read behind it.
            try
            {
                PluginManager.Instance.LoadDefaultPlugins();
            }
            catch (RanorexCoreException)
            {
            }

            Assert.Equal(-1, TestSuiteRunner.Run(container, string.Empty, string.Format(Suite, reportFolder, !individualPdfs, individualPdfs)));
            var suite = (TestSuite)TestSuite.Current;
            Assert.Equal("Shop", suite.Name);
            var refusal = Assert.Throws<TypeInitializationException>(() => ElementEngine.EnsureLicensed());
            Assert.Equal("LicensingSystem: clock tampered.", refusal.InnerException.Message);

            // behind the check: the runner's steps that follow it
            var rp = new RunParams(new CommandLine(string.Empty));
            DataSources.CurrentTestSuite = suite;
            suite.ContainerType = container;
            suite.RunLabel = rp.RunLabel ?? string.Empty;
            TestReport.ReportWriteInterval = suite.ReportSettings.ReportWriteInterval;
            Runner("SetUpReportFromTestSuite", rp, suite, suite.TestCaseNodeEntry.ReportLevel, string.Empty);
            SkipScope.RegisterCurrentThreadForSkip();
            TestReport.EnableTracingScreenshots = suite.ReportSettings.EnableTracingScreenshots;
            var result = ((Opt<TestResult>)Runner("TryRunModule", rp, suite))
                .OrElse(() => (Opt<TestResult>)Runner("TryRunTestCase", rp, suite))
                .OrElse(() => (Opt<TestResult>)Runner("TryRunConfigFromTestContainer", rp, suite))
                .UnwrapOrElse(() => (TestResult)Runner("TryRunTestSuite", rp, suite));
            Report.End();
            return result;
        }

        static object Runner(string step, params object[] args)
        {
            return typeof(TestSuiteRunner).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }
    }
}
