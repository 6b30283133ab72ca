/*
 * Sends each NLog event into an AvalonEdit text document shown in the UI, newest entry at the top,
 * and keeps the document bounded in size. Write renders the event on a pool thread, then applies
 * the insert on the dispatcher's thread, where the document may be changed.
 */
using System;
using System.Linq;
using System.Windows.Threading;
using ICSharpCode.AvalonEdit.Document;
using NLog;
using NLog.Targets;
using Ranorex.Common.Validation;

namespace Ranorex.Dex.Client.Agent
{
	internal sealed class TextDocumentLogTarget : TargetWithLayout
	{
		private const int MaxLogLength = 20000;
		private const double CropAmmountPercentage = 0.2;

		private readonly TextDocument target;
		private readonly Dispatcher dispatcher;

		public TextDocumentLogTarget(TextDocument target, Dispatcher dispatcher)
		{
			this.target = target.CheckNotNull("target");
			this.dispatcher = dispatcher.CheckNotNull("dispatcher");
		}

		protected override void Write(LogEventInfo logEvent)
		{
			System.Threading.Tasks.Task.Run(() =>
			{
				var rendered = Layout.Render(logEvent);

				var updateAction = new Action(() => AddLogEntry(rendered));

				if (dispatcher.CheckAccess())
				{
					updateAction();
				}
				else
				{
					dispatcher.Invoke(updateAction);
				}
			});
		}

		private void AddLogEntry(string text)
		{
			using (target.RunUpdate())
			{
				target.Insert(0, text + Environment.NewLine);
				CropLogToMaxSize();
			}
		}

		/// <summary>
		/// Once the document passes 20000 lines, it is cut back to 20000 - 4000 = 16000 lines by
		/// dropping the oldest entries at the bottom. For example, at 20001 lines everything from
		/// line index 16000 to the end is removed.
		/// </summary>
		private void CropLogToMaxSize()
		{
			if (target.Lines.Count <= MaxLogLength) return;

			var remove = MaxLogLength - (int)(MaxLogLength * CropAmmountPercentage);

			target.GetOffset(remove, 0);
			var endOfRemoval = target.Lines[remove].Offset;

			var endOfText = target.Lines.Last().EndOffset;


			target.Remove(endOfRemoval, endOfText - endOfRemoval);
		}
	}
}
