/*
 * Evaluates a named node function against an element and returns the result as a string, or null
 * for null() and for index() when the name does not apply. The function name also serves as the
 * operand's text form, equality key and hash.
 */
using System;
using System.Text;

namespace Ranorex.Core.Path
{
    [Serializable]
    public class NodeFuncValueOperand : ISimpleOperand
    {
        /// <summary>
        /// The name is compared case-sensitively against lowercase forms; the path parser
        /// lowercases function names before building this operand.
        /// </summary>
        public NodeFuncValueOperand(string funcName)
        {
            if (funcName == null)
            {
                throw new ArgumentNullException("funcName");
            }
            this.funcName = funcName;
        }
        private string funcName;

        public string FuncName
        {
            get { return funcName; }
            set { funcName = value; }
        }

        /// <summary>
        /// An unknown function name yields an empty string.
        /// </summary>
        public string GetStringValue(Element node, string nodeTestName)
        {
            if (funcName == "text()")
            {
                // A missing innertext becomes an empty string rather than null.
                return (node.GetAttributeValue("innertext") ?? string.Empty).ToString();
            }
            if (funcName == "pos()")
            {
                int position;

                position = node.ChildIndex;

                // A ChildIndex of -1 gives an empty string instead of "-1".
                if (position == -1)
                {
                    return "";
                }

                return position.ToString();
            }
            else if (funcName == "null()")
            {
                return null;
            }
            else if (funcName == "index()")
            {
                // Gives a 1-based position among siblings matching nodeTestName. A lookup result
                // of -1 means there is no parent or no matching position, which becomes 0 here and
                // then null. For example, the third matching sibling has lookup index 2 and
                // returns "3".
                int index = PathUtil.GetChildIndexByName(node, nodeTestName) + 1;
                if (index == 0)
                    return null; // nodeTestName doesn't apply to node at all (/a/'b'{index()='1'})
                return index.ToString();
            }
            else if (funcName == "x()")
            {
                // x() and y() use screen coordinates, while cx() and cy() use client coordinates.
                return node.ScreenRectangle.X.ToString();
            }
            else if (funcName == "cx()")
            {
                return node.ClientRectangle.X.ToString();
            }
            else if (funcName == "y()")
            {
                return node.ScreenRectangle.Y.ToString();
            }
            else if (funcName == "cy()")
            {
                return node.ClientRectangle.Y.ToString();
            }
            else if (funcName == "width()")
            {
                return node.ScreenRectangle.Width.ToString();
            }
            else if (funcName == "height()")
            {
                return node.ScreenRectangle.Height.ToString();
            }
            else if (funcName == "first()")
            {
                // first() and last() return Boolean.ToString output, "True" or "False"; last()
                // reads the parent's child count.
                return (node.ChildIndex == 0).ToString();
            }
            else if (funcName == "last()")
            {
                return (node.ChildIndex == node.Parent.Children.Count - 1).ToString();
            }
            else
            {
                return "";
            }
        }

        public override string ToString()
        {
            return ToString(false);
        }

        public string ToString(bool resolveVars)
        {
            return FuncName;
        }

        public void AppendToStringBuilder(StringBuilder sb, bool resolveVars)
        {
            sb.Append(FuncName);
        }

        public override bool Equals(object obj)
        {
            var otherNode = obj as NodeFuncValueOperand;
            return otherNode != null && otherNode.funcName == funcName;
        }

        public override int GetHashCode()
        {
            return funcName.GetHashCode();
        }


        /// <summary>
        /// Both parameters are ignored, because a function operand has no variables or owner to
        /// carry over.
        /// </summary>
        public ISimpleOperand CreateDeepCopy(bool resolveVariables, RxPath newOwner)
        {
            return new NodeFuncValueOperand(funcName);
        }
    }
}
