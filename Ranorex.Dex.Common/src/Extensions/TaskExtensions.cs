using System;
using System.Threading.Tasks;

namespace Ranorex.Dex.Common.Extensions
{
	public static class TaskExtensions
	{
		/// <summary>
		/// Runs the continuation once the task has ended, however it ended.
		/// </summary>
		public static Task Then(this Task task, Action<Task> continuation)
		{
			return task.ContinueWith(continuation);
		}
	}
}
