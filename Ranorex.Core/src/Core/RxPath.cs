/*
 * Represents a RanoreXPath as an initial set (root or local) plus an ordered list of LocationStep
 * objects, and provides parsing, printing, path algebra and evaluation against the element tree.
 * Parsing runs an ANTLR lexer and parser whose error reporting is overridden to throw, then builds
 * one step from each LOCATIONSTEP subtree, with this path as its owner. The algebra methods
 * (Slice, Concat, RemovePrefix, ChangePrefix, Invert, ExtractCommonPrefix) build new paths from
 * deep copies of steps rather than changing their inputs. Apply runs a recursive Search inside a
 * fresh cache session, with a data provider context set to this path's DataProvider, so that
 * variables resolve against that provider during matching.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Antlr.Runtime;
using Antlr.Runtime.Tree;
using Ranorex.Core.Data;
using Ranorex.Core.Path;

namespace Ranorex.Core
{
    /// <summary>
    /// A path in the element tree (RanoreXPath): an initial set (root or local) followed by
    /// location steps, each an axis, a node test and predicates.
    /// </summary>
    [Serializable]
    public class RxPath : ICloneable, IComparable<RxPath>, IComparable
    {
        /// <summary>
        /// FilteringLexer moves tokens of this type to the hidden channel, so the parser does not
        /// see them, and GetRxPathTokens leaves them out of its list.
        /// </summary>
        private const int WsTokenType = 71;

        /// <summary>
        /// Steps are kept in order from the initial set, and each one is created or copied with a
        /// reference to its owning path.
        /// </summary>
        private readonly List<LocationStep> steps = new List<LocationStep>();

        /// <summary>
        /// This field is not serialized, so after deserialization, or when it was never set,
        /// DataProvider falls back to DataProviderContext.Current.
        /// </summary>
        [NonSerialized]
        private IDataProvider dataProvider;

        /// <summary>
        /// Creates a path with no steps; the algebra methods use this constructor and then add
        /// copied steps directly to the list.
        /// </summary>
        public RxPath(InitialSet initialSet)
        {
            InitialSet = initialSet;
        }

        /// <summary>
        /// A null string is parsed like an empty one and gives a local path with no steps; syntax
        /// errors throw RxPathException.
        /// </summary>
        public RxPath(string path)
        {
            ParseInto(path ?? string.Empty);
        }

        /// <summary>Gets an empty absolute path (the root element).</summary>
        public static RxPath Root
        {
            // Returns a new instance on each call, so a caller can add steps to it without
            // affecting other users.
            get { return new RxPath(InitialSet.Root); }
        }

        /// <summary>Gets the configured maximum length of texts used in matching predicates.</summary>
        public static int MaxMatchTextLen
        {
            // The value is read from the current configuration on each access and is not cached.
            get { return Configuration.Current.RxPath.MaxMatchTextLen; }
        }

        public InitialSet InitialSet { get; set; }

        /// <summary>
        /// Setting this property replaces the initial set, with Root for true and Local for false.
        /// </summary>
        public bool IsAbsolute
        {
            get { return InitialSet == InitialSet.Root; }
            set { InitialSet = value ? InitialSet.Root : InitialSet.Local; }
        }

        /// <summary>
        /// Returns the internal list, not a copy, so changes made through it alter this path and
        /// also its equality and hash code.
        /// </summary>
        public IList<LocationStep> LocationSteps
        {
            get { return steps; }
        }

        public int Length
        {
            get { return steps.Count; }
        }

        /// <summary>
        /// Gets or sets the provider of variable values; defaults to the current <see cref="DataProviderContext"/>.
        /// </summary>
        public IDataProvider DataProvider
        {
            // The fallback is read at the moment of access, so a path without its own provider
            // resolves variables in Apply against whatever context is current when Apply runs.
            get { return dataProvider ?? DataProviderContext.Current; }
            set { dataProvider = value; }
        }

        public bool HasVars
        {
            get { return PathUtil.HasVariables(this); }
        }

        /// <summary>
        /// Lets a string be used wherever a path is expected; null stays null, and invalid text
        /// throws RxPathException from Parse.
        /// </summary>
        public static implicit operator RxPath(string path)
        {
            return path == null ? null : Parse(path);
        }

        /// <summary>
        /// Compares by value through Equals, so two separately parsed but equal paths compare
        /// equal; null equals only null.
        /// </summary>
        public static bool operator ==(RxPath a, RxPath b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
            return a.Equals(b);
        }

        public static bool operator !=(RxPath a, RxPath b)
        {
            return !(a == b);
        }

        public static RxPath Parse(string path)
        {
            return new RxPath(path);
        }

        /// <summary>
        /// Only RxPathException is caught here; any other exception thrown during parsing still
        /// propagates to the caller.
        /// </summary>
        public static bool TryCreate(string path, out RxPath result)
        {
            try
            {
                result = Parse(path);
                return true;
            }
            catch (RxPathException)
            {
                result = null;
                return false;
            }
        }

        /// <summary>Escapes a text for use inside a quoted path string literal.</summary>
        public static string Escape(string text)
        {
            // Doubles every single quote, e.g. it's becomes it''s, so the text can sit inside a
            // quoted literal.
            return text == null ? null : text.Replace("'", "''");
        }

        /// <summary>Reverts <see cref="Escape"/>.</summary>
        public static string Unescape(string text)
        {
            // Collapses each pair of quotes into one, so Unescape(Escape(x)) gives back x.
            return text == null ? null : text.Replace("''", "'");
        }

        #region parsing

        /// <summary>
        /// Resets InitialSet to Local first, so a path without a root marker ends up local, and
        /// only an INITIALSET_ROOT child switches it to Root. Blank input leaves the path with no
        /// steps, and tree children of any other type are ignored.
        /// </summary>
        private void ParseInto(string path)
        {
            InitialSet = InitialSet.Local;
            if (path.Trim().Length == 0)
                return;

            // Both the lexer and the parser throw on the first error instead of recovering, which
            // lets the catch below report the position of that error.
            var parser = new ThrowingParser(new CommonTokenStream(new FilteringLexer(new ANTLRStringStream(path))));
            object tree;
            try
            {
                tree = parser.xpath().Tree;
            }
            catch (RecognitionException ex)
            {
                // CharPositionInLine is 0-based, so 1 is added to give the user a 1-based
                // position.
                throw new RxPathException("Invalid RxPath '" + path + "' at position " + (ex.CharPositionInLine + 1) + ".", ex);
            }

            var root = (ITree)tree;
            for (var i = 0; i < root.ChildCount; i++)
            {
                var child = root.GetChild(i);
                if (child.Type == rxpathParser.INITIALSET_ROOT)
                    InitialSet = InitialSet.Root;
                else if (child.Type == rxpathParser.INITIALSET_LOCAL)
                    InitialSet = InitialSet.Local;
                else if (child.Type == rxpathParser.LOCATIONSTEP)
                {
                    try
                    {
                        // Each step is built from its subtree with this path as owner; an
                        // ArgumentException from step construction is rewrapped so that callers
                        // only need to catch RxPathException.
                        steps.Add(new LocationStep(child, this));
                    }
                    catch (ArgumentException ex)
                    {
                        throw new RxPathException("Invalid RxPath '" + path + "': " + ex.Message, ex);
                    }
                }
            }

            // "/" alone is the root element, "/a" has the step "a"; the grammar yields an empty step there
            if (InitialSet == InitialSet.Root && steps.Count == 1 && IsGenericExpansion(steps[0]) && path.Trim() == "/")
                steps.Clear();
        }

        /// <summary>
        /// Splits a path string into tokens, e.g. for syntax highlighting, and reports the first syntax error.
        /// </summary>
        public static IList<RxPathToken> GetRxPathTokens(string path, out bool syntaxOk, out string errorMessage, out int errorPosition)
        {
            // The out values start as a success and change only if lexing or the later full parse
            // fails.
            syntaxOk = true;
            errorMessage = null;
            errorPosition = -1;
            var result = new List<RxPathToken>();
            path = path ?? string.Empty;

            // Errors are found in two phases: first the lexer alone runs, which catches characters
            // it cannot read, and then, only if lexing passed, a full Parse catches grammar errors
            // made of valid tokens.
            var lexer = new FilteringLexer(new ANTLRStringStream(path));
            try
            {
                for (var token = lexer.NextToken(); token.Type != CharStreamConstants.EndOfFile; token = lexer.NextToken())
                {
                    // Hidden-type tokens are skipped, so the list holds only tokens that carry
                    // content.
                    if (token.Type == WsTokenType)
                        continue;
                    result.Add(new RxPathToken((PathTokenType)token.Type, token.StartIndex, token.StopIndex, token.Text));
                }
            }
            catch (RecognitionException ex)
            {
                syntaxOk = false;
                errorMessage = "Unexpected character at position " + (ex.CharPositionInLine + 1) + ".";
                errorPosition = ex.CharPositionInLine;
                // The unreadable remainder becomes one NonParsed token running from just after the
                // last good token to the end, e.g. if the last good token ends at index 4 in a
                // 10-character path, it covers 5 to 9; Math.Min keeps Substring in range when
                // start equals the length.
                var start = result.Count > 0 ? result[result.Count - 1].End + 1 : 0;
                result.Add(new RxPathToken(PathTokenType.NonParsed, start, path.Length - 1, path.Substring(Math.Min(start, path.Length))));
            }
            // An End token is appended in every case, starting at path.Length with an end one less
            // than its start, so consumers get an empty marker just past the last character.
            result.Add(new RxPathToken(PathTokenType.End, path.Length, path.Length - 1, string.Empty));

            if (syntaxOk)
            {
                try
                {
                    Parse(path);
                }
                catch (RxPathException ex)
                {
                    syntaxOk = false;
                    errorMessage = ex.Message;
                    var inner = ex.InnerException as RecognitionException;
                    // Errors from step construction wrap an ArgumentException rather than a
                    // RecognitionException, so no position is known and the end of the path is
                    // reported instead.
                    errorPosition = inner != null ? inner.CharPositionInLine : path.Length;
                }
            }
            return result;
        }

        /// <summary>
        /// This lexer is used both by the parser and by the token listing.
        /// </summary>
        private sealed class FilteringLexer : rxpathLexer
        {
            public FilteringLexer(ICharStream input)
                : base(input)
            {
            }

            /// <summary>
            /// Hidden-channel tokens are not passed to the parser by CommonTokenStream.
            /// </summary>
            public override IToken NextToken()
            {
                var token = base.NextToken();
                if (token.Type == WsTokenType)
                    token.Channel = TokenChannels.Hidden;
                return token;
            }

            /// <summary>
            /// Throwing here instead of the base reporting stops at the first bad character;
            /// ParseInto and GetRxPathTokens both catch the RecognitionException.
            /// </summary>
            public override void ReportError(RecognitionException e)
            {
                throw e;
            }
        }

        private sealed class ThrowingParser : rxpathParser
        {
            public ThrowingParser(ITokenStream input)
                : base(input)
            {
            }

            /// <summary>
            /// Throws on grammar errors, so xpath() never returns a tree that was built by error
            /// recovery.
            /// </summary>
            public override void ReportError(RecognitionException e)
            {
                throw e;
            }
        }

        #endregion

        #region string representation

        public override string ToString()
        {
            // Prints variables as they are written; ToResolvedString passes true so that each step
            // substitutes variable values.
            return ToStringInternal(false);
        }

        /// <summary>Returns the path with all variables replaced by their values.</summary>
        public string ToResolvedString()
        {
            return ToStringInternal(true);
        }

        /// <summary>Returns the string representation of each step.</summary>
        public string[] ToStringSteps()
        {
            return steps.Select(s => s.ToStringInternal(false)).ToArray();
        }

        /// <summary>
        /// Absolute paths get a leading slash and steps are joined by slashes, so a local path with
        /// steps a and b prints as a/b, and the root path with no steps prints as /.
        /// </summary>
        private string ToStringInternal(bool resolveVars)
        {
            var sb = new StringBuilder();
            if (IsAbsolute)
                sb.Append('/');
            for (var i = 0; i < steps.Count; i++)
            {
                if (i > 0)
                    sb.Append('/');
                steps[i].AppendToStringBuilder(sb, resolveVars);
            }
            return sb.ToString();
        }

        #endregion

        #region path algebra

        public object Clone()
        {
            // Makes a deep copy with variables left unresolved, keeping the explicitly set
            // provider rather than the ambient fallback.
            return CreateCopy(false);
        }

        /// <summary>
        /// Passes the new path as the owner of each copied step.
        /// </summary>
        private RxPath CreateCopy(bool resolveVariables)
        {
            var result = new RxPath(InitialSet);
            result.dataProvider = dataProvider;
            foreach (var step in steps)
                result.steps.Add(step.CreateDeepCopy(resolveVariables, result));
            return result;
        }

        /// <summary>
        /// Creates a copy without steps that select nothing but their input (self::node())
        /// and without repeated descendant-or-self expansions.
        /// </summary>
        public RxPath CreateOptimizedClone()
        {
            var result = new RxPath(InitialSet);
            result.dataProvider = dataProvider;
            foreach (var step in steps)
            {
                // Plain self::node() steps are dropped because they select exactly their input,
                // while optional or predicated self steps can filter and so are kept.
                if (step.Axis == Axis.Self && step.NodeTest == NodeTest.TypeNode && step.Predicates.Count == 0 && !step.Optional)
                    continue;
                // The check is made against the last step already kept, so a run of expansions
                // collapses to one, e.g. expansion, self::node(), expansion, b becomes expansion,
                // b.
                if (IsGenericExpansion(step) && result.steps.Count > 0 && IsGenericExpansion(result.steps[result.steps.Count - 1]))
                    continue;
                result.steps.Add(step.CreateDeepCopy(false, result));
            }
            return result;
        }

        /// <summary>Returns a path with the first <paramref name="length"/> steps of <paramref name="path"/>.</summary>
        public static RxPath GetPrefixPath(RxPath path, int length)
        {
            // No bounds check is made here because Slice clamps the length to the step count.
            return path.Slice(0, length);
        }

        /// <summary>Returns the steps from <paramref name="start"/> on, at most <paramref name="length"/> of them.</summary>
        public RxPath Slice(int start, int length)
        {
            // Only a slice taken from the start keeps the initial set, and any later slice is
            // local. The end is clamped, so start 1 with length 10 on a 3-step path copies steps 1
            // and 2, and a start beyond the end gives an empty local path.
            var result = new RxPath(start == 0 ? InitialSet : InitialSet.Local);
            result.dataProvider = dataProvider;
            for (var i = start; i < Math.Min(start + length, steps.Count); i++)
                result.steps.Add(steps[i].CreateDeepCopy(false, result));
            return result;
        }

        /// <summary>Returns the first step of the path (the top-level element).</summary>
        public RxPath GetTopLevelPath()
        {
            // For an empty path this returns an empty path with the same initial set.
            return Slice(0, 1);
        }

        /// <summary>Returns the path below the top-level element, relative to it.</summary>
        public RxPath GetTailPath()
        {
            // Passes steps.Count as the length, which Slice clamps, so the result holds every step
            // after the first.
            return Slice(1, steps.Count);
        }

        /// <summary>
        /// An empty local path is a prefix of any non-null path, whatever that path's initial set.
        /// Otherwise the initial sets must match and each step must equal the step at the same
        /// index, e.g. a/b is a prefix of a/b/c but not of /a/b/c.
        /// </summary>
        public bool IsPrefixOf(RxPath path)
        {
            if (path != null && Length == 0 && !IsAbsolute)
                return true;
            if (path == null || path.InitialSet != InitialSet || path.Length < Length)
                return false;
            for (var i = 0; i < steps.Count; i++)
            {
                if (!steps[i].Equals(path.steps[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A null second gives a copy of first; a null first or an absolute second gives a copy of
        /// second, because an absolute path does not build on what comes before it.
        /// </summary>
        public static RxPath Concat(RxPath first, RxPath second)
        {
            if (second == null)
                return (RxPath)first.Clone();
            if (first == null || second.IsAbsolute)
                return (RxPath)second.Clone();

            // Otherwise the result keeps first's initial set and appends copies of second's steps.
            var result = (RxPath)first.Clone();
            // Only second's leading step can be skipped, and only when the prefix is non-empty or
            // absolute; behind an empty local first, a leading self step of ./a is kept.
            foreach (var step in second.steps)
            {
                // "./a" starts with a self step that adds nothing behind a prefix
                if (result.steps.Count + (result.IsAbsolute ? 1 : 0) > 0 && step == second.steps[0]
                    && step.Axis == Axis.Self && step.NodeTest == NodeTest.TypeNode && step.Predicates.Count == 0)
                    continue;
                result.steps.Add(step.CreateDeepCopy(false, result));
            }
            return result;
        }

        /// <summary>
        /// Returns the steps of path that follow prefix as a local path, e.g. removing /a from
        /// /a/b/c gives b/c. A null prefix, or a prefix that does not match when throwiferror is
        /// false, returns an unchanged copy.
        /// </summary>
        public static RxPath RemovePrefix(RxPath path, RxPath prefix, bool throwiferror)
        {
            if (prefix == null)
                return (RxPath)path.Clone();
            if (!prefix.IsPrefixOf(path))
            {
                if (throwiferror)
                    throw new RxPathException("The path '" + prefix + "' is no prefix of the path '" + path + "'.");
                return (RxPath)path.Clone();
            }
            // When the prefix has no steps, Slice starts at 0 and would keep the initial set, so
            // WithInitialSet forces the result to be local.
            return path.Slice(prefix.Length, path.Length).WithInitialSet(InitialSet.Local);
        }

        /// <summary>
        /// Does not throw when oldPrefix does not match, but returns a copy of path instead.
        /// </summary>
        public static RxPath ChangePrefix(RxPath path, RxPath oldPrefix, RxPath newPrefix)
        {
            return ChangePrefix(path, oldPrefix, newPrefix, false);
        }

        /// <summary>
        /// Replaces oldPrefix with newPrefix, e.g. path /a/b/c with old prefix /a and new prefix /x
        /// gives b/c from RemovePrefix and then /x/b/c from Concat. A null oldPrefix passes the
        /// whole path to Concat.
        /// </summary>
        public static RxPath ChangePrefix(RxPath path, RxPath oldPrefix, RxPath newPrefix, bool throwiferror)
        {
            if (oldPrefix != null && !oldPrefix.IsPrefixOf(path))
            {
                if (throwiferror)
                    throw new RxPathException("The path '" + oldPrefix + "' is no prefix of the path '" + path + "'.");
                return (RxPath)path.Clone();
            }
            return Concat(newPrefix, RemovePrefix(path, oldPrefix, throwiferror));
        }

        /// <summary>
        /// Returns the path that leads from an element found by <paramref name="path"/> back to
        /// the element the path started from, checking every step on the way.
        /// </summary>
        public static RxPath Invert(RxPath path)
        {
            // Walks the steps backwards: the last step becomes a self step that re-checks the
            // found element, and each earlier step is reached by inverting the axis of the step
            // after it. For example, /a/b with child axes gives a self step testing b, then a
            // parent step testing a, and finally parent::node() back to the start.
            var result = new RxPath(InitialSet.Local);
            result.dataProvider = path.dataProvider;
            for (var i = path.Length - 1; i >= 0; i--)
            {
                var step = path.steps[i];
                var axis = i == path.Length - 1 ? Axis.Self : InvertAxis(path.steps[i + 1].Axis);
                var inverted = new LocationStep(axis, step.NodeTest, step.NodeTestName, step.Optional, result);
                foreach (var pred in step.Predicates)
                {
                    var comp = pred as ComparisonPredicate;
                    // Index-type predicates count positions in the candidate list of the forward
                    // step, which the reversed step does not share, so they are left out; all
                    // other predicates are deep-copied.
                    if (comp != null && (comp.op == ComparisonOperator.Index || comp.op == ComparisonOperator.RawIndex
                        || comp.op == ComparisonOperator.ResultSelectIndex))
                        continue;
                    inverted.Predicates.Add(pred.CreateDeepCopy(false, result));
                }
                result.steps.Add(inverted);
            }
            // This last step leads from the first matched element back to the start context; an
            // empty path inverts to an empty local path.
            if (path.Length > 0)
                result.steps.Add(new LocationStep(InvertAxis(path.steps[0].Axis), NodeTest.TypeNode, null, false, result));
            return result;
        }

        /// <summary>
        /// Any axis without an inverse listed below, Self included, maps to Self.
        /// </summary>
        private static Axis InvertAxis(Axis axis)
        {
            switch (axis)
            {
                case Axis.Child: return Axis.Parent;
                case Axis.Parent: return Axis.Child;
                case Axis.Descendant: return Axis.Ancestor;
                case Axis.DescendantOrSelf: return Axis.AncestorOrSelf;
                case Axis.Ancestor: return Axis.Descendant;
                case Axis.AncestorOrSelf: return Axis.DescendantOrSelf;
                case Axis.FollowingSibling: return Axis.PrecedingSibling;
                case Axis.PrecedingSibling: return Axis.FollowingSibling;
                default: return Axis.Self;
            }
        }

        /// <summary>
        /// Keeps the longest run of leading steps that is equal across all paths, e.g. /a/b/c and
        /// /a/b/d give /a/b. Differing initial sets return an empty local path at once, as does an
        /// empty sequence, and the first path is cloned so that no input is changed.
        /// </summary>
        public static RxPath ExtractCommonPrefix(IEnumerable<RxPath> paths)
        {
            RxPath result = null;
            foreach (var path in paths)
            {
                if (result == null)
                {
                    result = (RxPath)path.Clone();
                    continue;
                }
                if (result.InitialSet != path.InitialSet)
                    return new RxPath(InitialSet.Local);
                var len = 0;
                while (len < result.Length && len < path.Length && result.steps[len].Equals(path.steps[len]))
                    len++;
                result.steps.RemoveRange(len, result.steps.Count - len);
            }
            return result ?? new RxPath(InitialSet.Local);
        }

        /// <summary>
        /// Checks whether two paths address the same elements in the same way: equal steps,
        /// axes and node tests, no contradicting attribute values. <paramref name="cost"/> counts
        /// the predicates that only one of the paths has.
        /// </summary>
        public static bool IsSimilar(RxPath a, RxPath b, out int cost, IDataProvider dataProvider)
        {
            // Lengths and initial sets must match before any step is compared, and cost stays 0
            // when the method returns false early.
            cost = 0;
            if (a == null || b == null || a.Length != b.Length || a.InitialSet != b.InitialSet)
                return false;

            IList<LocationStep> stepsA, stepsB;
            // Both paths are copied with variables resolved under the given provider, or under the
            // current one when it is null, so the comparisons see values rather than variable
            // names.
            using (new DataProviderContext(dataProvider ?? DataProviderContext.Current))
            {
                stepsA = a.CreateCopy(true).steps;
                stepsB = b.CreateCopy(true).steps;
            }

            for (var i = 0; i < stepsA.Count; i++)
            {
                var sa = stepsA[i];
                var sb = stepsB[i];
                // Axis, node test and the optional flag must all agree, and the names must agree
                // too when the node test is a name.
                if (sa.Axis != sb.Axis || sa.NodeTest != sb.NodeTest || sa.Optional != sb.Optional
                    || sa.NodeTest == NodeTest.Name && sa.NodeTestName != sb.NodeTestName)
                    return false;

                // Predicates are compared as flat lists of and-joined parts, so their order does
                // not matter. A part found only in A that contradicts a part of B makes the paths
                // dissimilar, and otherwise each one-sided part adds 1, e.g. [@a='1' and @b='2']
                // against [@a='1'] costs 1, while against [@a='3'] it returns false.
                var predsA = FlattenAnd(sa.Predicates);
                var predsB = FlattenAnd(sb.Predicates);
                foreach (var pa in predsA)
                {
                    if (predsB.Contains(pa))
                        continue;
                    if (predsB.Any(pb => Contradicts(pa, pb)))
                        return false;
                    cost++;
                }
                cost += predsB.Count(pb => !predsA.Contains(pb));
            }
            return true;
        }

        /// <summary>
        /// Only two equality tests of the same attribute against different constant texts count as
        /// contradicting; a pair with any other operator or operand kind is treated as compatible.
        /// </summary>
        private static bool Contradicts(IPredicate a, IPredicate b)
        {
            var ca = a as ComparisonPredicate;
            var cb = b as ComparisonPredicate;
            return ca != null && cb != null && ca.op == ComparisonOperator.Equal && cb.op == ComparisonOperator.Equal
                && ca.left is AttributeValueOperand && ca.left.Equals(cb.left)
                && ca.right is ConstantOperand && cb.right is ConstantOperand
                && ca.right.GetStringValue(null, null) != cb.right.GetStringValue(null, null);
        }

        /// <summary>
        /// Recursively splits and-predicates into their operands and drops EmptyPredicate entries,
        /// e.g. (p and q) and r becomes p, q, r; other boolean operators stay as single entries.
        /// </summary>
        private static List<IPredicate> FlattenAnd(IEnumerable<IPredicate> predicates)
        {
            var result = new List<IPredicate>();
            foreach (var pred in predicates)
            {
                var boolPred = pred as BooleanPredicate;
                if (boolPred != null && boolPred.Operator == BoolOperator.And)
                {
                    result.AddRange(FlattenAnd(new[] { boolPred.Left, boolPred.Right }));
                }
                else if (!(pred is LocationStep.EmptyPredicate))
                    result.Add(pred);
            }
            return result;
        }

        /// <summary>
        /// Flattens "and"-joined predicates into a list of comparisons; null if the predicates
        /// hold anything else (e.g. "or").
        /// </summary>
        public static IList<ComparisonPredicate> ConvertToCanonicalAndChain(IList<IPredicate> predicates)
        {
            // Returns null as soon as a flattened part is not a comparison; an empty input gives
            // an empty list, not null.
            var result = new List<ComparisonPredicate>();
            foreach (var pred in FlattenAnd(predicates))
            {
                var comp = pred as ComparisonPredicate;
                if (comp == null)
                    return null;
                result.Add(comp);
            }
            return result;
        }

        /// <summary>Gets the capability the node test of the last step names.</summary>
        public Capability GetCapabilityForTailNodeTest()
        {
            // Uses the last step whose node test is a name and ignores later steps with other node
            // tests. When no such step exists or its name has no capability, the "unknown" entry
            // is looked up, and null is returned if that entry is missing too.
            Capability result = null;
            var last = steps.LastOrDefault(s => s.NodeTest == NodeTest.Name);
            if (last != null && last.NodeTestName != null)
                ElementEngine.Instance.CapabilityLookup.TryGetValue(last.NodeTestName, out result);
            if (result == null)
                ElementEngine.Instance.CapabilityLookup.TryGetValue("unknown", out result);
            return result;
        }

        /// <summary>
        /// Changes this instance in place; it is used on a freshly made slice, so no caller's path
        /// is altered.
        /// </summary>
        private RxPath WithInitialSet(InitialSet initialSet)
        {
            InitialSet = initialSet;
            return this;
        }

        /// <summary>
        /// A predicate-free descendant-or-self::node() step, which selects the context element
        /// together with everything below it.
        /// </summary>
        private static bool IsGenericExpansion(LocationStep step)
        {
            return step.Axis == Axis.DescendantOrSelf && step.NodeTest == NodeTest.TypeNode && step.Predicates.Count == 0;
        }

        #endregion

        #region evaluation

        /// <summary>Returns the elements the path selects, starting at <paramref name="start"/>.</summary>
        /// <summary>Finds all elements matching the path below <paramref name="start"/> within <paramref name="timeout"/>.</summary>
        public IList<Element> Apply(Element start, Duration timeout)
        {
            // Collects every match rather than stopping at the first one.
            return Apply(start, timeout, false);
        }

        public IList<Element> Apply(Element start, Duration timeout, bool findSingle)
        {
            CacheSession session;
            PathDiagnostics diagnostics;
            return Apply(start, timeout, findSingle, out session, out diagnostics);
        }

        /// <summary>
        /// Runs inside a new CacheSessionContext, whose session is handed out to the caller.
        /// Absolute paths start at the engine's root element and ignore start. When nothing is
        /// found, the diagnostics point at the deepest step the search reached, clamped to the last
        /// step; otherwise they are null.
        /// </summary>
        internal IList<Element> Apply(Element start, Duration timeout, bool findSingle,
            out CacheSession usedCacheSession, out PathDiagnostics diagnostics)
        {
            using (new CacheSessionContext())
            {
                usedCacheSession = CacheSessionContext.CurrentCacheSession;
                var search = new Search(this, findSingle, timeout);
                var context = IsAbsolute ? ElementEngine.Instance.RootElement : start;
                // Variables in predicates resolve against this path's provider for the whole
                // search.
                using (new DataProviderContext(DataProvider))
                    search.Run(context, 0);

                diagnostics = search.Results.Count == 0 && steps.Count > 0
                    ? PathDiagnostics.Create(this, steps[Math.Min(search.DeepestStep, steps.Count - 1)])
                    : null;
                return search.Results;
            }
        }

        /// <summary>
        /// Holds the state of a depth-first search: the results in discovery order without
        /// duplicates, the deepest step index reached, and a stopwatch, started at construction,
        /// that bounds the total time.
        /// </summary>
        private sealed class Search
        {
            private readonly RxPath path;
            private readonly bool findSingle;
            private readonly Stopwatch watch = Stopwatch.StartNew();
            private readonly TimeSpan timeout;

            public readonly List<Element> Results = new List<Element>();
            public int DeepestStep;

            public Search(RxPath path, bool findSingle, Duration timeout)
            {
                this.path = path;
                this.findSingle = findSingle;
                // A null timeout means the search has no time limit.
                this.timeout = timeout == null ? TimeSpan.MaxValue : timeout.TimeSpan;
            }

            private bool Done
            {
                // The search stops after the first result when findSingle is set, or once the
                // elapsed time exceeds the timeout, and the results found up to then are still
                // returned.
                get { return findSingle && Results.Count > 0 || watch.Elapsed > timeout; }
            }

            /// <summary>
            /// Matches one step per call, starting from context; a stepIndex equal to the step
            /// count means all steps have matched, so context is a result.
            /// </summary>
            public void Run(Element context, int stepIndex)
            {
                if (context == null || Done)
                    return;
                DeepestStep = Math.Max(DeepestStep, stepIndex);
                if (stepIndex >= path.steps.Count)
                {
                    if (!Results.Contains(context))
                        Results.Add(context);
                    return;
                }

                var consumed = 0;
                // Self steps always take the generic matching below. For other axes the element
                // may resolve one or more steps itself, reporting how many in consumed, and the
                // search then continues after them; the generic matching runs only when this
                // returns null or an empty list.
                var native = path.steps[stepIndex].Axis == Axis.Self ? null : context.FindFromPath(path, stepIndex, findSingle, out consumed);
                if (native != null && native.Count > 0)
                {
                    foreach (var element in native)
                        Run(element, stepIndex + consumed);
                    return;
                }

                var step = path.steps[stepIndex];
                var found = false;
                foreach (var element in Select(context, step, stepIndex))
                {
                    found = true;
                    Run(element, stepIndex + 1);
                    if (Done)
                        return;
                }

                // An optional step that matches nothing is skipped, and the search continues with
                // the same context; a step that matched at least one element is not skipped, even
                // if every branch below it failed.
                if (!found && step.Optional)
                    Run(context, stepIndex + 1);
            }

            /// <summary>
            /// When this step is a plain expansion and the next step starts with a unique-id
            /// predicate, the element found by that id is returned directly instead of walking the
            /// subtree; if the lookup fails, normal matching runs.
            /// </summary>
            private IEnumerable<Element> Select(Element context, LocationStep step, int stepIndex)
            {
                var uidPred = UidPredicateOfNextStep(stepIndex);
                if (uidPred != null)
                {
                    Element byUid;
                    if (context.FindFromUid(uidPred.left.GetStringValue(context, null), out byUid))
                        return new[] { byUid };
                }

                var name = step.NodeTest == NodeTest.Name ? step.NodeTestName : null;
                // Candidates are the elements of the axis, in axis order, that pass the node test;
                // a leading index predicate and the position given to other predicates both refer
                // to this order.
                var candidates = SelectAxis(context, step.Axis).Where(e => MatchesNodeTest(e, step)).ToList();
                var predicates = step.Predicates;
                if (predicates.Count == 0)
                    return candidates;

                var first = predicates[0] as ComparisonPredicate;
                var startPred = 0;
                if (first != null && first.op == ComparisonOperator.Index)
                {
                    int index;
                    if (!int.TryParse(first.left.GetStringValue(context, name), out index))
                        return Enumerable.Empty<Element>();
                    // Positive indices count from 1 and the others count from the end: with 4
                    // candidates, 2 picks the second and -1 picks the last, while 0 gives pos 4,
                    // which is out of range, so the step matches nothing. Non-numeric index text
                    // also matches nothing.
                    var pos = index > 0 ? index - 1 : candidates.Count + index;
                    if (pos < 0 || pos >= candidates.Count)
                        return Enumerable.Empty<Element>();
                    candidates = new List<Element> { candidates[pos] };
                    startPred = 1;
                }

                var result = new List<Element>();
                // The remaining predicates are checked in order until one is false, and the
                // candidate's position in the list is passed as the third argument.
                for (var i = 0; i < candidates.Count; i++)
                {
                    var ok = true;
                    for (var p = startPred; p < predicates.Count && ok; p++)
                        ok = predicates[p].Evaluate(candidates[i], name, i);
                    if (ok)
                        result.Add(candidates[i]);
                }
                return result;
            }

            private ComparisonPredicate UidPredicateOfNextStep(int stepIndex)
            {
                // Returns the next step's first predicate only if it is a unique-id comparison;
                // that step's later predicates are not examined here.
                if (!IsGenericExpansion(path.steps[stepIndex]) || stepIndex + 1 >= path.steps.Count)
                    return null;
                var next = path.steps[stepIndex + 1];
                var pred = next.Predicates.Count > 0 ? next.Predicates[0] as ComparisonPredicate : null;
                return pred != null && pred.op == ComparisonOperator.UniqueId ? pred : null;
            }

            private static bool MatchesNodeTest(Element element, LocationStep step)
            {
                switch (step.NodeTest)
                {
                    case NodeTest.Name:
                        return PathUtil.IsNameMatching(element, step.NodeTestName);
                    case NodeTest.TypeText:
                        // A text node test accepts elements that have an innertext attribute
                        // value, and any other node test kind accepts every element.
                        return element.GetAttributeValue("innertext") != null;
                    default:
                        return true;
                }
            }

            /// <summary>
            /// Yields elements lazily: ancestors nearest first, descendants in depth-first
            /// pre-order, and preceding siblings nearest first.
            /// </summary>
            private static IEnumerable<Element> SelectAxis(Element context, Axis axis)
            {
                switch (axis)
                {
                    case Path.Axis.Self:
                        yield return context;
                        break;
                    case Path.Axis.Parent:
                        if (context.Parent != null)
                            yield return context.Parent;
                        break;
                    case Path.Axis.Child:
                        foreach (var child in context.Children)
                            yield return child;
                        break;
                    case Path.Axis.DescendantOrSelf:
                    case Path.Axis.Descendant:
                        if (axis == Path.Axis.DescendantOrSelf)
                            yield return context;
                        foreach (var element in Descendants(context))
                            yield return element;
                        break;
                    case Path.Axis.AncestorOrSelf:
                    case Path.Axis.Ancestor:
                        for (var cur = axis == Path.Axis.Ancestor ? context.Parent : context; cur != null; cur = cur.Parent)
                            yield return cur;
                        break;
                    case Path.Axis.FollowingSibling:
                    case Path.Axis.PrecedingSibling:
                        if (context.Parent == null)
                            break;
                        var siblings = context.Parent.Children;
                        // ChildIndex is used when it lies within the sibling list; otherwise the
                        // position is searched with IsEqual, and an element not found among its
                        // parent's children yields no siblings.
                        var index = context.ChildIndex >= 0 && context.ChildIndex < siblings.Count
                            ? context.ChildIndex
                            : IndexOf(siblings, context);
                        if (index < 0)
                            break;
                        if (axis == Path.Axis.FollowingSibling)
                            for (var i = index + 1; i < siblings.Count; i++)
                                yield return siblings[i];
                        else
                            for (var i = index - 1; i >= 0; i--)
                                yield return siblings[i];
                        break;
                }
            }

            /// <summary>
            /// A recursive pre-order walk that yields each child before its own subtree.
            /// </summary>
            private static IEnumerable<Element> Descendants(Element context)
            {
                foreach (var child in context.Children)
                {
                    yield return child;
                    foreach (var element in Descendants(child))
                        yield return element;
                }
            }

            private static int IndexOf(IList<Element> siblings, Element element)
            {
                for (var i = 0; i < siblings.Count; i++)
                {
                    if (siblings[i].IsEqual(element))
                        return i;
                }
                return -1;
            }
        }

        #endregion

        #region equality

        /// <summary>
        /// Equality compares the initial set and then each step in turn; the data provider is not
        /// compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as RxPath;
            if (ReferenceEquals(other, null) || other.InitialSet != InitialSet || other.Length != Length)
                return false;
            for (var i = 0; i < steps.Count; i++)
            {
                if (!steps[i].Equals(other.steps[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Built from the same parts that Equals compares, in order, so the hash depends on the
        /// order of the steps.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = (int)InitialSet;
            foreach (var step in steps)
                hash = hash * 31 + step.GetHashCode();
            return hash;
        }

        public int CompareTo(RxPath other)
        {
            // Orders paths by an ordinal comparison of their printed, unresolved text, and any
            // path sorts after null.
            return ReferenceEquals(other, null) ? 1 : string.CompareOrdinal(ToString(), other.ToString());
        }

        int IComparable.CompareTo(object obj)
        {
            // Objects that are not RxPath are treated as null, so this path sorts after them.
            return CompareTo(obj as RxPath);
        }

        #endregion
    }
}
