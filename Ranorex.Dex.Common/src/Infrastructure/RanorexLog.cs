/*
 * Groups log calls by area: each nested class owns one NLog logger with a fixed name, such as
 * Dex.WebApi, and its methods choose the level and message layout. Profiling and operation tracing
 * go to Trace, controller calls to Debug, starts and domain changes to Info, failures to Error.
 */
using System;

using NLog;

using Ranorex.Dex.Common.Dto;

namespace Ranorex.Dex.Infrastructure
{
	/// <summary>
	/// The agent's log, one NLog logger per area.
	/// </summary>
	public static class RanorexLog
	{
		public static class BackgroundTasks
		{
			/// <summary>
			/// Each logger is created once, when its class is first used; the name lets logging
			/// configuration filter each area.
			/// </summary>
			private static readonly Logger logger = LogManager.GetLogger("Dex.BackgroundTasks");

			public static void Started(string operation) => logger.Info("Started: {0}", operation);

			public static void Executed(string message) => logger.Info(message);

			public static void TraceOperation(string message) => logger.Trace(message);

			/// <summary>
			/// The exception is passed as its own argument so NLog can render its details;
			/// operation defaults to empty.
			/// </summary>
			public static void Failed(Exception e, string operation = "") => logger.Error(e, "Failed: {0}", operation);

			public static void FailedWithMessage(string message, string operation) => logger.Error("Failed: {0}: {1}", operation, message);
		}

		public static class WebApi
		{
			private static readonly Logger logger = LogManager.GetLogger("Dex.WebApi");

			public static void ControllerError(Exception e) => logger.Error(e, "Request failed.");

			public static void ControllerInvokedEnter(string controller, string clientId, string method, string message) =>
				logger.Debug("{0}.{1} called by {2} {3}", controller, method, clientId, message);

			/// <summary>
			/// clientId comes before timeMs and method in the parameters, but the message prints
			/// controller.method first.
			/// </summary>
			public static void ControllerInvokedExit(string controller, string clientId, long timeMs, string method, string message) =>
				logger.Debug("{0}.{1} for {2} done in {3} ms {4}", controller, method, clientId, timeMs, message);
		}

		public static class Profiling
		{
			private static readonly Logger logger = LogManager.GetLogger("Dex.Profiling");

			public static void MethodEnter(string method, string message) => logger.Trace("> {0} {1}", method, message);

			public static void MethodExit(string method, string message, long timeMs) => logger.Trace("< {0} {1} ({2} ms)", method, message, timeMs);
		}

		public static class Domain
		{
			private static readonly Logger logger = LogManager.GetLogger("Dex.Domain");

			public static void JobCreated(JobData job) => logger.Info("Job created: {0}", job);

			public static void JobDeleted(JobData job) => logger.Info("Job deleted: {0}", job);

			/// <summary>
			/// Both jobs print through JobData.ToString as id, quoted display name and state, old
			/// first.
			/// </summary>
			public static void JobChanged(JobData old, JobData job) => logger.Info("Job changed: {0} -> {1}", old, job);

			public static void AgentChanged(AgentData old, AgentData agent) => logger.Info("Agent changed: {0} -> {1}", old, agent);
		}

		public static class Configuration
		{
			private static readonly Logger logger = LogManager.GetLogger("Dex.Configuration");

			public static void Error(string source, Exception e, string message) => logger.Error(e, "{0}: {1}", source, message);
		}
	}
}
