/*
 * Checks whether a repository item being dropped carries a configuration different from the
 * current one. For items dropped from inside the application, it also records a drag telemetry
 * event, and it throws when a conflict exists and a feature flag disallows conflicts.
 */
using System;
using Ranorex.Controls.Repository;
using Ranorex.Core;
using static Ranorex.Core.RxTelemetry;
using Ranorex.Core.Testing;
using Ranorex.Libs;

namespace Ranorex.Controls.Telemetry
{
    internal class RanorexConfigurationConflictException : InvalidOperationException
    {
        public RanorexConfigurationConflictException() : base("Could not drop item due to conflicting configuration.") { }
    }
    
	/// <summary>
	/// Provides helper functions when configuration conflicts occur, dealing with telemetry and exceptions. 
	/// </summary>
	internal sealed class ConfigConflictUtil
	{
		public static void ThrowOnDropIfConfigConflicts(RepoClipboardObject i)
		{
			ThrowOnDropIfConfigConflicts(i.ConfigurationContentHash, i.IsDropped);
		}

		static void ThrowOnDropIfConfigConflicts(byte[] hash, bool isDropped)
		{
			// A null hash always counts as a conflict. Otherwise the item's hash must equal the
			// current configuration's content hash byte for byte.
			var conflict = hash != null ? !hash.AsSpan().SequenceEqual(Configuration.Current.GetContentHash()) : true;
			if (isDropped)
			{
				// dragged internally
				Client.Track(Events.AddRepoItem.Event(t: Events.AddRepoItem.Type.SelfCopy, trigger: Events.AddRepoItem.Trigger.DragN, configConflict: conflict));
			}

			if (conflict && FeatureFlags.DisallowConfigurationConflicts)
			{
			    throw new RanorexConfigurationConflictException();
			}
		}
	}
}
