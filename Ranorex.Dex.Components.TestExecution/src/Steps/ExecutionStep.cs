/*
 * Defines test execution steps that share one error contract: every step runs through Execute,
 * which reports progress inside the step's interval and turns any thrown exception into a fatal
 * step result. One step checks that a usable Ranorex runtime exists, either shipped in the
 * package's "Runtime" folder or installed with a version compatible with the one reported by the
 * test executable. A packer names the suite's zip after a value computed from the files in the
 * executable's directory.
 */
using System;
using System.IO;
using System.Linq;
using NLog;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Dex.Common;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Common.Util.Math;
using Ranorex.Dex.Localization;
using Ranorex.Dex.Components.TestExecution.Internal.Env;
using static Ranorex.Common.Types.OptCombinators;
using static Ranorex.Common.Validation.GenericValidationExtensions;

namespace Ranorex.Dex.Components.TestExecution.Steps
{
	/// <summary>
	/// Base for steps; subclasses implement ExecuteStep and may throw, since Execute catches
	/// everything.
	/// </summary>
	internal abstract class ExecutionStep : ITestExecutionStep
	{
		protected readonly Interval<MsgProgress> interval;

		protected readonly IDexSystemIO systemIO = BaseServices.SystemIO;
		protected readonly Ranorex.Common.IO.IFileSystemService fileSystem = BaseServices.FileSystem;

		protected readonly Ranorex.Common.Process.IProcessService process = BaseServices.Process;

		protected static readonly Logger logger = LogManager.GetCurrentClassLogger();

		public ExecutionStep(Interval<MsgProgress> interval)
		{
			// Throws at construction when interval is null, so every step has a progress range.
			this.interval = interval.CheckNotNull("interval");
		}

		public TestExecutionStepResult Execute(StepExecutionInformation config, ITaskProgress<JobProgress> p)
		{
			// Progress values logged by the step (0 to 100) are reported through this logger
			// against the step's interval.
			var progress = new ProgressLogger(interval, p);

			try
			{
				return ExecuteStep(config, progress);
			}
			catch (Exception e)
			{
				logger.Error(e);
				// Any exception is logged and returned as a Fatal result carrying the same config,
				// so Execute itself does not throw for step failures.
				return new TestExecutionStepResult(Result.Fatal(e), config);
			}
		}

		protected abstract TestExecutionStepResult ExecuteStep(StepExecutionInformation config, ProgressLogger progress);
	}

	internal sealed class ValidateRuntimeStep : ExecutionStep
	{
		private readonly string testExecutionArguments;
		private readonly ISimpleProcessOutputReader processOutput;

		public ValidateRuntimeStep(string testExecutionArguments, ISimpleProcessOutputReader processOutput, Interval<MsgProgress> interval) : base(interval)
		{
			this.testExecutionArguments = testExecutionArguments;
			this.processOutput = processOutput;
		}

		protected override TestExecutionStepResult ExecuteStep(StepExecutionInformation config, ProgressLogger progress)
		{
			// Check if package is self-contained and comes with runtime
			progress.Log("Validating Ranorex runtime...", 0);
			// A bundled "Runtime" folder short-circuits all version checks.
			if (PackageContainsRuntime(config.TestExecutionPackage))
			{
				progress.Log("Ranorex runtime deployed with package.", 100);
				return new TestExecutionStepResult(Result.Success(String.Format(ClientDomainMsg.TestExecutionStep3of6A1, ClientDomainMsg.RuntimeInPackage)), config);
			}

			var testPackageDirectory = AbsoluteDirPath.FromString(config.TestExecutionPackage);
			// If the needed version cannot be found (unparsable arguments, no executable, process
			// failure or unparsable output) the result is Error; an incompatible installation is
			// Fatal instead, from Validate.
			return GetVersionFromExecutable(testPackageDirectory).Map(neededVersion => Validate(config, progress, neededVersion)).UnwrapOrElse(() => new TestExecutionStepResult(Result.Error(ClientDomainMsg.RanorexRuntimeError, ClientDomainMsg.FailedRuntimeValidation), config));
		}

		private TestExecutionStepResult Validate(StepExecutionInformation config, ProgressLogger progress, Version neededVersion)
		{
			var installedList = systemIO.InstalledRanorexVersions().ToList();
			if (!ContainsEqualMinor(installedList, neededVersion))
			{
				var message = GetRuntimeErrorMessage(neededVersion, installedList);
				return new TestExecutionStepResult(Result.Fatal(ClientDomainMsg.RanorexRuntimeError, message), config);
			}

			progress.Log($"Ranorex runtime validated. {installedList.ToSetString()}", 100);
			return new TestExecutionStepResult(Result.Success(String.Format(ClientDomainMsg.TestExecutionStep3of6A1, installedList.ToSetString())), config);
		}

		private Opt<Version> GetVersionFromExecutable(AbsoluteDirPath testPackageDirectory)
		{
			// Resolves the executable named in the test arguments inside the package folder,
			// checks it exists, and asks it for its version with /rx_simpleversion.
			return TestExecutionArguments.FromString(testExecutionArguments).Map(f => AbsoluteFilePath.WithPath(testPackageDirectory).AndFile(f.Executable)).Map(f => { if (!fileSystem.File.Exists(f)) return null; return f; }).AndThen(f => Run(f, "/rx_simpleversion"));
		}

		private Opt<Version> Run(AbsoluteFilePath f, string arg)
		{
			try
			{
				// Output is parsed with Version.Parse; a parse failure throws and is logged,
				// giving None after the catch.
				return processOutput.TryRunAndRead(f, arg, TimeSpan.FromSeconds(3)).Map(s => Version.Parse(s));
			}
			catch (Exception e)
			{
				logger.Error(e);
			}

			return Opt<Version>.None;
		}

		private bool PackageContainsRuntime(string extractedPackage)
		{
			var runtimeInPackage = AbsoluteDirPath.FromString(extractedPackage) / DirName.FromString("Runtime");
			return this.fileSystem.Directory.Exists(runtimeInPackage);
		}

		private static bool ContainsEqualMinor(System.Collections.Generic.List<Version> installedVersions, Version v)
		{
			// Compatible means same major and an equal-or-later minor.build; for needed 9.3.2,
			// installed 9.3.4 and 9.4.0 match while 9.3.1 and 10.0.0 do not.
			return installedVersions.Any(i => i.Major == v.Major && (i.Minor > v.Minor || i.Minor == v.Minor && i.Build >= v.Build));
		}

		private static string GetRuntimeErrorMessage(Version fileVersion, System.Collections.Generic.List<Version> installedVersions)
		{
			// Picks the message by how many versions are installed: none, exactly one, or a set
			// listing.
			switch (installedVersions.Count)
			{
				case 0:
					return String.Format(ClientDomainMsg.NoRuntimeInstalled1A, fileVersion.ToString());
				case 1:
					return String.Format(ClientDomainMsg.OneRuntimeInstalled2A, fileVersion.ToString(), installedVersions.First().ToString());
				default:
					return String.Format(ClientDomainMsg.MultipleRuntimeInstalled2A, fileVersion.ToString(), installedVersions.ToSetString());
			}
		}
	}

	/// <summary>
	/// Packer whose zip file name comes from the contents of the executable's output folder.
	/// </summary>
	internal sealed class ContentHashPacker : TestSuitePacker
	{
		public ContentHashPacker(AbsoluteFilePath executable, Interval<MsgProgress> interval, Ranorex.Common.IO.IFileSystemService fileSystem, IArchiveIO archive, Ranorex.Common.Network.INetworkService network) : base(executable, interval, fileSystem, archive, network)
		{
		}

		protected override Opt<FileName> CreateNewZipName()
		{
			AbsoluteDirPath outputDir = executable.Directory;
			var files = GetFiles(outputDir);

			// The value returned by FolderHash.FileWriteTime over those files becomes
			// "{value}.zip"; if it yields no value, no name is produced.
			return FolderHash.FileWriteTime(outputDir, files).Map(h => FileName.FromString(h + ".zip"));
		}
	}
}
