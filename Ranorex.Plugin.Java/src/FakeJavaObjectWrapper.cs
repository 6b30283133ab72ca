namespace Ranorex.Plugin
{
	/// <summary>
	/// Needed to fake java objects in certain places. E.g. ParentArrayItem must be
	/// a JavaObject, but we don't know how to retrieve this object so we'll just
	/// fake it. The Equals methods must behave nicely to avoid stack overflows due
	/// to the ParentArrayItem usually pointing to itself.
	/// </summary>
	internal class FakeJavaObjectWrapper
	{
		private readonly string toStringValue;
		
		public FakeJavaObjectWrapper(string value)
		{
			this.toStringValue = value;
		}
		
		/// <summary>
		/// Compares by display string; a real wrapper is matched by its remote toString, and any
		/// failure there counts as unequal.
		/// </summary>
		public override bool Equals(object obj)
		{
			var fakejow = obj as FakeJavaObjectWrapper;
			if (fakejow != null)
				return fakejow.toStringValue == toStringValue;
			
			var jow = obj as JavaObjectWrapper;
			bool success;
			if (jow != null)
				try {
					success = jow.ToString() == toStringValue;
				} catch {
					success = false;
				}
			else
				return false;
				
			return success;
		}
		
		public override int GetHashCode()
		{
			// The hash is consistent only among fakes; a fake equal to a real wrapper usually has
			// a different hash, so mixed keys in hash collections do not match.
			return toStringValue.GetHashCode();
		}
		
		public override string ToString()
		{
			return toStringValue;			
		}
	}
}
