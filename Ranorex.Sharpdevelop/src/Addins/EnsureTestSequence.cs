/*
 * Adds a newly created test suite file to its project's test sequence when run from a file
 * template. Run reads the project's existing sequence, builds one from every test suite in the
 * project when that sequence is empty, appends an enabled entry for the new suite and writes the
 * result back. Any failure is logged and shown to the user instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.Core;
using ICSharpCode.Core.Services;
using ICSharpCode.SharpDevelop.Internal.Templates;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Common.Extensions;
using Ranorex.Core.Testing;
using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{
	/// <summary>
	/// Command that ensures that the testsuite is contained by a test sequence.
	/// </summary>
	public sealed class EnsureTestSequence : AbstractCommand
	{
		private readonly IMessageService messageService;

		private readonly ILoggingService loggingService;

		/// <summary>Initializes a new instance of the <see cref="T:Ranorex.Addins.EnsureTestSequence" /> class.</summary>
		public EnsureTestSequence()
			: this(ServiceManager.Instance.MessageService, ServiceManager.Instance.LoggingService)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="T:Ranorex.Addins.EnsureTestSequence" /> class.</summary>
		/// <param name="messageService">The message service.</param>
		/// <param name="loggingService">The logging service.</param>
		public EnsureTestSequence(IMessageService messageService, ILoggingService loggingService)
		{
			this.messageService = messageService;
			this.loggingService = loggingService;
		}

		/// <inheritdoc />
		public override void Run()
		{
			try
			{
				// The command needs its Owner to be the template options of the file being
				// created; any other owner throws, and the catch below reports it.
				FileTemplateOptions fileTemplateOptions = Owner as FileTemplateOptions;
				if (fileTemplateOptions == null)
				{
					throw new InvalidOperationException("Type of Owner has to be FileTemplateOptions!");
				}
				IEnumerable<TestSuiteRunParameters> enumerable = RxTestingUtil.GetTestSequence(fileTemplateOptions.Project);
				if (enumerable.IsEmpty())
				{
					enumerable = CreateTestSequence(fileTemplateOptions.Project);
				}
				// The new suite's entry is always appended last. It is enabled, named after the
				// suite and bound to the suite's selected run configuration.
				enumerable = enumerable.Concat((IEnumerable<TestSuiteRunParameters>)new TestSuiteRunParameters[1] { CreateTestSuiteRunParameters(CreateTestSuite(fileTemplateOptions.FileName)) });
				RxTestingUtil.UpdateTestSequence(fileTemplateOptions.Project, enumerable);
			}
			catch (Exception ex)
			{
				DisplayError(ex);
			}
		}

		/// <summary>
		/// Each project test suite is deserialized from disk and mapped to an enabled entry with
		/// its selected run configuration; the LINQ query is deferred, so the files are read only
		/// when the sequence is enumerated.
		/// </summary>
		private IEnumerable<TestSuiteRunParameters> CreateTestSequence(IProject project)
		{
			loggingService.Info($"Create default run configuration file for each test suite in {project}");
			return from testSuite in (from fpi in project.GetTestSuites()
									  select TestSuite.DeserializationHelper.CreateFromFile(fpi.FileName))
				   select new TestSuiteRunParameters(true, testSuite.Name, testSuite.SelectedRunConfig.Name);
		}

		private TestSuiteRunParameters CreateTestSuiteRunParameters(TestSuite testSuite)
		{
			return new TestSuiteRunParameters(true, testSuite.Name, testSuite.SelectedRunConfig.Name);
		}

		private TestSuite CreateTestSuite(FileName testSuiteFileName)
		{
			return TestSuite.DeserializationHelper.CreateFromFile(testSuiteFileName.ToString());
		}

		private void DisplayError(Exception ex)
		{
			loggingService.Error((object)null, ex);
			messageService.ShowError(ex.Message);
		}
	}
}
