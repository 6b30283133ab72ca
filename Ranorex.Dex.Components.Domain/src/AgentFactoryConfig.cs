/*
 * Mutable settings for agent creation: retention periods for files, report files and temp data, a
 * reconnect timeout and an optional execution directory.
 */
using System;
using Ranorex.Common.Types;

namespace Ranorex.Dex.Components.Domain
{
	public class AgentFactoryConfig : IAgentFactoryConfig
	{
		public TimeSpan SessionReconnectTimeout { get; set; }
		public Opt<AbsoluteDirPath> CustomExecutionDir { get; set; }
		public TimeSpan KeepTempFilesAndFolders { get; set; }
		public TimeSpan KeepFiles { get; set; }
		public TimeSpan KeepReportFiles { get; set; }
	}
}
