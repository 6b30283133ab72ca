/*
 * Represents an @name operand in an RxPath. Its value is read from the element's attribute text at
 * evaluation time, and it always prints back as @name, whether or not variables are resolved.
 */
using System;
using System.Text;

namespace Ranorex.Core.Path
{
	/// <summary>
	/// An RxPath operand holding the value of an element attribute (@name).
	/// </summary>
	[Serializable]
	public class AttributeValueOperand : ISimpleOperand
	{
		public AttributeValueOperand(string attributeName)
		{
			if (attributeName == null)
				throw new ArgumentNullException("attributeName");
			AttributeName = attributeName;
		}

		public string AttributeName { get; set; }

		public string GetStringValue(Element node, string nodeTestName)
		{
			return node.GetAttributeValueText(AttributeName);
		}

		public override string ToString()
		{
			return ToString(false);
		}

		public string ToString(bool resolveVars)
		{
			return "@" + AttributeName;
		}

		public void AppendToStringBuilder(StringBuilder sb, bool resolveVars)
		{
			sb.Append('@').Append(AttributeName);
		}

		public override bool Equals(object obj)
		{
			var other = obj as AttributeValueOperand;
			// Two operands are equal when their attribute names match exactly and with case, which
			// keeps Equals in line with the name-based hash code.
			return other != null && other.AttributeName == AttributeName;
		}

		public override int GetHashCode()
		{
			return AttributeName.GetHashCode();
		}

		public ISimpleOperand CreateDeepCopy(bool resolveVariables, RxPath newOwner)
		{
			// The operand holds no variables, so the copy is a new instance with the same name.
			return new AttributeValueOperand(AttributeName);
		}
	}
}
