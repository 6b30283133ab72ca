using System;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Messaging;
using Ranorex.Controls.Instrumentation.Workers;

namespace Ranorex.Controls
{
	class ConsoleRunner : IMessageSubscriber
	{
		public void Run (CommonOptions options)
		{
			var worker = WorkerFactory.CreateWorker(options);

			worker.RegisterSubscriber(this);

			worker.Run ();
		}

		public void ReceiveMessage (Message msg)
		{
			var prefix = String.Empty;
			// Any other message type leaves the prefix empty, so the text is printed unprefixed.
			switch (msg.MessageType) {
				case MessageTypes.ERROR:
					prefix = "ERROR: "; break;
				case MessageTypes.INFO:
					prefix = "INFO: "; break;
				case MessageTypes.STATUS:
					prefix = "STATUS: "; break;
				case MessageTypes.SUCCESS:
					prefix = "SUCCESS: "; break;
				case MessageTypes.USER:
					// User messages carry their own kind name, printed as the prefix in place of a
					// fixed label.
					prefix = msg.CustomMessageType + ": "; break;
				case MessageTypes.WARNING:
					prefix = "WARNING: "; break;
			}

			Console.WriteLine(prefix + msg.MessageText);

			// The exception follows on its own line, with its stack trace from ToString.
			if (msg.Exception != null) {
				Console.WriteLine(msg.Exception.ToString ());
			}
		}
	}
}
