/*
 * Represents one step of a parsed path: an axis, a node test with an optional name and optional
 * flag, and an ordered list of predicates. A step is built either from plain values or from a
 * parse tree whose first three children hold the axis, the node test and the predicate list.
 * BuildPredicate and GetOperandFromTree walk the predicate subtrees recursively, producing
 * boolean, comparison or empty predicates whose operands are constants, regexes, variables, node
 * functions, attributes or concatenations. The same fields drive equality, hashing, text rendering
 * and deep copying. Variable operands receive the owning path, which is passed down through every
 * builder.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Antlr.Runtime.Tree;


namespace Ranorex.Core.Path
{
    [Serializable]
    public class LocationStep
    {
        /// <summary>
        /// Parse-tree token type numbers that BuildConcatOperand compares against child node types
        /// to tell string atoms from variable atoms; a child of any other type is skipped.
        /// </summary>
        private const int AtomStringTokenType = 40;
        private const int AtomVarTokenType = 64;

        /// <summary>
        /// Neither owner nor predicates may be null. The given predicate list is stored as is, so
        /// later changes the caller makes to that list show up in this step.
        /// </summary>
        internal LocationStep(
            Axis axis,
            NodeTest nodeTest,
            string nodeTestName,
            bool optional,
            RxPath owner,
            IList<IPredicate> predicates)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");

            if (predicates == null)
                throw new ArgumentNullException("predicates");


            NodeTest = nodeTest;
            Axis = axis;
            NodeTestName = nodeTestName;
            Predicates = predicates;
            Optional = optional;
        }

        /// <summary>
        /// Supplies a fresh empty list, which CreateDeepCopy then fills with copied predicates.
        /// </summary>
        internal LocationStep(
            Axis axis,
            NodeTest nodeTest,
            string nodeTestName,
            bool optional,
            RxPath owner)
            : this(axis, nodeTest, nodeTestName, optional, owner,
            new List<IPredicate>())
        {
        }


        /// <summary>
        /// Child 0 holds the axis text and child 1 the node test text, both parsed
        /// case-insensitively; text that matches no enum member makes Enum.Parse throw.
        /// </summary>
        internal LocationStep(ITree stepTree, RxPath owner)
        {
            Axis = (Axis)Enum.Parse(typeof(Axis), stepTree.GetChild(0).Text, true);
            NodeTest = (NodeTest)Enum.Parse(typeof(NodeTest), stepTree.GetChild(1).Text, true);

            // The optional-name test is folded into Name plus the Optional flag, and the name is
            // lowercased. For example, NODETEST_NAME_OPTIONAL with name child "Button" gives
            // NodeTest Name, NodeTestName "button" and Optional true.
            if (NodeTest == NodeTest.Name || NodeTest == NodeTest.NODETEST_NAME_OPTIONAL)
            {
                NodeTestName = stepTree.GetChild(1).GetChild(0).Text.ToLowerInvariant();
                Optional = NodeTest == NodeTest.NODETEST_NAME_OPTIONAL;
                NodeTest = NodeTest.Name;
            }
            else if (NodeTest == NodeTest.NODETEST_NAME_ALL_OPTIONAL)
            {
                NodeTest = NodeTest.NameAll;
                Optional = true;
            }

            // The third child, when present, holds one subtree per bracketed predicate. When it is
            // absent, the step gets an empty list.
            var predicatesTree = stepTree.GetChild(2);
            if (predicatesTree != null)
            {
                Predicates = new List<IPredicate>(predicatesTree.ChildCount);
                for (int child = 0; child < predicatesTree.ChildCount; child++)
                {
                    // Only the first predicate is flagged as first. That flag makes an OP_INDEX
                    // there become Index, while the same operator in any later predicate becomes
                    // RawIndex.
                    Predicates.Add(BuildPredicate(predicatesTree.GetChild(child), owner, child == 0));
                }
                return;
            }

            Predicates = new List<IPredicate>(0);
        }

        
        public NodeTest NodeTest { get; set; }
        public Axis Axis { get; set; }
        public string NodeTestName { get; set; }
        public bool Optional { get; set; }
        public readonly IList<IPredicate> Predicates;


        public override bool Equals(object obj)
        {
            if ((object)this == obj)
                return true;

            LocationStep ls = obj as LocationStep;
            if (ls != null)
            {
                // The node test name matters only for Name tests. Predicates are compared pairwise
                // in order, so the same predicates in a different order make two steps unequal.
                if (NodeTest != ls.NodeTest || Axis != ls.Axis ||
                    Optional != ls.Optional || Predicates.Count != ls.Predicates.Count)
                    return false;
                if ( NodeTest == NodeTest.Name && NodeTestName != ls.NodeTestName)
                    return false;

                for (int i = 0; i < Predicates.Count; i++)
                {
                    var lPred1 = Predicates[i];
                    var lPred2 = ls.Predicates[i];
                    if (!lPred1.Equals(lPred2))
                        return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// The enum values are scaled and combined with XOR. Next come either the name's hash or,
        /// for an empty name, a fixed constant for NameAll or TypeNode, and then the predicate
        /// count. Each predicate adds 31 times its own hash, and overflow wraps. For example, a
        /// NameAll step with an empty name and no predicates hashes to (int)NodeTest*53 ^
        /// (int)Axis*871 ^ 881.
        /// </summary>
        public override int GetHashCode()
        {
            int hashcode = 0;
            hashcode ^= (int)NodeTest * 53;
            hashcode ^= (int)Axis * 871;
            if (string.IsNullOrEmpty(NodeTestName))
            {
                switch (NodeTest)
                {
                    case NodeTest.NameAll:
                        hashcode ^= 881;
                        break;
                    case NodeTest.TypeNode:
                        hashcode ^= 882;
                        break;
                }
            }
            else hashcode ^= NodeTestName.GetHashCode();

            hashcode ^= Predicates.Count * 15793;

            foreach (IPredicate predicate in Predicates)
            {
                hashcode += 31 * predicate.GetHashCode();
            }

            return hashcode;
        }

        /// <summary>
        /// Leaves variables unresolved by passing false to ToStringInternal.
        /// </summary>
        public override string ToString() // returns a string with curly vars!
        {
            return ToStringInternal(false);
        }

        internal string ToStringInternal(bool resolveVars)
        {
            var sb = new StringBuilder();
            AppendToStringBuilder(sb, resolveVars);
            return sb.ToString();
        }

        // String representation
        internal void AppendToStringBuilder(StringBuilder sb, bool resolveVars) // resolveVars: resolve curly
        {
            // skipNodetest is set when the abbreviated form already implies the node test, so
            // node() is not written a second time. For example, Parent with TypeNode gives "..",
            // Self with TypeNode gives ".", and DescendantOrSelf with TypeNode writes nothing.
            // Child with a name test writes no axis prefix at all.
            bool skipNodetest = false;
            if (Axis == Axis.Child)
            {
                if(NodeTest == NodeTest.TypeText || NodeTest == NodeTest.TypeNode)
                {
                    sb.Append("child::");
                }
                else
                {
                    skipNodetest = true;
                }
            }
            else if (Axis == Axis.Ancestor)
                sb.Append("ancestor::");
            else if (Axis == Axis.Descendant)
                sb.Append("descendant::");
            else if (Axis == Axis.DescendantOrSelf)
            {
                if (NodeTest == NodeTest.TypeNode)
                {
                    sb.Append("");
                    skipNodetest = true;
                }
                else sb.Append("descendant-or-self::");
            }
            else if (Axis == Axis.Parent)
                if (NodeTest == NodeTest.TypeNode)
                {
                    sb.Append("..");
                    skipNodetest = true;
                }
                else sb.Append("parent::");
            else if (Axis == Axis.Self)
                if (NodeTest == NodeTest.TypeNode)
                {
                    sb.Append(".");
                    skipNodetest = true;
                }
                else sb.Append("self::");
            else if (Axis == Axis.AncestorOrSelf)
                sb.Append("ancestor-or-self::");
            else if (Axis == Axis.FollowingSibling)
                sb.Append("following-sibling::");
            else if (Axis == Axis.PrecedingSibling)
                sb.Append("preceding-sibling::");


            
            // A Name test writes its name, or "*" when the name is empty, followed by '?' if
            // optional, so an optional "button" renders as "button?". NameAll writes '?' when
            // optional and '*' otherwise.
            if (NodeTest == NodeTest.Name)
            {
                sb.Append(!string.IsNullOrEmpty(NodeTestName) ? NodeTestName : "*");
                if (Optional)
                {
                    sb.Append('?');
                }
            }
            else if (NodeTest == NodeTest.NameAll)
                sb.Append(Optional ? '?' : '*');
            else if (NodeTest == NodeTest.TypeNode && !skipNodetest)
                sb.Append("node()");


            // Each predicate is wrapped in brackets in list order; an EmptyPredicate renders as
            // "[]".
            foreach (IPredicate pred in Predicates)
            {
                sb.Append("[");
                pred.AppendToStringBuilder(sb, resolveVars);
                sb.Append("]");
            }
        }

        /// <summary>
        /// The copy gets its own predicate list, and each predicate is deep-copied with the same
        /// resolveVariables flag and the new owner.
        /// </summary>
        internal LocationStep CreateDeepCopy(bool resolveVariables, RxPath newOwner)
        {
            var result = new LocationStep(Axis, NodeTest, NodeTestName, Optional, newOwner);
            foreach (IPredicate thisPred in Predicates)
            {
                result.Predicates.Add(thisPred.CreateDeepCopy(resolveVariables, newOwner));
            }
            return result;
        }

        private static IPredicate BuildPredicate(ITree tree, RxPath owner, bool isFirstPredicate)
        {
            string treeText =tree.Text;

            // "and" and "or" nodes become a BooleanPredicate over two recursively built children.
            // Their children are never treated as first predicates, so an index inside a boolean
            // always becomes RawIndex.
            if (treeText.Equals("and", StringComparison.Ordinal) || String.Equals(treeText, "or", StringComparison.Ordinal))
            {
                var boolOp = BoolOperator.And;

                if (String.Equals(treeText, "or", StringComparison.Ordinal))
                    boolOp = BoolOperator.Or;

                return new BooleanPredicate(boolOp, BuildPredicate(tree.GetChild(0), owner, false),
                                            BuildPredicate(tree.GetChild(1), owner, false));
            }



            // Equal is the fallback, so operator text that matches none of the checks below still
            // yields an equality comparison.
            var compOp = ComparisonOperator.Equal;


            

            if (String.Equals(treeText, "!=", StringComparison.Ordinal)) // a != b 
                compOp = ComparisonOperator.NotEqual;


            else if (String.Equals(treeText, "=", StringComparison.Ordinal)) // a = b 
                compOp = ComparisonOperator.Equal;


            else if (String.Equals(treeText, ">", StringComparison.Ordinal)) // >
                compOp = ComparisonOperator.StartsWithString;


            else if (String.Equals(treeText, ">=", StringComparison.Ordinal)) // >=
                compOp = ComparisonOperator.GreaterOrEqual;


            else if (String.Equals(treeText, "<", StringComparison.Ordinal)) // <
                compOp = ComparisonOperator.EndsWithString;


            else if (String.Equals(treeText, "<=", StringComparison.Ordinal)) // <=
                compOp = ComparisonOperator.LessOrEqual;


            else if (String.Equals(treeText, "OP_DEFAULTLABEL", StringComparison.Ordinal)) // :<..>
                compOp = ComparisonOperator.DefaultLabel;


            else if (String.Equals(treeText, "OP_UNIQUE_ID", StringComparison.Ordinal)) // 'id'
                compOp = ComparisonOperator.UniqueId;


            else if (String.Equals(treeText, "OP_FULLTEXT", StringComparison.Ordinal)) // has ...
                compOp = ComparisonOperator.FullText;


            
            else if (String.Equals(treeText, "~", StringComparison.Ordinal)) // ~
                compOp = ComparisonOperator.Like;


            else if (String.Equals(treeText, "!~", StringComparison.Ordinal)) // !~
                compOp = ComparisonOperator.NotLike;

            

            else if (String.Equals(treeText, "OP_INDEX", StringComparison.Ordinal))
                compOp = isFirstPredicate ? ComparisonOperator.Index : ComparisonOperator.RawIndex;

            else if (String.Equals(treeText, "OP_NULL", StringComparison.Ordinal))
                return new EmptyPredicate();


            // For the unique-id form, the operator node itself is passed as the operand, because
            // GetOperandFromTree reads its first child; there is no right operand.
            if (compOp == ComparisonOperator.UniqueId)
                return new ComparisonPredicate(compOp,
                    GetOperandFromTree(tree, owner, false), null);


            // Only Like and NotLike turn a string literal on the right into a RegexOperand; the
            // left operand never does.
            return new ComparisonPredicate(compOp,
                GetOperandFromTree(tree.GetChild(0), owner, false),
                    GetOperandFromTree(tree.GetChild(1), owner, compOp == ComparisonOperator.Like || compOp == ComparisonOperator.NotLike));
        }

        /// <summary>
        /// Returns null for a null tree or for node text that matches no known form.
        /// </summary>
        private static ISimpleOperand GetOperandFromTree(ITree tree, RxPath owner, bool strAsRegex)
        {
            if (tree == null)
                return null;
            if (tree.Text.Equals("OP_UNIQUE_ID", StringComparison.Ordinal)) // 'id'
            {
                string firstChild = tree.GetChild(0).Text;
                // The first character decides the kind of the id: a quote gives a string constant,
                // '$' gives a variable, and anything else gives a non-string constant.
                if (firstChild[0] == '\'')
                    return new ConstantOperand(firstChild, true, false, false);
                if (firstChild[0] == '$')
                    return new VarValueOperand(firstChild, owner);
                return new ConstantOperand(firstChild, false, false, false);
            }

            // Under a default-label or full-text operator, the node's own text is taken as a
            // string constant whatever its kind. These checks come before the ATOM_ checks, so
            // they win.
            if (tree.Parent.Text.Equals("OP_DEFAULTLABEL", StringComparison.Ordinal))
                return new ConstantOperand(tree.Text, true, false, false);


            if (tree.Parent.Text.Equals("OP_FULLTEXT", StringComparison.Ordinal))
                return new ConstantOperand(tree.Text, true, false, false);


            // For ATOM_INT and ATOM_DOUBLE, the literal text is in the first child, and the flags
            // mark the constant as integer or double.
            if (tree.Text.Equals("ATOM_INT", StringComparison.Ordinal))
                return new ConstantOperand(tree.GetChild(0).Text, false, true, false);


            if (tree.Text.Equals("ATOM_DOUBLE", StringComparison.Ordinal))
                return new ConstantOperand(tree.GetChild(0).Text, false, false, true);


            if (tree.Text.Equals("ATOM_STRING", StringComparison.Ordinal))
            {
                if (strAsRegex)
                    return new RegexOperand(tree.GetChild(0).Text, true, false, false);
                return new ConstantOperand(tree.GetChild(0).Text, true, false, false);
            }

            // Function and attribute names are lowercased, so name matching later does not depend
            // on case.
            if (tree.Text.Equals("ATOM_FUNC", StringComparison.Ordinal))
                return new NodeFuncValueOperand(tree.GetChild(0).Text.ToLowerInvariant());


            if (tree.Text.Equals("ATOM_AIDENT", StringComparison.Ordinal))
                return new AttributeValueOperand(tree.GetChild(0).Text.ToLowerInvariant());


            if (tree.Text.Equals("ATOM_VAR", StringComparison.Ordinal))
                return new VarValueOperand(tree.GetChild(0).Text, owner);


            if (tree.Text.Equals("ATOM_CONCAT", StringComparison.Ordinal))
                return BuildConcatOperand(tree, owner);

            return null;
        }
        
        

        /// <summary>
        /// Walks the direct children in order, adding string atoms as string constants and variable
        /// atoms bound to owner. Children of any other type are dropped.
        /// </summary>
        private static ISimpleOperand BuildConcatOperand(ITree tree, RxPath owner)
        {
            var listOper = new ConcatedListOperand();
            foreach (ITree childTree in (tree as BaseTree).Children)
            {
                if (childTree.Type == AtomStringTokenType)
                    listOper.Items.Add(new ConstantOperand(childTree.Text, true, false, false));
                else if (childTree.Type == AtomVarTokenType)
                    listOper.Items.Add(new VarValueOperand(childTree.Text, owner));
            }
            return listOper;
        }

        /// <summary>
        /// A predicate that every node passes. It renders as nothing, copies to a new instance, and
        /// all its instances are equal and share one hash.
        /// </summary>
        internal class EmptyPredicate : IPredicate
        {
            public bool Evaluate(Element node, string nodeTestName, int resultSetIndex)
            {
                return true;
            }

            public string ToString(bool resolveVars)
            {
                return "";
            }

            public void AppendToStringBuilder(StringBuilder sb, bool resolveVars)
            {
            }

            public IPredicate CreateDeepCopy(bool resolveVariables, RxPath newOwner)
            {
                return new EmptyPredicate();
            }

            public override bool Equals(object obj)
            {
                return obj is EmptyPredicate;
            }

            public override int GetHashCode()
            {
                return 42;
            }
        }
    }
}
