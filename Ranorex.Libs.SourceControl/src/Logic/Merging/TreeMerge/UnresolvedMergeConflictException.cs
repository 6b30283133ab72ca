/*
 * Thrown when a diff item cannot accept the resolution a resolver returned for its conflict. It
 * carries both the resolution and the conflict, and its message names them. The protected
 * constructor supports the Serializable attribute.
 */
using System;
using System.Runtime.Serialization;

namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
	[Serializable]
	public class UnresolvedMergeConflictException<T> : Exception
	{
		public ConflictResolution Resolution { get; }
		public MergeConflict<T> Conflict { get; }

		public UnresolvedMergeConflictException() { }
		public UnresolvedMergeConflictException(string message) : base(message) { }
		public UnresolvedMergeConflictException(string message, Exception innerException) : base(message, innerException) { }

		public UnresolvedMergeConflictException(ConflictResolution resolution, MergeConflict<T> conflict)
			: base(string.Format("Resolution {0} for {1} caused an unresolvable conflict", resolution, conflict))
		{
			Resolution = resolution;
			Conflict = conflict;
		}

		protected UnresolvedMergeConflictException(SerializationInfo info, StreamingContext context)
			: base(info, context) { }
	}
}
