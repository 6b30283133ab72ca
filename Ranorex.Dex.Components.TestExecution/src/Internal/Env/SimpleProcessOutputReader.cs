using System;
using NLog;
using Ranorex.Common.Process;
using Ranorex.Common.Types;
using System.Collections.Generic;

namespace Ranorex.Dex.Components.TestExecution.Internal.Env
{
	internal sealed class SimpleProcessOutputReader : ISimpleProcessOutputReader
	{
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		public Opt<string> TryRunAndRead(AbsoluteFilePath exe, string args, TimeSpan timeout)
		{
			try
			{
				//The ProcessRunner class from Ranorex must be used here. Using the normal System.Diagnostics.Process.Run() is
				//not sufficient as it swallows the exceptions that ProcessRunner.RunShortProcess throws (after a timeout).
				var processRunner = new ProcessRunner(exe.Value, args);
				processRunner.RunShortProcess(false, timeout, new List<string>());

				return Opt.From(processRunner.ProcessRunOutput);
			}
			catch (Exception x)
			{
				logger.Error(x);
				return Opt<string>.None;
			}
		}
	}
}
