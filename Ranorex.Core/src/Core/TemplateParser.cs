/*
 * Expands a text template in one scan, copying plain characters and dispatching @@-delimited
 * markers to event handlers that put values into the current TemplateContext's Result. @@label@@
 * is a field, @@>label@@ … @@<label@@ repeats its body once per item of an IEnumerable, and
 * @@?label@@ … @@! … ?@@ is a boolean conditional with an else branch. Nested blocks use a stack
 * of contexts; a block with an empty enumeration sets discardOutput until its own leave marker, so
 * inner markers are still parsed but neither handled nor written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Ranorex.Core
{
	internal class TemplateParser
	{
		public event System.EventHandler<TemplateContext> RequestField;
		public event System.EventHandler<TemplateContext> RequestConditional;
		public event System.EventHandler<TemplateContext> EnterContext;
		public event System.EventHandler<TemplateContext> LeaveContext;

		private const int DefaultInitialBufferSize = 4096;
		private readonly string template;
		private readonly int tlen;
		private readonly int initialBufferSize;

		public TemplateParser(string template, int initialBufferSize)
		{
			if(template == null)
				throw new System.ArgumentException("template");

			this.template = template;
			this.tlen = template.Length;
			this.initialBufferSize = initialBufferSize;
		}

		public TemplateParser(string template) : this(template, DefaultInitialBufferSize)
		{
			
		}

		/// <summary>
		/// Apply this template over the given context to generate the result.
		/// </summary>
		/// <param name="rootContext">The context for this template application</param>
		public string Apply(object rootContext)
		{
			var contextStack = new System.Collections.Generic.Stack<TemplateContext>();
			var context = new TemplateContext(rootContext, "ROOT", 0 /* irrelevant */);
			TemplateContext skippedContext = null;
			bool discardOutput = false;
			var sb = new StringBuilder(initialBufferSize);
			int i = 0;
			// Stopping two characters early keeps template[i + 2] in range; the unscanned tail is
			// appended after the loop, so a template shorter than three characters comes back
			// unchanged.
			var endOfLoop = (tlen - 2);
			for(i = 0; i < endOfLoop; i++)
			{
				bool handleAction = false;
				int actionLength = 0;
				TemplateAction action = TemplateAction.None;
				
				// check for @ launched template actions
				if(template[i] == '@' && template[i + 1] == '@')
				{
					switch(template[i + 2])
					{
						case '>': // @@> Enter context (iterator)
							handleAction = true;
							actionLength = 3;
							action = TemplateAction.EnterContext;
							break;
						case '<': // @@< Leave context (iterator)
							handleAction = true;
							actionLength = 3;
							action = TemplateAction.LeaveContext;
							break;
						case '?': // @@? Conditional with @@! and ?@@
							handleAction = true;
							actionLength = 3;
							action = TemplateAction.Conditional;
							break;
						case '!': // @@! Conditional else branch
							// on a normal pass, skip any else branch
							i = GetConditionalEndIndex(template, i) + 2 /* + i++ */;
							continue;
						default:
							handleAction = true;
							actionLength = 2;
							action = TemplateAction.Field;
							break;
					}
				}
				else if(template[i] == '?' && template[i + 1] == '@' && template[i + 2] == '@')
				{
					i+=2; // for loop i++ accounts for the third '@'
					continue;
				}

				if(handleAction)
				{
					// Example: in "A@@x@@B" the marker starts at i = 1 with actionLength 2, endPos
					// = 4 and label = "x"; i becomes 6, and after i-- and the loop's i++ the loop
					// ends (6 is not below 5) and "B" is appended afterwards.
					var endPos = template.IndexOf("@@", i + actionLength, StringComparison.Ordinal);
					if(endPos == -1)
						throw new RanorexException("Internal template error: Template application failed because of an expression mismatch.");

					var label = template.Substring(i + actionLength, endPos - i - actionLength);
					// Cleared so a handler that sets nothing is caught by the null check below
					// instead of reusing an earlier marker's value.
					context.Result = null;
					i = endPos + 2; // point to char after this action's closing marker
					switch(action)
					{
						case TemplateAction.EnterContext:
							// Spaces and tabs around the marker, plus one following \r\n, are
							// dropped, so a marker alone on its line leaves no blank line.
							i = EatWsToNewline(template, i);
							RemoveWsFromResultToNewLine(sb);
							var user = discardOutput ? null : context.UserItem;
							contextStack.Push(context);
							// StartIndex is the first body character after the eaten whitespace;
							// the leave marker jumps back there for each further item.
							context = new TemplateContext(user, label, i);

							if(!discardOutput) // only while not skipping context
							{
								context.Repeaterator = null;
								context.ContextLabel = label;
								if(EnterContext != null)
									EnterContext(this, context);
								if (!(context.Result is IEnumerable))
									throw new RanorexException("Internal template error: Context enter handler did not produce an iterator (label: '" + context.Label + "').");
								context.Repeaterator = ((IEnumerable)context.Result).GetEnumerator();
								// An empty enumeration starts discarding and records this context,
								// so only its own leave marker stops it; contexts entered
								// meanwhile get no handler call and a null user item.
								discardOutput = !context.Repeaterator.MoveNext();
								skippedContext = discardOutput ? context : null;
							}
							break;
						
						case TemplateAction.LeaveContext:
							{
								if(contextStack.Count == 0) // illegal context
									throw new RanorexException("Internal template error: Template application failed because of a context mismatch.");

								i = EatWsToNewline(template, i);
								RemoveWsFromResultToNewLine(sb);
								// if inside a while-not-discard-output loop
								if(!discardOutput && context.Repeaterator.MoveNext())
									i = context.StartIndex;
								else
								{
									if(LeaveContext != null && !discardOutput)
										LeaveContext(this, context);
									if(discardOutput && (context == skippedContext))
									{
										skippedContext = null;
										discardOutput = false;
									}
									context = contextStack.Pop();
								}
							}
							break;

						case TemplateAction.Field:
							if(!discardOutput)
							{
								context.Label = label;

								if(label == "AT") // @@AT@@ for printing literal "@"
									context.Result = "@";
								else if(RequestField != null)
									RequestField(this, context);
							}
							break;

						case TemplateAction.Conditional:
							if(!discardOutput)
							{
								context.Label = label;
								if(RequestConditional != null)
									RequestConditional(this, context);
							}
							break;
					}

					if(action == TemplateAction.Conditional || action == TemplateAction.Field)
						if(context.Result == null && !discardOutput)
							throw new RanorexException("Internal template error: No result has been set after action dispatch (label: '" + label + "')");

					if(context.Result != null && !discardOutput)
					{
						if(action == TemplateAction.Conditional)
						{
							// The handler must set a bool; false jumps to just after @@!, true
							// runs on until the '!' case skips the else branch. An @@! must follow
							// either way, or this throws.
							var value = (bool)context.Result;
							var endIfPos = GetConditionalElseIndex(template, i);

							// if condition is false skip to else or execute condition
							if(!value)
								i = endIfPos + 3; // skip "@@!"
						}
						else if(action == TemplateAction.Field)
						{
							sb.Append(context.Result);
						}
					}
					i--; // for loop does i++
				} // handle actions
				else if(!discardOutput)
				{
					sb.Append(template[i]);
				}
			} // for template chars
			sb.Append(template.Substring(i));
			return sb.ToString();
		}

		private int EatWsToNewline(string template, int i)
		{
			for(; i < tlen; i++)
			{
				var c = template[i];
				if(c != '\t' && c != ' ')
					break;
			}
			// Only a \r\n pair is consumed; a lone \n or \r stays in the text.
			if(i < (tlen - 1) && template[i] == '\r' && template[i + 1] == '\n')
				i += 2;
			return i;
		}

		private static void RemoveWsFromResultToNewLine(StringBuilder sb)
		{
			// scan backwards over trailing tabs and spaces
			int i = sb.Length;
			int len = i;
			for(; i > 0; i--)
			{
				char c = sb[i - 1];
				if(c != '\t' && c != ' ')
					break;
			}
			if(i != len)
				sb.Length = i;
		}

		private static int GetConditionalElseIndex(string template, int i)
		{
			var ei = template.IndexOf("@@!", i, System.StringComparison.Ordinal);
			if(ei == -1)
				throw new RanorexException("Internal template error: No conditional else tag found.");
			return ei;
		}

		private static int GetConditionalEndIndex(string template, int i)
		{
			var ei = template.IndexOf("?@@", i, System.StringComparison.Ordinal);
			if(ei == -1)
				throw new RanorexException("Internal template error: No conditional end tag found.");
			return ei;
		}
	}

}
