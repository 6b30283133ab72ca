/*
 * Generates source code for a recording by filling the embedded VB or C# template through
 * TemplateParser callbacks. Generate creates an instance and calls the inherited Generate, and
 * CreateTemplate supplies the parser whose three events this class handles. EnterContext supplies
 * the collections that the template loops over, RequestConditional supplies booleans, and
 * RequestField supplies text. Elements of a collection come back as e.UserItem in nested
 * callbacks. For example, the string[] triples from REC_INITS are read by the REC_INIT_* fields,
 * and the name pairs from REPO_VARIABLES are read by the variable fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Ranorex.Core.Data;

namespace Ranorex.Core.Recorder;

/// <summary>
/// This class provides the functionality for generating code out of recordings.
/// </summary>
internal sealed class RecordTableCodeGenerator : RecordTableBaseCodeGenerator
{
	/// <summary>
	/// Passed on to MakeImageFeatureExpression, which is the fallback at the end of field
	/// resolution.
	/// </summary>
	private readonly bool usingImageResource;

	private RecordTableCodeGenerator(RecordTable recordTable, CodeGenLanguage language, IList<int> itemIndices, bool usingImageResource, string rootNamespace)
		: base(recordTable, language, itemIndices, rootNamespace)
	{
		this.usingImageResource = usingImageResource;
	}

	/// <summary>
	/// Generates the code for the specified record table.
	/// </summary>
	/// <param name="recordTable">The record table.</param>
	/// <param name="language">The output language.</param>
	/// <param name="usingImageResource">Indicates whether image resources are used with WPF.</param>
	/// <param name="rootNamespace">Root namespace of to be generated code. This is not the RecordTable.GeneratedCodeNamespace.</param>
	/// <returns>Generated Code</returns>
	public static string Generate(RecordTable recordTable, CodeGenLanguage language, bool usingImageResource, string rootNamespace)
	{
		RecordTableCodeGenerator tcg = new RecordTableCodeGenerator(recordTable, language, null, usingImageResource, rootNamespace);
		return tcg.Generate();
	}

	/// <summary>
	/// Generate the code for the specified record table and the specified equivalents of a record item position.
	/// </summary>
	/// <param name="recordTable">The record table.</param>
	/// <param name="language">The output language.</param>
	/// <param name="itemIndices">The item indices; one number per item; Zero if the recordItem is at the beginning of the table; <paramref name="recordTable"/>.RecordedItems.Count() if its item is at the end of the table.</param>
	/// <param name="usingImageResource">Indicates whether image resources are used with WPF.</param>
	/// <param name="rootNamespace">Root namespace of to be generated code. This is not the RecordTable.Project.CodeNamespace.</param>
	/// <returns>Generated Code</returns>
	public static string Generate(RecordTable recordTable, CodeGenLanguage language, IList<int> itemIndices, bool usingImageResource, string rootNamespace)
	{
		RecordTableCodeGenerator tcg = new RecordTableCodeGenerator(recordTable, language, itemIndices, usingImageResource, rootNamespace);
		return tcg.Generate();
	}

	internal override TemplateParser CreateTemplate()
	{
		string template = GetTemplate();
		// The second argument grows with the recording: 200 per recorded item plus the template
		// length, e.g. 10 items and a 5000-character template give 7000.
		TemplateParser templateParser = new TemplateParser(template, Params.RecordTable.RecordedItems.Count * 200 + template.Length);

		// Handlers are attached before the parser is returned, so they are in place when parsing
		// runs.
		templateParser.EnterContext += tp_EnterContext;
		templateParser.RequestField += tp_RequestField;
		templateParser.RequestConditional += tp_RequestConditional;

		return templateParser;
	}

	private string GetTemplate()
	{
		// Any language other than VBNet gets the C# template.
		if (Params.Language == CodeGenLanguage.VBNet)
			return StringTools.SafeUtf8Encoding.GetString(CodeGeneration.CodeGen_Recording_VB);

		return StringTools.SafeUtf8Encoding.GetString(CodeGeneration.CodeGen_Recording_CS);
	}

	#region Event Handlers

	private void tp_EnterContext(object sender, TemplateContext e)
	{
		if(e.UserItem is RecordTable rt)
		{
			switch(e.Label)
			{
				case "REC_INITS":
					List<string[]> initLines = new List<string[]>();
					int mouseTime = Params.Configuration.Recorder.MouseMoveTime.Milliseconds, keyTime = Params.Configuration.Recorder.KeyActionTime.Milliseconds;
					double speedFactor = rt.SpeedFactor;
					// Turbo mode, or a speed factor of zero or less, forces mouse time 0, key time
					// 20 and factor 0, which also keeps the division below from using zero.
					if(rt.ReplayEnableTurboMode || speedFactor <= 0.0)
					{
						mouseTime = 0;
						keyTime = 20;
						speedFactor = 0;
					}
					else
						mouseTime = (int)((double)mouseTime / speedFactor);
					// Each triple is type, member, value, read back by the REC_INIT_TYPE_EXPR,
					// REC_INIT_MEMBER_EXPR and REC_INIT_VALUE_EXPR fields.
					initLines.Add(["Mouse", "DefaultMoveTime", mouseTime.ToString()]);
					initLines.Add(["Keyboard", "DefaultKeyPressTime", keyTime.ToString()]);
					// Invariant culture keeps a dot as the decimal separator, e.g. "1.50",
					// whatever the machine culture.
					initLines.Add(["Delay", "SpeedFactor", speedFactor.ToString("#0.00", CultureInfo.InvariantCulture)]);
					e.Result = initLines;
					break;
				case "REC_ITEMS":
					e.Result = Params.EffectiveRecordItems;
					break;
				case "REC_IMAGES":
					// Features are created on first request, so the list is filled before it is
					// handed to the template.
					Params.ImageHelper.EnsureImageFeaturesCreated(Params.EffectiveRecordItems);
					e.Result = Params.ImageHelper.imageFeatures;
					break;
				case "REC_VARIABLES":
					e.Result = rt.VariableStore.VariableNames;
					break;
				case "REC_ONLY_VARIABLES":
					VariableStore repoVarStore = rt.Repository.VariableStore;
					List<CaseInsensitiveString> varOnlyNames = new List<CaseInsensitiveString>();
					// Keeps only the recording variables that the repository's store does not also
					// define.
					foreach(CaseInsensitiveString varName in rt.VariableStore.VariableNames)
					{
						if(!repoVarStore.ContainsVariable(varName))
							varOnlyNames.Add(varName);
					}
					e.Result = varOnlyNames;
					break;
				case "REPO_VARIABLES":
					e.Result = rt.GetAssociatedVariables(rt.Repository);
					break;
				case "REC_DESCRIPTIONLINES":
					string description = rt.Description;
                    // Splits on CRLF only and drops empty lines; a null or empty description
                    // yields no lines.
                    e.Result = !string.IsNullOrEmpty(description)
                                   ? description.Split(["\r\n"], StringSplitOptions.RemoveEmptyEntries)
                                   : new string[0];
					break;
			}
		}
		else if(e.UserItem is RecordItem recordItem)
		{
			List<string[]> itemLines = new List<string[]>();
			// Always true here, so item lines are always built with image feature handling.
			bool generateImageFeature = true;

			switch(e.Label)
			{
				case "REC_ITEM_LINES":
					Params.LineGenerator.BuildItemLines(recordItem, itemLines, generateImageFeature);
					e.Result = itemLines;
					break;
				case "REC_ITEM_COMMENTLINE":
					GetCommentLine(e, recordItem);
					break;
			}
		}
	}

	private void tp_RequestConditional(object sender, TemplateContext e)
	{
		switch(e.Label)
		{
			case "IS_NAMESPACE_EMPTY":
				e.Result = Params.CodeGenerator.IsNamespaceEmpty;
				break;
			case "REC_ITEM_ENABLED":
				// Reads the item from ParentUserItem, unlike REC_ITEM_OPTIONAL, which reads
				// UserItem.
				e.Result = (((RecordItem)e.ParentUserItem)).Enabled;
				break;
			case "REC_ITEM_OPTIONAL":
				e.Result = (((RecordItem)e.UserItem)).Optional;
				break;
			case "REC_ITEM_USELOG":
				// Items that don't implement IUseDefaultLogging count as using default logging.
				if(e.UserItem is IUseDefaultLogging udl)
					e.Result = Params.RecordTable.CheckUseDefaultLogging(udl);
				else
					e.Result = true;
				break;
		}
	}

	private void tp_RequestField(object sender, TemplateContext e)
	{
		// Name and comment expressions are tried first; if either sets a result, the method stops
		// there.
		MakeNameExpression(e);

		ExpressionGenerator.MakeRecordItemCommentExpression(e);

		if(e.Result != null) 
			return;

		switch(e.Label)
		{
			case "ROOT_INDENT":
				e.Result = Params.CodeGenerator.IsNamespaceEmpty ? string.Empty : Params.CodeGenerator.IndentString;
				break;
			case "REC_GUID":
				e.Result = Params.RecordTable.Id;
				break;
			default:
				if (e.Label.StartsWith("REPO_FULL_CLASSNAME"))
				{
					string repoClassName = GetRepoClassName();

					// The prefix check already passed, so equal length means the label is exactly
					// REPO_FULL_CLASSNAME_ESCAPED; only that label gets an escaped name.
					if (e.Label.Length == "REPO_FULL_CLASSNAME_ESCAPED".Length)
						repoClassName = Params.CodeGenerator.EscapeNameCached(repoClassName, true);

					// The global prefix is added after escaping, so the prefix itself is never
					// escaped.
					repoClassName = AppendGlobalPrefix(repoClassName);

					e.Result = repoClassName;
					return;
				}
				else if(e.Label == "REPEAT_COUNT")
				{
					e.Result = Params.RecordTable.RepeatCount;
					return;
				}
				else if(e.Label == "REC_ITEM_INDEX")
				{
					// Gives -1 if UserItem is not a RecordItem or is not in RecordedItems.
					int index = Params.RecordTable.RecordedItems.IndexOf(e.UserItem as RecordItem);
					e.Result = index.ToString();
					return;
				}
				else if(e.Label == "REC_DESCRIPTION_LINE" && e.UserItem is string str)
				{
					e.Result = str;
					return;
				}
				else if(e.UserItem is string[] fields)
				{
					switch(e.Label)
					{
						case "REC_INIT_TYPE_EXPR":
							e.Result = fields[0];
							return;
						case "REC_INIT_MEMBER_EXPR":
							e.Result = fields[1];
							return;
						case "REC_INIT_VALUE_EXPR":
							e.Result = fields[2];
							return;
						case "REC_ITEM_BLANKLINE":
							e.Result = string.Empty;
							return;
						case "REC_ITEM_INDENT":
							e.Result = ((RecordItem)e.ParentUserItem).Optional ? "    " : string.Empty;
							return;
					}
				}

				// UserItem is either a plain variable name or a name pair. For a pair, the Value
				// is used and the Key is the fallback when Value is null.
				CaseInsensitiveString variableName = e.UserItem as CaseInsensitiveString;
				if(e.UserItem is KeyValuePair<CaseInsensitiveString, CaseInsensitiveString> kvp)
				{
					variableName = kvp.Value ?? kvp.Key;
					if(e.Label == "REPO_VARIABLE_NAME")
					{
						e.Result = Params.CodeGenerator.EscapeNameCached(kvp.Key.ToString());
						return;
					}
					else if (e.Label.StartsWith("REC_VARIABLE_NAME"))
					{
						var name = variableName.ToString();
						if (e.Label.Length == "REC_VARIABLE_NAME_ESCAPED".Length)
							name = Params.CodeGenerator.EscapeNameCached(name);

						e.Result = name;
						return;
					}
					else if(e.Label == "VARIABLE_GUID" && (kvp.Value == null ? Params.RecordTable.VariableStore.AssociatedStore : Params.RecordTable.VariableStore).TryGetVariableStoreEntry(variableName, out VariableStore.Entry entry))
					{
						e.Result = entry.Id;
						return;
					}
				}
				if(variableName != null)
				{
					if (e.Label.StartsWith("VARIABLE_NAME"))
					{
						// Only the exact label VARIABLE_NAME_ESCAPED is escaped; other labels
						// starting with VARIABLE_NAME get the fixed name as it is.
						string str = Libs.StringTools2.FixNameWithMinimalReplaceSet(variableName.ToString());
						if(e.Label == "VARIABLE_NAME_ESCAPED")
							str = Params.CodeGenerator.EscapeNameCached(str);
						e.Result = str;
						break;
					}
					else if (e.Label == "VARIABLE_DEFAULTVALUE")
					{
						// A variable without a default value becomes an empty string literal in
						// the target language.
						string dval = Params.RecordTable.VariableStore.GetDefaultValue(variableName) ?? string.Empty;
						e.Result = StringTools.MakeStringLiteral(dval, Params.Language);
						break;
					}
					else if(e.Label == "VARIABLE_GUID" && Params.RecordTable.VariableStore.TryGetVariableStoreEntry(variableName, out VariableStore.Entry entry))
					{
						e.Result = entry.Id;
						break;
					}
				}

				// Every label not handled above ends here, and whatever this returns becomes the
				// result.
				e.Result = ExpressionGenerator.MakeImageFeatureExpression(e, Params, usingImageResource, false);
				break;
		}
	}
	
	private string AppendGlobalPrefix(string repoClassName)
	{
		if (IsRepoInSameNamespace)
			return repoClassName;

		// Example: C# gives "global::Ns.Repo", and VB gives "Global.Root.Ns.Repo", where Root is
		// the root namespace.
		return (Params.Language == CodeGenLanguage.VBNet
		        	? "Global." + Params.RootNamespace + "."
		        	: "global::") + repoClassName;
	}

	private string GetRepoClassName()
	{
		string repoClassName =
			Params.RecordTable.Repository.GeneratedCodeClassName;

		// The repository namespace is added only when it differs from the recording's namespace.
		if (IsRepoInSameNamespace == false)
			repoClassName =
				Params.RecordTable.Repository.GeneratedCodeNamespace +
				"." + repoClassName;
		return repoClassName;
	}
	
	private bool IsRepoInSameNamespace
	{
		get
		{
			return Params.RecordTable.Repository.GeneratedCodeNamespace ==
					Params.RecordTable.GeneratedCodeNamespace;
		}
	}

	#endregion
}
