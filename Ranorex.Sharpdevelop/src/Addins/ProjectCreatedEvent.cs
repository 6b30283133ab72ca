using Ranorex.Common.Prism;

namespace Ranorex.Addins
{
	/// <summary>
	/// Published on the event aggregator when a solution or project was created; the tutorial pad shows the first steps
	/// for the kind of project the user created.
	/// </summary>
	public class ProjectCreatedEvent : PubSubEvent<ProjectCreatedEvent.ProjectCreatedEventArgs>
	{
		public enum Type
		{
			CrossTechnological,
			Desktop,
			Mobile,
			Web
		}

		public enum Source
		{
			User,
			Studio50Patch
		}

		public class ProjectCreatedEventArgs
		{
			public ProjectCreatedEventArgs(Type type, Source source)
			{
				Type = type;
				Source = source;
			}

			public Type Type { get; }

			public Source Source { get; }
		}
	}
}
