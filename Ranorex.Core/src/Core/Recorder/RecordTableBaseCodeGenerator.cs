using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Ranorex.Core.Validation;

namespace Ranorex.Core.Recorder;

/// <summary>
/// This abstract base class provides the basic functionality for generating code out of recordings.
/// </summary>
public abstract class RecordTableBaseCodeGenerator
{
	internal readonly CodeGenParams Params;
	internal readonly LineGenerator LineGenerator;

	/// <summary>
	/// Construct a new instance
	/// </summary>
	/// <param name="recordTable">The RecordTable holding all the information about recorded actions </param>
	/// <param name="language">Target language for the code generation </param>
	/// <param name="itemIndices">When generation is done for only an indices subset of items given in <paramref name="recordTable"/>, 
	/// this parameter provides the indices, otherwise pass null to generate code for all.</param>
	/// <param name="rootNamespace">Root namespace of to be generated code. This is not the RecordTable.GeneratedCodeNamespace.</param>
	protected RecordTableBaseCodeGenerator(RecordTable recordTable, CodeGenLanguage language,
		IList<int> itemIndices, string rootNamespace)
	{
		List<RecordItem> effectiveRecordItems = ComputeEffectiveRecordItems(recordTable, itemIndices);

		Configuration configuration = Configuration.Current;
		ImageHelper linesHelper = new ImageHelper();
		CodeGenerator codeGenerator = new CodeGenerator(language, rootNamespace, recordTable.GeneratedCodeNamespace);
		ExpressionGenerator expressionGenerator = new ExpressionGenerator(codeGenerator);

		CodeGenerationUtils genUtils = new CodeGenerationUtils(
			expressionGenerator.MakeAdapterExpr, expressionGenerator.MakeItemInfoExpr,
			AddReportLine, ExpressionGenerator.MakeArgumentsExpr,
			ExpressionGenerator.MakeConstantOrVarExpr, MakeLocationExpr,
			ExpressionGenerator.MakeDurationExpr,
			ExpressionGenerator.MakeNewInstanceExpr,
			expressionGenerator.MakeArgumentExpr);

		Params = new CodeGenParams(codeGenerator, linesHelper, effectiveRecordItems, recordTable, configuration, genUtils,
                                   expressionGenerator, rootNamespace);

		LineGenerator = new LineGenerator(Params);
	}

    internal static void GetCommentLine(TemplateContext e, RecordItem item)
	{
	    e.Result = !string.IsNullOrEmpty(item.Comment)
	                   ? item.Comment.Split(["\r\n"], StringSplitOptions.RemoveEmptyEntries)
	                   : [];
	}

	internal void MakeNameExpression(TemplateContext e)
	{
		// expressions for the names of the recording
		switch(e.Label)
		{
			case "REC_NAMESPACE": e.Result = Params.CodeGenerator.EscapeNameCached(Params.RecordTable.GeneratedCodeNamespace, true);
				return;
			case "REC_NAME": e.Result = Libs.StringTools2.FixName(Params.RecordTable.Name);
				return;
			case "REC_CLASSNAME": e.Result = Params.CodeGenerator.EscapeNameCached(Params.RecordTable.SafeGeneratedCodeClassName, false);
				return;
		}

		// user code record items
		if(e.UserItem is string[] fields)
		{
			switch(e.Label)
			{
				case "REC_ITEM_FULLNAME":
					e.Result = string.IsNullOrEmpty(fields[0]) ? string.Empty : fields[0] + ".";
					break;
				case "REC_ITEM_METHOD":
					e.Result = fields[1];
					break;
				case "REC_ITEM_PARAMS":
					e.Result = fields[2];
					break;
			}
		}
	}

	/// <summary>
	/// Main entry point of a CodeGenerator. Generates all required code to replay the recording.
	/// </summary>
	/// <returns>Generated code</returns>
	protected string Generate()
	{
		IValidationResult validationResult = Params.RecordTable.ValidationResult;
		if(validationResult.HasErrors)
		{
			StringBuilder sb = new StringBuilder();
			foreach(IValidationMessage message in validationResult.Errors)
			{
				sb.Append(message.DisplayMessage + " ");
			}
			throw new RanorexException(sb.ToString());
		}

		// code generation should be processed in a independent culture context
		var currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
		try
		{
			System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			return CreateTemplate().Apply(Params.RecordTable);
		}
		finally
		{
			System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
		}
	}

	/// <summary>
	/// Creates and returns the template depending on the language of code to be generated.
	/// </summary>
	/// <returns>A Template</returns>
	internal abstract TemplateParser CreateTemplate();

	private static List<RecordItem> ComputeEffectiveRecordItems(RecordTable recordTable, IList<int> itemIndices)
    {
        List<RecordItem> effectiveRecordItems = null;

        if (itemIndices == null)
            effectiveRecordItems = new List<RecordItem>(recordTable.RecordedItems);
        else
        {
            effectiveRecordItems = new List<RecordItem>(itemIndices.Count);
            for (int index = 0; index < recordTable.RecordedItems.Count; ++index)
            {
                if (itemIndices.Contains(index))
                    effectiveRecordItems.Add(recordTable.RecordedItems[index]);
            }
        }

        return effectiveRecordItems;
    }

	private string MakeLocationExpr(ElementRecordItem recordItem, Location location, bool expressionIsRequired)
    {
        return Params.ExpressionGenerator.MakeLocationExpr(recordItem, location, expressionIsRequired,
                                                           Params.ImageHelper.recordItemToFeatureName);
	}

    private void AddReportLine(RecordItem item, List<string[]> itemLines, string category, string metaInfoExpr)
	{
		LineGenerator.AddReportLine(item, itemLines, category, metaInfoExpr);
	}

    internal class CodeGenParams
    {
        internal CodeGenerator CodeGenerator
        {
            get;
        }

        internal CodeGenLanguage Language => CodeGenerator.Language;

        internal ImageHelper ImageHelper
        {
            get;
        }

        internal List<RecordItem> EffectiveRecordItems
        {
            get;
        }

        internal RecordTable RecordTable
        {
            get;
        }

        internal Configuration Configuration
        {
            get;
        }

        internal CodeGenerationUtils ForwardHelpers
        {
            get;
        }

        internal ExpressionGenerator ExpressionGenerator
        {
            get;
        }

        internal string RootNamespace
        {
            get;
        }

        private LineGenerator lineGenerator;

        /// <summary>Gets the generator of the code lines of the record items (created on first use).</summary>
        internal LineGenerator LineGenerator
        {
            get { return lineGenerator ?? (lineGenerator = new LineGenerator(this)); }
        }

        public CodeGenParams(CodeGenerator codeGenerator, ImageHelper imageHelper,
                             List<RecordItem> effectiveRecordItems, RecordTable recordTable, Configuration configuration,
                             CodeGenerationUtils codeGenerationUtils,ExpressionGenerator expressionGenerator,
                             string rootNamespace)
        {
            CodeGenerator = codeGenerator;
            ImageHelper = imageHelper;
            EffectiveRecordItems = effectiveRecordItems;
            RecordTable = recordTable;
            Configuration = configuration;
            ForwardHelpers = codeGenerationUtils;
            ExpressionGenerator = expressionGenerator;
            RootNamespace = rootNamespace;
        }
    }
}
