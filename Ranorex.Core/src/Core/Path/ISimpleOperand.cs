using System.Text;

namespace Ranorex.Core.Path
{
	/// <summary>
	/// Interface for RXPath variables and primary operands
	/// </summary>
	public interface ISimpleOperand
	{
		/// <summary>Gets the string value.</summary>
		/// <param name="node">Node to evaluate operand for</param>
		/// <param name="nodeTestName">Name of the element used in the test</param>
		/// <returns>string value</returns>
		string GetStringValue(Element node, string nodeTestName);
		/// <summary>
		/// Gets a string representation of the operand
		/// </summary>
		/// <param name="resolveVars">Specifies whether variables are to be resolved</param>
		/// <returns>string representation of the operand</returns>
		string ToString(bool resolveVars);
		/// <summary>
		/// Creates a deep copy of this operand
		/// </summary>
		/// <param name="resolveVariables">Replace variables with the values</param>
		/// <param name="newOwner">Owner of the newly created copy</param>
		/// <returns>copied operand</returns>
		ISimpleOperand CreateDeepCopy(bool resolveVariables, RxPath newOwner);
		/// <summary>
		/// Appends an RxPath representation of the operand to the given StringBuilder
		/// </summary>
		/// <param name="sb">StringBuilder to append to</param>
		/// <param name="resolveVars">Specifies whether variables are to be resolved</param>
		void AppendToStringBuilder(StringBuilder sb, bool resolveVars);
	}
}
