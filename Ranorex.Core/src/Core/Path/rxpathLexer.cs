/*
 * Turns the characters of a path expression into tokens for the path parser, using the ANTLR 3
 * runtime's Lexer base class. The inherited token loop calls mTokens. mTokens asks the dfa15
 * predictor which of 34 rules applies at the current position and then runs that rule's m-method.
 * Each rule method consumes its characters through Match, MatchRange or input.Consume, then leaves
 * the token type and channel in the shared state for the base lexer to read. mStrongOp makes its
 * own choice through dfa2 in the same way, and both predictors are built by InitializeCyclicDFAs
 * from tables unpacked once per type, so every constructor runs it before any token is read.
 */
#pragma warning disable 168, 219
#pragma warning disable 162

#pragma warning disable 219

        
using Antlr.Runtime;
using Antlr.Runtime.Debug;
using IList 		= System.Collections.Generic.IList<object>;
using ArrayList 	= System.Collections.Generic.List<object>;

using IDictionary	= System.Collections.Generic.IDictionary<object, object>;
using HashMap		= System.Collections.Generic.Dictionary<object, object>;




namespace  Ranorex.Core.Path
{
/// <summary>
/// Lexer for path expressions. Each run of mTokens matches one rule, and the whitespace rule
/// discards its text instead of producing a token.
/// </summary>
internal class rxpathLexer : Lexer {
    /// <summary>
    /// Token type numbers shared with the parser. Inside this lexer many of them also act as
    /// character codes, because Match(int), MatchRange and the LA comparisons treat an int as a
    /// character; for example ConcatOp's neighbour TAXIS_SHORT_PARENT (43) is '+'. Changing a value
    /// here therefore changes which characters the rules accept, not only the token number.
    /// </summary>
    public const int ConcatOp = 70;
    /// <summary>
    /// Besides being a token type, 44 is the character code of ','.
    /// </summary>
    public const int TAXIS_SELF = 44;
    public const int FULLTEXTPREFIX = 41;
    public const int LBRACE = 66;
    public const int ATTRIBUTE = 29;
    public const int TAXIS_ATTRIBUTE = 47;
    /// <summary>
    /// Value 48 is the character code of '0'; together with LBRACKET (57, '9') it bounds the digit
    /// range that INT, DOUBLE and ID pass to MatchRange and compare against.
    /// </summary>
    public const int TAXIS_DESCENDANT = 48;
    public const int TAXIS_PRECEDING_SIBLING = 52;
    public const int TNODETEST_NODE = 56;
    public const int ID = 59;
    /// <summary>
    /// -1 is the value input.LA returns past the end of the stream, so the character ranges below,
    /// which all start at 0, never accept it.
    /// </summary>
    public const int EOF = -1;
    public const int UIDPREFIX = 63;
    public const int NODETEST_TYPE_UID = 36;
    public const int TAXIS_DESCENDANT_OR_SELF = 49;
    public const int LBRACKET = 57;
    public const int PARENT = 27;
    public const int OP_NULL = 18;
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
    /// <summary>
    /// Value 45 is the character code of '-', used as the optional sign in INT and DOUBLE and as an
    /// inner character of ID.
    /// </summary>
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
    /// <summary>
    /// Value 46 is the character code of '.', which mTAXIS_SHORT_SELF matches and DOUBLE uses as
    /// its decimal point.
    /// </summary>
    public const int TAXIS_CHILD = 46;
    public const int ATOM_STRING = 21;
    public const int TAXIS_SHORT_SELF = 42;
    public const int ATOM_AIDENT = 23;
    public const int OP_FULLTEXT = 15;
    public const int INITIALSET_ROOT = 5;
    public const int FOLLOWING_SIBLING = 34;
    public const int ATOM_FUNC = 24;
    public const int TAXIS_SHORT_PARENT = 43;
    public const int NODETEST_TYPE_NODE = 12;
    public const int WS = 71;
    public const int T__72 = 72;
    public const int PREDICATES = 13;
    public const int NODETEST_NAME = 7;
    public const int TAXIS_ANCESTOR_OR_SELF = 51;
    public const int DESCENDANT_OR_SELF = 25;
    public const int ATOM_DOUBLE = 20;
    public const int TAXIS_FOLLOWING_SIBLING = 53;
    public const int StrongOp = 65;
    public const int ATOM_IDENT = 22;
    public const int PRECEDING_SIBLING = 33;
    public const int SELF = 28;
    public const int VARID = 64;
    public const int ATTRPREFIX = 60;
    /// <summary>
    /// Channel 0 is the channel the parser reads; every rule in this lexer keeps it, and only WS
    /// keeps text from reaching the parser, by calling Skip.
    /// </summary>
    private const int DEFAULT_TOKEN_CHANNEL = 0;

    /// <summary>
    /// Predictor for the choice inside mStrongOp. It stays null until InitializeCyclicDFAs runs,
    /// and calling Predict on it before then would throw NullReferenceException.
    /// </summary>
    protected DFA2 dfa2;
    /// <summary>
    /// Predictor that mTokens uses to pick which of the 34 token rules to run; it is set up by
    /// InitializeCyclicDFAs together with dfa2.
    /// </summary>
    protected DFA15 dfa15;

    /// <summary>
    /// Creates a lexer with no character stream, so one has to be supplied before tokens are
    /// requested. The predictors are still built here so that they exist by then.
    /// </summary>
    public rxpathLexer()
    	: base()
    {
        // Must run in every constructor, because mTokens and mStrongOp call Predict on the fields
        // it sets.
        InitializeCyclicDFAs();
    }

    /// <summary>
    /// Passes a null shared state on to the two-argument constructor, which leaves it to the base
    /// lexer to supply the state.
    /// </summary>
    public rxpathLexer(ICharStream input)
    	: this(input, null) {
    }
    /// <summary>
    /// The state object given here is the one each rule writes its type and channel into and the
    /// DFAs read through their State property.
    /// </summary>
    public rxpathLexer(ICharStream input, RecognizerSharedState state)
    	: base(input, state)
    {
        InitializeCyclicDFAs();
    }

    /// <summary>
    /// Name of the grammar reported by the ANTLR runtime, for example in error messages.
    /// </summary>
    override public string GrammarFileName {
        get {
        	return "rxpath.g";
        }
    }

    // $ANTLR start "T__72"
    public void mT__72() // throws RecognitionException [2]
    {
    		// Rule for the two-character literal "*?". Match(string) compares the characters in
    		// order and throws a RecognitionException at the first one that differs.
    		int _type = T__72;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match("*?"); 


            }

            // These assignments run only after every Match in the rule succeeds, because a failed
            // match throws past them; the base lexer then reads type and channel to build the
            // token.
            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "T__72"

    // $ANTLR start "TNODETEST_NODE"
    public void mTNODETEST_NODE() // throws RecognitionException [2]
    {
    		// Matches the whole literal "node()" including both parentheses, so "node" without
    		// them cannot end up in this rule.
    		int _type = TNODETEST_NODE;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match("node()"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "TNODETEST_NODE"

    // $ANTLR start "TNODETEST_ALL"
    public void mTNODETEST_ALL() // throws RecognitionException [2]
    {
    		// Matches the single character '*', the code 42 of TAXIS_SHORT_SELF. The input "*?"
    		// goes to T__72 instead, and dfa15 makes that choice before this method runs.
    		int _type = TNODETEST_ALL;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match(TAXIS_SHORT_SELF); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "TNODETEST_ALL"

    // $ANTLR start "TAXIS_SHORT_SELF"
    public void mTAXIS_SHORT_SELF() // throws RecognitionException [2]
    {
    		// Matches the single character '.', whose code is TAXIS_CHILD (46). The input ".." is
    		// the separate TAXIS_SHORT_PARENT rule, and dfa15 decides between the two.
    		int _type = TAXIS_SHORT_SELF;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match(TAXIS_CHILD); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "TAXIS_SHORT_SELF"

    // $ANTLR start "TAXIS_SHORT_PARENT"
    public void mTAXIS_SHORT_PARENT() // throws RecognitionException [2]
    {
    		// Matches the two-character literal "..".
    		int _type = TAXIS_SHORT_PARENT;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match(".."); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "TAXIS_SHORT_PARENT"

    // $ANTLR start "FULLTEXTPREFIX"
    public void mFULLTEXTPREFIX() // throws RecognitionException [2]
    {
    		// Matches the single character '?', whose code is UIDPREFIX (63).
    		int _type = FULLTEXTPREFIX;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match(UIDPREFIX); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "FULLTEXTPREFIX"

    // $ANTLR start "INFIXAXIS"
    public void mINFIXAXIS() // throws RecognitionException [2]
    {
    		// Matches the two-character literal "::".
    		int _type = INFIXAXIS;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match("::"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "INFIXAXIS"

    // $ANTLR start "TAXIS_SELF"
    public void mTAXIS_SELF() // throws RecognitionException [2]
    {
    		// The letters of "self" also satisfy ID, so dfa15 has already chosen between this rule
    		// and ID before the method runs. Once here, only the exact keyword is accepted.
    		int _type = TAXIS_SELF;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match("self"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "TAXIS_SELF"

    // $ANTLR start "TAXIS_PARENT"
    public void mTAXIS_PARENT() // throws RecognitionException [2]
    {
    		// Keyword rule for "parent". The same letters also satisfy ID, so dfa15 makes that
    		// choice first.
    		int _type = TAXIS_PARENT;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match("parent"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "TAXIS_PARENT"

    // $ANTLR start "TAXIS_CHILD"
    public void mTAXIS_CHILD() // throws RecognitionException [2]
    {
    		// Keyword rule for "child". As with the other axis names, ID could match the same
    		// letters and dfa15 decides.
    		int _type = TAXIS_CHILD;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match("child"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "TAXIS_CHILD"

    // $ANTLR start "TAXIS_ATTRIBUTE"
    public void mTAXIS_ATTRIBUTE() // throws RecognitionException [2]
    {
    		// Keyword rule for "attribute".
    		int _type = TAXIS_ATTRIBUTE;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match("attribute"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "TAXIS_ATTRIBUTE"

    // $ANTLR start "TAXIS_DESCENDANT"
    public void mTAXIS_DESCENDANT() // throws RecognitionException [2]
    {
    		// Keyword rule for "descendant". It shares its first ten characters with
    		// "descendant-or-self", so dfa15 has to look past them to pick between the two rules.
    		int _type = TAXIS_DESCENDANT;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match("descendant"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "TAXIS_DESCENDANT"

    // $ANTLR start "TAXIS_DESCENDANT_OR_SELF"
    public void mTAXIS_DESCENDANT_OR_SELF() // throws RecognitionException [2]
    {
    		// Matches the full hyphenated keyword in one Match call. The hyphens are ordinary
    		// characters here, even though ID would also accept them after its first letter.
    		int _type = TAXIS_DESCENDANT_OR_SELF;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match("descendant-or-self"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "TAXIS_DESCENDANT_OR_SELF"

    // $ANTLR start "TAXIS_ANCESTOR"
    public void mTAXIS_ANCESTOR() // throws RecognitionException [2]
    {
    		// Keyword rule for "ancestor". It shares a prefix with "ancestor-or-self", and dfa15
    		// chooses between them.
    		int _type = TAXIS_ANCESTOR;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match("ancestor"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "TAXIS_ANCESTOR"

    // $ANTLR start "TAXIS_ANCESTOR_OR_SELF"
    public void mTAXIS_ANCESTOR_OR_SELF() // throws RecognitionException [2]
    {
    		// Matches the full "ancestor-or-self" keyword, hyphens included.
    		int _type = TAXIS_ANCESTOR_OR_SELF;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match("ancestor-or-self"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "TAXIS_ANCESTOR_OR_SELF"

    // $ANTLR start "TAXIS_PRECEDING_SIBLING"
    public void mTAXIS_PRECEDING_SIBLING() // throws RecognitionException [2]
    {
    		// Matches the full "preceding-sibling" keyword.
    		int _type = TAXIS_PRECEDING_SIBLING;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match("preceding-sibling"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "TAXIS_PRECEDING_SIBLING"

    // $ANTLR start "TAXIS_FOLLOWING_SIBLING"
    public void mTAXIS_FOLLOWING_SIBLING() // throws RecognitionException [2]
    {
    		// Matches the full "following-sibling" keyword.
    		int _type = TAXIS_FOLLOWING_SIBLING;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match("following-sibling"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "TAXIS_FOLLOWING_SIBLING"

    // $ANTLR start "WeakOp"
    public void mWeakOp() // throws RecognitionException [2]
    {
    		// Chooses between "and" and "or" by looking at only the first character. Nothing is
    		// consumed before the choice, so a wrong first letter fails at once.
    		int _type = WeakOp;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            int alt1 = 2;
            int LA1_0 = input.LA(1);

            // 'a' leads to "and". Because the decision ends here, input such as "any" passes this
            // test and then fails inside Match("and") at its third character.
            if ((LA1_0 == 'a'))
            {
                alt1 = 1;
            }
            else if ((LA1_0 == 'o'))
            {
                alt1 = 2;
            }
            else 
            {
                // Any first character other than 'a' or 'o' has no alternative. The exception
                // carries decision 1 and state 0 and is thrown without consuming input.
                NoViableAltException nvae_d1s0 =
                    new NoViableAltException("", 1, 0, input);

                throw nvae_d1s0;
            }
            switch (alt1) 
            {
                case 1 :
                    {
                    	Match("and"); 


                    }
                    break;
                case 2 :
                    {
                    	Match("or"); 


                    }
                    break;

            }
            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "WeakOp"

    // $ANTLR start "StrongOp"
    public void mStrongOp() // throws RecognitionException [2]
    {
    		// Comparison operator rule. Unlike the other rules, its alternative is chosen by dfa2,
    		// because pairs such as '>' and '>=' or '!=' and '!~' cannot be told apart by the
    		// first character.
    		int _type = StrongOp;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
            int alt2 = 8;
            // dfa2 returns a number from 1 to 8 that follows the order of DFA2.Description, so the
            // cases below must stay in that order.
            alt2 = dfa2.Predict(input);
            switch (alt2) 
            {
                case 1 :
                    {
                    	Match('~'); 

                    }
                    break;
                case 2 :
                    {
                    	// WeakOp (61) is used as the character code of '=', so this alternative
                    	// matches a single '='.
                    	Match(WeakOp); 

                    }
                    break;
                case 3 :
                    {
                    	Match("!="); 


                    }
                    break;
                case 4 :
                    {
                    	// INT (62) is used as the character code of '>'. When '>' is followed by
                    	// '=', dfa2 is expected to pick case 6 instead.
                    	Match(INT); 

                    }
                    break;
                case 5 :
                    {
                    	// ATTRPREFIX (60) is the character code of '<'; the two-character "<=" is
                    	// case 7.
                    	Match(ATTRPREFIX); 

                    }
                    break;
                case 6 :
                    {
                    	Match(">="); 


                    }
                    break;
                case 7 :
                    {
                    	Match("<="); 


                    }
                    break;
                case 8 :
                    {
                    	Match("!~"); 


                    }
                    break;

            }
            // The StrongOp token type is set whatever the alternative, so the parser sees one
            // token type for all eight operators.
            state.type = _type;
            state.channel = _channel;
        }
    // $ANTLR end "StrongOp"

    // $ANTLR start "ConcatOp"
    public void mConcatOp() // throws RecognitionException [2]
    {
    		// Matches the single character '+', whose code is TAXIS_SHORT_PARENT (43).
    		int _type = ConcatOp;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match(TAXIS_SHORT_PARENT); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "ConcatOp"

    // $ANTLR start "SEP"
    public void mSEP() // throws RecognitionException [2]
    {
    		// Matches the single character '/', whose code is TAXIS_ATTRIBUTE (47).
    		int _type = SEP;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match(TAXIS_ATTRIBUTE); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "SEP"

    // $ANTLR start "INT"
    public void mINT() // throws RecognitionException [2]
    {
    		// Integer rule: an optional '-' followed by one or more digits. For "-42", the '-' is
    		// taken by the first decision and the loop takes '4' and '2', stopping at the first
    		// non-digit. A lone "-" consumes the sign and then throws EarlyExitException.
    		int _type = INT;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try
    	{
            {
                int alt3 = 2;
                int LA3_0 = input.LA(1);

                // Only a '-' (45) right here is taken as a sign; a '+' is not accepted at the
                // start of INT.
                if ((LA3_0 == TAXIS_PARENT))
                {
                    alt3 = 1;
                }
                switch (alt3) 
                {
                    case 1 :
                        {
                        	Match(TAXIS_PARENT); 

                        }
                        break;

                }

                // Counts the digits matched so far, so that the loop can tell a normal end from an
                // empty digit run.
                int cnt4 = 0;
                do 
            	{
            	    int alt4 = 2;
            	    int LA4_0 = input.LA(1);

            	    if (((LA4_0 >= TAXIS_DESCENDANT && LA4_0 <= LBRACKET)))
            	    {
            	        alt4 = 1;
            	    }


            	    switch (alt4) 
            		{
            			case 1 :
            			    {
            			    	MatchRange(TAXIS_DESCENDANT, LBRACKET); 

            			    }
            			    break;

            			default:
            			    // Leaves the loop at the first non-digit once at least one digit has
            			    // been consumed. With zero digits it falls through and throws
            			    // EarlyExitException for decision 4.
            			    if ( cnt4 >= 1 ) goto loop4;

            		            EarlyExitException eee =
            		                new EarlyExitException(4, input);
            		            throw eee;
            	    }
            	    cnt4++;
            	} while (true);

            	loop4:
            		;	// Stops C# compiler whinging that label 'loop4' has no statements

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "INT"

    // $ANTLR start "DOUBLE"
    public void mDOUBLE() // throws RecognitionException [2]
    {
    		// Number rule with an optional sign, an integer part, an optional fraction and an
    		// optional exponent. For "-1.5e+3" the rule takes the sign, '1', the '.' and '5', then
    		// 'e', '+' and '3'. Digits alone also satisfy this rule, so INT and DOUBLE overlap and
    		// dfa15 decides which one runs.
    		int _type = DOUBLE;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try
    	{
            {
                int alt5 = 2;
                int LA5_0 = input.LA(1);

                if ((LA5_0 == TAXIS_PARENT))
                {
                    alt5 = 1;
                }
                switch (alt5) 
                {
                    case 1 :
                        {
                        	Match(TAXIS_PARENT); 

                        }
                        break;

                }

                // Integer part, which needs at least one digit, just as in INT. So ".5" cannot be
                // a DOUBLE.
                int cnt6 = 0;
                do 
            	{
            	    int alt6 = 2;
            	    int LA6_0 = input.LA(1);

            	    if (((LA6_0 >= TAXIS_DESCENDANT && LA6_0 <= LBRACKET)))
            	    {
            	        alt6 = 1;
            	    }


            	    switch (alt6) 
            		{
            			case 1 :
            			    {
            			    	MatchRange(TAXIS_DESCENDANT, LBRACKET); 

            			    }
            			    break;

            			default:
            			    if ( cnt6 >= 1 ) goto loop6;

            		            EarlyExitException eee =
            		                new EarlyExitException(6, input);
            		            throw eee;
            	    }
            	    cnt6++;
            	} while (true);

            	loop6:
            		;	// Stops C# compiler whinging that label 'loop6' has no statements

                int alt8 = 2;
                int LA8_0 = input.LA(1);

                // The fraction starts only at a '.' (46). Once the '.' is consumed, at least one
                // digit must follow, so "1." throws EarlyExitException for decision 7 instead of
                // ending the number.
                if ((LA8_0 == TAXIS_CHILD))
                {
                    alt8 = 1;
                }
                switch (alt8) 
                {
                    case 1 :
                        {
                        	Match(TAXIS_CHILD); 
                        	int cnt7 = 0;
                        	do 
                    		{
                    		    int alt7 = 2;
                    		    int LA7_0 = input.LA(1);

                    		    if (((LA7_0 >= TAXIS_DESCENDANT && LA7_0 <= LBRACKET)))
                    		    {
                    		        alt7 = 1;
                    		    }


                    		    switch (alt7) 
                    			{
                    				case 1 :
                    				    {
                    				    	MatchRange(TAXIS_DESCENDANT, LBRACKET); 

                    				    }
                    				    break;

                    				default:
                    				    if ( cnt7 >= 1 ) goto loop7;

                    				            EarlyExitException eee =
                    				                new EarlyExitException(7, input);
                    				            throw eee;
                    		    }
                    		    cnt7++;
                    		} while (true);

                    		loop7:
                    			;	// Stops C# compiler whinging that label 'loop7' has no statements


                        }
                        break;

                }

                int alt11 = 2;
                int LA11_0 = input.LA(1);

                // The exponent starts with 'E' or 'e'. FUNCID (69) is used here as the character
                // code of 'E'.
                if ((LA11_0 == FUNCID || LA11_0 == 'e'))
                {
                    alt11 = 1;
                }
                switch (alt11) 
                {
                    case 1 :
                        {
                        	// Repeats the lookahead test just made. The MismatchedSetException
                        	// branch is reached only if the two tests disagree, and Recover is
                        	// called with the exception before it is thrown.
                        	if ( input.LA(1) == FUNCID || input.LA(1) == 'e' ) 
                        	{
                        	    input.Consume();

                        	}
                        	else 
                        	{
                        	    MismatchedSetException mse = new MismatchedSetException(null,input);
                        	    Recover(mse);
                        	    throw mse;
                        	}

                        	int alt9 = 2;
                        	int LA9_0 = input.LA(1);

                        	// Optional exponent sign: '+' (TAXIS_SHORT_PARENT, 43) or '-'
                        	// (TAXIS_PARENT, 45). Either one is consumed as a single character.
                        	if ((LA9_0 == TAXIS_SHORT_PARENT || LA9_0 == TAXIS_PARENT))
                        	{
                        	    alt9 = 1;
                        	}
                        	switch (alt9) 
                        	{
                        	    case 1 :
                        	        {
                        	        	if ( input.LA(1) == TAXIS_SHORT_PARENT || input.LA(1) == TAXIS_PARENT ) 
                        	        	{
                        	        	    input.Consume();

                        	        	}
                        	        	else 
                        	        	{
                        	        	    MismatchedSetException mse = new MismatchedSetException(null,input);
                        	        	    Recover(mse);
                        	        	    throw mse;
                        	        	}


                        	        }
                        	        break;

                        	}

                        	// The exponent needs at least one digit, so "2e" and "2e-" both end in
                        	// EarlyExitException.
                        	int cnt10 = 0;
                        	do 
                    		{
                    		    int alt10 = 2;
                    		    int LA10_0 = input.LA(1);

                    		    if (((LA10_0 >= TAXIS_DESCENDANT && LA10_0 <= LBRACKET)))
                    		    {
                    		        alt10 = 1;
                    		    }


                    		    switch (alt10) 
                    			{
                    				case 1 :
                    				    {
                    				    	MatchRange(TAXIS_DESCENDANT, LBRACKET); 

                    				    }
                    				    break;

                    				default:
                    				    if ( cnt10 >= 1 ) goto loop10;

                    				            // The decision number given is 10, the value of the
                    				            // constant named here, rather than this loop's own
                    				            // number.
                    				            EarlyExitException eee =
                    				                new EarlyExitException(NODETEST_NAME_ALL_OPTIONAL, input);
                    				            throw eee;
                    		    }
                    		    cnt10++;
                    		} while (true);

                    		loop10:
                    			;	// Stops C# compiler whinging that label 'loop10' has no statements


                        }
                        break;

                }


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "DOUBLE"

    // $ANTLR start "ID"
    public void mID() // throws RecognitionException [2]
    {
    		// Identifier rule. The first character is 'A' to 'Z' (StrongOp is 65, the code of
    		// 'A'), '_' or 'a' to 'z'. After that, '-', '.' and digits are accepted as well. For
    		// example, "my-item.2" lexes as one ID, while "2x" cannot start one.
    		int _type = ID;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try
    	{
            {
            	if ( (input.LA(1) >= StrongOp && input.LA(1) <= 'Z') || input.LA(1) == '_' || (input.LA(1) >= 'a' && input.LA(1) <= 'z') ) 
            	{
            	    input.Consume();

            	}
            	else 
            	{
            	    MismatchedSetException mse = new MismatchedSetException(null,input);
            	    Recover(mse);
            	    throw mse;
            	}

            	// Zero or more further characters. The loop ends at the first character outside
            	// the set without consuming it.
            	do 
            	{
            	    int alt12 = 2;
            	    int LA12_0 = input.LA(1);

            	    // Ranges 45 to 46 are '-' and '.', and 48 to 57 are the digits. These are the
            	    // only characters a later position accepts that the first position refuses.
            	    if (((LA12_0 >= TAXIS_PARENT && LA12_0 <= TAXIS_CHILD) || (LA12_0 >= TAXIS_DESCENDANT && LA12_0 <= LBRACKET) || (LA12_0 >= StrongOp && LA12_0 <= 'Z') || LA12_0 == '_' || (LA12_0 >= 'a' && LA12_0 <= 'z')))
            	    {
            	        alt12 = 1;
            	    }


            	    switch (alt12) 
            		{
            			case 1 :
            			    {
            			    	if ( (input.LA(1) >= TAXIS_PARENT && input.LA(1) <= TAXIS_CHILD) || (input.LA(1) >= TAXIS_DESCENDANT && input.LA(1) <= LBRACKET) || (input.LA(1) >= StrongOp && input.LA(1) <= 'Z') || input.LA(1) == '_' || (input.LA(1) >= 'a' && input.LA(1) <= 'z') ) 
            			    	{
            			    	    input.Consume();

            			    	}
            			    	else 
            			    	{
            			    	    MismatchedSetException mse = new MismatchedSetException(null,input);
            			    	    Recover(mse);
            			    	    throw mse;
            			    	}


            			    }
            			    break;

            			default:
            			    goto loop12;
            	    }
            	} while (true);

            	loop12:
            		;	// Stops C# compiler whinging that label 'loop12' has no statements


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "ID"

    // $ANTLR start "FUNCID"
    public void mFUNCID() // throws RecognitionException [2]
    {
    		// Function name: an ID immediately followed by "()", with no whitespace allowed
    		// between them. mID sets state.type to ID on the way, and this method overwrites it
    		// with FUNCID once "()" has been matched.
    		int _type = FUNCID;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	mID(); 
            	Match("()"); 


            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "FUNCID"

    // $ANTLR start "VARID"
    public void mVARID() // throws RecognitionException [2]
    {
    		// Variable reference: '$' (code 36, NODETEST_TYPE_UID) followed by an ID. The ID's
    		// type, set inside mID, is replaced by VARID below.
    		int _type = VARID;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match(NODETEST_TYPE_UID); 
            	mID(); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "VARID"

    // $ANTLR start "STRINGLIT"
    public void mSTRINGLIT() // throws RecognitionException [2]
    {
    		// Single-quoted string. The quote character is code 39 (SEP). A doubled quote inside
    		// the string stands for one quote and does not end it, so "'it''s'" is a single token.
    		// Nothing here collapses the doubled quote in the token text.
    		int _type = STRINGLIT;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match(SEP); 
            	do 
            	{
            	    int alt13 = 3;
            	    int LA13_0 = input.LA(1);

            	    // At a quote, a second lookahead decides the case. Another quote means the
            	    // escape in case 2. Any other character leaves alt13 at 3, which ends the loop
            	    // so that the closing Match(SEP) consumes the quote.
            	    if ((LA13_0 == SEP))
            	    {
            	        int LA13_1 = input.LA(2);

            	        if ((LA13_1 == SEP))
            	        {
            	            alt13 = 2;
            	        }


            	    }
            	    else if ((LA13_0 >= 0x0000 && LA13_0 <= ATOM_CONCAT) || (LA13_0 >= STRINGLIT && LA13_0 <= '\xFFFE'))
            	    {
            	        // Any character except the quote (39) and '\xFFFF' is content; the two
            	        // ranges, 0 to 38 and 40 to 0xFFFE, skip exactly those two.
            	        alt13 = 1;
            	    }


            	    switch (alt13) 
            		{
            			case 1 :
            			    {
            			    	if ( (input.LA(1) >= 0x0000 && input.LA(1) <= ATOM_CONCAT) || (input.LA(1) >= STRINGLIT && input.LA(1) <= '\xFFFE') ) 
            			    	{
            			    	    input.Consume();

            			    	}
            			    	else 
            			    	{
            			    	    MismatchedSetException mse = new MismatchedSetException(null,input);
            			    	    Recover(mse);
            			    	    throw mse;
            			    	}


            			    }
            			    break;
            			case 2 :
            			    {
            			    	// Consumes both quotes of the escape at once, so the next pass
            			    	// starts after them.
            			    	Match("''"); 


            			    }
            			    break;

            			default:
            			    // Reached at a lone quote, at '\xFFFF' and at end of input (-1). In
            			    // the last case the closing Match below throws, so an unterminated
            			    // string never becomes a token.
            			    goto loop13;
            	    }
            	} while (true);

            	loop13:
            		;	// Stops C# compiler whinging that label 'loop13' has no statements

            	// Closing quote. Without it the rule fails even if the content was valid.
            	Match(SEP); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "STRINGLIT"

    // $ANTLR start "WS"
    public void mWS() // throws RecognitionException [2]
    {
    		// Whitespace rule: one or more tabs (0x0009) or spaces (ANCESTOR_OR_SELF, 32). Newline
    		// and carriage return are not in the set, so they do not match here.
    		int _type = WS;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try
    	{
            {
            	int cnt15 = 0;
            	do 
            	{
            	    int alt15 = 2;
            	    int LA15_0 = input.LA(1);

            	    if ((LA15_0 == 0x0009 || LA15_0 == ANCESTOR_OR_SELF))
            	    {
            	        alt15 = 1;
            	    }


            	    switch (alt15) 
            		{
            			case 1 :
            			    {
            			    	if ( input.LA(1) == 0x0009 || input.LA(1) == ANCESTOR_OR_SELF ) 
            			    	{
            			    	    input.Consume();

            			    	}
            			    	else 
            			    	{
            			    	    MismatchedSetException mse = new MismatchedSetException(null,input);
            			    	    Recover(mse);
            			    	    throw mse;
            			    	}


            			    }
            			    break;

            			default:
            			    if ( cnt15 >= 1 ) goto loop15;

            		            // The decision number given is 14, the value of OP_INDEX.
            		            EarlyExitException eee =
            		                new EarlyExitException(OP_INDEX, input);
            		            throw eee;
            	    }
            	    cnt15++;
            	} while (true);

            	loop15:
            		;	// Stops C# compiler whinging that label 'loop15' has no statements


            	// Skip tells the base lexer to drop this match, so the parser never sees
            	// whitespace tokens even though a type and channel are still set below.
            	Skip(); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "WS"

    // $ANTLR start "LBRACE"
    public void mLBRACE() // throws RecognitionException [2]
    {
    		// Matches the single character '(', whose code is STRINGLIT (40).
    		int _type = LBRACE;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match(STRINGLIT); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "LBRACE"

    // $ANTLR start "RBRACE"
    public void mRBRACE() // throws RecognitionException [2]
    {
    		// Matches the single character ')', whose code is FULLTEXTPREFIX (41).
    		int _type = RBRACE;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match(FULLTEXTPREFIX); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "RBRACE"

    // $ANTLR start "LBRACKET"
    public void mLBRACKET() // throws RecognitionException [2]
    {
    		int _type = LBRACKET;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match('['); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "LBRACKET"

    // $ANTLR start "RBRACKET"
    public void mRBRACKET() // throws RecognitionException [2]
    {
    		int _type = RBRACKET;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match(']'); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "RBRACKET"

    // $ANTLR start "ATTRPREFIX"
    public void mATTRPREFIX() // throws RecognitionException [2]
    {
    		// Matches the single character '@', whose code is VARID (64).
    		int _type = ATTRPREFIX;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match(VARID); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "ATTRPREFIX"

    // $ANTLR start "UIDPREFIX"
    public void mUIDPREFIX() // throws RecognitionException [2]
    {
    		// Matches the single character '#', whose code is ATOM_VAR (35).
    		int _type = UIDPREFIX;
    		int _channel = DEFAULT_TOKEN_CHANNEL;
    	
        try 
    	{
            {
            	Match(ATOM_VAR); 

            }

            state.type = _type;
            state.channel = _channel;
        }
        finally 
    	{
        }
    }
    // $ANTLR end "UIDPREFIX"

    override public void mTokens() // throws RecognitionException 
    {
        // Entry point the base lexer calls for each token. dfa15 predicts one of 34 alternatives,
        // numbered in the order of DFA15.Description, and the matching case runs that rule.
        // Reordering the cases without changing the predictor would run the wrong rule.
        int alt16 = 34;
        alt16 = dfa15.Predict(input);
        switch (alt16) 
        {
            case 1 :
                {
                	mT__72(); 

                }
                break;
            case 2 :
                {
                	mTNODETEST_NODE(); 

                }
                break;
            case 3 :
                {
                	mTNODETEST_ALL(); 

                }
                break;
            case 4 :
                {
                	mTAXIS_SHORT_SELF(); 

                }
                break;
            case 5 :
                {
                	mTAXIS_SHORT_PARENT(); 

                }
                break;
            case 6 :
                {
                	mFULLTEXTPREFIX(); 

                }
                break;
            case 7 :
                {
                	mINFIXAXIS(); 

                }
                break;
            case 8 :
                {
                	mTAXIS_SELF(); 

                }
                break;
            case 9 :
                {
                	mTAXIS_PARENT(); 

                }
                break;
            case 10 :
                {
                	mTAXIS_CHILD(); 

                }
                break;
            case 11 :
                {
                	mTAXIS_ATTRIBUTE(); 

                }
                break;
            case 12 :
                {
                	mTAXIS_DESCENDANT(); 

                }
                break;
            case 13 :
                {
                	mTAXIS_DESCENDANT_OR_SELF(); 

                }
                break;
            case 14 :
                {
                	mTAXIS_ANCESTOR(); 

                }
                break;
            case 15 :
                {
                	mTAXIS_ANCESTOR_OR_SELF(); 

                }
                break;
            case 16 :
                {
                	mTAXIS_PRECEDING_SIBLING(); 

                }
                break;
            case 17 :
                {
                	mTAXIS_FOLLOWING_SIBLING(); 

                }
                break;
            case 18 :
                {
                	mWeakOp(); 

                }
                break;
            case 19 :
                {
                	mStrongOp(); 

                }
                break;
            case 20 :
                {
                	mConcatOp(); 

                }
                break;
            case 21 :
                {
                	mSEP(); 

                }
                break;
            case 22 :
                {
                	mINT(); 

                }
                break;
            case 23 :
                {
                	mDOUBLE(); 

                }
                break;
            case 24 :
                {
                	mID(); 

                }
                break;
            case 25 :
                {
                	mFUNCID(); 

                }
                break;
            case 26 :
                {
                	mVARID(); 

                }
                break;
            case 27 :
                {
                	mSTRINGLIT(); 

                }
                break;
            case 28 :
                {
                	// WS is dispatched like any other rule; its own Skip call, not this method,
                	// keeps it out of the token stream.
                	mWS(); 

                }
                break;
            case 29 :
                {
                	mLBRACE(); 

                }
                break;
            case 30 :
                {
                	mRBRACE(); 

                }
                break;
            case 31 :
                {
                	mLBRACKET(); 

                }
                break;
            case 32 :
                {
                	mRBRACKET(); 

                }
                break;
            case 33 :
                {
                	mATTRPREFIX(); 

                }
                break;
            case 34 :
                {
                	mUIDPREFIX(); 

                }
                break;

        }

    }


    #region DFA
    /// <summary>
    /// Binds both predictors to this lexer instance. The tables behind them are static, so each
    /// lexer holds only its own DFA objects.
    /// </summary>
    private void InitializeCyclicDFAs()
    {
    	this.dfa2 = new DFA2(this);
    	this.dfa15 = new DFA15(this);
    }

    /// <summary>
    /// Encoded tables for decision 2, the StrongOp choice. They are unpacked once into the static
    /// arrays below and shared by every DFA2 instance.
    /// </summary>
    const string DFA2_eotS =
        "\xC\xFFFF";
    const string DFA2_eofS =
        "\xC\xFFFF";
    const string DFA2_minS =
        "";
    const string DFA2_maxS =
        "";
    const string DFA2_acceptS =
        "";
    const string DFA2_specialS =
        "\xC\xFFFF}>";
    static readonly string[] DFA2_transitionS = {
            "",
            "",
            "",
            "",
            "\x1\x8",
            "\x1\xA",
            "",
            "",
            "",
            "",
            "",
            ""
    };

    /// <summary>
    /// Static fields are initialized when the type is first used, so the unpacking cost is paid
    /// once per process, not once per lexer.
    /// </summary>
    static readonly short[] DFA2_eot = DFA.UnpackEncodedString(DFA2_eotS);
    static readonly short[] DFA2_eof = DFA.UnpackEncodedString(DFA2_eofS);
    static readonly char[] DFA2_min = DFA.UnpackEncodedStringToUnsignedChars(DFA2_minS);
    static readonly char[] DFA2_max = DFA.UnpackEncodedStringToUnsignedChars(DFA2_maxS);
    static readonly short[] DFA2_accept = DFA.UnpackEncodedString(DFA2_acceptS);
    static readonly short[] DFA2_special = DFA.UnpackEncodedString(DFA2_specialS);
    /// <summary>
    /// The transition rows are unpacked through DfaCompat instead of DFA, giving one short array
    /// per state string.
    /// </summary>
    static readonly short[][] DFA2_transition = DfaCompat.UnpackEncodedStringArray(DFA2_transitionS);

    /// <summary>
    /// Predictor for mStrongOp built on SpeculativeDfa. Alternatives returns 8, the same as the
    /// number of cases in mStrongOp. State exposes the owning lexer's shared state, and RunRule
    /// runs mStrongOp itself.
    /// </summary>
    protected class DFA2 : SpeculativeDfa
    {
        protected override int Alternatives => 8;
        /// <summary>
        /// The cast assumes the recognizer is an rxpathLexer; InitializeCyclicDFAs always passes
        /// the lexer itself.
        /// </summary>
        protected override RecognizerSharedState State => ((rxpathLexer)recognizer).state;
        protected override void RunRule() => ((rxpathLexer)recognizer).mStrongOp();

        public DFA2(BaseRecognizer recognizer)
            : this(recognizer, null)
        {
        }

        /// <summary>
        /// Copies the shared static tables into the base DFA fields. decisionNumber 2 identifies
        /// this decision, and its Description gives the matching grammar text.
        /// </summary>
        public DFA2(BaseRecognizer recognizer, IDebugEventListener dbg)
        {
            this.recognizer = recognizer;
            this.decisionNumber = 2;
            this.eot = DFA2_eot;
            this.eof = DFA2_eof;
            this.min = DFA2_min;
            this.max = DFA2_max;
            this.accept = DFA2_accept;
            this.special = DFA2_special;
            this.transition = DFA2_transition;

        }

        override public string Description
        {
            // Grammar location and the eight alternatives, in the order mStrongOp numbers its
            // cases; the ANTLR runtime can show this text when describing the decision.
            get { return "172:11: ( '~' | '=' | '!=' | '>' | '<' | '>=' | '<=' | '!~' )"; }
        }

    }

    /// <summary>
    /// Encoded tables for decision 15, the choice of token rule, unpacked once like those of DFA2.
    /// </summary>
    const string DFA15_eotS =
        "\x8C\xFFFF";
    const string DFA15_eofS =
        "\x8C\xFFFF";
    const string DFA15_minS =
        "";
    const string DFA15_maxS =
        "";
    const string DFA15_acceptS =
        "";
    const string DFA15_specialS =
        "\x8C\xFFFF}>";
    static readonly string[] DFA15_transitionS = {
            "",
            "\x1\x1C",
            "",
            "\x1\"",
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
            "\xA\x11",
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
            "",
            "",
            "",
            "",
            "\x1L",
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

    /// <summary>
    /// Shared by every DFA15 instance, so these arrays must not be changed at run time.
    /// </summary>
    static readonly short[] DFA15_eot = DFA.UnpackEncodedString(DFA15_eotS);
    static readonly short[] DFA15_eof = DFA.UnpackEncodedString(DFA15_eofS);
    static readonly char[] DFA15_min = DFA.UnpackEncodedStringToUnsignedChars(DFA15_minS);
    static readonly char[] DFA15_max = DFA.UnpackEncodedStringToUnsignedChars(DFA15_maxS);
    static readonly short[] DFA15_accept = DFA.UnpackEncodedString(DFA15_acceptS);
    static readonly short[] DFA15_special = DFA.UnpackEncodedString(DFA15_specialS);
    static readonly short[][] DFA15_transition = DfaCompat.UnpackEncodedStringArray(DFA15_transitionS);

    /// <summary>
    /// Predictor for mTokens, built on SpeculativeDfa like DFA2. Its 34 alternatives match the
    /// cases in mTokens, and RunRule runs mTokens.
    /// </summary>
    protected class DFA15 : SpeculativeDfa
    {
        protected override int Alternatives => 34;
        protected override RecognizerSharedState State => ((rxpathLexer)recognizer).state;
        protected override void RunRule() => ((rxpathLexer)recognizer).mTokens();

        public DFA15(BaseRecognizer recognizer)
            : this(recognizer, null)
        {
        }

        public DFA15(BaseRecognizer recognizer, IDebugEventListener dbg)
        {
            this.recognizer = recognizer;
            // Decision 15 is the token choice; this number and Description identify it.
            this.decisionNumber = 15;
            this.eot = DFA15_eot;
            this.eof = DFA15_eof;
            this.min = DFA15_min;
            this.max = DFA15_max;
            this.accept = DFA15_accept;
            this.special = DFA15_special;
            this.transition = DFA15_transition;

        }

        override public string Description
        {
            // Lists the 34 rules in the order mTokens numbers its cases: T__72 is alternative 1
            // and UIDPREFIX is alternative 34.
            get { return "1:1: Tokens : ( T__72 | TNODETEST_NODE | TNODETEST_ALL | TAXIS_SHORT_SELF | TAXIS_SHORT_PARENT | FULLTEXTPREFIX | INFIXAXIS | TAXIS_SELF | TAXIS_PARENT | TAXIS_CHILD | TAXIS_ATTRIBUTE | TAXIS_DESCENDANT | TAXIS_DESCENDANT_OR_SELF | TAXIS_ANCESTOR | TAXIS_ANCESTOR_OR_SELF | TAXIS_PRECEDING_SIBLING | TAXIS_FOLLOWING_SIBLING | WeakOp | StrongOp | ConcatOp | SEP | INT | DOUBLE | ID | FUNCID | VARID | STRINGLIT | WS | LBRACE | RBRACE | LBRACKET | RBRACKET | ATTRPREFIX | UIDPREFIX );"; }
        }

    }

    #endregion DFA


 

}
}
