/*
 * Batches and delays the parser's per-file updates, then raises ParseInformationsUpdated once per
 * batch. Each update replaces the queued entry for its file, cancels the pending background job
 * and enqueues a new one. So a burst of edits ends in a single run after a 500 ms wait. The run
 * waits again while the code generator is busy. It then takes the queue's contents and raises the
 * event if a solution is open. The lock on parserInfoQueue guards both the queue and currentJob.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Core;
using Ranorex.Libs.Threading;
using System;
using System.Collections.Generic;

namespace Ranorex.Sharpdevelop
{
	internal static class SmartParserUpdateService
	{
		private static readonly IDictionary<string, ParseInformationEventArgs> parserInfoQueue;
		static BackgroundJobQueueWorker worker;
		static BackgroundJobContext currentJob;

		public static event EventHandler<SmartParseInformationEventArgs> ParseInformationsUpdated;

		static SmartParserUpdateService()
		{
			parserInfoQueue = new Dictionary<string, ParseInformationEventArgs>();
			parserInfoQueue.Clear();

			WorkbenchSingleton.WorkbenchUnloaded += WorkbenchSingleton_WorkbenchUnloaded;
			ParserService.ParseInformationUpdated += ParserService_ParseInformationUpdated;
		}

		private static void InitWorker()
		{
			if (worker == null)
			{
				worker = new BackgroundJobQueueWorker("SmartParserUpdateService");
			}
		}

		private static void CancelCurrentJob()
		{
			lock (parserInfoQueue)
			{
				if (currentJob != null)
				{
					currentJob.Cancel();
				}
			}
		}

		static void WorkbenchSingleton_WorkbenchUnloaded(object sender, EventArgs e)
		{
			CancelCurrentJob();
		}

		private static void ParserService_ParseInformationUpdated(object sender, ParseInformationEventArgs e)
		{
			InitWorker();
			
			lock (parserInfoQueue)
			{
				// Monitor locks are reentrant, so the nested lock in CancelCurrentJob does not
				// block; cancelling here restarts the delay on each new update.
				CancelCurrentJob();

				// Removing first keeps only the newest arguments per file; Dictionary.Add would
				// throw on an existing key.
				if (parserInfoQueue.ContainsKey(e.FileName))
				{
					// mark queue entry as [out of date]: remove!
					parserInfoQueue.Remove(e.FileName);
				}

				// enqueue file for updated parse informations
				parserInfoQueue.Add(e.FileName, e);

				currentJob = worker.Enqueue(OnUpdateParseInfo);
			}
		}

		private static void OnUpdateParseInfo(BackgroundJobContext context)
		{
			// This wait is the window in which a newer update cancels this job.
			Ranorex.Libs.Threading.ThreadOps.TracedSleep(500);

			if (context.Canceled)
			{
				return;
			}

			lock (parserInfoQueue)
			{
				// While the generator is busy, the job is replaced by a fresh one that waits
				// another 500 ms before retrying.
				if (RecRepoCodeGenerator.Instance.Busy)
				{
					CancelCurrentJob();
					currentJob = worker.Enqueue(OnUpdateParseInfo);
					return;
                }
			}

			if(context.Canceled)
			{
				return;
			}

			// The queue is copied and cleared under the lock, so handlers run outside it and new
			// updates can queue meanwhile.
			var queueCopy = new IndexedDictionary<string, ParseInformationEventArgs>();
			lock (parserInfoQueue)
			{
				if (parserInfoQueue.Count > 0)
				{
					// copy all parser infos from queue and clear queue
					queueCopy.AddRange(parserInfoQueue);
					parserInfoQueue.Clear();
				}
				else
				{
					// queue empty
					return;
				}
			}

			try
			{
				// Without an open solution the batch is dropped, since it has already left the
				// queue.
				if (ProjectService.OpenSolution != null)
				{
					OnParseInformationsUpdated(queueCopy);
				}
			}
			catch (Exception e)
			{
				MessageService.ShowException(e);
			}
		}

		private static void OnParseInformationsUpdated(IndexedDictionary<string, ParseInformationEventArgs> queueCopy)
		{
			try
			{
				// Handler errors are only logged, while other failures in the job are shown to the
				// user.
				if (ParseInformationsUpdated != null)
				{
					ParseInformationsUpdated(null, new SmartParseInformationEventArgs(queueCopy));
				}
			}
			catch (Exception e)
			{
				LoggingService.Error(e);
			}
		}
	}

	/// <summary>
	/// Carries one batch, with the newest parse result per file name, to ParseInformationsUpdated
	/// handlers.
	/// </summary>
	class SmartParseInformationEventArgs : EventArgs
	{
		public SmartParseInformationEventArgs(IDictionary<string, ParseInformationEventArgs> parserInfos)
		{
			ParserInfos = parserInfos;
		}

		public IDictionary<string, ParseInformationEventArgs> ParserInfos { get; private set; }
	}
}
