namespace Ranorex.Core.Path
{
	/// <summary>Path token type</summary>
	public enum PathTokenType
	{
        /// <summary>Invalid token</summary>
        Invalid = 0,
        /// <summary>End</summary>
        End = -1,
        /// <summary>Token not parsed</summary>
        NonParsed = -2,
        /// <summary>Identifier token</summary>
        Id = (int)';',
        /// <summary>String literal token</summary>
        StringLiteral = (int)'(',
        /// <summary>Integer token</summary>
        Integer = (int)'>',
        /// <summary>Double token</summary>
        Double = (int)'D',
        /// <summary>FuncId token</summary>
        FuncId = (int)'E',
        /// <summary>VarId token</summary>
        VarId = (int)'@',
        /// <summary>Separator token</summary>
        Sep = (int)'\'',
        /// <summary>Axis separator token</summary>
        AxisSep = (int)'6',
        /// <summary>Attribute prefix token</summary>
        AttributePrefix = (int)'<',
        /// <summary>Open bracket token</summary>
        LBracket = (int)'9',
        /// <summary>Close bracket token</summary>
        RBracket = (int)':',
        /// <summary>Left brace token</summary>
		LBrace = (int)'B',
		/// <summary>Right brace token</summary>
		RBrace = (int)'C',
        /// <summary>Strong operator token</summary>
        StrongOp = (int)'A',
        /// <summary>Weak operator token</summary>
        WeakOp = (int)'=',
        /// <summary>Node test node token</summary>
        NodeTestNode = (int)'8',
        /// <summary>Axis self token</summary>
        AxisSelf = (int)',',
        /// <summary>Axis child token</summary>
        AxisChild = (int)'.',
        /// <summary>Axis parent token</summary>
        AxisParent = (int)'-',
        /// <summary>Axis descendant token</summary>
        AxisDesc = (int)'0',
        /// <summary>Axis descendant or child token</summary>
        AxisDescOrSelf = (int)'1',
        /// <summary>Axis precedence sibling token</summary>
        AxisPrecSibling = (int)'4',
        /// <summary>Axis follow sibling token</summary>
        AxisFollowSibling = (int)'5',
        /// <summary>Axis ancestor token</summary>
        AxisAncestor = (int)'2',
        /// <summary>Axis ancestor or self token</summary>
        AxisAncestorOrSelf = (int)' ',
        /// <summary>Step all values</summary>
        StepAll = (int)'7',
        /// <summary>Step self token</summary>
        StepSelf = (int)'*',
        /// <summary>Step parent token</summary>
        StepParent = (int)'+',
        /// <summary>Concatenation operator token</summary>
        ConcatOp = (int)'F',
        /// <summary>Full text prefix</summary>
        FullTextPrefix = (int)')',
        /// <summary>Optional step suffix</summary>
        OptionalStepSuffix = (int)')',
		/// <summary>Unique id prefix</summary>
		UidPrefix = (int)'?'
	}
}
