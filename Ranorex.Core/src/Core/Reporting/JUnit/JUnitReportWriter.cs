/*
 * Builds a JUnit-style XML report from the activity tree of a test run. CreateWritable returns a
 * TestSuite. Its WriteXml gathers the suite totals under TestReport.StateLock and creates one
 * TestCase per supported container found under the root. After leaving the lock it writes the
 * testsuite element and then each test case. A TestCase fills in its name, class path, duration,
 * result element, log output and screenshot paths only when it is written. If the root or the
 * current test suite activity is missing, no output is produced at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Ranorex.Common.Extensions;
using Ranorex.Core.Testing;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Reporting.JUnit
{
    using DateTime = System.DateTime;
	internal sealed class JUnitReportWriter
	{
		#region JUnit XML namespace
#pragma warning disable
		const string att_classname = "classname";
		const string att_errors = "errors";
		const string att_failures = "failures";
		const string att_hostname = "hostname";
		const string att_message = "message";
		const string att_name = "name";
		const string att_skipped = "skipped";
		const string att_tests = "tests";
		const string att_time = "time";
		const string att_timestamp = "timestamp";
		const string elm_error = "error";
		const string elm_failure = "failure";
		const string elm_skipped = "skipped";
		const string elm_system_err = "system-err";
		const string elm_system_out = "system-out";
		const string elm_testcase = "testcase";
		const string elm_testsuite = "testsuite";
		const string elm_properties = "properties";
		const string elm_property = "property";
		const string att_value = "value";
#pragma warning restore

		#endregion

		/// <summary>
		/// This is read once at type initialization, so it fixes for the whole process whether
		/// smart folders count as test cases.
		/// </summary>
		static readonly bool ShowFullReportInfo = FeatureFlags.ShowFullJUnitReportInfo;

		/// <summary>
		/// Yields TestCase, plus SmartFolder when the flag is set. It is re-enumerated on each
		/// Contains call, which is cheap with at most two values.
		/// </summary>
		private static IEnumerable<TestContainerActivityType> SupportedContainerTypes
		{
			get
			{
				yield return TestContainerActivityType.TestCase;

				if (ShowFullReportInfo)
				{
					yield return TestContainerActivityType.SmartFolder;
				}
			}
		}

		/// <summary>
		/// Nothing is collected here. The data is gathered only when WriteXml runs on the returned
		/// object.
		/// </summary>
		public static IXmlWritable CreateWritable(RootActivity root)
		{
			return new TestSuite(root);
		}

		private sealed class TestSuite : IXmlWritable
		{
			internal TestSuite(RootActivity root)
			{
				this.root = root;
				// The current suite activity is captured at construction. The as cast leaves null
				// for any other activity type, which later makes WriteXml write nothing.
				testSuiteActivity = TestReport.CurrentTestSuiteActivity as TestSuiteActivity;
			}

			private string FullName { get; set; }

			private List<TestCase> TestCases { get; } = new List<TestCase>();

			private int TestCount { get; set; }

			private int FailureCount { get; set; }

			private int ErrorCount { get; set; }

			private string RunDuration { get; set; }

			private int SkippedCount { get; set; }

			private DateTime TimeStamp { get; set; }

			private string HostName { get; set; }

			/// <summary>
			/// Only the collection step holds the lock. The write calls below, including each
			/// TestCase reading its activity, run after the lock is released.
			/// </summary>
			public void WriteXml(XmlWriter writer)
			{
				lock (TestReport.StateLock)
				{
					// A false result returns before WriteStartDocument, so not even the XML
					// declaration is written.
					if (!SetReportProperties())
						return;
				}
				writer.WriteStartDocument();
				writer.WriteStartElement(elm_testsuite);
				WriteXmlAttributes(writer);
				foreach (TestCase testCase in TestCases)
					testCase.WriteXml(writer);
				writer.WriteEndElement();
				writer.WriteEndDocument();
			}

			/// <summary>
			/// Wraps the content in its own element as a single CDATA section.
			/// </summary>
			private static void WriteSafeCData(XmlWriter writer, string tag, string content)
			{
				writer.WriteStartElement(tag);
				WriteSafeCData(writer, content);
				writer.WriteEndElement();
			}

			private static void WriteSafeCData(XmlWriter writer, string content)
			{
				// Log output and error text both pass through XmlTools.ToValidXmlString, with
				// U+FFFD as its second argument, before being written as CDATA.
				writer.WriteCData(XmlTools.ToValidXmlString(content, '\uFFFD'));
			}

            /// <summary>
            /// Sets the <see cref="TestSuite"/>s' properties.
            /// </summary>
            private bool SetReportProperties()
            {
                // If either one is missing, the report is empty instead of partial.
                if (root == null || testSuiteActivity == null)
                {
                    return false;
                }

                return SetTestSuiteProperties();
            }

			/// <summary>
			/// Sets the <see cref="TestSuite"/>s' properties.
			/// </summary>
			private bool SetTestSuiteProperties()
			{
				// The overall result is recalculated before any of the Total* values below are
				// read.
				testSuiteActivity.CalculateOverallResult();

                // The tests count is the number of matching containers in root.Traverse(), which
                // includes smart folders when the flag is on. Failures, errors and skipped come
                // from the suite's own totals, so these numbers are not derived from the listed
                // entries.
                var testCases = root.Traverse().OfType<TestContainerActivity>().Where(tc => SupportedContainerTypes.Contains(tc.ContainerActivityType)).ToList();
				FullName = testSuiteActivity.TestSuiteName;
				TestCount = testCases.Count;
				FailureCount = testSuiteActivity.TotalFailedTestCaseCount;
				ErrorCount = testSuiteActivity.TotalErrorCount;
				// F0 rounds to whole seconds, for example 12,345 ms gives 12.345 s and then "12".
				// The Replace calls strip any comma or dot from that text.
				RunDuration = TimeSpan.FromMilliseconds(testSuiteActivity.TotalDuration).TotalSeconds.ToString("F0").Replace(",", "").Replace(".", "");
				SkippedCount = testSuiteActivity.TotalBlockedTestCaseCount;
				TimeStamp = testSuiteActivity.BeginTime;
				HostName = Environment.MachineName;

				// Each TestCase is only constructed here. Its fields stay unset until its WriteXml
				// runs.
				testCases.ForEach(AddTestCase);

				return true;
			}

			private void AddTestCase(TestContainerActivity testCaseActivity)
			{
				// The list passed in is already filtered, so this guard throws only for a
				// container coming from some other caller.
				if (!SupportedContainerTypes.Contains(testCaseActivity.ContainerActivityType))
				{
					throw new ArgumentException($@"The {nameof(TestContainerActivity)}: {testCaseActivity.ContainerActivityType} is not supported.", nameof(testCaseActivity));
				}

				var testCase = new TestCase(testCaseActivity, testSuiteActivity);
				TestCases.Add(testCase);
			}

			private void WriteXmlAttributes(XmlWriter writer)
			{
				writer.WriteAttributeString(att_name, FullName.ToTokenString());
				writer.WriteAttributeString(att_tests, TestCount.ToString());
				writer.WriteAttributeString(att_failures, FailureCount.ToString());
				writer.WriteAttributeString(att_errors, ErrorCount.ToString());
				writer.WriteAttributeString(att_time, RunDuration);
				writer.WriteAttributeString(att_skipped, SkippedCount.ToString());
				writer.WriteAttributeString(att_timestamp, TimeStamp.ToISO8601String());
				// The host name falls back to empty, so the attribute is always written.
				writer.WriteAttributeString(att_hostname, HostName ?? "");
			}

			/// <summary>
			/// Writes one testcase element. Every property starts unset, and WriteXml fills them
			/// first.
			/// </summary>
			private sealed class TestCase : IXmlWritable
			{

				public TestCase(TestContainerActivity testCaseActivity, TestSuiteActivity testSuiteActivity)
				{
					this.testSuiteActivity = testSuiteActivity;
					this.testCaseActivity = testCaseActivity;
					// This stays null when the container is not a TestCaseNode, for example a
					// smart folder. The test id block and the skipped message both check for that.
					testCase = testCaseActivity.TestContainer as TestCaseNode;
				}

				private Skipped SkippedMessage { get; set; }

				private string StandardSysOut { get; set; }

				private string StandardSysErrorOut { get; set; }

				private string FullName { get; set; }

				private string RunDuration { get; set; }

				private string ClassName { get; set; }

				private Error ErrorMessage { get; set; }

				private Failure FailureMessage { get; set; }

				private List<string> ErrorImagePaths { get; set; }

				public void WriteXml(XmlWriter writer)
				{
					// These calls must run first, because every attribute and child element below
					// reads the properties they set.
					SetProperties();
					SetErrorImagePaths();

					writer.WriteStartElement(elm_testcase);

					writer.WriteAttributeString(att_name, FullName.ToTokenString());
					writer.WriteAttributeString(att_time, RunDuration);
					writer.WriteAttributeString(att_classname, ClassName);
					// The properties block holding the test id is written only when that report
					// option is on and a TestCaseNode exists.
					if(TestReport.AddTestIdToJUnitReport && testCase != null)
					{
						writer.WriteStartElement(elm_properties);
						WritePropertyElement(writer, "test_id", testCase.Id.ToString());
						writer.WriteEndElement();
					}
					
					// Write attachments for JUnit viewers via system-out (Elastictest, ADO, ...)
					if (ErrorImagePaths.Any(path => !string.IsNullOrWhiteSpace(path)))
					{
						writer.WriteStartElement(elm_system_out);
						// Each non-blank screenshot path becomes its own CDATA entry inside one
						// system-out element, which comes before the result element.
						foreach (string path in ErrorImagePaths)
						{
							if (!string.IsNullOrWhiteSpace(path))
							{
								writer.WriteCData("[[ATTACHMENT|" + path + "]]\n");
							}
						}
						writer.WriteEndElement();
					}

                    // At most one result element is written, chosen in the order error, failure,
                    // skipped. A failed case with an error message is therefore reported as an
                    // error.
                    if (ErrorMessage != null) ErrorMessage.WriteXml(writer);
					else if (FailureMessage != null) FailureMessage.WriteXml(writer);
					else if (SkippedMessage != null) SkippedMessage.WriteXml(writer);

                    // The option only swaps the order of the two output elements. Empty outputs
                    // are left out either way.
                    if (TestReport.ShowJUnitErrAfterStdOut)
                    {
                        if (!StandardSysOut.IsNullOrEmpty())
						    WriteSafeCData(writer, elm_system_out, StandardSysOut);
                        if (!StandardSysErrorOut.IsNullOrEmpty())
						    WriteSafeCData(writer, elm_system_err, StandardSysErrorOut);
                    }
                    else
                    {
                        if (!StandardSysErrorOut.IsNullOrEmpty())
                            WriteSafeCData(writer, elm_system_err, StandardSysErrorOut);
                        if (!StandardSysOut.IsNullOrEmpty())
                            WriteSafeCData(writer, elm_system_out, StandardSysOut);
                    }

					writer.WriteEndElement();
				}

				private void WritePropertyElement(XmlWriter writer, string name, string value)
				{
					writer.WriteStartElement(elm_property);
					writer.WriteAttributeString(att_name, name);
					writer.WriteAttributeString(att_value, value);
					writer.WriteEndElement();
				}

				/// <summary>
				/// Sets the <see cref="TestCase"/>s' properties.
				/// </summary>
				private void SetProperties()
				{
					FullName = testCaseActivity.FullDisplayName;
					ClassName = BuildClassName();
					RunDuration = TimeSpan.FromMilliseconds(testCaseActivity.TotalDuration).TotalSeconds.ToString("F0").Replace(",", "").Replace(".", "");

					// For an Ignored activity, ConditionState NotMet gives a message naming the
					// test case's error behavior. Any other state gives one quoting ConditionMsg.
					// "Unknown" fills in for a missing node or message.
					if (testCaseActivity.Status == ActivityStatus.Ignored)
					{
						if (testCaseActivity.ConditionState == ConditionState.NotMet)
						{
							string errorBehavior = testCase != null ? testCase.ErrorBehavior.ToString() : "Unknown";
							SkippedMessage = new Skipped($"Skipped [Error Behavior: {errorBehavior}].");
						}
						else
						{
							string conditionMessage = testCaseActivity.ConditionMsg ?? "Unknown";
							SkippedMessage = new Skipped($"Skipped [Condition not met: {conditionMessage}].");
						}
					}

					// Both outputs must exist before the error choice below, because the fallback
					// error reads StandardSysErrorOut.
					SetStandardSysOut();
					SetStandardSysErrorOut();

					// Failure and Error can both be set here. WriteXml then writes only the error.
					if (testCaseActivity.Status == ActivityStatus.Failed)
						FailureMessage = new Failure("The test case failed.");
					// An activity error message wins over everything else. Otherwise a failed case
					// with a non-empty error summary gets a generic message, with the summary as
					// CDATA text.
					if (!testCaseActivity.ErrorMessage.IsNullOrEmpty())
						ErrorMessage = new Error(testCaseActivity.ErrorMessage, "");
					else if (!StandardSysErrorOut.IsNullOrEmpty() && testCaseActivity.Status == ActivityStatus.Failed)
						ErrorMessage = new Error("The test case has errors.", StandardSysErrorOut);
				}

                /// <summary>
                /// Walks up from the parent, so the test case's own name is excluded. Each
                /// container or iteration display name is prepended, then the suite name, and the
                /// trailing dot is trimmed. Example: suite S containing folder F containing the
                /// case gives "S.F".
                /// </summary>
                private string BuildClassName()
				{
					var classNameBuilder = new StringBuilder();
					var currentActivity = testCaseActivity.Parent;

					while (currentActivity != null)
					{
						string displayName = null;
                        // An activity that is neither kind adds nothing, but the walk continues
                        // through it to its parent.
                        if(currentActivity is ITestContainerActivity)
						{
                            displayName = ((ITestContainerActivity)currentActivity).FullDisplayName;
						}
						else if (currentActivity is ITestIterableActivity)
						{
							displayName = ((ITestIterableActivity)currentActivity).FullDisplayName;
						}

						if (displayName != null)
							classNameBuilder.Insert(0, displayName + ".");

						currentActivity = currentActivity.Parent;
					}

					classNameBuilder.Insert(0, testSuiteActivity.TestSuiteName + ".");

					return classNameBuilder.ToString().TrimEnd('.');
				}

				private void SetStandardSysOut()
				{
					// Every report item at or above MinimumJUnitReportLevel in the traversal
					// becomes a block. The block is a "---[level] message---" header, each meta
					// info except codeline and loglvl on its own tab-indented line, and a dash
					// line as long as the header.
					var aris = testCaseActivity.Traverse();
					var sb = new StringBuilder();
					foreach (var ari in aris)
					{
						foreach (var ri in ari.ReportItemChildren.OfType<ReportItem>().Where(i => i.Level >= TestReport.MinimumJUnitReportLevel))
						{
							var start = $"---[{ri.Level}] {ri.Message.ToTokenString()}---";
							sb.AppendLine(start);
							ri.MetaInfos.Where(mi => mi.Key != "codeline" && mi.Key != "loglvl").ForAll(mi => sb.AppendLine($"\t[{mi.Key}] {mi.Value}"));
							sb.AppendLine(new string('-', start.Length));
						}
					}

					StandardSysOut = sb.ToString();
				}

				private void SetStandardSysErrorOut()
				{
					// Only the standard error levels at or above the minimum JUnit level are
					// handed to the summary builder.
					StandardSysErrorOut = testCaseActivity.BuildErrorSummary(ReportLevel.StandardErrorValues.Where(rl => rl >= TestReport.MinimumJUnitReportLevel));
				}

				private void SetErrorImagePaths()
				{
					// Uses the same traversal and level filter as the standard output, so every
					// matching item adds one entry, even a null or blank one. WriteXml skips those
					// entries.
					var aris = testCaseActivity.Traverse();
					var list = new List<string>();
					foreach(var ari in aris)
					{
						foreach(var ri in ari.ReportItemChildren.OfType<ReportItem>().Where(i => i.Level >= TestReport.MinimumJUnitReportLevel))
						{
							list.Add(ri.ScreenshotFileName);
						}
					}

					ErrorImagePaths = list;
				}

				private sealed class Error : IXmlWritable
				{
					private readonly string message;
					private readonly string text;

					public Error(string message, string text)
					{
						this.message = message;
						this.text = text;
					}

					public void WriteXml(XmlWriter writer)
					{
						writer.WriteStartElement(elm_error);
						writer.WriteAttributeString(att_message, message);
						// Only null skips the CDATA section. The empty text passed for an activity
						// error message still writes an empty CDATA section.
						if(text != null)
						{
							WriteSafeCData(writer, text);
						}
						writer.WriteEndElement();
					}
				}

				private sealed class Failure : IXmlWritable
				{
					private readonly string message;

					public Failure(string message)
					{
						this.message = message;
					}

					public void WriteXml(XmlWriter writer)
					{
						// A failure element carries only the message attribute and no body.
						writer.WriteStartElement(elm_failure);
						writer.WriteAttributeString(att_message, message);
						writer.WriteEndElement();
					}
				}

				private sealed class Skipped : IXmlWritable
				{
					private readonly string message;

					public Skipped(string message)
					{
						this.message = message;
					}

					public void WriteXml(XmlWriter writer)
					{
						// A skipped element likewise carries only its message attribute.
						writer.WriteStartElement(elm_skipped);
						writer.WriteAttributeString(att_message, message);
						writer.WriteEndElement();
					}
				}

				private readonly TestContainerActivity testCaseActivity;
				private readonly TestCaseNode testCase;
				private readonly TestSuiteActivity testSuiteActivity;
			}

			private readonly RootActivity root;
			private readonly TestSuiteActivity testSuiteActivity;
		}
	}
}
