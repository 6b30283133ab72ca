using System;
using System.Text;

namespace Ranorex.Core.Path
{
	/// <summary>
	/// Interface for RXPath predicates
	/// </summary>
	public interface IPredicate
	{
		/// <summary>
		/// Evaluates the predicate for the given node
		/// </summary>
		/// <param name="node">Node the test is executed on</param>
		/// <param name="nodeTestName">Name of the element used in the test</param>
		/// <param name="resultSetIndex">Current index in the element result set</param>
		/// <returns>true if the element has matched the predicate</returns>
		bool Evaluate(Element node, string nodeTestName, int resultSetIndex);
		/// <summary>
		/// String representation of the predicate
		/// </summary>
		/// <param name="resolveVars">Replace variables with their values</param>
		/// <returns>String representation of the predicate</returns>		
		string ToString(bool resolveVars);
		/// <summary>
		/// AppendToStringBuilder
		/// </summary>
		/// <param name="sb">sb</param>
		/// <param name="resolveVars">resolveVars</param>
		void AppendToStringBuilder(StringBuilder sb, bool resolveVars);
		/// <summary>Determines whether the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>.</summary>
		/// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
		/// <param name="obj">Object to compare</param>
		bool Equals(object obj);
		/// <summary>Serves as a hash function for a particular type. </summary>
		/// <returns>A hash code for the current <see cref="T:System.Object"></see>.</returns>
		int GetHashCode();
		/// <summary>
		/// Creates an exact copy of this predicate
		/// </summary>
		/// <param name="resolveVariables">indicates whether to replace variables with their values</param>
		/// <param name="newOwner">new owner of the created copy</param>
		/// <returns>copied predicate</returns>
		IPredicate CreateDeepCopy(bool resolveVariables, RxPath newOwner);
	}
}
