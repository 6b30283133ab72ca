using System;
namespace Ranorex.Controls
{
	/// <summary>
	/// This class holds a reference to a bindable property wrapper and allows us to show unaccessible properties.
	/// </summary>
	internal class BindablePropertyValueWrapper
	{
		internal BindablePropertyValueWrapper(BindablePropertyWrapper owner)
		{
			// Owner must not be null, because Equals and GetHashCode dereference it.
			Owner = owner;
		}
		
		/// <summary>
		/// Gets the owner of this BindablePropertyValueWrapper,
		/// i.e. the BindablePropertyWrapper which represents this databinding.
		/// </summary>
		/// <value>The owner.</value>
		internal BindablePropertyWrapper Owner { get; private set; }

		/// <summary>
		/// Determines whether the specified obj has the same owner and binding value as this instance.
		/// </summary>
		/// <param name="obj">The object to compare to this instance.</param>
		/// <returns>true, if they match.</returns>
		public override bool Equals(object obj)
		{
			var bpvw = obj as BindablePropertyValueWrapper;
			if(bpvw == null || !Owner.Equals(bpvw.Owner))
				return false;
			var first = Owner.DisplayValue;
			var second = bpvw.Owner.DisplayValue;
			// Equal when both DisplayValues are the same reference, including both null; otherwise
			// first.Equals(second) decides.
			return ReferenceEquals(first,second) || (first != null && first.Equals(second));
		}
		
		/// <summary>
		/// Calculates the hashcode for this instance, using the owner as hash.
		/// </summary>
		/// <returns>The hashcode.</returns>
		public override int GetHashCode()
		{
			// Hashing only the owner stays consistent with Equals, since equal instances always
			// share an owner.
			return Owner.GetHashCode();
		}
	}
}
