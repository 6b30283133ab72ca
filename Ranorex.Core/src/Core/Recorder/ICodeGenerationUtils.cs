using System;

using Ranorex.Core.Remote;

using Touch = Ranorex.Core.Recorder.Touch;

namespace Ranorex.Core.Recorder
{
	/// <summary>
	/// Utility methods for generating code in C#, VB.NET, etc.
	/// </summary>
	internal interface ICodeGenerationUtils
	{
		/// <summary>
		/// return the code for building the Adapter object for a specified ElementRecordItem
		/// </summary>
		string MakeAdapterExpr(ElementRecordItem item);

		/// <summary>
		/// return the code for building the "IItemInfo" object for a specified <see cref="IBindToRepository"/> item
		/// </summary>
		string MakeItemInfoExpr(IBindToRepository item);
		
		/// <summary>
		/// see <see cref="AddReportLineExplicit(RecordItem,string,string)"/> - this function simply automatically creates the category string from the <see cref="RecordItem.ActionType"/> 
		/// </summary>
		void AddReportLine(RecordItem ri, System.Collections.Generic.List<string[]> itemLines, string category, string metaInfoExpr);
		
		/// <summary>
		/// return the code for the line of the generated code that will store the current item into a report snippet (for later report generation during replay) - "category" is for sorting in the report - "metaInfoExpr" is the expression that will build the meta info object for the item
		/// </summary>
		string[] AddReportLineExplicit(RecordItem ri, string category, string metaInfoExpr);
		string MakeArgumentsExpr(params Object[] arguments);
		string MakeArgumentExpr(Argument argument);
		
		/// <summary>
		/// return the code that compares the item's target variable to the specified constant value
		/// </summary>
		string MakeConstantOrVarExpr(RecordItem item, string targetName, string constantExpr);

		/// <summary>
		/// return the code that compares the item's target variable to the specified constant value - uses the expression specified by "varExprFormat" if the item is bound to a variable
		/// </summary>
		string MakeConstantOrVarExpr(RecordItem item, string targetName, string varExprFormat, string constantExpr);

		string MakeExpression(RecordItem item, string targetName, int constant, CodeGenLanguage language);
		string MakeExpression(RecordItem item, string targetName, bool constant, CodeGenLanguage language);
		string MakeExpression(RecordItem item, string targetName, string constant, CodeGenLanguage language);
		string MakeExpression(RecordItem item, string targetName, Touch.GestureDirection constant, CodeGenLanguage language);
		string MakeExpression(RecordItem item, string targetName, Duration constant, CodeGenLanguage language);
		string MakeExpression(RecordItem item, string targetName, Distance constant, CodeGenLanguage language);
		string MakeExpression(ElementRecordItem item, string targetName, Location constant, CodeGenLanguage language, bool expressionIsRequired = true);
		string MakeDurationExpr(Duration duration);
		string MakeNewInstanceExpr(string constructorExpr);
	}
}
