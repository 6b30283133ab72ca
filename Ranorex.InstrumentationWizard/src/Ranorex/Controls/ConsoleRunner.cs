/*
 * Runs an instrumentation worker chosen from the command-line options and echoes every message it
 * sends to the console. Run subscribes this object before starting the worker, and ReceiveMessage
 * prints each message with a type prefix, followed by any attached exception.
 */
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

			// Subscribing before Run means messages raised during the run reach ReceiveMessage.
			worker.RegisterSubscriber(this);

			worker.Run ();
		}

		public void ReceiveMessage (Message msg)
		{
			var prefix = String.Empty;
			switch (msg.MessageType) {
				case MessageTypes.Error:
					prefix = "ERROR: "; break;
				case MessageTypes.Info:
					prefix = "INFO: "; break;
				case MessageTypes.Status:
					prefix = "STATUS: "; break;
				case MessageTypes.Success:
					prefix = "SUCCESS: "; break;
				case MessageTypes.Custom:
					// Custom messages use their own type name, so a type "Deploy" prints as
					// "Deploy: text".
					prefix = msg.CustomMessageType + ": "; break;
				case MessageTypes.Warning:
					prefix = "WARNING: "; break;
			}

			Console.WriteLine(prefix + msg.MessageText);

			if (msg.Exception != null) {
				Console.WriteLine(msg.Exception.ToString ());
			}
		}
	}
}
