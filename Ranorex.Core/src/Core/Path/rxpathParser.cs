/*
 * Turns a token stream of path expressions into a tree built by an ANTLR tree adaptor. The entry
 * rule xpath reads an initial-set marker, then location steps separated by SEP; each step goes
 * through axisAndNodeTest, axis and nodeTest, and each predicate through predExpr, compExpr, atom
 * and the concatenation rules. Every rule method returns a scope object holding its subtree, and
 * most rewrite matched tokens into imaginary nodes such as LOCATIONSTEP or OP_INDEX. The
 * constructor must create the prediction objects used by predExpr and atom, and recognition errors
 * are caught in the rule where they arise and become error nodes.
 */
namespace  Ranorex.Core.Path{
using Antlr.Runtime;


using Antlr.Runtime.Tree;
using TreeAdaptor = Antlr.Runtime.Tree.ITreeAdaptor;


/// <summary>
/// Recursive-descent parser with one public method per rule. Each method inspects the lookahead
/// through input.LA, picks an alternative, consumes tokens with Match or Consume, and returns a
/// nested result object whose Tree holds the subtree for that rule. Callers construct it over a
/// token stream, call xpath, and read Tree from the result. Rules call each other in the order the
/// path is written, and the shared state (follow stack, error flags) and the adaptor are read by
/// every rule.
/// </summary>
internal class rxpathParser : Parser {
    /// <summary>
    /// Display names indexed by token type: tokenNames[t] names the type whose constant below
    /// equals t, so SEP = 39 maps to tokenNames[39], which is "SEP", and 72 maps to the quoted
    /// literal '*?'. The first four entries are the runtime's reserved types. Inserting or removing
    /// an entry shifts every later name, so this array and the constants must always change
    /// together.
    /// </summary>
    public static readonly string[] tokenNames = new string[] {
        "<invalid>", "<EOR>", "<DOWN>", "<UP>", "LOCATIONSTEP", "INITIALSET_ROOT", "INITIALSET_LOCAL", "NODETEST_NAME", "NODETEST_NAME_ALL", "NODETEST_NAME_OPTIONAL", "NODETEST_NAME_ALL_OPTIONAL", "NODETEST_TYPE_TEXT", "NODETEST_TYPE_NODE", "PREDICATES", "OP_INDEX", "OP_FULLTEXT", "OP_DEFAULTLABEL", "OP_UNIQUE_ID", "OP_NULL", "ATOM_INT", "ATOM_DOUBLE", "ATOM_STRING", "ATOM_IDENT", "ATOM_AIDENT", "ATOM_FUNC", "DESCENDANT_OR_SELF", "CHILD", "PARENT", "SELF", "ATTRIBUTE", "DESCENDANT", "ANCESTOR", "ANCESTOR_OR_SELF", "PRECEDING_SIBLING", "FOLLOWING_SIBLING", "ATOM_VAR", "NODETEST_TYPE_UID", "NODETEST_TYPE_FULLTEXT", "ATOM_CONCAT", "SEP", "STRINGLIT", "FULLTEXTPREFIX", "TAXIS_SHORT_SELF", "TAXIS_SHORT_PARENT", "TAXIS_SELF", "TAXIS_PARENT", "TAXIS_CHILD", "TAXIS_ATTRIBUTE", "TAXIS_DESCENDANT", "TAXIS_DESCENDANT_OR_SELF", "TAXIS_ANCESTOR", "TAXIS_ANCESTOR_OR_SELF", "TAXIS_PRECEDING_SIBLING", "TAXIS_FOLLOWING_SIBLING", "INFIXAXIS", "TNODETEST_ALL", "TNODETEST_NODE", "LBRACKET", "RBRACKET", "ID", "ATTRPREFIX", "WeakOp", "INT", "UIDPREFIX", "VARID", "StrongOp", "LBRACE", "RBRACE", "DOUBLE", "FUNCID", "ConcatOp", "WS", "'*?'"
    };
    /// <summary>
    /// Token type numbers; each value is the index of its name in tokenNames. The values 4 to 38
    /// appear in this parser only as types of nodes created by the tree rewrites, while every type
    /// this parser matches from its input is 39 or higher. The input numbers must equal those in
    /// the token stream given to the constructor, or the switches below choose the wrong
    /// alternatives.
    /// </summary>
    public const int ConcatOp = 70;
    public const int TAXIS_SELF = 44;
    public const int FULLTEXTPREFIX = 41;
    public const int LBRACE = 66;
    public const int TAXIS_ATTRIBUTE = 47;
    public const int ATTRIBUTE = 29;
    public const int TAXIS_PRECEDING_SIBLING = 52;
    public const int TAXIS_DESCENDANT = 48;
    public const int ID = 59;
    public const int TNODETEST_NODE = 56;
    /// <summary>
    /// Lookahead value at end of input. Several decisions accept it so that an expression may end
    /// right after a step or a node test: step takes its empty alternative on EOF, initialSetSpec
    /// takes the local form, and nodeTest accepts an ID followed by EOF.
    /// </summary>
    public const int EOF=-1;
    public const int UIDPREFIX = 63;
    public const int TAXIS_DESCENDANT_OR_SELF = 49;
    public const int NODETEST_TYPE_UID = 36;
    public const int LBRACKET = 57;
    public const int OP_NULL = 18;
    public const int PARENT = 27;
    public const int INITIALSET_LOCAL = 6;
    public const int OP_INDEX = 14;
    public const int SEP = 39;
    public const int ANCESTOR = 31;
    public const int DOUBLE = 68;
    public const int ATOM_CONCAT = 38;
    public const int TAXIS_ANCESTOR = 50;
    public const int NODETEST_NAME_ALL = 8;
    public const int NODETEST_TYPE_TEXT = 11;
    public const int RBRACKET = 58;
    public const int WeakOp = 61;
    public const int LOCATIONSTEP = 4;
    public const int STRINGLIT = 40;
    public const int CHILD = 26;
    public const int NODETEST_NAME_ALL_OPTIONAL = 10;
    public const int RBRACE = 67;
    public const int TAXIS_PARENT = 45;
    public const int NODETEST_NAME_OPTIONAL = 9;
    public const int NODETEST_TYPE_FULLTEXT = 37;
    public const int ATOM_INT = 19;
    public const int OP_DEFAULTLABEL = 16;
    public const int INFIXAXIS = 54;
    public const int ANCESTOR_OR_SELF = 32;
    public const int DESCENDANT = 30;
    public const int ATOM_VAR = 35;
    public const int INT = 62;
    public const int FUNCID = 69;
    public const int TNODETEST_ALL = 55;
    public const int OP_UNIQUE_ID = 17;
    public const int TAXIS_CHILD = 46;
    public const int ATOM_STRING = 21;
    public const int TAXIS_SHORT_SELF = 42;
    public const int OP_FULLTEXT = 15;
    public const int ATOM_AIDENT = 23;
    public const int INITIALSET_ROOT = 5;
    public const int ATOM_FUNC = 24;
    public const int FOLLOWING_SIBLING = 34;
    public const int TAXIS_SHORT_PARENT = 43;
    public const int NODETEST_TYPE_NODE = 12;
    public const int WS = 71;
    public const int PREDICATES = 13;
    /// <summary>
    /// Type of the '*?' literal, which has no symbolic name of its own; the switches in step,
    /// axisAndNodeTest and nodeTest test for it as the bare number 72, so changing this value also
    /// means changing those case labels.
    /// </summary>
    public const int T__72 = 72;
    public const int NODETEST_NAME = 7;
    public const int TAXIS_ANCESTOR_OR_SELF = 51;
    public const int DESCENDANT_OR_SELF = 25;
    public const int ATOM_DOUBLE = 20;
    public const int TAXIS_FOLLOWING_SIBLING = 53;
    public const int StrongOp = 65;
    public const int ATOM_IDENT = 22;
    public const int PRECEDING_SIBLING = 33;
    public const int VARID = 64;
    public const int SELF = 28;
    public const int ATTRPREFIX = 60;

	/// <summary>
	/// Creates the parser with a fresh RecognizerSharedState, so the follow stack and
	/// error-recovery flags of this parser are not shared with any other recognizer.
	/// </summary>
	public rxpathParser(ITokenStream input)
    	: this(input, new RecognizerSharedState()) {
    }

	/// <summary>
	/// Lets a caller supply the shared state object; the base constructor keeps the token stream as
	/// input and the state as state, and every rule method reads both.
	/// </summary>
	public rxpathParser(ITokenStream input, RecognizerSharedState state)
		: base(input, state) {

        // Must run before any rule is called: predExpr and atom call Predict on dfa10 and dfa12,
        // which stay null until this method assigns them, so skipping it would make those rules
        // throw NullReferenceException, which their catch blocks do not handle.
        InitializeCyclicDFAs();
    }


    /// <summary>
    /// Tree adaptor used by every rule to create, join and finish nodes; the default
    /// CommonTreeAdaptor produces CommonTree nodes. All nodes of one parse come from whatever
    /// adaptor this field holds while the rules run.
    /// </summary>
    protected TreeAdaptor adaptor = new CommonTreeAdaptor();

    /// <summary>
    /// Exposes and replaces the adaptor. Setting it between rule calls of one parse would mix node
    /// types from two adaptors in a single tree, because each rule reads the field afresh and hands
    /// it to the rewrite streams it creates.
    /// </summary>
    public TreeAdaptor TreeAdaptor
    {
      get { return adaptor; }
      set { this.adaptor = value; }
    }

    /// <summary>
    /// Returns the static tokenNames table; the recognizer base uses these names when it formats
    /// error messages that mention expected or unexpected token types.
    /// </summary>
    public override string[] TokenNames {
		get { return rxpathParser.tokenNames; }
    }

    /// <summary>
    /// Name reported by the recognizer as the source of the rules below.
    /// </summary>
    public override string GrammarFileName {
		get { return "rxpath.g"; }
    }


    /// <summary>
    /// Result of xpath. After a successful parse Tree is a nil-rooted list whose first child is
    /// INITIALSET_ROOT or INITIALSET_LOCAL, followed by one LOCATIONSTEP per step in source order;
    /// Start and Stop hold the first lookahead token and the last token consumed.
    /// </summary>
    public class xpath_return : ParserRuleReturnScope {
        private object tree;
        public override object Tree
        {
          get { return tree; }
          set { tree = (object) value; }
        }
    };

    // $ANTLR start "xpath"
    // rxpath.g:90:1:
    // xpath : ( initialSetSpec step ( SEP step )* ) ;
    public rxpathParser.xpath_return xpath() // throws RecognitionException [1]
    {
        rxpathParser.xpath_return retval = new rxpathParser.xpath_return();
        // Start is taken before anything is consumed, so it is the first token of the expression
        // even when the initial-set part matches no token at all.
        retval.Start = input.LT(1);

        object root_0 = null;

        try 
    	{
        // rxpath.g:124:5: ( ( initialSetSpec step ( SEP step )* ) )
        // rxpath.g:126:9: ( initialSetSpec step ( SEP step )* )
        {
        	// The result is built as a flat list under a nil root: each subrule tree is appended
        	// as a sibling, so the initial-set node and every LOCATIONSTEP end up side by side
        	// rather than nested inside each other.
        	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);

        	// rxpath.g:126:9: ( initialSetSpec step ( SEP step )* )
        	// rxpath.g:126:11: initialSetSpec step ( SEP step )*
        	{
        		// Pushes the set of tokens allowed after initialSetSpec, which recovery consults
        		// to resynchronise if that rule fails; DecrFollowingSP after the call is paired
        		// with it, as around every subrule call below.
        		PushFollow(FOLLOW_initialSetSpec_in_xpath229);
        		// Decides between a root start (a leading SEP, which it consumes) and a local
        		// start (nothing consumed) and returns one childless marker node for the choice.
        		rxpathParser.initialSetSpec_return initialSetSpec1 = initialSetSpec();
        		RecognizerSharedStateCompat.DecrFollowingSP(state);

        		adaptor.AddChild(root_0, initialSetSpec1.Tree);
        		PushFollow(FOLLOW_step_in_xpath231);
        		// The first step is parsed even for empty input, because step has an alternative
        		// that matches nothing and yields a descendant-or-self step; empty input therefore
        		// gives INITIALSET_LOCAL plus one such step.
        		rxpathParser.step_return step2 = step();
        		RecognizerSharedStateCompat.DecrFollowingSP(state);

        		// The first LOCATIONSTEP is appended after the initial-set node, so consumers find
        		// the steps at child positions 1 and upwards.
        		adaptor.AddChild(root_0, step2.Tree);
        		// rxpath.g:126:31: ( SEP step )*
        		do
        		{
        			int alt1 = 2;
        			// Only SEP continues the path; any other lookahead, including EOF, ends the
        			// loop. xpath itself does not match EOF, so tokens after the last step that
        			// are not SEP remain in the stream when this method returns.
        			int LA1_0 = input.LA(1);
        			if ( (LA1_0 == SEP) )
        			{
        				alt1 = 1;
        			}


        			switch (alt1) 
        			{
        			case 1 :
        				// rxpath.g:126:33: SEP step
        				{
        					// The separator is matched but not added to the tree; steps are kept
        					// apart only by being separate LOCATIONSTEP siblings.
        					IToken SEP3=(IToken)Match(input,SEP,FOLLOW_SEP_in_xpath234); 
        					PushFollow(FOLLOW_step_in_xpath237);
        					// Example: tokens SEP SEP ID give INITIALSET_ROOT (first SEP), then an
        					// empty step because step sees the second SEP immediately, then this
        					// loop matches that SEP and parses the step for ID, for three children
        					// in all.
        					rxpathParser.step_return step4 = step();
        					RecognizerSharedStateCompat.DecrFollowingSP(state);

        					// With k SEPs after the first step the list holds k + 1 LOCATIONSTEP
        					// nodes, since each loop pass matches one SEP and then makes exactly
        					// one step call, which may be the empty one.
        					adaptor.AddChild(root_0, step4.Tree);

        				}
        				break;

        			default:
        			    goto loop1;
        			}
        		} while (true);

        		loop1:
        			;	// Stops C# compiler whinging that label 'loop1' has no statements



        	}

        	// Stop is the last token consumed, taken after all steps so the recorded span covers
        	// the whole path.
        	retval.Stop = input.LT(-1);

        	// RulePostProcessing turns a nil root with exactly one child into that child; a
        	// successful parse here has at least two children (the initial-set node and the first
        	// step), so the nil-rooted list is returned as is.
        	retval.Tree = (object)adaptor.RulePostProcessing(root_0);
        	// Records on the result the token range from Start to Stop so that later stages can
        	// relate the tree to the source tokens.
        	adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        }
        catch (RecognitionException e) 
        {
        	// Only errors from xpath's own decisions and matches land here; errors inside subrules
        	// are handled by those rules and do not propagate. ReportError announces the problem,
        	// Recover skips tokens to resynchronise, and the tree becomes an error node covering
        	// Start through the last consumed token, so callers always get a tree back rather than
        	// an exception.
        	ReportError(e);
        	Recover(input,e);
        	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);
        }
        finally 
        {
        }
        return retval;
    }
    /// <summary>
    /// Result of step. Tree is one LOCATIONSTEP node. Its children are an axis node and a node-test
    /// node, followed by a PREDICATES node only in the first alternative; the string-literal,
    /// full-text and empty forms have exactly two children, so consumers must handle both counts.
    /// </summary>
    public class step_return : ParserRuleReturnScope {
        private object tree;
        public override object Tree
        {
          get { return tree; }
          set { tree = (object) value; }
        }
    };

    // $ANTLR start "step"
    // rxpath.g:128:1:
    // step : ( axisAndNodeTest ( predicate )* -> ^( LOCATIONSTEP axisAndNodeTest ^( PREDICATES ( predicate )* ) ) | STRINGLIT -> ^( LOCATIONSTEP ^( CHILD ) ^( NODETEST_TYPE_UID STRINGLIT ) ) | FULLTEXTPREFIX STRINGLIT -> ^( LOCATIONSTEP ^( CHILD ) ^( NODETEST_TYPE_FULLTEXT STRINGLIT ) ) | -> ^( LOCATIONSTEP ^( DESCENDANT_OR_SELF ) ^( NODETEST_TYPE_NODE ) ) );
    public rxpathParser.step_return step() // throws RecognitionException [1]
    {   
        // Each RewriteRule stream collects the tokens or subtrees matched by one alternative so
        // that the rewrite can place them into the new tree; streams belonging to alternatives not
        // taken stay empty.
        rxpathParser.step_return retval = new rxpathParser.step_return();
        retval.Start = input.LT(1);

        object root_0 = null;

        IToken STRINGLIT5 = null;
        IToken FULLTEXTPREFIX6 = null;
        IToken STRINGLIT7 = null;

        rxpathParser.axisAndNodeTest_return axisAndNodeTest8 = default(rxpathParser.axisAndNodeTest_return);

        rxpathParser.predicate_return predicate9 = default(rxpathParser.predicate_return);

        object STRINGLIT5_tree=null;
        object FULLTEXTPREFIX6_tree=null;
        object STRINGLIT7_tree=null;
        RewriteRuleTokenStream stream_FULLTEXTPREFIX = new RewriteRuleTokenStream(adaptor,"token FULLTEXTPREFIX");
        RewriteRuleTokenStream stream_STRINGLIT = new RewriteRuleTokenStream(adaptor,"token STRINGLIT");
        RewriteRuleSubtreeStream stream_axisAndNodeTest = new RewriteRuleSubtreeStream(adaptor,"rule axisAndNodeTest");
        RewriteRuleSubtreeStream stream_predicate = new RewriteRuleSubtreeStream(adaptor,"rule predicate");
        try 
    	{
            // rxpath.g:138:4: ( axisAndNodeTest ( predicate )* -> ^( LOCATIONSTEP axisAndNodeTest ^( PREDICATES ( predicate )* ) ) | STRINGLIT -> ^( LOCATIONSTEP ^( CHILD ) ^( NODETEST_TYPE_UID STRINGLIT ) ) | FULLTEXTPREFIX STRINGLIT -> ^( LOCATIONSTEP ^( CHILD ) ^( NODETEST_TYPE_FULLTEXT STRINGLIT ) ) | -> ^( LOCATIONSTEP ^( DESCENDANT_OR_SELF ) ^( NODETEST_TYPE_NODE ) ) )
            int alt3 = 4;
            // The first lookahead token selects the alternative, and only FULLTEXTPREFIX needs a
            // second token. A token outside every case, such as LBRACKET or INT, has no
            // alternative and raises NoViableAltException, so a step can never begin with a
            // predicate.
            switch ( input.LA(1) ) 
            {
            // EOF or SEP where a step should start means the step is empty. Example: a path ending
            // in SEP, or two SEPs in a row, yields a LOCATIONSTEP with DESCENDANT_OR_SELF and
            // NODETEST_TYPE_NODE at that position.
            case EOF:
            case SEP:
            	{
                alt3 = 4;
                }
                break;
            // Axis names, the short self and parent forms, and every token that can begin a node
            // test lead to the general form, axisAndNodeTest followed by predicates.
            case TAXIS_SELF:
            case TAXIS_PARENT:
            case TAXIS_CHILD:
            case TAXIS_ATTRIBUTE:
            case TAXIS_DESCENDANT:
            case TAXIS_DESCENDANT_OR_SELF:
            case TAXIS_ANCESTOR:
            case TAXIS_ANCESTOR_OR_SELF:
            case TAXIS_PRECEDING_SIBLING:
            case TAXIS_FOLLOWING_SIBLING:
            case TAXIS_SHORT_SELF:
            case TAXIS_SHORT_PARENT:
            case ID:
            case TNODETEST_ALL:
            case TNODETEST_NODE:
            case 72:
            	{
                alt3 = 1;
                }
                break;
            // A STRINGLIT standing alone as a step becomes a child-axis step whose node test is
            // NODETEST_TYPE_UID holding the literal.
            case STRINGLIT:
            	{
                alt3 = 2;
                }
                break;
            case FULLTEXTPREFIX:
            	{
                // FULLTEXTPREFIX is ambiguous on its own: followed by STRINGLIT it starts a
                // full-text step, while before EOF, SEP or LBRACKET it is a node test by itself,
                // which nodeTest maps to NODETEST_NAME_ALL_OPTIONAL. Any other second token has no
                // alternative.
                int LA3_5 = input.LA(2);

                if ( (LA3_5 == STRINGLIT) )
                {
                    alt3 = 3;
                }
                else if ( (LA3_5 == EOF || LA3_5 == SEP || LA3_5 == LBRACKET) )
                {
                    alt3 = 1;
                }
                else 
                {
                    // Thrown inside the try block, so the catch at the end of step turns it into
                    // an error node for this step instead of aborting the whole path.
                    NoViableAltException nvae_d3s5 =
                        new NoViableAltException("", 3, 2, input);

                    throw nvae_d3s5;
                }
                }
                break;
            	default:
            	    NoViableAltException nvae_d3s0 =
            	        new NoViableAltException("", 3, 0, input);

            	    throw nvae_d3s0;
            }

            switch (alt3) 
            {
                case 1 :
                    // rxpath.g:138:11: axisAndNodeTest ( predicate )*
                    {
                    	// axisAndNodeTest returns two sibling nodes under a nil root, the axis and
                    	// then the node test, which the rewrite later splices into LOCATIONSTEP.
                    	PushFollow(FOLLOW_axisAndNodeTest_in_step251);
                    	axisAndNodeTest8 = axisAndNodeTest();
                    	RecognizerSharedStateCompat.DecrFollowingSP(state);

                    	// The pair is held in its stream until the rewrite, which reads it exactly
                    	// once with NextTree.
                    	stream_axisAndNodeTest.Add(axisAndNodeTest8.Tree);
                    	// rxpath.g:138:27: ( predicate )*
                    	do 
                    	{
                    	    int alt2 = 2;
                    	    // Each LBRACKET starts another predicate; the loop takes as many as
                    	    // follow, zero included, and stops at the first other token.
                    	    int LA2_0 = input.LA(1);

                    	    if ( (LA2_0 == LBRACKET) )
                    	    {
                    	        alt2 = 1;
                    	    }


                    	    switch (alt2) 
                    		{
                    			case 1 :
                    			    // rxpath.g:138:29: predicate
                    			    {
                    			    	PushFollow(FOLLOW_predicate_in_step253);
                    			    	predicate9 = predicate();
                    			    	RecognizerSharedStateCompat.DecrFollowingSP(state);

                    			    	// Predicate trees are collected in order, so they appear
                    			    	// under PREDICATES in the same order as in the source.
                    			    	stream_predicate.Add(predicate9.Tree);

                    			    }
                    			    break;

                    			default:
                    			    goto loop2;
                    	    }
                    	} while (true);

                    	loop2:
                    		;	// Stops C# compiler whinging that label 'loop2' has no statements



                    	// AST REWRITE
                    	// elements:          axisAndNodeTest, predicate
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	// The rewrite starts from a fresh nil root; the trees matched above are
                    	// reached only through the rewrite streams, not through root_0.
                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 139:4: -> ^( LOCATIONSTEP axisAndNodeTest ^( PREDICATES ( predicate )* ) )
                    	{
                    	    // rxpath.g:140:17: ^( LOCATIONSTEP axisAndNodeTest ^( PREDICATES ( predicate )* ) )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    // The pattern used by every rewrite: start from an empty nil root and
                    	    // call BecomeRoot with a newly created imaginary node, which yields
                    	    // that node with no children yet; children are then attached with
                    	    // AddChild.
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(LOCATIONSTEP, "LOCATIONSTEP"), root_1);

                    	    // NextTree yields the two-node list from axisAndNodeTest; adding a
                    	    // nil-rooted list as a child adds its children instead, so
                    	    // LOCATIONSTEP gets the axis and the node test as its first two
                    	    // children.
                    	    adaptor.AddChild(root_1, stream_axisAndNodeTest.NextTree());
                    	    // rxpath.g:141:21: ^( PREDICATES ( predicate )* )
                    	    {
                    	    object root_2 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    // PREDICATES is created in this alternative even when no predicate was
                    	    // parsed, so consumers can rely on a third child here. Example: ID
                    	    // LBRACKET INT RBRACKET gives LOCATIONSTEP(CHILD, NODETEST_NAME(ID),
                    	    // PREDICATES(OP_INDEX(ATOM_INT(INT)))).
                    	    root_2 = (object)adaptor.BecomeRoot((object)adaptor.Create(PREDICATES, "PREDICATES"), root_2);

                    	    // rxpath.g:142:25: ( predicate )*
                    	    while ( stream_predicate.HasNext )
                    	    {
                    	        adaptor.AddChild(root_2, stream_predicate.NextTree());

                    	    }
                    	    stream_predicate.Reset();

                    	    adaptor.AddChild(root_1, root_2);
                    	    }

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                case 2 :
                    // rxpath.g:146:11: STRINGLIT
                    {
                    	// The literal is the whole step: no predicate loop runs after this
                    	// alternative, so a following LBRACKET ends the step and, not being SEP,
                    	// also ends xpath's loop.
                    	STRINGLIT5=(IToken)Match(input,STRINGLIT,FOLLOW_STRINGLIT_in_step275);  
                    	stream_STRINGLIT.Add(STRINGLIT5);



                    	// AST REWRITE
                    	// elements:          STRINGLIT
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 147:4: -> ^( LOCATIONSTEP ^( CHILD ) ^( NODETEST_TYPE_UID STRINGLIT ) )
                    	{
                    	    // rxpath.g:148:17: ^( LOCATIONSTEP ^( CHILD ) ^( NODETEST_TYPE_UID STRINGLIT ) )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(LOCATIONSTEP, "LOCATIONSTEP"), root_1);

                    	    // rxpath.g:149:19: ^( CHILD )
                    	    {
                    	    object root_2 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    // CHILD is created from a type and text only, with no source token;
                    	    // the string-literal and full-text forms both use the child axis.
                    	    root_2 = (object)adaptor.BecomeRoot((object)adaptor.Create(CHILD, "CHILD"), root_2);

                    	    adaptor.AddChild(root_1, root_2);
                    	    }
                    	    // rxpath.g:150:21: ^( NODETEST_TYPE_UID STRINGLIT )
                    	    {
                    	    object root_2 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_2 = (object)adaptor.BecomeRoot((object)adaptor.Create(NODETEST_TYPE_UID, "NODETEST_TYPE_UID"), root_2);

                    	    // NextNode produces a node for the matched STRINGLIT token, so the
                    	    // literal's text is reachable as the only child of NODETEST_TYPE_UID.
                    	    adaptor.AddChild(root_2, stream_STRINGLIT.NextNode());

                    	    adaptor.AddChild(root_1, root_2);
                    	    }

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                case 3 :
                    // rxpath.g:152:11: FULLTEXTPREFIX STRINGLIT
                    {
                    	// FULLTEXTPREFIX is consumed but not placed in the tree; only the
                    	// following literal is kept, under NODETEST_TYPE_FULLTEXT, and that node
                    	// type is what separates this form from the plain string-literal step.
                    	FULLTEXTPREFIX6=(IToken)Match(input,FULLTEXTPREFIX,FOLLOW_FULLTEXTPREFIX_in_step296);  
                    	stream_FULLTEXTPREFIX.Add(FULLTEXTPREFIX6);

                    	STRINGLIT7=(IToken)Match(input,STRINGLIT,FOLLOW_STRINGLIT_in_step298);  
                    	stream_STRINGLIT.Add(STRINGLIT7);



                    	// AST REWRITE
                    	// elements:          STRINGLIT
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 153:4: -> ^( LOCATIONSTEP ^( CHILD ) ^( NODETEST_TYPE_FULLTEXT STRINGLIT ) )
                    	{
                    	    // rxpath.g:154:17: ^( LOCATIONSTEP ^( CHILD ) ^( NODETEST_TYPE_FULLTEXT STRINGLIT ) )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    // Same shape as the string-literal step, LOCATIONSTEP(CHILD, node
                    	    // test), with NODETEST_TYPE_FULLTEXT in place of NODETEST_TYPE_UID.
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(LOCATIONSTEP, "LOCATIONSTEP"), root_1);

                    	    // rxpath.g:155:19: ^( CHILD )
                    	    {
                    	    object root_2 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_2 = (object)adaptor.BecomeRoot((object)adaptor.Create(CHILD, "CHILD"), root_2);

                    	    adaptor.AddChild(root_1, root_2);
                    	    }
                    	    // rxpath.g:156:21: ^( NODETEST_TYPE_FULLTEXT STRINGLIT )
                    	    {
                    	    object root_2 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_2 = (object)adaptor.BecomeRoot((object)adaptor.Create(NODETEST_TYPE_FULLTEXT, "NODETEST_TYPE_FULLTEXT"), root_2);

                    	    adaptor.AddChild(root_2, stream_STRINGLIT.NextNode());

                    	    adaptor.AddChild(root_1, root_2);
                    	    }

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                // The empty alternative consumes nothing and yields the same step every time,
                // LOCATIONSTEP(DESCENDANT_OR_SELF, NODETEST_TYPE_NODE). It is chosen only when the
                // lookahead is EOF or SEP, so it never swallows other tokens.
                case 4 :
                    // rxpath.g:158:11: 
                    {
                    	// AST REWRITE
                    	// elements:          
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 159:4: -> ^( LOCATIONSTEP ^( DESCENDANT_OR_SELF ) ^( NODETEST_TYPE_NODE ) )
                    	{
                    	    // rxpath.g:159:7: ^( LOCATIONSTEP ^( DESCENDANT_OR_SELF ) ^( NODETEST_TYPE_NODE ) )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(LOCATIONSTEP, "LOCATIONSTEP"), root_1);

                    	    // rxpath.g:160:9: ^( DESCENDANT_OR_SELF )
                    	    {
                    	    object root_2 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_2 = (object)adaptor.BecomeRoot((object)adaptor.Create(DESCENDANT_OR_SELF, "DESCENDANT_OR_SELF"), root_2);

                    	    adaptor.AddChild(root_1, root_2);
                    	    }
                    	    // rxpath.g:161:13: ^( NODETEST_TYPE_NODE )
                    	    {
                    	    object root_2 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_2 = (object)adaptor.BecomeRoot((object)adaptor.Create(NODETEST_TYPE_NODE, "NODETEST_TYPE_NODE"), root_2);

                    	    adaptor.AddChild(root_1, root_2);
                    	    }

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;

            }
            // For the empty alternative nothing was consumed, so Stop is the token before Start.
            retval.Stop = input.LT(-1);

            // Every alternative leaves a single LOCATIONSTEP under the nil root, so
            // post-processing returns that LOCATIONSTEP itself.
            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
            adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        catch (RecognitionException e) 
    	{
            // A failing step reports, recovers and returns an error node in place of LOCATIONSTEP;
            // xpath adds it like any other step and keeps looking for SEP.
            ReportError(e);
            Recover(input,e);
    	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);

        }
        finally 
    	{
        }
        return retval;
    }
    /// <summary>
    /// Result of axisAndNodeTest. Tree is a nil-rooted list of exactly two nodes, an axis node such
    /// as SELF, PARENT or CHILD and then a node-test node; step depends on this pair shape when it
    /// builds LOCATIONSTEP.
    /// </summary>
    public class axisAndNodeTest_return : ParserRuleReturnScope {
        private object tree;
        public override object Tree
        {
          get { return tree; }
          set { tree = (object) value; }
        }
    };

    // $ANTLR start "axisAndNodeTest"
    // rxpath.g:168:1: axisAndNodeTest : ( axis nodeTest -> ^( axis ) nodeTest | nodeTest -> ^( CHILD ) nodeTest | TAXIS_SHORT_SELF -> ^( SELF ) ^( NODETEST_TYPE_NODE ) | TAXIS_SHORT_PARENT -> ^( PARENT ) ^( NODETEST_TYPE_NODE ) );
    public rxpathParser.axisAndNodeTest_return axisAndNodeTest() // throws RecognitionException [1]
    {   
        rxpathParser.axisAndNodeTest_return retval = new rxpathParser.axisAndNodeTest_return();
        retval.Start = input.LT(1);

        object root_0 = null;

        IToken TAXIS_SHORT_SELF12 = null;
        IToken TAXIS_SHORT_PARENT13 = null;
        rxpathParser.axis_return axis10 = default(rxpathParser.axis_return);

        rxpathParser.nodeTest_return nodeTest11 = default(rxpathParser.nodeTest_return);

        rxpathParser.nodeTest_return nodeTest14 = default(rxpathParser.nodeTest_return);


        object TAXIS_SHORT_SELF12_tree=null;
        object TAXIS_SHORT_PARENT13_tree=null;
        RewriteRuleTokenStream stream_TAXIS_SHORT_PARENT = new RewriteRuleTokenStream(adaptor,"token TAXIS_SHORT_PARENT");
        RewriteRuleTokenStream stream_TAXIS_SHORT_SELF = new RewriteRuleTokenStream(adaptor,"token TAXIS_SHORT_SELF");
        RewriteRuleSubtreeStream stream_axis = new RewriteRuleSubtreeStream(adaptor,"rule axis");
        RewriteRuleSubtreeStream stream_nodeTest = new RewriteRuleSubtreeStream(adaptor,"rule nodeTest");
        try 
    	{
            // rxpath.g:169:4: ( axis nodeTest -> ^( axis ) nodeTest | nodeTest -> ^( CHILD ) nodeTest | TAXIS_SHORT_SELF -> ^( SELF ) ^( NODETEST_TYPE_NODE ) | TAXIS_SHORT_PARENT -> ^( PARENT ) ^( NODETEST_TYPE_NODE ) )
            int alt4 = 4;
            // One lookahead token decides: an explicit axis name, a bare node test that implies
            // the child axis, or one of the two short forms that stand for a whole axis plus node
            // test.
            switch ( input.LA(1) ) 
            {
            case TAXIS_SELF:
            case TAXIS_PARENT:
            case TAXIS_CHILD:
            case TAXIS_ATTRIBUTE:
            case TAXIS_DESCENDANT:
            case TAXIS_DESCENDANT_OR_SELF:
            case TAXIS_ANCESTOR:
            case TAXIS_ANCESTOR_OR_SELF:
            case TAXIS_PRECEDING_SIBLING:
            case TAXIS_FOLLOWING_SIBLING:
            	{
                alt4 = 1;
                }
                break;
            // FULLTEXTPREFIX reaches this alternative only after step has seen EOF, SEP or
            // LBRACKET behind it; here it counts as a node test with the default child axis.
            case FULLTEXTPREFIX:
            case TNODETEST_ALL:
            case TNODETEST_NODE:
            case ID:
            case 72:
            	{
                alt4 = 2;
                }
                break;
            // The short self form is complete by itself; it takes no node test, and the rewrite
            // below supplies both nodes.
            case TAXIS_SHORT_SELF:
            	{
                alt4 = 3;
                }
                break;
            case TAXIS_SHORT_PARENT:
            	{
                alt4 = 4;
                }
                break;
            	default:
            	    NoViableAltException nvae_d4s0 =
            	        new NoViableAltException("", 4, 0, input);

            	    throw nvae_d4s0;
            }

            switch (alt4) 
            {
                case 1 :
                    // rxpath.g:169:6: axis nodeTest
                    {
                    	PushFollow(FOLLOW_axis_in_axisAndNodeTest343);
                    	// axis consumes the axis-name token and the INFIXAXIS token after it and
                    	// returns a single imaginary axis node.
                    	axis10 = axis();
                    	RecognizerSharedStateCompat.DecrFollowingSP(state);

                    	stream_axis.Add(axis10.Tree);
                    	PushFollow(FOLLOW_nodeTest_in_axisAndNodeTest345);
                    	// A node test after an explicit axis is required; if one is missing the
                    	// error is reported and handled inside nodeTest, not here.
                    	nodeTest11 = nodeTest();
                    	RecognizerSharedStateCompat.DecrFollowingSP(state);

                    	stream_nodeTest.Add(nodeTest11.Tree);


                    	// AST REWRITE
                    	// elements:          axis, nodeTest
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 170:6: -> ^( axis ) nodeTest
                    	{
                    	    // rxpath.g:170:9: ^( axis )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    // BecomeRoot with the axis node over an empty nil root just yields the
                    	    // axis node, so root_0 ends with the axis node and then the node-test
                    	    // subtree as siblings.
                    	    root_1 = (object)adaptor.BecomeRoot(stream_axis.NextNode(), root_1);

                    	    adaptor.AddChild(root_0, root_1);
                    	    }
                    	    adaptor.AddChild(root_0, stream_nodeTest.NextTree());

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                case 2 :
                    // rxpath.g:171:7: nodeTest
                    {
                    	PushFollow(FOLLOW_nodeTest_in_axisAndNodeTest361);
                    	nodeTest14 = nodeTest();
                    	RecognizerSharedStateCompat.DecrFollowingSP(state);

                    	stream_nodeTest.Add(nodeTest14.Tree);


                    	// AST REWRITE
                    	// elements:          nodeTest
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 172:6: -> ^( CHILD ) nodeTest
                    	{
                    	    // rxpath.g:172:9: ^( CHILD )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    // A node test without an explicit axis gets a CHILD node, so a bare
                    	    // name reads as a child step. Example: ID followed by SEP gives the
                    	    // pair CHILD, NODETEST_NAME(ID).
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(CHILD, "CHILD"), root_1);

                    	    adaptor.AddChild(root_0, root_1);
                    	    }
                    	    adaptor.AddChild(root_0, stream_nodeTest.NextTree());

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                case 3 :
                    // rxpath.g:173:7: TAXIS_SHORT_SELF
                    {
                    	// The rewrite supplies SELF with NODETEST_TYPE_NODE, the same pair that an
                    	// explicit self axis followed by TNODETEST_NODE produces, so the tree does
                    	// not show which spelling was used.
                    	TAXIS_SHORT_SELF12=(IToken)Match(input,TAXIS_SHORT_SELF,FOLLOW_TAXIS_SHORT_SELF_in_axisAndNodeTest376);  
                    	stream_TAXIS_SHORT_SELF.Add(TAXIS_SHORT_SELF12);



                    	// AST REWRITE
                    	// elements:          
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 174:6: -> ^( SELF ) ^( NODETEST_TYPE_NODE )
                    	{
                    	    // rxpath.g:174:9: ^( SELF )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(SELF, "SELF"), root_1);

                    	    adaptor.AddChild(root_0, root_1);
                    	    }
                    	    // rxpath.g:175:10: ^( NODETEST_TYPE_NODE )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(NODETEST_TYPE_NODE, "NODETEST_TYPE_NODE"), root_1);

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                case 4 :
                    // rxpath.g:176:7: TAXIS_SHORT_PARENT
                    {
                    	// The short parent form expands to PARENT with NODETEST_TYPE_NODE,
                    	// identical to an explicit parent axis followed by TNODETEST_NODE.
                    	TAXIS_SHORT_PARENT13=(IToken)Match(input,TAXIS_SHORT_PARENT,FOLLOW_TAXIS_SHORT_PARENT_in_axisAndNodeTest392);  
                    	stream_TAXIS_SHORT_PARENT.Add(TAXIS_SHORT_PARENT13);



                    	// AST REWRITE
                    	// elements:          
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 177:6: -> ^( PARENT ) ^( NODETEST_TYPE_NODE )
                    	{
                    	    // rxpath.g:177:9: ^( PARENT )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(PARENT, "PARENT"), root_1);

                    	    adaptor.AddChild(root_0, root_1);
                    	    }
                    	    // rxpath.g:178:10: ^( NODETEST_TYPE_NODE )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(NODETEST_TYPE_NODE, "NODETEST_TYPE_NODE"), root_1);

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;

            }
            retval.Stop = input.LT(-1);

            // Every alternative leaves two nodes under the nil root, so post-processing keeps the
            // nil-rooted pair instead of collapsing it to one node.
            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
            adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        catch (RecognitionException e) 
    	{
            // On error the pair is replaced by one error node, so step then splices a single node
            // into LOCATIONSTEP instead of axis plus node test.
            ReportError(e);
            Recover(input,e);
    	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);

        }
        finally 
    	{
        }
        return retval;
    }
    /// <summary>
    /// Result of axis. Tree is a single imaginary axis node; neither the axis-name token nor
    /// INFIXAXIS appears in it.
    /// </summary>
    public class axis_return : ParserRuleReturnScope {
        private object tree;
        public override object Tree
        {
          get { return tree; }
          set { tree = (object) value; }
        }
    };

    // $ANTLR start "axis"
    // rxpath.g:182:1: axis : ( TAXIS_SELF -> SELF | TAXIS_PARENT -> PARENT | TAXIS_CHILD -> CHILD | TAXIS_ATTRIBUTE -> ATTRIBUTE | TAXIS_DESCENDANT -> DESCENDANT | TAXIS_DESCENDANT_OR_SELF -> DESCENDANT_OR_SELF | TAXIS_ANCESTOR -> ANCESTOR | TAXIS_ANCESTOR_OR_SELF -> ANCESTOR_OR_SELF | TAXIS_PRECEDING_SIBLING -> PRECEDING_SIBLING | TAXIS_FOLLOWING_SIBLING -> FOLLOWING_SIBLING ) INFIXAXIS;
    public rxpathParser.axis_return axis() // throws RecognitionException [1]
    {   
        rxpathParser.axis_return retval = new rxpathParser.axis_return();
        retval.Start = input.LT(1);

        object root_0 = null;

        IToken TAXIS_SELF15 = null;
        IToken TAXIS_PARENT16 = null;
        IToken TAXIS_CHILD17 = null;
        IToken TAXIS_ATTRIBUTE18 = null;
        IToken TAXIS_DESCENDANT19 = null;
        IToken TAXIS_DESCENDANT_OR_SELF20 = null;
        IToken TAXIS_ANCESTOR21 = null;
        IToken TAXIS_ANCESTOR_OR_SELF22 = null;
        IToken TAXIS_PRECEDING_SIBLING23 = null;
        IToken TAXIS_FOLLOWING_SIBLING24 = null;
        IToken INFIXAXIS25 = null;

        object TAXIS_SELF15_tree=null;
        object TAXIS_PARENT16_tree=null;
        object TAXIS_CHILD17_tree=null;
        object TAXIS_ATTRIBUTE18_tree=null;
        object TAXIS_DESCENDANT19_tree=null;
        object TAXIS_DESCENDANT_OR_SELF20_tree=null;
        object TAXIS_ANCESTOR21_tree=null;
        object TAXIS_ANCESTOR_OR_SELF22_tree=null;
        object TAXIS_PRECEDING_SIBLING23_tree=null;
        object TAXIS_FOLLOWING_SIBLING24_tree=null;
        object INFIXAXIS25_tree=null;
        RewriteRuleTokenStream stream_TAXIS_DESCENDANT_OR_SELF = new RewriteRuleTokenStream(adaptor,"token TAXIS_DESCENDANT_OR_SELF");
        RewriteRuleTokenStream stream_TAXIS_PARENT = new RewriteRuleTokenStream(adaptor,"token TAXIS_PARENT");
        RewriteRuleTokenStream stream_TAXIS_PRECEDING_SIBLING = new RewriteRuleTokenStream(adaptor,"token TAXIS_PRECEDING_SIBLING");
        RewriteRuleTokenStream stream_TAXIS_DESCENDANT = new RewriteRuleTokenStream(adaptor,"token TAXIS_DESCENDANT");
        RewriteRuleTokenStream stream_TAXIS_FOLLOWING_SIBLING = new RewriteRuleTokenStream(adaptor,"token TAXIS_FOLLOWING_SIBLING");
        RewriteRuleTokenStream stream_TAXIS_ANCESTOR = new RewriteRuleTokenStream(adaptor,"token TAXIS_ANCESTOR");
        RewriteRuleTokenStream stream_TAXIS_SELF = new RewriteRuleTokenStream(adaptor,"token TAXIS_SELF");
        RewriteRuleTokenStream stream_TAXIS_ATTRIBUTE = new RewriteRuleTokenStream(adaptor,"token TAXIS_ATTRIBUTE");
        RewriteRuleTokenStream stream_TAXIS_ANCESTOR_OR_SELF = new RewriteRuleTokenStream(adaptor,"token TAXIS_ANCESTOR_OR_SELF");
        RewriteRuleTokenStream stream_INFIXAXIS = new RewriteRuleTokenStream(adaptor,"token INFIXAXIS");
        RewriteRuleTokenStream stream_TAXIS_CHILD = new RewriteRuleTokenStream(adaptor,"token TAXIS_CHILD");
        try 
    	{
            // rxpath.g:183:4: ( ( TAXIS_SELF -> SELF | TAXIS_PARENT -> PARENT | TAXIS_CHILD -> CHILD | TAXIS_ATTRIBUTE -> ATTRIBUTE | TAXIS_DESCENDANT -> DESCENDANT | TAXIS_DESCENDANT_OR_SELF -> DESCENDANT_OR_SELF | TAXIS_ANCESTOR -> ANCESTOR | TAXIS_ANCESTOR_OR_SELF -> ANCESTOR_OR_SELF | TAXIS_PRECEDING_SIBLING -> PRECEDING_SIBLING | TAXIS_FOLLOWING_SIBLING -> FOLLOWING_SIBLING ) INFIXAXIS )
            // rxpath.g:185:6: ( TAXIS_SELF -> SELF | TAXIS_PARENT -> PARENT | TAXIS_CHILD -> CHILD | TAXIS_ATTRIBUTE -> ATTRIBUTE | TAXIS_DESCENDANT -> DESCENDANT | TAXIS_DESCENDANT_OR_SELF -> DESCENDANT_OR_SELF | TAXIS_ANCESTOR -> ANCESTOR | TAXIS_ANCESTOR_OR_SELF -> ANCESTOR_OR_SELF | TAXIS_PRECEDING_SIBLING -> PRECEDING_SIBLING | TAXIS_FOLLOWING_SIBLING -> FOLLOWING_SIBLING ) INFIXAXIS
            {
            	// rxpath.g:185:6: ( TAXIS_SELF -> SELF | TAXIS_PARENT -> PARENT | TAXIS_CHILD -> CHILD | TAXIS_ATTRIBUTE -> ATTRIBUTE | TAXIS_DESCENDANT -> DESCENDANT | TAXIS_DESCENDANT_OR_SELF -> DESCENDANT_OR_SELF | TAXIS_ANCESTOR -> ANCESTOR | TAXIS_ANCESTOR_OR_SELF -> ANCESTOR_OR_SELF | TAXIS_PRECEDING_SIBLING -> PRECEDING_SIBLING | TAXIS_FOLLOWING_SIBLING -> FOLLOWING_SIBLING )
            	int alt5 = 10;
            	// Ten axis-name tokens map one to one onto ten imaginary node types; any other
            	// token raises NoViableAltException, which the catch at the end of this method
            	// turns into an error node.
            	switch ( input.LA(1) ) 
            	{
            	case TAXIS_SELF:
            		{
            	    alt5 = 1;
            	    }
            	    break;
            	case TAXIS_PARENT:
            		{
            	    alt5 = 2;
            	    }
            	    break;
            	case TAXIS_CHILD:
            		{
            	    alt5 = 3;
            	    }
            	    break;
            	case TAXIS_ATTRIBUTE:
            		{
            	    alt5 = 4;
            	    }
            	    break;
            	case TAXIS_DESCENDANT:
            		{
            	    alt5 = 5;
            	    }
            	    break;
            	case TAXIS_DESCENDANT_OR_SELF:
            		{
            	    alt5 = 6;
            	    }
            	    break;
            	case TAXIS_ANCESTOR:
            		{
            	    alt5 = 7;
            	    }
            	    break;
            	case TAXIS_ANCESTOR_OR_SELF:
            		{
            	    alt5 = 8;
            	    }
            	    break;
            	case TAXIS_PRECEDING_SIBLING:
            		{
            	    alt5 = 9;
            	    }
            	    break;
            	case TAXIS_FOLLOWING_SIBLING:
            		{
            	    alt5 = 10;
            	    }
            	    break;
            		default:
            		    NoViableAltException nvae_d5s0 =
            		        new NoViableAltException("", 5, 0, input);

            		    throw nvae_d5s0;
            	}

            	switch (alt5) 
            	{
            	    case 1 :
            	        // rxpath.g:185:12: TAXIS_SELF
            	        {
            	        	// The axis-name token is matched and collected, but the rewrite builds
            	        	// the tree from a new SELF node only, so the token's own text is not
            	        	// kept.
            	        	TAXIS_SELF15=(IToken)Match(input,TAXIS_SELF,FOLLOW_TAXIS_SELF_in_axis414);  
            	        	stream_TAXIS_SELF.Add(TAXIS_SELF15);



            	        	// AST REWRITE
            	        	// elements:          
            	        	// token labels:      
            	        	// rule labels:       retval
            	        	// token list labels: 
            	        	// rule list labels:  
            	        	// wildcard labels: 
            	        	retval.Tree = root_0;
            	        	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

            	        	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
            	        	// 186:12: -> SELF
            	        	{
            	        	    // Create with a type and text makes a node with no source token,
            	        	    // so the axis is recorded only as the node type and its fixed
            	        	    // text.
            	        	    adaptor.AddChild(root_0, (object)adaptor.Create(SELF, "SELF"));
            	        	}

            	        	retval.Tree = root_0;retval.Tree = root_0;
            	        }
            	        break;
            	    case 2 :
            	        // rxpath.g:187:7: TAXIS_PARENT
            	        {
            	        	TAXIS_PARENT16=(IToken)Match(input,TAXIS_PARENT,FOLLOW_TAXIS_PARENT_in_axis425);  
            	        	stream_TAXIS_PARENT.Add(TAXIS_PARENT16);



            	        	// AST REWRITE
            	        	// elements:          
            	        	// token labels:      
            	        	// rule labels:       retval
            	        	// token list labels: 
            	        	// rule list labels:  
            	        	// wildcard labels: 
            	        	retval.Tree = root_0;
            	        	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

            	        	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
            	        	// 188:12: -> PARENT
            	        	{
            	        	    adaptor.AddChild(root_0, (object)adaptor.Create(PARENT, "PARENT"));
            	        	}

            	        	retval.Tree = root_0;retval.Tree = root_0;
            	        }
            	        break;
            	    case 3 :
            	        // rxpath.g:189:7: TAXIS_CHILD
            	        {
            	        	TAXIS_CHILD17=(IToken)Match(input,TAXIS_CHILD,FOLLOW_TAXIS_CHILD_in_axis436);  
            	        	stream_TAXIS_CHILD.Add(TAXIS_CHILD17);



            	        	// AST REWRITE
            	        	// elements:          
            	        	// token labels:      
            	        	// rule labels:       retval
            	        	// token list labels: 
            	        	// rule list labels:  
            	        	// wildcard labels: 
            	        	retval.Tree = root_0;
            	        	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

            	        	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
            	        	// 190:12: -> CHILD
            	        	{
            	        	    adaptor.AddChild(root_0, (object)adaptor.Create(CHILD, "CHILD"));
            	        	}

            	        	retval.Tree = root_0;retval.Tree = root_0;
            	        }
            	        break;
            	    case 4 :
            	        // rxpath.g:191:7: TAXIS_ATTRIBUTE
            	        {
            	        	TAXIS_ATTRIBUTE18=(IToken)Match(input,TAXIS_ATTRIBUTE,FOLLOW_TAXIS_ATTRIBUTE_in_axis446);  
            	        	stream_TAXIS_ATTRIBUTE.Add(TAXIS_ATTRIBUTE18);



            	        	// AST REWRITE
            	        	// elements:          
            	        	// token labels:      
            	        	// rule labels:       retval
            	        	// token list labels: 
            	        	// rule list labels:  
            	        	// wildcard labels: 
            	        	retval.Tree = root_0;
            	        	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

            	        	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
            	        	// 192:13: -> ATTRIBUTE
            	        	{
            	        	    adaptor.AddChild(root_0, (object)adaptor.Create(ATTRIBUTE, "ATTRIBUTE"));
            	        	}

            	        	retval.Tree = root_0;retval.Tree = root_0;
            	        }
            	        break;
            	    case 5 :
            	        // rxpath.g:193:7: TAXIS_DESCENDANT
            	        {
            	        	TAXIS_DESCENDANT19=(IToken)Match(input,TAXIS_DESCENDANT,FOLLOW_TAXIS_DESCENDANT_in_axis457);  
            	        	stream_TAXIS_DESCENDANT.Add(TAXIS_DESCENDANT19);



            	        	// AST REWRITE
            	        	// elements:          
            	        	// token labels:      
            	        	// rule labels:       retval
            	        	// token list labels: 
            	        	// rule list labels:  
            	        	// wildcard labels: 
            	        	retval.Tree = root_0;
            	        	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

            	        	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
            	        	// 194:12: -> DESCENDANT
            	        	{
            	        	    adaptor.AddChild(root_0, (object)adaptor.Create(DESCENDANT, "DESCENDANT"));
            	        	}

            	        	retval.Tree = root_0;retval.Tree = root_0;
            	        }
            	        break;
            	    case 6 :
            	        // rxpath.g:195:7: TAXIS_DESCENDANT_OR_SELF
            	        {
            	        	TAXIS_DESCENDANT_OR_SELF20=(IToken)Match(input,TAXIS_DESCENDANT_OR_SELF,FOLLOW_TAXIS_DESCENDANT_OR_SELF_in_axis468);  
            	        	stream_TAXIS_DESCENDANT_OR_SELF.Add(TAXIS_DESCENDANT_OR_SELF20);



            	        	// AST REWRITE
            	        	// elements:          
            	        	// token labels:      
            	        	// rule labels:       retval
            	        	// token list labels: 
            	        	// rule list labels:  
            	        	// wildcard labels: 
            	        	retval.Tree = root_0;
            	        	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

            	        	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
            	        	// 196:12: -> DESCENDANT_OR_SELF
            	        	{
            	        	    adaptor.AddChild(root_0, (object)adaptor.Create(DESCENDANT_OR_SELF, "DESCENDANT_OR_SELF"));
            	        	}

            	        	retval.Tree = root_0;retval.Tree = root_0;
            	        }
            	        break;
            	    case 7 :
            	        // rxpath.g:197:7: TAXIS_ANCESTOR
            	        {
            	        	TAXIS_ANCESTOR21=(IToken)Match(input,TAXIS_ANCESTOR,FOLLOW_TAXIS_ANCESTOR_in_axis479);  
            	        	stream_TAXIS_ANCESTOR.Add(TAXIS_ANCESTOR21);



            	        	// AST REWRITE
            	        	// elements:          
            	        	// token labels:      
            	        	// rule labels:       retval
            	        	// token list labels: 
            	        	// rule list labels:  
            	        	// wildcard labels: 
            	        	retval.Tree = root_0;
            	        	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

            	        	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
            	        	// 198:12: -> ANCESTOR
            	        	{
            	        	    adaptor.AddChild(root_0, (object)adaptor.Create(ANCESTOR, "ANCESTOR"));
            	        	}

            	        	retval.Tree = root_0;retval.Tree = root_0;
            	        }
            	        break;
            	    case 8 :
            	        // rxpath.g:199:7: TAXIS_ANCESTOR_OR_SELF
            	        {
            	        	TAXIS_ANCESTOR_OR_SELF22=(IToken)Match(input,TAXIS_ANCESTOR_OR_SELF,FOLLOW_TAXIS_ANCESTOR_OR_SELF_in_axis490);  
            	        	stream_TAXIS_ANCESTOR_OR_SELF.Add(TAXIS_ANCESTOR_OR_SELF22);



            	        	// AST REWRITE
            	        	// elements:          
            	        	// token labels:      
            	        	// rule labels:       retval
            	        	// token list labels: 
            	        	// rule list labels:  
            	        	// wildcard labels: 
            	        	retval.Tree = root_0;
            	        	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

            	        	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
            	        	// 200:12: -> ANCESTOR_OR_SELF
            	        	{
            	        	    adaptor.AddChild(root_0, (object)adaptor.Create(ANCESTOR_OR_SELF, "ANCESTOR_OR_SELF"));
            	        	}

            	        	retval.Tree = root_0;retval.Tree = root_0;
            	        }
            	        break;
            	    case 9 :
            	        // rxpath.g:201:7: TAXIS_PRECEDING_SIBLING
            	        {
            	        	TAXIS_PRECEDING_SIBLING23=(IToken)Match(input,TAXIS_PRECEDING_SIBLING,FOLLOW_TAXIS_PRECEDING_SIBLING_in_axis500);  
            	        	stream_TAXIS_PRECEDING_SIBLING.Add(TAXIS_PRECEDING_SIBLING23);



            	        	// AST REWRITE
            	        	// elements:          
            	        	// token labels:      
            	        	// rule labels:       retval
            	        	// token list labels: 
            	        	// rule list labels:  
            	        	// wildcard labels: 
            	        	retval.Tree = root_0;
            	        	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

            	        	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
            	        	// 202:12: -> PRECEDING_SIBLING
            	        	{
            	        	    adaptor.AddChild(root_0, (object)adaptor.Create(PRECEDING_SIBLING, "PRECEDING_SIBLING"));
            	        	}

            	        	retval.Tree = root_0;retval.Tree = root_0;
            	        }
            	        break;
            	    case 10 :
            	        // rxpath.g:203:7: TAXIS_FOLLOWING_SIBLING
            	        {
            	        	TAXIS_FOLLOWING_SIBLING24=(IToken)Match(input,TAXIS_FOLLOWING_SIBLING,FOLLOW_TAXIS_FOLLOWING_SIBLING_in_axis512);  
            	        	stream_TAXIS_FOLLOWING_SIBLING.Add(TAXIS_FOLLOWING_SIBLING24);



            	        	// AST REWRITE
            	        	// elements:          
            	        	// token labels:      
            	        	// rule labels:       retval
            	        	// token list labels: 
            	        	// rule list labels:  
            	        	// wildcard labels: 
            	        	retval.Tree = root_0;
            	        	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

            	        	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
            	        	// 204:12: -> FOLLOWING_SIBLING
            	        	{
            	        	    adaptor.AddChild(root_0, (object)adaptor.Create(FOLLOWING_SIBLING, "FOLLOWING_SIBLING"));
            	        	}

            	        	retval.Tree = root_0;retval.Tree = root_0;
            	        }
            	        break;

            	}

            	// Matched after the switch, so every axis name must be followed by INFIXAXIS. The
            	// rewrite already ran inside the chosen case, so this token is consumed without
            	// becoming part of the tree.
            	INFIXAXIS25=(IToken)Match(input,INFIXAXIS,FOLLOW_INFIXAXIS_in_axis519);  
            	stream_INFIXAXIS.Add(INFIXAXIS25);


            }

            retval.Stop = input.LT(-1);

            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
            adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        catch (RecognitionException e) 
    	{
            // An unexpected axis token ends up here; axisAndNodeTest then uses the error node in
            // the axis position of the pair.
            ReportError(e);
            Recover(input,e);
    	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);

        }
        finally 
    	{
        }
        return retval;
    }
    /// <summary>
    /// Result of nodeTest. Tree is one node-test node: NODETEST_NAME or NODETEST_NAME_OPTIONAL
    /// wrapping the ID token, or one of the childless nodes NODETEST_NAME_ALL_OPTIONAL,
    /// NODETEST_NAME_ALL and NODETEST_TYPE_NODE.
    /// </summary>
    public class nodeTest_return : ParserRuleReturnScope {
        private object tree;
        public override object Tree
        {
          get { return tree; }
          set { tree = (object) value; }
        }
    };

    // $ANTLR start "nodeTest"
    // rxpath.g:208:1: nodeTest : ( ( ident )=> ident -> ^( NODETEST_NAME ident ) | ( ident FULLTEXTPREFIX )=> ident FULLTEXTPREFIX -> ^( NODETEST_NAME_OPTIONAL ident ) | '*?' -> ^( NODETEST_NAME_ALL_OPTIONAL ) | FULLTEXTPREFIX -> ^( NODETEST_NAME_ALL_OPTIONAL ) | TNODETEST_ALL -> ^( NODETEST_NAME_ALL ) | TNODETEST_NODE -> ^( NODETEST_TYPE_NODE ) );
    public rxpathParser.nodeTest_return nodeTest() // throws RecognitionException [1]
    {   
        rxpathParser.nodeTest_return retval = new rxpathParser.nodeTest_return();
        retval.Start = input.LT(1);

        object root_0 = null;

        IToken FULLTEXTPREFIX27 = null;
        IToken string_literal28 = null;
        IToken FULLTEXTPREFIX29 = null;
        IToken FULLTEXTPREFIX30 = null;
        IToken TNODETEST_ALL31 = null;
        IToken TNODETEST_NODE32 = null;
        rxpathParser.ident_return ident26 = default(rxpathParser.ident_return);

        rxpathParser.ident_return ident33 = default(rxpathParser.ident_return);


        object FULLTEXTPREFIX27_tree=null;
        object string_literal28_tree=null;
        object FULLTEXTPREFIX29_tree=null;
        object FULLTEXTPREFIX30_tree=null;
        object TNODETEST_ALL31_tree=null;
        object TNODETEST_NODE32_tree=null;
        RewriteRuleTokenStream stream_TNODETEST_ALL = new RewriteRuleTokenStream(adaptor,"token TNODETEST_ALL");
        RewriteRuleTokenStream stream_TNODETEST_NODE = new RewriteRuleTokenStream(adaptor,"token TNODETEST_NODE");
        RewriteRuleTokenStream stream_72 = new RewriteRuleTokenStream(adaptor,"token 72");
        RewriteRuleTokenStream stream_FULLTEXTPREFIX = new RewriteRuleTokenStream(adaptor,"token FULLTEXTPREFIX");
        RewriteRuleSubtreeStream stream_ident = new RewriteRuleSubtreeStream(adaptor,"rule ident");
        try 
    	{
            // rxpath.g:209:3: ( ( ident )=> ident -> ^( NODETEST_NAME ident ) | ( ident FULLTEXTPREFIX )=> ident FULLTEXTPREFIX -> ^( NODETEST_NAME_OPTIONAL ident ) | '*?' -> ^( NODETEST_NAME_ALL_OPTIONAL ) | FULLTEXTPREFIX -> ^( NODETEST_NAME_ALL_OPTIONAL ) | TNODETEST_ALL -> ^( NODETEST_NAME_ALL ) | TNODETEST_NODE -> ^( NODETEST_TYPE_NODE ) )
            int alt6 = 6;
            // The choice is made by fixed lookahead of at most two tokens; no speculative parsing
            // is done in this rule.
            switch ( input.LA(1) ) 
            {
            case ID:
            	{
                // After an ID, a FULLTEXTPREFIX marks the name as optional; EOF, SEP or LBRACKET
                // end a plain name test; anything else, for example RBRACKET or a second ID, has
                // no alternative and is reported. Example: ID FULLTEXTPREFIX SEP gives
                // NODETEST_NAME_OPTIONAL(ID).
                int LA6_1 = input.LA(2);

                if ( (LA6_1 == FULLTEXTPREFIX) )
                {
                    alt6 = 2;
                }
                else if ( (LA6_1 == EOF || LA6_1 == SEP || LA6_1 == LBRACKET) )
                {
                    alt6 = 1;
                }
                else 
                {
                    NoViableAltException nvae_d6s1 =
                        new NoViableAltException("", 6, 1, input);

                    throw nvae_d6s1;
                }
                }
                break;
            // The '*?' literal and a lone FULLTEXTPREFIX both become NODETEST_NAME_ALL_OPTIONAL,
            // so the tree does not record which of the two was written.
            case 72:
            	{
                alt6 = 3;
                }
                break;
            case FULLTEXTPREFIX:
            	{
                alt6 = 4;
                }
                break;
            // TNODETEST_ALL becomes NODETEST_NAME_ALL and TNODETEST_NODE becomes
            // NODETEST_TYPE_NODE; neither node keeps the token it came from.
            case TNODETEST_ALL:
            	{
                alt6 = 5;
                }
                break;
            case TNODETEST_NODE:
            	{
                alt6 = 6;
                }
                break;
            	default:
            	    NoViableAltException nvae_d6s0 =
            	        new NoViableAltException("", 6, 0, input);

            	    throw nvae_d6s0;
            }

            switch (alt6) 
            {
                case 1 :
                    // rxpath.g:209:5: ( ident )=> ident
                    {
                    	PushFollow(FOLLOW_ident_in_nodeTest528);
                    	// ident yields a single node for the ID token; the rewrite wraps it so the
                    	// name sits as the only child of NODETEST_NAME.
                    	ident26 = ident();
                    	RecognizerSharedStateCompat.DecrFollowingSP(state);

                    	stream_ident.Add(ident26.Tree);


                    	// AST REWRITE
                    	// elements:          ident
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 210:3: -> ^( NODETEST_NAME ident )
                    	{
                    	    // rxpath.g:211:9: ^( NODETEST_NAME ident )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    // NODETEST_NAME gets the ID node as its only child, and that child's
                    	    // text is the name being tested.
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(NODETEST_NAME, "NODETEST_NAME"), root_1);

                    	    adaptor.AddChild(root_1, stream_ident.NextTree());

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                case 2 :
                    // rxpath.g:212:13: ( ident FULLTEXTPREFIX )=> ident FULLTEXTPREFIX
                    {
                    	PushFollow(FOLLOW_ident_in_nodeTest541);
                    	ident33 = ident();
                    	RecognizerSharedStateCompat.DecrFollowingSP(state);

                    	stream_ident.Add(ident33.Tree);
                    	// The FULLTEXTPREFIX after the name acts only as a marker: its effect is
                    	// the choice of NODETEST_NAME_OPTIONAL instead of NODETEST_NAME, and the
                    	// token itself is dropped.
                    	FULLTEXTPREFIX27=(IToken)Match(input,FULLTEXTPREFIX,FOLLOW_FULLTEXTPREFIX_in_nodeTest543);  
                    	stream_FULLTEXTPREFIX.Add(FULLTEXTPREFIX27);



                    	// AST REWRITE
                    	// elements:          ident
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 213:4: -> ^( NODETEST_NAME_OPTIONAL ident )
                    	{
                    	    // rxpath.g:214:17: ^( NODETEST_NAME_OPTIONAL ident )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(NODETEST_NAME_OPTIONAL, "NODETEST_NAME_OPTIONAL"), root_1);

                    	    adaptor.AddChild(root_1, stream_ident.NextTree());

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                case 3 :
                    // rxpath.g:216:17: '*?'
                    {
                    	string_literal28=(IToken)Match(input,72,FOLLOW_72_in_nodeTest556);  
                    	stream_72.Add(string_literal28);



                    	// AST REWRITE
                    	// elements:          
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 217:17: -> ^( NODETEST_NAME_ALL_OPTIONAL )
                    	{
                    	    // rxpath.g:218:17: ^( NODETEST_NAME_ALL_OPTIONAL )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    // A childless node: matching any name is expressed by the node type
                    	    // alone, with no name child.
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(NODETEST_NAME_ALL_OPTIONAL, "NODETEST_NAME_ALL_OPTIONAL"), root_1);

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                case 4 :
                    // rxpath.g:220:17: FULLTEXTPREFIX
                    {
                    	FULLTEXTPREFIX29=(IToken)Match(input,FULLTEXTPREFIX,FOLLOW_FULLTEXTPREFIX_in_nodeTest568);  
                    	stream_FULLTEXTPREFIX.Add(FULLTEXTPREFIX29);



                    	// AST REWRITE
                    	// elements:          
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 221:17: -> ^( NODETEST_NAME_ALL_OPTIONAL )
                    	{
                    	    // rxpath.g:222:17: ^( NODETEST_NAME_ALL_OPTIONAL )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(NODETEST_NAME_ALL_OPTIONAL, "NODETEST_NAME_ALL_OPTIONAL"), root_1);

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                case 5 :
                    // rxpath.g:224:6: TNODETEST_ALL
                    {
                    	TNODETEST_ALL31=(IToken)Match(input,TNODETEST_ALL,FOLLOW_TNODETEST_ALL_in_nodeTest581);  
                    	stream_TNODETEST_ALL.Add(TNODETEST_ALL31);



                    	// AST REWRITE
                    	// elements:          
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 225:3: -> ^( NODETEST_NAME_ALL )
                    	{
                    	    // rxpath.g:226:7: ^( NODETEST_NAME_ALL )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(NODETEST_NAME_ALL, "NODETEST_NAME_ALL"), root_1);

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                case 6 :
                    // rxpath.g:228:6: TNODETEST_NODE
                    {
                    	TNODETEST_NODE32=(IToken)Match(input,TNODETEST_NODE,FOLLOW_TNODETEST_NODE_in_nodeTest593);  
                    	stream_TNODETEST_NODE.Add(TNODETEST_NODE32);



                    	// AST REWRITE
                    	// elements:          
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 229:3: -> ^( NODETEST_TYPE_NODE )
                    	{
                    	    // rxpath.g:229:6: ^( NODETEST_TYPE_NODE )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(NODETEST_TYPE_NODE, "NODETEST_TYPE_NODE"), root_1);

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;

            }
            retval.Stop = input.LT(-1);

            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
            adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        catch (RecognitionException e) 
    	{
            ReportError(e);
            Recover(input,e);
    	// A bad node test leaves an error node where axisAndNodeTest expects the node-test
    	// subtree.
    	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);

        }
        finally 
    	{
        }
        return retval;
    }
    /// <summary>
    /// Result of initialSetSpec. Tree is a single childless node, INITIALSET_ROOT when the path
    /// begins with SEP and INITIALSET_LOCAL otherwise.
    /// </summary>
    public class initialSetSpec_return : ParserRuleReturnScope {
        private object tree;
        public override object Tree
        {
          get { return tree; }
          set { tree = (object) value; }
        }
    };

    // $ANTLR start "initialSetSpec"
    // rxpath.g:232:1: initialSetSpec : ( initialSetRoot -> ^( INITIALSET_ROOT ) | initialSetLocal -> ^( INITIALSET_LOCAL ) );
    public rxpathParser.initialSetSpec_return initialSetSpec() // throws RecognitionException [1]
    {   
        rxpathParser.initialSetSpec_return retval = new rxpathParser.initialSetSpec_return();
        retval.Start = input.LT(1);

        object root_0 = null;

        rxpathParser.initialSetRoot_return initialSetRoot34 = default(rxpathParser.initialSetRoot_return);

        rxpathParser.initialSetLocal_return initialSetLocal35 = default(rxpathParser.initialSetLocal_return);


        RewriteRuleSubtreeStream stream_initialSetRoot = new RewriteRuleSubtreeStream(adaptor,"rule initialSetRoot");
        RewriteRuleSubtreeStream stream_initialSetLocal = new RewriteRuleSubtreeStream(adaptor,"rule initialSetLocal");
        try 
    	{
            // rxpath.g:233:3: ( initialSetRoot -> ^( INITIALSET_ROOT ) | initialSetLocal -> ^( INITIALSET_LOCAL ) )
            int alt7 = 2;
            int LA7_0 = input.LA(1);

            // A leading SEP selects the root form. Example: SEP ID gives INITIALSET_ROOT then a
            // step for ID, while ID alone gives INITIALSET_LOCAL then the same step.
            if ( (LA7_0 == SEP) )
            {
                alt7 = 1;
            }
            else if ( (LA7_0 == EOF || (LA7_0 >= STRINGLIT && LA7_0 <= TAXIS_FOLLOWING_SIBLING) || (LA7_0 >= TNODETEST_ALL && LA7_0 <= TNODETEST_NODE) || LA7_0 == ID || LA7_0 == 72) )
            {
                alt7 = 2;
            }
            else 
            {
                NoViableAltException nvae_d7s0 =
                    new NoViableAltException("", 7, 0, input);

                throw nvae_d7s0;
            }
            switch (alt7) 
            {
                case 1 :
                    // rxpath.g:233:5: initialSetRoot
                    {
                    	PushFollow(FOLLOW_initialSetRoot_in_initialSetSpec611);
                    	// initialSetRoot consumes the SEP and returns a node for it, but the
                    	// rewrite below discards that node and emits a new INITIALSET_ROOT
                    	// instead.
                    	initialSetRoot34 = initialSetRoot();
                    	RecognizerSharedStateCompat.DecrFollowingSP(state);

                    	stream_initialSetRoot.Add(initialSetRoot34.Tree);


                    	// AST REWRITE
                    	// elements:          
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 235:3: -> ^( INITIALSET_ROOT )
                    	{
                    	    // rxpath.g:236:7: ^( INITIALSET_ROOT )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(INITIALSET_ROOT, "INITIALSET_ROOT"), root_1);

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                case 2 :
                    // rxpath.g:238:5: initialSetLocal
                    {
                    	PushFollow(FOLLOW_initialSetLocal_in_initialSetSpec621);
                    	// initialSetLocal consumes nothing; only the choice of this branch
                    	// matters, and the rewrite emits INITIALSET_LOCAL.
                    	initialSetLocal35 = initialSetLocal();
                    	RecognizerSharedStateCompat.DecrFollowingSP(state);

                    	stream_initialSetLocal.Add(initialSetLocal35.Tree);


                    	// AST REWRITE
                    	// elements:          
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 239:3: -> ^( INITIALSET_LOCAL )
                    	{
                    	    // rxpath.g:240:7: ^( INITIALSET_LOCAL )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(INITIALSET_LOCAL, "INITIALSET_LOCAL"), root_1);

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;

            }
            retval.Stop = input.LT(-1);

            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
            adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        catch (RecognitionException e) 
    	{
            ReportError(e);
            Recover(input,e);
    	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);

        }
        finally 
    	{
        }
        return retval;
    }
    /// <summary>
    /// Result of initialSetRoot. Tree is a node for the consumed SEP token; initialSetSpec uses the
    /// rule for its consumption and replaces the tree.
    /// </summary>
    public class initialSetRoot_return : ParserRuleReturnScope {
        private object tree;
        public override object Tree
        {
          get { return tree; }
          set { tree = (object) value; }
        }
    };

    // $ANTLR start "initialSetRoot"
    // rxpath.g:243:1: initialSetRoot : SEP ;
    public rxpathParser.initialSetRoot_return initialSetRoot() // throws RecognitionException [1]
    {   
        rxpathParser.initialSetRoot_return retval = new rxpathParser.initialSetRoot_return();
        retval.Start = input.LT(1);

        object root_0 = null;

        IToken SEP36 = null;

        object SEP36_tree=null;

        try 
    	{
            // rxpath.g:244:3: ( SEP )
            // rxpath.g:244:5: SEP
            {
            	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);

            	// Consumes the SEP that marks a root start, so the first step begins at the next
            	// token; left in place, the SEP would make step produce an extra empty step.
            	SEP36=(IToken)Match(input,SEP,FOLLOW_SEP_in_initialSetRoot636); 
            	SEP36_tree = (object)adaptor.Create(SEP36);
            	adaptor.AddChild(root_0, SEP36_tree);


            }

            retval.Stop = input.LT(-1);

            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
            adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        catch (RecognitionException e) 
    	{
            ReportError(e);
            Recover(input,e);
    	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);

        }
        finally 
    	{
        }
        return retval;
    }
    /// <summary>
    /// Result of initialSetLocal; Tree carries no node, since the rule matches no tokens.
    /// </summary>
    public class initialSetLocal_return : ParserRuleReturnScope {
        private object tree;
        public override object Tree
        {
          get { return tree; }
          set { tree = (object) value; }
        }
    };

    // $ANTLR start "initialSetLocal"
    // rxpath.g:247:1: initialSetLocal : ;
    public rxpathParser.initialSetLocal_return initialSetLocal() // throws RecognitionException [1]
    {   
        rxpathParser.initialSetLocal_return retval = new rxpathParser.initialSetLocal_return();
        retval.Start = input.LT(1);

        object root_0 = null;

            // rxpath.g:248:3: ()
            // rxpath.g:248:5: 
            {
            	// No tokens are matched, so this nil root stays empty and post-processing leaves
            	// no node. There is no try block because nothing here can raise a recognition
            	// error.
            	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);


            }

            // With nothing consumed, Stop is the token before Start, so the recorded range is
            // empty.
            retval.Stop = input.LT(-1);

            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
            adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        return retval;
    }
    /// <summary>
    /// Result of predicate. Tree is the predExpr tree itself, since both brackets are left out.
    /// </summary>
    public class predicate_return : ParserRuleReturnScope {
        private object tree;
        public override object Tree
        {
          get { return tree; }
          set { tree = (object) value; }
        }
    };

    // $ANTLR start "predicate"
    // rxpath.g:251:1: predicate : LBRACKET! predExpr RBRACKET! ;
    public rxpathParser.predicate_return predicate() // throws RecognitionException [1]
    {   
        rxpathParser.predicate_return retval = new rxpathParser.predicate_return();
        retval.Start = input.LT(1);

        object root_0 = null;

        IToken LBRACKET37 = null;
        IToken RBRACKET39 = null;
        rxpathParser.predExpr_return predExpr38 = default(rxpathParser.predExpr_return);


        try 
    	{
            // rxpath.g:252:3: ( LBRACKET! predExpr RBRACKET! )
            // rxpath.g:253:5: LBRACKET! predExpr RBRACKET!
            {
            	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);

            	// The opening bracket is matched but not added to the tree; only the expression
            	// between the brackets is kept.
            	LBRACKET37=(IToken)Match(input,LBRACKET,FOLLOW_LBRACKET_in_predicate654); 
            	PushFollow(FOLLOW_predExpr_in_predicate657);
            	// predExpr has an alternative that matches no tokens and yields OP_NULL, besides
            	// the forms that read an expression.
            	predExpr38 = predExpr();
            	RecognizerSharedStateCompat.DecrFollowingSP(state);

            	adaptor.AddChild(root_0, predExpr38.Tree);
            	// The closing bracket is required and dropped as well. Whether it matches or not,
            	// step gets a tree back for PREDICATES, since errors are handled in this rule.
            	RBRACKET39=(IToken)Match(input,RBRACKET,FOLLOW_RBRACKET_in_predicate659); 

            }

            retval.Stop = input.LT(-1);

            // With a single child under the nil root, post-processing returns the predExpr tree
            // directly, so PREDICATES holds expression roots such as OP_INDEX or an operator node.
            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
            adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        catch (RecognitionException e) 
    	{
            ReportError(e);
            Recover(input,e);
    	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);

        }
        finally 
    	{
        }
        return retval;
    }
    /// <summary>
    /// Result of ident; Tree is one node built from the ID token.
    /// </summary>
    public class ident_return : ParserRuleReturnScope {
        private object tree;
        public override object Tree
        {
          get { return tree; }
          set { tree = (object) value; }
        }
    };

    // $ANTLR start "ident"
    // rxpath.g:259:1: ident : ID ;
    public rxpathParser.ident_return ident() // throws RecognitionException [1]
    {   
        rxpathParser.ident_return retval = new rxpathParser.ident_return();
        retval.Start = input.LT(1);

        object root_0 = null;

        IToken ID40 = null;

        object ID40_tree=null;

        try 
    	{
            // rxpath.g:260:3: ( ID )
            // rxpath.g:260:5: ID
            {
            	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);

            	// Only ID is accepted; nodeTest has already checked that the lookahead is ID
            	// before calling this rule.
            	ID40=(IToken)Match(input,ID,FOLLOW_ID_in_ident670); 
            	ID40_tree = (object)adaptor.Create(ID40);
            	adaptor.AddChild(root_0, ID40_tree);


            }

            retval.Stop = input.LT(-1);

            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
            adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        catch (RecognitionException e) 
    	{
            ReportError(e);
            Recover(input,e);
    	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);

        }
        finally 
    	{
        }
        return retval;
    }
    /// <summary>
    /// Result of aIdent; Tree is a single node for the ID token, with or without a preceding
    /// ATTRPREFIX.
    /// </summary>
    public class aIdent_return : ParserRuleReturnScope {
        private object tree;
        public override object Tree
        {
          get { return tree; }
          set { tree = (object) value; }
        }
    };

    // $ANTLR start "aIdent"
    // rxpath.g:263:1: /// attribute ident
    // aIdent : ( ATTRPREFIX )? ID -> ID ;
    public rxpathParser.aIdent_return aIdent() // throws RecognitionException [1]
    {   
        rxpathParser.aIdent_return retval = new rxpathParser.aIdent_return();
        retval.Start = input.LT(1);

        object root_0 = null;

        IToken ATTRPREFIX41 = null;
        IToken ID42 = null;

        object ATTRPREFIX41_tree=null;
        object ID42_tree=null;
        RewriteRuleTokenStream stream_ID = new RewriteRuleTokenStream(adaptor,"token ID");
        RewriteRuleTokenStream stream_ATTRPREFIX = new RewriteRuleTokenStream(adaptor,"token ATTRPREFIX");
        try 
    	{
            // rxpath.g:264:3: ( ( ATTRPREFIX )? ID -> ID )
            // rxpath.g:264:5: ( ATTRPREFIX )? ID
            {
            	// rxpath.g:264:5: ( ATTRPREFIX )?
            	int alt8 = 2;
            	int LA8_0 = input.LA(1);

            	// ATTRPREFIX is optional and detected by one token of lookahead; when present it
            	// is consumed before the ID.
            	if ( (LA8_0 == ATTRPREFIX) )
            	{
            	    alt8 = 1;
            	}
            	switch (alt8) 
            	{
            	    case 1 :
            	        // rxpath.g:264:5: ATTRPREFIX
            	        {
            	        	ATTRPREFIX41=(IToken)Match(input,ATTRPREFIX,FOLLOW_ATTRPREFIX_in_aIdent680);  
            	        	stream_ATTRPREFIX.Add(ATTRPREFIX41);


            	        }
            	        break;

            	}

            	ID42=(IToken)Match(input,ID,FOLLOW_ID_in_aIdent683);  
            	stream_ID.Add(ID42);



            	// AST REWRITE
            	// elements:          ID
            	// token labels:      
            	// rule labels:       retval
            	// token list labels: 
            	// rule list labels:  
            	// wildcard labels: 
            	retval.Tree = root_0;
            	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

            	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
            	// 265:3: -> ID
            	{
            	    // Only the ID token is placed in the tree, so ATTRPREFIX ID and a bare ID give
            	    // identical results, and the tree does not show whether the prefix was
            	    // written.
            	    adaptor.AddChild(root_0, stream_ID.NextNode());

            	}

            	retval.Tree = root_0;retval.Tree = root_0;
            }

            retval.Stop = input.LT(-1);

            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
            adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        catch (RecognitionException e) 
    	{
            ReportError(e);
            Recover(input,e);
    	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);

        }
        finally 
    	{
        }
        return retval;
    }
    /// <summary>
    /// Result of predExpr. Tree is one expression root: a WeakOp or StrongOp operator node,
    /// OP_INDEX, OP_FULLTEXT, OP_DEFAULTLABEL, OP_UNIQUE_ID or OP_NULL.
    /// </summary>
    public class predExpr_return : ParserRuleReturnScope {
        private object tree;
        public override object Tree
        {
          get { return tree; }
          set { tree = (object) value; }
        }
    };

    // $ANTLR start "predExpr"
    // rxpath.g:270:1: predExpr : ( compExpr ( WeakOp compExpr )* | INT -> ^( OP_INDEX ^( ATOM_INT INT ) ) | FULLTEXTPREFIX STRINGLIT -> ^( OP_FULLTEXT ^( STRINGLIT ) ) | STRINGLIT -> ^( OP_DEFAULTLABEL ^( STRINGLIT ) ) | UIDPREFIX STRINGLIT -> ^( OP_UNIQUE_ID ^( STRINGLIT ) ) | UIDPREFIX ID -> ^( OP_UNIQUE_ID ^( ID ) ) | UIDPREFIX VARID -> ^( OP_UNIQUE_ID ^( VARID ) ) | varOrStringList -> ^( OP_INDEX ^( ATOM_CONCAT varOrStringList ) ) | VARID -> ^( OP_INDEX ^( ATOM_VAR VARID ) ) | -> ^( OP_NULL ) );
    public rxpathParser.predExpr_return predExpr() // throws RecognitionException [1]
    {   
        rxpathParser.predExpr_return retval = new rxpathParser.predExpr_return();
        retval.Start = input.LT(1);

        object root_0 = null;

        IToken WeakOp44 = null;
        IToken INT45 = null;
        IToken FULLTEXTPREFIX46 = null;
        IToken STRINGLIT47 = null;
        IToken STRINGLIT49 = null;
        IToken UIDPREFIX50 = null;
        IToken STRINGLIT51 = null;
        IToken UIDPREFIX52 = null;
        IToken ID53 = null;
        IToken UIDPREFIX54 = null;
        IToken VARID55 = null;
        IToken VARID57 = null;
        rxpathParser.compExpr_return compExpr43 = default(rxpathParser.compExpr_return);

        rxpathParser.compExpr_return compExpr48 = default(rxpathParser.compExpr_return);

        rxpathParser.varOrStringList_return varOrStringList56 = default(rxpathParser.varOrStringList_return);


        object WeakOp44_tree=null;
        object INT45_tree=null;
        object FULLTEXTPREFIX46_tree=null;
        object STRINGLIT47_tree=null;
        object STRINGLIT49_tree=null;
        object UIDPREFIX50_tree=null;
        object STRINGLIT51_tree=null;
        object UIDPREFIX52_tree=null;
        object ID53_tree=null;
        object UIDPREFIX54_tree=null;
        object VARID55_tree=null;
        object VARID57_tree=null;
        RewriteRuleTokenStream stream_INT = new RewriteRuleTokenStream(adaptor,"token INT");
        RewriteRuleTokenStream stream_VARID = new RewriteRuleTokenStream(adaptor,"token VARID");
        RewriteRuleTokenStream stream_UIDPREFIX = new RewriteRuleTokenStream(adaptor,"token UIDPREFIX");
        RewriteRuleTokenStream stream_FULLTEXTPREFIX = new RewriteRuleTokenStream(adaptor,"token FULLTEXTPREFIX");
        RewriteRuleTokenStream stream_STRINGLIT = new RewriteRuleTokenStream(adaptor,"token STRINGLIT");
        RewriteRuleTokenStream stream_ID = new RewriteRuleTokenStream(adaptor,"token ID");
        RewriteRuleSubtreeStream stream_varOrStringList = new RewriteRuleSubtreeStream(adaptor,"rule varOrStringList");
        try 
    	{
            int alt10 = 10;
            // A fixed number of tokens cannot always choose here: STRINGLIT may open a comparison,
            // a default-label test or a concatenation, INT a comparison or an index, VARID a
            // comparison, a concatenation or a variable index. STRINGLIT ConcatOp STRINGLIT may
            // begin a comparison with a concatenated left atom or a bare concatenation, decided
            // only after the whole list, so dfa10 predicts the alternative (1 to 10) before
            // anything is consumed.
            alt10 = dfa10.Predict(input);
            switch (alt10) 
            {
                case 1 :
                    // rxpath.g:272:8: compExpr ( WeakOp compExpr )*
                    {
                    	// The comparison form builds its tree directly on root_0 instead of
                    	// through a rewrite.
                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);

                    	PushFollow(FOLLOW_compExpr_in_predExpr698);
                    	// compExpr returns one subtree, either a StrongOp node or the tree found
                    	// inside braces.
                    	compExpr43 = compExpr();
                    	RecognizerSharedStateCompat.DecrFollowingSP(state);

                    	// The first comparison is added under a nil root so that a following
                    	// WeakOp can take it as its left child.
                    	adaptor.AddChild(root_0, compExpr43.Tree);
                    	// rxpath.g:272:16: ( WeakOp compExpr )*
                    	do 
                    	{
                    	    int alt9 = 2;
                    	    int LA9_0 = input.LA(1);

                    	    // Each WeakOp continues the chain; any other token, normally RBRACKET
                    	    // or RBRACE, ends the expression.
                    	    if ( (LA9_0 == WeakOp) )
                    	    {
                    	        alt9 = 1;
                    	    }


                    	    switch (alt9) 
                    		{
                    			case 1 :
                    			    // rxpath.g:272:17: WeakOp compExpr
                    			    {
                    			    	WeakOp44=(IToken)Match(input,WeakOp,FOLLOW_WeakOp_in_predExpr701); 
                    			    	WeakOp44_tree = (object)adaptor.Create(WeakOp44);
                    			    	// BecomeRoot puts the WeakOp over everything built so far,
                    			    	// giving left association. Example, with A, B and C
                    			    	// comparisons: A WeakOp1 B builds WeakOp1(A, B); WeakOp2
                    			    	// then becomes root over it, and adding C gives
                    			    	// WeakOp2(WeakOp1(A, B), C). The operator token itself is
                    			    	// kept as the node, so its text stays in the tree.
                    			    	root_0 = (object)adaptor.BecomeRoot(WeakOp44_tree, root_0);

                    			    	PushFollow(FOLLOW_compExpr_in_predExpr704);
                    			    	compExpr48 = compExpr();
                    			    	RecognizerSharedStateCompat.DecrFollowingSP(state);

                    			    	adaptor.AddChild(root_0, compExpr48.Tree);

                    			    }
                    			    break;

                    			default:
                    			    goto loop9;
                    	    }
                    	} while (true);

                    	loop9:
                    		;	// Stops C# compiler whinging that label 'loop9' has no statements



                    }
                    break;
                case 2 :
                    // rxpath.g:276:11: INT
                    {
                    	// A bare INT is an index predicate, rewritten to OP_INDEX over ATOM_INT
                    	// holding the integer token.
                    	INT45=(IToken)Match(input,INT,FOLLOW_INT_in_predExpr713);  
                    	stream_INT.Add(INT45);



                    	// AST REWRITE
                    	// elements:          INT
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 277:27: -> ^( OP_INDEX ^( ATOM_INT INT ) )
                    	{
                    	    // rxpath.g:277:31: ^( OP_INDEX ^( ATOM_INT INT ) )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(OP_INDEX, "OP_INDEX"), root_1);

                    	    // rxpath.g:278:35: ^( ATOM_INT INT )
                    	    {
                    	    object root_2 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_2 = (object)adaptor.BecomeRoot((object)adaptor.Create(ATOM_INT, "ATOM_INT"), root_2);

                    	    adaptor.AddChild(root_2, stream_INT.NextNode());

                    	    adaptor.AddChild(root_1, root_2);
                    	    }

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                case 3 :
                    // rxpath.g:280:11: FULLTEXTPREFIX STRINGLIT
                    {
                    	// FULLTEXTPREFIX is dropped; the literal after it becomes the only child
                    	// of OP_FULLTEXT.
                    	FULLTEXTPREFIX46=(IToken)Match(input,FULLTEXTPREFIX,FOLLOW_FULLTEXTPREFIX_in_predExpr731);  
                    	stream_FULLTEXTPREFIX.Add(FULLTEXTPREFIX46);

                    	STRINGLIT47=(IToken)Match(input,STRINGLIT,FOLLOW_STRINGLIT_in_predExpr733);  
                    	stream_STRINGLIT.Add(STRINGLIT47);



                    	// AST REWRITE
                    	// elements:          STRINGLIT
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 281:23: -> ^( OP_FULLTEXT ^( STRINGLIT ) )
                    	{
                    	    // rxpath.g:281:27: ^( OP_FULLTEXT ^( STRINGLIT ) )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(OP_FULLTEXT, "OP_FULLTEXT"), root_1);

                    	    // rxpath.g:282:31: ^( STRINGLIT )
                    	    {
                    	    object root_2 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    // ^(STRINGLIT) with no children just yields the literal's token node,
                    	    // so OP_FULLTEXT has the literal directly as its child, without an
                    	    // ATOM_STRING wrapper.
                    	    root_2 = (object)adaptor.BecomeRoot(stream_STRINGLIT.NextNode(), root_2);

                    	    adaptor.AddChild(root_1, root_2);
                    	    }

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                case 4 :
                    // rxpath.g:284:18: STRINGLIT
                    {
                    	// A lone STRINGLIT in brackets is a default-label test: OP_DEFAULTLABEL
                    	// with the literal as its child. A STRINGLIT followed by StrongOp or
                    	// ConcatOp belongs to other alternatives, as predicted by dfa10.
                    	STRINGLIT49=(IToken)Match(input,STRINGLIT,FOLLOW_STRINGLIT_in_predExpr749);  
                    	stream_STRINGLIT.Add(STRINGLIT49);



                    	// AST REWRITE
                    	// elements:          STRINGLIT
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 285:11: -> ^( OP_DEFAULTLABEL ^( STRINGLIT ) )
                    	{
                    	    // rxpath.g:285:15: ^( OP_DEFAULTLABEL ^( STRINGLIT ) )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(OP_DEFAULTLABEL, "OP_DEFAULTLABEL"), root_1);

                    	    // rxpath.g:286:35: ^( STRINGLIT )
                    	    {
                    	    object root_2 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_2 = (object)adaptor.BecomeRoot(stream_STRINGLIT.NextNode(), root_2);

                    	    adaptor.AddChild(root_1, root_2);
                    	    }

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                case 5 :
                    // rxpath.g:288:18: UIDPREFIX STRINGLIT
                    {
                    	// Alternatives 5 to 7 share the UIDPREFIX start and differ only in the
                    	// next token, STRINGLIT, ID or VARID; each rewrites to OP_UNIQUE_ID whose
                    	// only child is the second token's node, so that child's token type tells
                    	// the three apart.
                    	UIDPREFIX50=(IToken)Match(input,UIDPREFIX,FOLLOW_UIDPREFIX_in_predExpr765);  
                    	stream_UIDPREFIX.Add(UIDPREFIX50);

                    	STRINGLIT51=(IToken)Match(input,STRINGLIT,FOLLOW_STRINGLIT_in_predExpr767);  
                    	stream_STRINGLIT.Add(STRINGLIT51);



                    	// AST REWRITE
                    	// elements:          STRINGLIT
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 289:11: -> ^( OP_UNIQUE_ID ^( STRINGLIT ) )
                    	{
                    	    // rxpath.g:289:15: ^( OP_UNIQUE_ID ^( STRINGLIT ) )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(OP_UNIQUE_ID, "OP_UNIQUE_ID"), root_1);

                    	    // rxpath.g:290:35: ^( STRINGLIT )
                    	    {
                    	    object root_2 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_2 = (object)adaptor.BecomeRoot(stream_STRINGLIT.NextNode(), root_2);

                    	    adaptor.AddChild(root_1, root_2);
                    	    }

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                case 6 :
                    // rxpath.g:292:11: UIDPREFIX ID
                    {
                    	UIDPREFIX52=(IToken)Match(input,UIDPREFIX,FOLLOW_UIDPREFIX_in_predExpr783);  
                    	stream_UIDPREFIX.Add(UIDPREFIX52);

                    	// UIDPREFIX is dropped, and the ID is kept as a plain token node, not
                    	// wrapped in ATOM_AIDENT as an ID operand of a comparison is.
                    	ID53=(IToken)Match(input,ID,FOLLOW_ID_in_predExpr785);  
                    	stream_ID.Add(ID53);



                    	// AST REWRITE
                    	// elements:          ID
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 293:16: -> ^( OP_UNIQUE_ID ^( ID ) )
                    	{
                    	    // rxpath.g:293:20: ^( OP_UNIQUE_ID ^( ID ) )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(OP_UNIQUE_ID, "OP_UNIQUE_ID"), root_1);

                    	    // rxpath.g:294:35: ^( ID )
                    	    {
                    	    object root_2 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_2 = (object)adaptor.BecomeRoot(stream_ID.NextNode(), root_2);

                    	    adaptor.AddChild(root_1, root_2);
                    	    }

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                case 7 :
                    // rxpath.g:296:11: UIDPREFIX VARID
                    {
                    	UIDPREFIX54=(IToken)Match(input,UIDPREFIX,FOLLOW_UIDPREFIX_in_predExpr801);  
                    	stream_UIDPREFIX.Add(UIDPREFIX54);

                    	VARID55=(IToken)Match(input,VARID,FOLLOW_VARID_in_predExpr803);  
                    	stream_VARID.Add(VARID55);



                    	// AST REWRITE
                    	// elements:          VARID
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 297:16: -> ^( OP_UNIQUE_ID ^( VARID ) )
                    	{
                    	    // rxpath.g:297:20: ^( OP_UNIQUE_ID ^( VARID ) )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(OP_UNIQUE_ID, "OP_UNIQUE_ID"), root_1);

                    	    // rxpath.g:298:35: ^( VARID )
                    	    {
                    	    object root_2 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_2 = (object)adaptor.BecomeRoot(stream_VARID.NextNode(), root_2);

                    	    adaptor.AddChild(root_1, root_2);
                    	    }

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                case 8 :
                    // rxpath.g:300:11: varOrStringList
                    {
                    	// A concatenation on its own in brackets is an index built from strings
                    	// and variables, rewritten to OP_INDEX(ATOM_CONCAT(...)).
                    	PushFollow(FOLLOW_varOrStringList_in_predExpr819);
                    	varOrStringList56 = varOrStringList();
                    	RecognizerSharedStateCompat.DecrFollowingSP(state);

                    	stream_varOrStringList.Add(varOrStringList56.Tree);


                    	// AST REWRITE
                    	// elements:          varOrStringList
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 301:11: -> ^( OP_INDEX ^( ATOM_CONCAT varOrStringList ) )
                    	{
                    	    // rxpath.g:302:15: ^( OP_INDEX ^( ATOM_CONCAT varOrStringList ) )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(OP_INDEX, "OP_INDEX"), root_1);

                    	    // rxpath.g:303:15: ^( ATOM_CONCAT varOrStringList )
                    	    {
                    	    object root_2 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_2 = (object)adaptor.BecomeRoot((object)adaptor.Create(ATOM_CONCAT, "ATOM_CONCAT"), root_2);

                    	    // The concatenation list is a nil-rooted sequence, so adding it
                    	    // splices its items and ConcatOp tokens directly under ATOM_CONCAT.
                    	    // Example: STRINGLIT ConcatOp VARID gives
                    	    // OP_INDEX(ATOM_CONCAT(STRINGLIT, ConcatOp, VARID)).
                    	    adaptor.AddChild(root_2, stream_varOrStringList.NextTree());

                    	    adaptor.AddChild(root_1, root_2);
                    	    }

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                case 9 :
                    // rxpath.g:305:11: VARID
                    {
                    	// A lone VARID is also an index, OP_INDEX(ATOM_VAR(VARID)). The three
                    	// index forms therefore share OP_INDEX and differ only in the child type:
                    	// ATOM_INT, ATOM_CONCAT or ATOM_VAR.
                    	VARID57=(IToken)Match(input,VARID,FOLLOW_VARID_in_predExpr837);  
                    	stream_VARID.Add(VARID57);



                    	// AST REWRITE
                    	// elements:          VARID
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 306:15: -> ^( OP_INDEX ^( ATOM_VAR VARID ) )
                    	{
                    	    // rxpath.g:306:19: ^( OP_INDEX ^( ATOM_VAR VARID ) )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(OP_INDEX, "OP_INDEX"), root_1);

                    	    // rxpath.g:307:15: ^( ATOM_VAR VARID )
                    	    {
                    	    object root_2 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_2 = (object)adaptor.BecomeRoot((object)adaptor.Create(ATOM_VAR, "ATOM_VAR"), root_2);

                    	    adaptor.AddChild(root_2, stream_VARID.NextNode());

                    	    adaptor.AddChild(root_1, root_2);
                    	    }

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                case 10 :
                    // rxpath.g:309:53: 
                    {
                    	// AST REWRITE
                    	// elements:          
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	// The empty alternative consumes nothing and yields a childless OP_NULL,
                    	// so an empty predicate still occupies its own position under PREDICATES.
                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 310:16: -> ^( OP_NULL )
                    	{
                    	    // rxpath.g:311:11: ^( OP_NULL )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(OP_NULL, "OP_NULL"), root_1);

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;

            }
            retval.Stop = input.LT(-1);

            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
            adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        catch (RecognitionException e) 
    	{
            // A predExpr error becomes the predicate's tree, and predicate afterwards still tries
            // to match the closing bracket.
            ReportError(e);
            Recover(input,e);
    	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);

        }
        finally 
    	{
        }
        return retval;
    }
    /// <summary>
    /// Result of compExpr. Tree is a StrongOp node with two atom subtrees or, for the braced form,
    /// the inner predExpr tree with the braces removed.
    /// </summary>
    public class compExpr_return : ParserRuleReturnScope {
        private object tree;
        public override object Tree
        {
          get { return tree; }
          set { tree = (object) value; }
        }
    };

    // $ANTLR start "compExpr"
    // rxpath.g:316:1: compExpr : ( atom StrongOp atom | LBRACE predExpr RBRACE -> predExpr );
    public rxpathParser.compExpr_return compExpr() // throws RecognitionException [1]
    {   
        rxpathParser.compExpr_return retval = new rxpathParser.compExpr_return();
        retval.Start = input.LT(1);

        object root_0 = null;

        IToken StrongOp59 = null;
        IToken LBRACE61 = null;
        IToken RBRACE63 = null;
        rxpathParser.atom_return atom58 = default(rxpathParser.atom_return);

        rxpathParser.atom_return atom60 = default(rxpathParser.atom_return);

        rxpathParser.predExpr_return predExpr62 = default(rxpathParser.predExpr_return);


        object StrongOp59_tree=null;
        object LBRACE61_tree=null;
        object RBRACE63_tree=null;
        RewriteRuleTokenStream stream_RBRACE = new RewriteRuleTokenStream(adaptor,"token RBRACE");
        RewriteRuleTokenStream stream_LBRACE = new RewriteRuleTokenStream(adaptor,"token LBRACE");
        RewriteRuleSubtreeStream stream_predExpr = new RewriteRuleSubtreeStream(adaptor,"rule predExpr");
        try 
    	{
            // rxpath.g:317:3: ( atom StrongOp atom | LBRACE predExpr RBRACE -> predExpr )
            int alt11 = 2;
            // The left atom can start with any of these seven tokens, and LBRACE opens a nested
            // predicate expression. Anything else, including RBRACKET, raises
            // NoViableAltException.
            switch ( input.LA(1) ) 
            {
            case ID:
            case INT:
            case VARID:
            case STRINGLIT:
            case DOUBLE:
            case FUNCID:
            case ATTRPREFIX:
            	{
                alt11 = 1;
                }
                break;
            case LBRACE:
            	{
                alt11 = 2;
                }
                break;
            	default:
            	    NoViableAltException nvae_d11s0 =
            	        new NoViableAltException("", 11, 0, input);

            	    throw nvae_d11s0;
            }

            switch (alt11) 
            {
                case 1 :
                    // rxpath.g:317:5: atom StrongOp atom
                    {
                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);

                    	PushFollow(FOLLOW_atom_in_compExpr870);
                    	// atom returns one ATOM node, which becomes the left operand once the
                    	// StrongOp is placed above it.
                    	atom58 = atom();
                    	RecognizerSharedStateCompat.DecrFollowingSP(state);

                    	adaptor.AddChild(root_0, atom58.Tree);
                    	StrongOp59=(IToken)Match(input,StrongOp,FOLLOW_StrongOp_in_compExpr872); 
                    	StrongOp59_tree = (object)adaptor.Create(StrongOp59);
                    	// The StrongOp token becomes root over the left atom, and the right atom
                    	// becomes its second child, giving StrongOp(left, right). Exactly one
                    	// StrongOp is accepted: in A StrongOp B StrongOp C the second StrongOp is
                    	// not consumed here, and predExpr, looking only for WeakOp, ends before
                    	// it.
                    	root_0 = (object)adaptor.BecomeRoot(StrongOp59_tree, root_0);

                    	PushFollow(FOLLOW_atom_in_compExpr875);
                    	atom60 = atom();
                    	RecognizerSharedStateCompat.DecrFollowingSP(state);

                    	adaptor.AddChild(root_0, atom60.Tree);

                    }
                    break;
                case 2 :
                    // rxpath.g:321:44: LBRACE predExpr RBRACE
                    {
                    	// Braces group a complete predExpr, so a whole WeakOp chain can stand as
                    	// one operand of an outer chain.
                    	LBRACE61=(IToken)Match(input,LBRACE,FOLLOW_LBRACE_in_compExpr880);  
                    	stream_LBRACE.Add(LBRACE61);

                    	PushFollow(FOLLOW_predExpr_in_compExpr882);
                    	// predExpr is called recursively, so braces may nest; depth is bounded
                    	// only by the call stack.
                    	predExpr62 = predExpr();
                    	RecognizerSharedStateCompat.DecrFollowingSP(state);

                    	stream_predExpr.Add(predExpr62.Tree);
                    	RBRACE63=(IToken)Match(input,RBRACE,FOLLOW_RBRACE_in_compExpr884);  
                    	stream_RBRACE.Add(RBRACE63);



                    	// AST REWRITE
                    	// elements:          predExpr
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 322:3: -> predExpr
                    	{
                    	    // Only the inner tree is kept, so braces leave no node of their own.
                    	    // Example, with A, B and C comparisons: A WeakOp1 LBRACE B WeakOp2 C
                    	    // RBRACE gives WeakOp1(A, WeakOp2(B, C)), whereas without braces the
                    	    // result is WeakOp2(WeakOp1(A, B), C).
                    	    adaptor.AddChild(root_0, stream_predExpr.NextTree());

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;

            }
            retval.Stop = input.LT(-1);

            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
            adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        catch (RecognitionException e) 
    	{
            // A comparison error replaces the whole comparison with one error node; predExpr still
            // checks for WeakOp afterwards.
            ReportError(e);
            Recover(input,e);
    	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);

        }
        finally 
    	{
        }
        return retval;
    }
    /// <summary>
    /// Result of atom. Tree is one ATOM_INT, ATOM_DOUBLE, ATOM_STRING, ATOM_FUNC, ATOM_VAR,
    /// ATOM_CONCAT or ATOM_AIDENT node wrapping the matched token or list.
    /// </summary>
    public class atom_return : ParserRuleReturnScope {
        private object tree;
        public override object Tree
        {
          get { return tree; }
          set { tree = (object) value; }
        }
    };

    // $ANTLR start "atom"
    // rxpath.g:324:1: atom : ( INT -> ^( ATOM_INT INT ) | DOUBLE -> ^( ATOM_DOUBLE DOUBLE ) | STRINGLIT -> ^( ATOM_STRING STRINGLIT ) | FUNCID -> ^( ATOM_FUNC FUNCID ) | VARID -> ^( ATOM_VAR VARID ) | varOrStringList -> ^( ATOM_CONCAT varOrStringList ) | aIdent -> ^( ATOM_AIDENT aIdent ) );
    public rxpathParser.atom_return atom() // throws RecognitionException [1]
    {   
        rxpathParser.atom_return retval = new rxpathParser.atom_return();
        retval.Start = input.LT(1);

        object root_0 = null;

        IToken INT64 = null;
        IToken DOUBLE65 = null;
        IToken STRINGLIT66 = null;
        IToken FUNCID67 = null;
        IToken VARID68 = null;
        rxpathParser.varOrStringList_return varOrStringList69 = default(rxpathParser.varOrStringList_return);

        rxpathParser.aIdent_return aIdent70 = default(rxpathParser.aIdent_return);


        object INT64_tree=null;
        object DOUBLE65_tree=null;
        object STRINGLIT66_tree=null;
        object FUNCID67_tree=null;
        object VARID68_tree=null;
        RewriteRuleTokenStream stream_DOUBLE = new RewriteRuleTokenStream(adaptor,"token DOUBLE");
        RewriteRuleTokenStream stream_INT = new RewriteRuleTokenStream(adaptor,"token INT");
        RewriteRuleTokenStream stream_FUNCID = new RewriteRuleTokenStream(adaptor,"token FUNCID");
        RewriteRuleTokenStream stream_VARID = new RewriteRuleTokenStream(adaptor,"token VARID");
        RewriteRuleTokenStream stream_STRINGLIT = new RewriteRuleTokenStream(adaptor,"token STRINGLIT");
        RewriteRuleSubtreeStream stream_varOrStringList = new RewriteRuleSubtreeStream(adaptor,"rule varOrStringList");
        RewriteRuleSubtreeStream stream_aIdent = new RewriteRuleSubtreeStream(adaptor,"rule aIdent");
        try 
    	{
            int alt12 = 7;
            // STRINGLIT and VARID start both a single-token atom and a concatenation list of any
            // length, so dfa12 predicts the alternative (1 to 7) from the lookahead before any
            // token is consumed.
            alt12 = dfa12.Predict(input);
            switch (alt12) 
            {
                case 1 :
                    // rxpath.g:326:5: INT
                    {
                    	// Each single-token alternative wraps its token in the matching ATOM node,
                    	// so the operand's kind is the wrapper's type and its text is the child
                    	// token's text.
                    	INT64=(IToken)Match(input,INT,FOLLOW_INT_in_atom899);  
                    	stream_INT.Add(INT64);



                    	// AST REWRITE
                    	// elements:          INT
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 327:3: -> ^( ATOM_INT INT )
                    	{
                    	    // rxpath.g:328:7: ^( ATOM_INT INT )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(ATOM_INT, "ATOM_INT"), root_1);

                    	    adaptor.AddChild(root_1, stream_INT.NextNode());

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                case 2 :
                    // rxpath.g:330:5: DOUBLE
                    {
                    	DOUBLE65=(IToken)Match(input,DOUBLE,FOLLOW_DOUBLE_in_atom913);  
                    	stream_DOUBLE.Add(DOUBLE65);



                    	// AST REWRITE
                    	// elements:          DOUBLE
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 331:3: -> ^( ATOM_DOUBLE DOUBLE )
                    	{
                    	    // rxpath.g:332:7: ^( ATOM_DOUBLE DOUBLE )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(ATOM_DOUBLE, "ATOM_DOUBLE"), root_1);

                    	    adaptor.AddChild(root_1, stream_DOUBLE.NextNode());

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                case 3 :
                    // rxpath.g:334:5: STRINGLIT
                    {
                    	STRINGLIT66=(IToken)Match(input,STRINGLIT,FOLLOW_STRINGLIT_in_atom926);  
                    	stream_STRINGLIT.Add(STRINGLIT66);



                    	// AST REWRITE
                    	// elements:          STRINGLIT
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 335:3: -> ^( ATOM_STRING STRINGLIT )
                    	{
                    	    // rxpath.g:336:7: ^( ATOM_STRING STRINGLIT )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(ATOM_STRING, "ATOM_STRING"), root_1);

                    	    adaptor.AddChild(root_1, stream_STRINGLIT.NextNode());

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                case 4 :
                    // rxpath.g:338:5: FUNCID
                    {
                    	// FUNCID is kept as one token inside ATOM_FUNC; this rule reads no
                    	// argument list after it.
                    	FUNCID67=(IToken)Match(input,FUNCID,FOLLOW_FUNCID_in_atom939);  
                    	stream_FUNCID.Add(FUNCID67);



                    	// AST REWRITE
                    	// elements:          FUNCID
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 339:3: -> ^( ATOM_FUNC FUNCID )
                    	{
                    	    // rxpath.g:340:7: ^( ATOM_FUNC FUNCID )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(ATOM_FUNC, "ATOM_FUNC"), root_1);

                    	    adaptor.AddChild(root_1, stream_FUNCID.NextNode());

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                case 5 :
                    // rxpath.g:342:5: VARID
                    {
                    	VARID68=(IToken)Match(input,VARID,FOLLOW_VARID_in_atom952);  
                    	stream_VARID.Add(VARID68);



                    	// AST REWRITE
                    	// elements:          VARID
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 343:3: -> ^( ATOM_VAR VARID )
                    	{
                    	    // rxpath.g:344:7: ^( ATOM_VAR VARID )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(ATOM_VAR, "ATOM_VAR"), root_1);

                    	    adaptor.AddChild(root_1, stream_VARID.NextNode());

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                case 6 :
                    // rxpath.g:346:5: varOrStringList
                    {
                    	PushFollow(FOLLOW_varOrStringList_in_atom965);
                    	// A concatenation used as an operand; the list is spliced under
                    	// ATOM_CONCAT in the same way as in predExpr's concatenation index.
                    	varOrStringList69 = varOrStringList();
                    	RecognizerSharedStateCompat.DecrFollowingSP(state);

                    	stream_varOrStringList.Add(varOrStringList69.Tree);


                    	// AST REWRITE
                    	// elements:          varOrStringList
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 347:3: -> ^( ATOM_CONCAT varOrStringList )
                    	{
                    	    // rxpath.g:348:3: ^( ATOM_CONCAT varOrStringList )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(ATOM_CONCAT, "ATOM_CONCAT"), root_1);

                    	    adaptor.AddChild(root_1, stream_varOrStringList.NextTree());

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;
                case 7 :
                    // rxpath.g:350:5: aIdent
                    {
                    	PushFollow(FOLLOW_aIdent_in_atom980);
                    	// An attribute name, with or without ATTRPREFIX, ends up as ATOM_AIDENT
                    	// holding just the ID node.
                    	aIdent70 = aIdent();
                    	RecognizerSharedStateCompat.DecrFollowingSP(state);

                    	stream_aIdent.Add(aIdent70.Tree);


                    	// AST REWRITE
                    	// elements:          aIdent
                    	// token labels:      
                    	// rule labels:       retval
                    	// token list labels: 
                    	// rule list labels:  
                    	// wildcard labels: 
                    	retval.Tree = root_0;
                    	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "token retval", retval!=null ? retval.Tree : null);

                    	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	// 351:3: -> ^( ATOM_AIDENT aIdent )
                    	{
                    	    // rxpath.g:352:7: ^( ATOM_AIDENT aIdent )
                    	    {
                    	    object root_1 = (object)TreeAdaptorCompat.GetNilNode(adaptor);
                    	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(ATOM_AIDENT, "ATOM_AIDENT"), root_1);

                    	    adaptor.AddChild(root_1, stream_aIdent.NextTree());

                    	    adaptor.AddChild(root_0, root_1);
                    	    }

                    	}

                    	retval.Tree = root_0;retval.Tree = root_0;
                    }
                    break;

            }
            retval.Stop = input.LT(-1);

            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
            adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        catch (RecognitionException e) 
    	{
            // An atom error leaves an error node as the operand, and compExpr still builds
            // StrongOp(left, right) around it.
            ReportError(e);
            Recover(input,e);
    	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);

        }
        finally 
    	{
        }
        return retval;
    }
    /// <summary>
    /// Result of varOrStringList. Tree is a nil-rooted sequence alternating items and ConcatOp
    /// tokens, starting and ending with an item; with n items it holds 2n minus 1 nodes, at least
    /// three.
    /// </summary>
    public class varOrStringList_return : ParserRuleReturnScope {
        private object tree;
        public override object Tree
        {
          get { return tree; }
          set { tree = (object) value; }
        }
    };

    // $ANTLR start "varOrStringList"
    // rxpath.g:355:1: varOrStringList : ( varOrString ConcatOp )+ varOrString ;
    public rxpathParser.varOrStringList_return varOrStringList() // throws RecognitionException [1]
    {   
        rxpathParser.varOrStringList_return retval = new rxpathParser.varOrStringList_return();
        retval.Start = input.LT(1);

        object root_0 = null;

        IToken ConcatOp72 = null;
        rxpathParser.varOrString_return varOrString71 = default(rxpathParser.varOrString_return);

        rxpathParser.varOrString_return varOrString73 = default(rxpathParser.varOrString_return);


        object ConcatOp72_tree=null;

        try 
    	{
            // rxpath.g:357:7: ( ( varOrString ConcatOp )+ varOrString )
            // rxpath.g:357:9: ( varOrString ConcatOp )+ varOrString
            {
            	// The list is kept flat under a nil root so that atom and predExpr can splice it
            	// under ATOM_CONCAT.
            	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);

            	// rxpath.g:357:9: ( varOrString ConcatOp )+
            	int cnt13 = 0;
            	do 
            	{
            	    int alt13 = 2;
            	    int LA13_0 = input.LA(1);

            	    if ( (LA13_0 == STRINGLIT || LA13_0 == VARID) )
            	    {
            	        // The loop needs two tokens of lookahead: it takes an item only when a
            	        // ConcatOp follows it, leaving the last item for the call after the loop.
            	        // Example: STRINGLIT ConcatOp VARID ConcatOp STRINGLIT runs the loop
            	        // twice, and the final call reads the last STRINGLIT.
            	        int LA13_2 = input.LA(2);

            	        if ( (LA13_2 == ConcatOp) )
            	        {
            	            alt13 = 1;
            	        }


            	    }


            	    switch (alt13) 
            		{
            			case 1 :
            			    // rxpath.g:358:11: varOrString ConcatOp
            			    {
            			    	PushFollow(FOLLOW_varOrString_in_varOrStringList999);
            			    	varOrString71 = varOrString();
            			    	RecognizerSharedStateCompat.DecrFollowingSP(state);

            			    	// The item node is appended before its ConcatOp, keeping the
            			    	// source order in the list.
            			    	adaptor.AddChild(root_0, varOrString71.Tree);
            			    	ConcatOp72=(IToken)Match(input,ConcatOp,FOLLOW_ConcatOp_in_varOrStringList1001); 
            			    	ConcatOp72_tree = (object)adaptor.Create(ConcatOp72);
            			    	// Unlike the operator and prefix tokens dropped by the rewrites,
            			    	// each ConcatOp is kept in the list between the items it joins.
            			    	adaptor.AddChild(root_0, ConcatOp72_tree);


            			    }
            			    break;

            			default:
            			    // The loop must run at least once; if the first item is not followed
            			    // by ConcatOp, EarlyExitException is raised, so a single STRINGLIT or
            			    // VARID is never taken as a list.
            			    if ( cnt13 >= 1 ) goto loop13;
            		            EarlyExitException eee13 =
            		                new EarlyExitException(13, input);
            		            throw eee13;
            	    }
            	    cnt13++;
            	} while (true);

            	loop13:
            		;	// Stops C# compiler whinging that label 'loop13' has no statements

            	// The final item has no ConcatOp after it; varOrString reports an error if the
            	// token after the last ConcatOp is neither STRINGLIT nor VARID.
            	PushFollow(FOLLOW_varOrString_in_varOrStringList1005);
            	varOrString73 = varOrString();
            	RecognizerSharedStateCompat.DecrFollowingSP(state);

            	adaptor.AddChild(root_0, varOrString73.Tree);

            }

            retval.Stop = input.LT(-1);

            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
            adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        catch (RecognitionException e) 
    	{
            // If the list fails part-way, the items built so far are replaced by one error node,
            // which ATOM_CONCAT then holds as its only child.
            ReportError(e);
            Recover(input,e);
    	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);

        }
        finally 
    	{
        }
        return retval;
    }
    /// <summary>
    /// Result of varOrString; Tree is a single node for the STRINGLIT or VARID token.
    /// </summary>
    public class varOrString_return : ParserRuleReturnScope {
        private object tree;
        public override object Tree
        {
          get { return tree; }
          set { tree = (object) value; }
        }
    };

    // $ANTLR start "varOrString"
    // rxpath.g:361:1: varOrString : ( STRINGLIT | VARID );
    public rxpathParser.varOrString_return varOrString() // throws RecognitionException [1]
    {   
        rxpathParser.varOrString_return retval = new rxpathParser.varOrString_return();
        retval.Start = input.LT(1);

        object root_0 = null;

        IToken set74 = null;

        object set74_tree=null;

        try 
    	{
            // rxpath.g:362:3: ( STRINGLIT | VARID )
            // rxpath.g:
            {
            	root_0 = (object)TreeAdaptorCompat.GetNilNode(adaptor);

            	// The token is read before the test so that the same token can be turned into a
            	// node after it has been consumed.
            	set74 = (IToken)input.LT(1);
            	// The set test stands in for two alternatives: either token type is consumed the
            	// same way and kept as a node of its own type.
            	if ( input.LA(1) == STRINGLIT || input.LA(1) == VARID ) 
            	{
            	    input.Consume();
            	    adaptor.AddChild(root_0, (object)adaptor.Create(set74));
            	    // Clears the error-recovery flag after a successful match, so later errors are
            	    // reported again instead of being suppressed as part of an earlier recovery.
            	    state.errorRecovery = false;
            	}
            	else 
            	{
            	    // Any other token raises MismatchedSetException without being consumed; the
            	    // catch below reports it and returns an error node.
            	    MismatchedSetException mse = new MismatchedSetException(null,input);
            	    throw mse;
            	}


            }

            retval.Stop = input.LT(-1);

            retval.Tree = (object)adaptor.RulePostProcessing(root_0);
            adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);

        }
        catch (RecognitionException e) 
    	{
            ReportError(e);
            Recover(input,e);
    	retval.Tree = (object)adaptor.ErrorNode(input, (IToken) retval.Start, input.LT(-1), e);

        }
        finally 
    	{
        }
        return retval;
    }


/// <summary>
/// Prediction objects for the two decisions that need more than fixed lookahead, predExpr (dfa10)
/// and atom (dfa12); both are assigned by InitializeCyclicDFAs and keep a reference to this parser.
/// </summary>
protected DFA10 dfa10;
protected DFA12 dfa12;
	/// <summary>
	/// Called only from the constructor; each prediction object receives this parser so that its
	/// RunRule can call back into predExpr or atom.
	/// </summary>
	private void InitializeCyclicDFAs()
	{
    this.dfa10 = new DFA10(this);
    this.dfa12 = new DFA12(this);
	}

    /// <summary>
    /// Encoded tables for decision 10; they are unpacked once into the static arrays below and
    /// shared by every parser instance.
    /// </summary>
    const string DFA10_eotS = "\x11\uffff";
    const string DFA10_eofS = "\x11\uffff";
    const string DFA10_minS = "";
    const string DFA10_maxS = "";
    const string DFA10_acceptS = "";
    const string DFA10_specialS = "\x11\uffff}>";
    static readonly string[] DFA10_transitionS = {
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			""
	};

    static readonly short[] DFA10_eot = Antlr.Runtime.DFA.UnpackEncodedString(DFA10_eotS);
    static readonly short[] DFA10_eof = Antlr.Runtime.DFA.UnpackEncodedString(DFA10_eofS);
    static readonly char[] DFA10_min = Antlr.Runtime.DFA.UnpackEncodedStringToUnsignedChars(DFA10_minS);
    static readonly char[] DFA10_max = Antlr.Runtime.DFA.UnpackEncodedStringToUnsignedChars(DFA10_maxS);
    static readonly short[] DFA10_accept = Antlr.Runtime.DFA.UnpackEncodedString(DFA10_acceptS);
    static readonly short[] DFA10_special = Antlr.Runtime.DFA.UnpackEncodedString(DFA10_specialS);
    static readonly short[][] DFA10_transition = DfaCompat.UnpackEncodedStringArray(DFA10_transitionS);

    /// <summary>
    /// Prediction object for predExpr's ten-way choice. The overrides give SpeculativeDfa the
    /// number of alternatives, access to the parser's shared state, and a way to run predExpr
    /// itself.
    /// </summary>
    protected class DFA10 : SpeculativeDfa
    {
        /// <summary>
        /// Must equal the number of alternatives in predExpr's switch, which handles cases 1 to 10.
        /// </summary>
        protected override int Alternatives => 10;
        /// <summary>
        /// Exposes the owning parser's state, the same object the rules use for the follow stack
        /// and error flags.
        /// </summary>
        protected override RecognizerSharedState State => ((rxpathParser)recognizer).state;
        /// <summary>
        /// Runs predExpr on the owning parser; the cast requires the recognizer given to the
        /// constructor to be an rxpathParser.
        /// </summary>
        protected override void RunRule() => ((rxpathParser)recognizer).predExpr();



        public DFA10( Antlr.Runtime.BaseRecognizer recognizer )
        	: this(recognizer, null) {}


		/// <summary>
		/// Copies the shared static tables into the instance fields the prediction code reads;
		/// decisionNumber 10 identifies this decision, for example in a NoViableAltException.
		/// </summary>
		public DFA10( Antlr.Runtime.BaseRecognizer recognizer, Antlr.Runtime.Debug.IDebugEventListener dbg )
    	{
    		   this.recognizer = recognizer;
      	   this.decisionNumber = 10;
      	   this.eot = DFA10_eot;
      	   this.eof = DFA10_eof;
      	   this.min = DFA10_min;
      	   this.max = DFA10_max;
      	   this.accept = DFA10_accept;
      	   this.special = DFA10_special;
      	   this.transition = DFA10_transition;
          
      	}

  		/// <summary>
  		/// Rule text shown when this decision cannot predict an alternative.
  		/// </summary>
  		public override string Description
  		{ 
  			get { return "122:1: predExpr : ( compExpr ( WeakOp compExpr )* | INT -> ^( OP_INDEX ^( ATOM_INT INT ) ) | FULLTEXTPREFIX STRINGLIT -> ^( OP_FULLTEXT ^( STRINGLIT ) ) | STRINGLIT -> ^( OP_DEFAULTLABEL ^( STRINGLIT ) ) | UIDPREFIX STRINGLIT -> ^( OP_UNIQUE_ID ^( STRINGLIT ) ) | UIDPREFIX ID -> ^( OP_UNIQUE_ID ^( ID ) ) | UIDPREFIX VARID -> ^( OP_UNIQUE_ID ^( VARID ) ) | varOrStringList -> ^( OP_INDEX ^( ATOM_CONCAT varOrStringList ) ) | VARID -> ^( OP_INDEX ^( ATOM_VAR VARID ) ) | -> ^( OP_NULL ) );"; }
  		}

    }


    /// <summary>
    /// Encoded tables for decision 12, unpacked once into the static arrays below and shared by all
    /// DFA12 instances.
    /// </summary>
    const string DFA12_eotS = "\xa\uffff";
    const string DFA12_eofS = "\xa\uffff";
    const string DFA12_minS = "";
    const string DFA12_maxS = "";
    const string DFA12_acceptS = "";
    const string DFA12_specialS = "\xa\uffff}>";
    static readonly string[] DFA12_transitionS = {
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			""
	};

    static readonly short[] DFA12_eot = Antlr.Runtime.DFA.UnpackEncodedString(DFA12_eotS);
    static readonly short[] DFA12_eof = Antlr.Runtime.DFA.UnpackEncodedString(DFA12_eofS);
    static readonly char[] DFA12_min = Antlr.Runtime.DFA.UnpackEncodedStringToUnsignedChars(DFA12_minS);
    static readonly char[] DFA12_max = Antlr.Runtime.DFA.UnpackEncodedStringToUnsignedChars(DFA12_maxS);
    static readonly short[] DFA12_accept = Antlr.Runtime.DFA.UnpackEncodedString(DFA12_acceptS);
    static readonly short[] DFA12_special = Antlr.Runtime.DFA.UnpackEncodedString(DFA12_specialS);
    static readonly short[][] DFA12_transition = DfaCompat.UnpackEncodedStringArray(DFA12_transitionS);

    /// <summary>
    /// Prediction object for atom's seven-way choice; it works like DFA10 but runs atom and reports
    /// decision number 12.
    /// </summary>
    protected class DFA12 : SpeculativeDfa
    {
        /// <summary>
        /// Matches the seven cases of atom's switch.
        /// </summary>
        protected override int Alternatives => 7;
        protected override RecognizerSharedState State => ((rxpathParser)recognizer).state;
        /// <summary>
        /// Runs atom on the owning parser, which again requires the recognizer to be an
        /// rxpathParser.
        /// </summary>
        protected override void RunRule() => ((rxpathParser)recognizer).atom();



        public DFA12( Antlr.Runtime.BaseRecognizer recognizer )
        	: this(recognizer, null) {}


		public DFA12( Antlr.Runtime.BaseRecognizer recognizer, Antlr.Runtime.Debug.IDebugEventListener dbg )
    	{
    		   this.recognizer = recognizer;
      	   this.decisionNumber = 12;
      	   this.eot = DFA12_eot;
      	   this.eof = DFA12_eof;
      	   this.min = DFA12_min;
      	   this.max = DFA12_max;
      	   this.accept = DFA12_accept;
      	   this.special = DFA12_special;
      	   this.transition = DFA12_transition;
          
      	}

  		public override string Description
  		{ 
  			get { return "138:1: atom : ( INT -> ^( ATOM_INT INT ) | DOUBLE -> ^( ATOM_DOUBLE DOUBLE ) | STRINGLIT -> ^( ATOM_STRING STRINGLIT ) | FUNCID -> ^( ATOM_FUNC FUNCID ) | VARID -> ^( ATOM_VAR VARID ) | varOrStringList -> ^( ATOM_CONCAT varOrStringList ) | aIdent -> ^( ATOM_AIDENT aIdent ) );"; }
  		}

    }


 




    #region Follow sets
    /// <summary>
    /// Follow sets named after the element matched and the rule it appears in; the sets are passed
    /// to PushFollow before a subrule call or to Match for a token at the call sites bearing these
    /// names, and error recovery reads them to decide which tokens may come next. Their bits are
    /// indexed by the token type numbers above, so renumbering tokens also requires rebuilding
    /// these sets.
    /// </summary>
    public static readonly BitSet FOLLOW_initialSetSpec_in_xpath229 = new BitSet(new ulong[]{0x09BFFF8000000000UL,0x0000000000000100UL});
    public static readonly BitSet FOLLOW_step_in_xpath231 = new BitSet(new ulong[]{0x0000008000000002UL});
    public static readonly BitSet FOLLOW_SEP_in_xpath234 = new BitSet(new ulong[]{0x09BFFF8000000000UL,0x0000000000000100UL});
    public static readonly BitSet FOLLOW_step_in_xpath237 = new BitSet(new ulong[]{0x0000008000000002UL});
    public static readonly BitSet FOLLOW_axisAndNodeTest_in_step251 = new BitSet(new ulong[]{0x0200000000000002UL});
    public static readonly BitSet FOLLOW_predicate_in_step253 = new BitSet(new ulong[]{0x0200000000000002UL});
    public static readonly BitSet FOLLOW_STRINGLIT_in_step275 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_FULLTEXTPREFIX_in_step296 = new BitSet(new ulong[]{0x0000010000000000UL});
    public static readonly BitSet FOLLOW_STRINGLIT_in_step298 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_axis_in_axisAndNodeTest343 = new BitSet(new ulong[]{0x0980020000000000UL,0x0000000000000100UL});
    public static readonly BitSet FOLLOW_nodeTest_in_axisAndNodeTest345 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_nodeTest_in_axisAndNodeTest361 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_TAXIS_SHORT_SELF_in_axisAndNodeTest376 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_TAXIS_SHORT_PARENT_in_axisAndNodeTest392 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_TAXIS_SELF_in_axis414 = new BitSet(new ulong[]{0x0040000000000000UL});
    public static readonly BitSet FOLLOW_TAXIS_PARENT_in_axis425 = new BitSet(new ulong[]{0x0040000000000000UL});
    public static readonly BitSet FOLLOW_TAXIS_CHILD_in_axis436 = new BitSet(new ulong[]{0x0040000000000000UL});
    public static readonly BitSet FOLLOW_TAXIS_ATTRIBUTE_in_axis446 = new BitSet(new ulong[]{0x0040000000000000UL});
    public static readonly BitSet FOLLOW_TAXIS_DESCENDANT_in_axis457 = new BitSet(new ulong[]{0x0040000000000000UL});
    public static readonly BitSet FOLLOW_TAXIS_DESCENDANT_OR_SELF_in_axis468 = new BitSet(new ulong[]{0x0040000000000000UL});
    public static readonly BitSet FOLLOW_TAXIS_ANCESTOR_in_axis479 = new BitSet(new ulong[]{0x0040000000000000UL});
    public static readonly BitSet FOLLOW_TAXIS_ANCESTOR_OR_SELF_in_axis490 = new BitSet(new ulong[]{0x0040000000000000UL});
    public static readonly BitSet FOLLOW_TAXIS_PRECEDING_SIBLING_in_axis500 = new BitSet(new ulong[]{0x0040000000000000UL});
    public static readonly BitSet FOLLOW_TAXIS_FOLLOWING_SIBLING_in_axis512 = new BitSet(new ulong[]{0x0040000000000000UL});
    public static readonly BitSet FOLLOW_INFIXAXIS_in_axis519 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_ident_in_nodeTest528 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_ident_in_nodeTest541 = new BitSet(new ulong[]{0x0000020000000000UL});
    public static readonly BitSet FOLLOW_FULLTEXTPREFIX_in_nodeTest543 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_72_in_nodeTest556 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_FULLTEXTPREFIX_in_nodeTest568 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_TNODETEST_ALL_in_nodeTest581 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_TNODETEST_NODE_in_nodeTest593 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_initialSetRoot_in_initialSetSpec611 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_initialSetLocal_in_initialSetSpec621 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_SEP_in_initialSetRoot636 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_LBRACKET_in_predicate654 = new BitSet(new ulong[]{0xDC00030000000000UL,0x0000000000000035UL});
    public static readonly BitSet FOLLOW_predExpr_in_predicate657 = new BitSet(new ulong[]{0x0400000000000000UL});
    public static readonly BitSet FOLLOW_RBRACKET_in_predicate659 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_ID_in_ident670 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_ATTRPREFIX_in_aIdent680 = new BitSet(new ulong[]{0x0800000000000000UL});
    public static readonly BitSet FOLLOW_ID_in_aIdent683 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_compExpr_in_predExpr698 = new BitSet(new ulong[]{0x2000000000000002UL});
    public static readonly BitSet FOLLOW_WeakOp_in_predExpr701 = new BitSet(new ulong[]{0x5800010000000000UL,0x0000000000000035UL});
    public static readonly BitSet FOLLOW_compExpr_in_predExpr704 = new BitSet(new ulong[]{0x2000000000000002UL});
    public static readonly BitSet FOLLOW_INT_in_predExpr713 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_FULLTEXTPREFIX_in_predExpr731 = new BitSet(new ulong[]{0x0000010000000000UL});
    public static readonly BitSet FOLLOW_STRINGLIT_in_predExpr733 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_STRINGLIT_in_predExpr749 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_UIDPREFIX_in_predExpr765 = new BitSet(new ulong[]{0x0000010000000000UL});
    public static readonly BitSet FOLLOW_STRINGLIT_in_predExpr767 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_UIDPREFIX_in_predExpr783 = new BitSet(new ulong[]{0x0800000000000000UL});
    public static readonly BitSet FOLLOW_ID_in_predExpr785 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_UIDPREFIX_in_predExpr801 = new BitSet(new ulong[]{0x0000000000000000UL,0x0000000000000001UL});
    public static readonly BitSet FOLLOW_VARID_in_predExpr803 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_varOrStringList_in_predExpr819 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_VARID_in_predExpr837 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_atom_in_compExpr870 = new BitSet(new ulong[]{0x0000000000000000UL,0x0000000000000002UL});
    public static readonly BitSet FOLLOW_StrongOp_in_compExpr872 = new BitSet(new ulong[]{0x5800010000000000UL,0x0000000000000031UL});
    public static readonly BitSet FOLLOW_atom_in_compExpr875 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_LBRACE_in_compExpr880 = new BitSet(new ulong[]{0xD800030000000000UL,0x000000000000003DUL});
    public static readonly BitSet FOLLOW_predExpr_in_compExpr882 = new BitSet(new ulong[]{0x0000000000000000UL,0x0000000000000008UL});
    public static readonly BitSet FOLLOW_RBRACE_in_compExpr884 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_INT_in_atom899 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_DOUBLE_in_atom913 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_STRINGLIT_in_atom926 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_FUNCID_in_atom939 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_VARID_in_atom952 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_varOrStringList_in_atom965 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_aIdent_in_atom980 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_varOrString_in_varOrStringList999 = new BitSet(new ulong[]{0x0000000000000000UL,0x0000000000000040UL});
    public static readonly BitSet FOLLOW_ConcatOp_in_varOrStringList1001 = new BitSet(new ulong[]{0x0000010000000000UL,0x0000000000000001UL});
    public static readonly BitSet FOLLOW_varOrString_in_varOrStringList1005 = new BitSet(new ulong[]{0x0000000000000002UL});
    public static readonly BitSet FOLLOW_set_in_varOrString1015 = new BitSet(new ulong[]{0x0000000000000002UL});
    #endregion Follow sets
}
}
