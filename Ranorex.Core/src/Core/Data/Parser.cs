/*
 * Turns a pattern into a RandRegex by recursive descent over Scanner tokens: RegEx reads one or
 * more Terms, each either a character set (single char, escape sequence, regexany token or bracket
 * class) or a parenthesised group of nested Terms, optionally followed by {n}, {n,m} or ?. The
 * methods share the consumed token t and the lookahead la, choose branches by la.kind or by a row
 * of set, and report problems to Errors, which prints, keeps and counts them. Parsing goes on
 * after an error instead of stopping.
 */
using System;
using System.Collections.Generic;

using Ranorex.Core.Repository;



namespace Ranorex.Core.Data

{
internal class Parser {
	public const int _EOF = 0;
	public const int _number = 1;
	public const int _regexany = 2;
	public const int _regexinv = 3;
	public const int _char = 4;
	public const int _regexsymescapesequences = 5;
	public const int _posixescapesequnces = 6;
	public const int maxT = 16;

	public readonly Scanner scanner;
	public readonly Errors errors;

	/// <summary>
	/// t is the last consumed token, whose val the semantic actions read; la is the lookahead that
	/// decides every branch.
	/// </summary>
	public Token t;
	public Token la;
	const bool T = true;
	const bool x = false;
	/// <summary>
	/// After an error, the next one is reported only once two more tokens have been consumed, so
	/// one bad token does not flood the output with follow-on errors.
	/// </summary>
	const int minErrDist = 2;
	int  errDist = minErrDist;
	
	
	public RandRegex RandRegex{
	get; private set;
	}
	


	public Parser(Scanner scanner) {
		this.scanner = scanner;
		errors = new Errors();
	}

	public void SemErr (string msg) {
		if (errDist >= minErrDist)
		  errors.SemErr(t.line, t.col, msg);
		errDist = 0;
	}

	public void Parse() {
		// The dummy lookahead means the first Get moves a non-null token into t before the first
		// real token is read.
		la = new Token();
		la.val = "";		
		Get();
		RegEx();

		Expect(0);
	}

	void SynErr (int n) {
		if (errDist >= minErrDist) errors.SynErr(la.line, la.col, n);
		errDist = 0;
	}

	void Get () {
		for (;;) {
			t = la;
			la = scanner.Scan();
			// Kinds above maxT are dropped and la is restored so the scan repeats; each accepted
			// token counts toward errDist.
			if (la.kind <= maxT) { ++errDist; break; }

			la = t;
		}
	}

	void Expect (int n) {
		if (la.kind==n) Get(); else { SynErr(n); }
	}

	bool StartOf (int s) {
		return set[s, la.kind];
	}

	
	void RegEx() {
		RandRegex = new RandRegex();
		RandTerm t = null;
		
		Term(out t);
		RandRegex.AddTerm(t);
		
		while (StartOf(1)) {
			Term(out t);
			RandRegex.AddTerm(t);
			
		}
	}

	/// <summary>
	/// The out parameter t hides the field t here; Get still updates the field, while this method
	/// builds its result in the parameter.
	/// </summary>
	void Term(out RandTerm t) {
		Repeater r = new Repeater();
		t = null;
		
		if (StartOf(2)) {
			CharSet c;
			
			CharRange(out c);
			if (la.kind == 12 || la.kind == 15) {
				Multiplier(out r);
			}
			t = new RandTerm();
			t.Set = c;
			t.Repeater = r;
			
		} else if (la.kind == 7) {
			Get();
			t = new RandTerm();
			
			while (StartOf(1)) {
				RandTerm subTerm;
				
				Term(out subTerm);
				t.SubTerms.Add(subTerm);
				
			}
			Expect(8);
			if (la.kind == 12 || la.kind == 15) {
				Repeater r2;
				
				Multiplier(out r2);
				t.Repeater = r2;
				
			}
		} else SynErr(17);
	}

	/// <summary>
	/// A bracket class such as [a-c0-9] takes an optional regexinv token, needs a letter or digit
	/// item first, merges any further items (escapes allowed only there), and inverts the whole
	/// merged set only after ']' has been read.
	/// </summary>
	void CharRange(out CharSet c) {
		c = new CharSet();
		bool invert = false;
		
		if (la.kind == 4 || la.kind == 5 || la.kind == 6) {
			if (la.kind == 4) {
				Get();
				c.Add(t.val);
				
			} else {
				EscapedChar(c);
			}
		} else if (la.kind == 2) {
			Get();
			c.MakeRegexDotSet();
			
		} else if (la.kind == 9) {
			Get();
			if (la.kind == 3) {
				Get();
				invert = true; 
			}
			if (la.kind == 4) {
				CharRangeAlpha(c);
			} else if (la.kind == 1) {
				CharRangeNum(c);
			} else SynErr(18);
			while (StartOf(3)) {
				CharSet cr;
				
				CharRangeAtom(out cr);
				c.Merge(cr); 
			}
			Expect(10);
		} else SynErr(19);
		if (invert){
			    c.Invert();
			}
		
	}

	/// <summary>
	/// '{n}' sets only Min; '{n,m}' stores m+1 in Max, one past the largest count, e.g. {2,5} gives
	/// Min 2 and Max 6; '?' stores Min 0 and Max 2, the same form for zero or one.
	/// </summary>
	void Multiplier(out Repeater r) {
		r = new Repeater();
		
		if (la.kind == 12) {
			Get();
			Expect(1);
			r.Min = int.Parse(t.val); 
			if (la.kind == 13) {
				Get();
				Expect(1);
				r.Max = int.Parse(t.val) + 1; 
			}
			Expect(14);
		} else if (la.kind == 15) {
			Get();
			r.Min = 0;
			r.Max = 2;
			
		} else SynErr(20);
	}

	void EscapedChar(CharSet c) {
		if (la.kind == 5) {
			Get();
		} else if (la.kind == 6) {
			Get();
		} else SynErr(21);
		c.AddEscapeSequenceSet(t.val); 
	}

	void CharRangeAlpha(CharSet c) {
		bool isRange = false;
		
		Expect(4);
		string rangeBegin = t.val; 
		if (la.kind == 11) {
			Get();
			Expect(4);
			c.AddRange(rangeBegin, t.val); isRange = true; 
		}
		if (!isRange)
		    c.Add(rangeBegin);
		
	}

	void CharRangeNum(CharSet c) {
		bool isRange = false;
		
		Expect(1);
		string rangeBegin = t.val; 
		if (la.kind == 11) {
			Get();
			Expect(1);
			c.AddRange(rangeBegin, t.val); isRange = true; 
		}
		if (!isRange)
		    c.Add(rangeBegin);
		
	}

	void CharRangeAtom(out CharSet c) {
		c = new CharSet(); 
		if (la.kind == 4) {
			CharRangeAlpha(c);
		} else if (la.kind == 1) {
			CharRangeNum(c);
		} else if (la.kind == 5 || la.kind == 6) {
			EscapedChar(c);
		} else SynErr(22);
	}



	/// <summary>
	/// Row 0 is EOF; row 1 holds the kinds that start a Term (2, 4, 5, 6, 7, 9); row 2 the kinds
	/// that start a CharRange (the same without '('); row 3 the kinds that start a CharRangeAtom
	/// (1, 4, 5, 6). Columns are indexed by token kind.
	/// </summary>
	static readonly bool[,] set = {
		{T,x,x,x, x,x,x,x, x,x,x,x, x,x,x,x, x,x},
		{x,x,T,x, T,T,T,T, x,T,x,x, x,x,x,x, x,x},
		{x,x,T,x, T,T,T,x, x,T,x,x, x,x,x,x, x,x},
		{x,T,x,x, T,T,T,x, x,x,x,x, x,x,x,x, x,x}

	};
} // end Parser

/// <summary>
/// Each error is written to errorStream, kept as the latest message in errMsg and counted; warnings
/// are written but never counted.
/// </summary>
internal class Errors {
	public int count = 0;                                    // number of errors detected
	public readonly System.IO.TextWriter errorStream = Console.Out;   // error messages go to this stream
	public readonly string errMsgFormat = "-- line {0} col {1}: {2}"; // 0=line, 1=column, 2=text
	public string errMsg;

	public virtual void SynErr (int line, int col, int n) {
		string s;
		switch (n) {
			case 0: s = "EOF expected"; break;
			case 1: s = "number expected"; break;
			case 2: s = "regexany expected"; break;
			case 3: s = "regexinv expected"; break;
			case 4: s = "char expected"; break;
			case 5: s = "regexsymescapesequences expected"; break;
			case 6: s = "posixescapesequnces expected"; break;
			case 7: s = "\"(\" expected"; break;
			case 8: s = "\")\" expected"; break;
			case 9: s = "\"[\" expected"; break;
			case 10: s = "\"]\" expected"; break;
			case 11: s = "\"-\" expected"; break;
			case 12: s = "\"{\" expected"; break;
			case 13: s = "\",\" expected"; break;
			case 14: s = "\"}\" expected"; break;
			case 15: s = "\"?\" expected"; break;
			case 16: s = "??? expected"; break;
			case 17: s = "invalid Term"; break;
			case 18: s = "invalid CharRange"; break;
			case 19: s = "invalid CharRange"; break;
			case 20: s = "invalid Multiplier"; break;
			case 21: s = "invalid EscapedChar"; break;
			case 22: s = "invalid CharRangeAtom"; break;

			default: s = "error " + n; break;
		}
		errorStream.WriteLine(errMsgFormat, line, col, s);
		errMsg = string.Format( errMsgFormat, line, col, s);
		count++;
	}

	public virtual void SemErr (int line, int col, string s) {	
		errorStream.WriteLine(errMsgFormat, line, col, s);
		errMsg = string.Format( errMsgFormat, line, col, s);
		count++;
	}
	
	public virtual void SemErr (string s) {
		errorStream.WriteLine(s);
		errMsg = s;
		count++;
	}
	
	public virtual void Warning (int line, int col, string s) {	
		errorStream.WriteLine(errMsgFormat, line, col, s);
		errMsg = string.Format( errMsgFormat, line, col, s);
	}
	
	public virtual void Warning(string s) {
		errorStream.WriteLine(s);
	}
} // Errors

}
