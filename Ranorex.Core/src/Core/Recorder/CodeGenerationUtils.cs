using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Core.Recorder;

/// <summary>
/// This class contains methods for generating expressions (eg. Actions.IfStatement(...)) using a <see cref="CodeGenerationUtils"/>.
/// </summary>
/// <remarks>
/// <c>"self" = target name for a ElementRecordItem</c>
/// <c>"start" = target name for start parameter in swipe action</c>
/// <c>"moveTotal" = target name moveTotal parameter in mouse move action</c>
/// <c>"endX" = target name for x endpoint</c>
/// <c>"endY" = target name for y endpoint</c>
/// <c>"duration" = target name for duration paramter in hover action</c>
/// </remarks>
internal sealed class CodeGenerationUtils : ICodeGenerationUtils {
    private static readonly Type StringType = typeof(string);

    /// <summary>
    /// Delegate for generating the code that is needed to create an adapter for a
    /// give <see cref="ElementRecordItem"/>.
    /// </summary>
    /// <param name="item">The <see cref="ElementRecordItem"/> for which to create
    /// the adapter code.</param>
    public delegate string MakeAdapterExprDelegate(ElementRecordItem item);

    /// <summary>
    /// Delegate for generating the code that is needed to get the
    /// <see cref="ElementInfo"/> from a bound variable.
    /// </summary>
    /// <param name="item">The <see cref="IBindToRepository"/> containing the
    /// variable binding.</param>
    public delegate string MakeItemInfoExprDelegate(IBindToRepository item);

    /// <summary>
    /// Delegate for generating code for writing a line to the report.
    /// </summary>
    /// <param name="ri">Item containing the report</param>
    /// <param name="itemLines">Item lines in which to write the line</param>
    /// <param name="category">Category into which to write</param>
    /// <param name="metaInfoExpr">The basic content of the line</param>
    public delegate void AddReportLineDelegate(RecordItem ri,
                                              List<string[]> itemLines,
                                              string category,
                                              string metaInfoExpr);

    /// <summary>
    /// Delegate for generating the code for a single argument.
    /// </summary>
    public delegate string MakeArgumentExprDelegate(Argument arguments);

    /// <summary>
    /// Delegate for generating the code for an argument list.
    /// </summary>
    public delegate string MakeArgumentsExprDelegate(object[] arguments);

    /// <summary>
    /// Delegate for generating either a constant or a variable expression.
    /// </summary>
    public delegate string MakeConstantOrVarExprDelegate(RecordItem item,
                                                        string targetName,
                                                        string varExprFormat,
                                                        string constantExpr);

    /// <summary>
    /// Delegate for generating the code for a duration.
    /// </summary>
    public delegate string MakeDurationExprDelegate(Ranorex.Duration duration);

    /// <summary>
    /// Delegate for generating the code for a location.
    /// </summary>
    public delegate string MakeLocationExprDelegate(ElementRecordItem recordItem,
                                                   Ranorex.Location location,
                                                   bool expressionIsRequired);

    /// <summary>
    /// Delegate for generating the code that creates a new instance.
    /// </summary>
    public delegate string MakeNewInstanceExprDelegate(string constructorExpr);

    /// <summary>
    /// Creates new instance of the <see cref="ICodeGenerationUtils"/>.
    /// </summary>
    public CodeGenerationUtils(MakeAdapterExprDelegate makeAdapterExpression,
                              MakeItemInfoExprDelegate makeItemInfoExpr,
                              AddReportLineDelegate addReportLine,
                              MakeArgumentsExprDelegate makeArgumentsExpr,
                              MakeConstantOrVarExprDelegate makeConstantOrVarExpr,
                              MakeLocationExprDelegate makeLocationExpr,
                              MakeDurationExprDelegate makeDurationExpr,
                              MakeNewInstanceExprDelegate makeNewInstanceExpr,
                              MakeArgumentExprDelegate makeArgumentExpr) {
        this.makeAdapterExpr = makeAdapterExpression;
        this.makeItemInfoExpr = makeItemInfoExpr;
        this.addReportLine = addReportLine;
        this.makeArgumentsExpr = makeArgumentsExpr;
        this.makeConstantOrVarExpr = makeConstantOrVarExpr;
        this.makeLocationExpr = makeLocationExpr;
        this.makeDurationExpr = makeDurationExpr;
        this.makeNewInstanceExpr = makeNewInstanceExpr;
        this.makeArgumentExpr = makeArgumentExpr;
    }

    /// <summary>
    /// Returns an expression for the specified argument taking
    /// user-defined bindings (<see cref="Argument.Binding"/>) into account.
    /// </summary>
    /// <param name="argument">Target argument.</param>
    /// <returns>Code.</returns>
    public string MakeArgumentExpr(Argument argument) {
        return makeArgumentExpr(argument);
    }

    private readonly MakeAdapterExprDelegate makeAdapterExpr;
    private readonly MakeItemInfoExprDelegate makeItemInfoExpr;
    private readonly AddReportLineDelegate addReportLine;
    private readonly MakeArgumentsExprDelegate makeArgumentsExpr;
    private readonly MakeArgumentExprDelegate makeArgumentExpr;
    private readonly MakeConstantOrVarExprDelegate makeConstantOrVarExpr;
    private readonly MakeLocationExprDelegate makeLocationExpr;
    private readonly MakeDurationExprDelegate makeDurationExpr;
    private readonly MakeNewInstanceExprDelegate makeNewInstanceExpr;

    /// <summary />
    public string MakeAdapterExpr(ElementRecordItem item) {
        return makeAdapterExpr(item);
    }

    /// <summary />
    public string MakeItemInfoExpr(IBindToRepository item) {
        return makeItemInfoExpr(item);
    }

    /// <summary />
    public void AddReportLine(RecordItem ri, List<string[]> itemLines,
                             string category, string metaInfoExpr) {
        addReportLine(ri, itemLines, category, metaInfoExpr);
    }

    /// <summary />
    public string[] AddReportLineExplicit(RecordItem ri, string category,
                                         string metaInfoExpr) {
        List<string[]> lines = new List<string[]>();
        AddReportLine(ri, lines, category, metaInfoExpr);
        if (lines.Count == 0) {
            return null;
        }
        return lines[0];
    }

    /// <summary />
    public string MakeArgumentsExpr(object[] arguments) {
        return makeArgumentsExpr(arguments);
    }

    /// <summary />
    public string MakeExpression(RecordItem item, string targetName, string constant,
        CodeGenLanguage language) {
        string expr = MakeLiteral(constant, language);
        return MakeConstantOrVarExpr(item, targetName, "{0}", expr);
    }

    /// <summary />
    public string MakeExpression(RecordItem item, string targetName, bool constant,
                                CodeGenLanguage language) {
        return TypeConversionTemplate<bool>(item, targetName, MakeLiteral(constant, language), language);
    }

    /// <summary />
    public string MakeExpression(RecordItem item, string targetName, int constant,
                                CodeGenLanguage language) {
        return TypeConversionTemplate<int>(item, targetName, MakeLiteral(constant, language), language);
    }

    /// <summary />
    public string MakeExpression(RecordItem item, string targetName,
                                Ranorex.Duration constant, CodeGenLanguage language) {
        return TypeConversionTemplate<Ranorex.Duration>(item, targetName, MakeLiteral(constant.ToString(), language), language, addConverterForConstantExpression: true);
    }

    /// <summary />
    public string MakeExpression(RecordItem item, string targetName,
                                Core.Recorder.Touch.GestureDirection constant,
                                CodeGenLanguage language) {
        return TypeConversionTemplate<Core.Recorder.Touch.GestureDirection>(item, targetName, MakeLiteral(constant.ToString(), language), language, addConverterForConstantExpression: true);
    }

    /// <summary />
    public string MakeExpression(RecordItem item, string targetName,
                                Ranorex.Core.Distance constant, CodeGenLanguage language) {
        return TypeConversionTemplate<Ranorex.Core.Distance>(item, targetName, MakeLiteral(constant.ToString(), language), language, addConverterForConstantExpression: true);
    }

    /// <summary />
    public string MakeExpression(ElementRecordItem item, string targetName,
                                Ranorex.Location constant, CodeGenLanguage language,
                                bool expressionIsRequired = true) {
        return TypeConversionTemplate<Ranorex.Location>(item, targetName, MakeLocationExpr(item, constant, expressionIsRequired), language, addConverterForConstantExpression: false);
    }

    /// <summary />
    /// <remarks>
    /// This function generates the code for the constant expression
    /// handling whether or not a variable binding is specified for the
    /// value (<paramref name="constantExpr"/>).
    /// </remarks>
    public string MakeConstantOrVarExpr(RecordItem item, string targetName,
                                       string constantExpr) {
        return MakeConstantOrVarExpr(item, targetName, "{0}", constantExpr);
    }

    /// <summary />
    public string MakeConstantOrVarExpr(RecordItem item, string targetName,
                                        string varExprFormat, string constantExpr) {
        return makeConstantOrVarExpr(item, targetName, varExprFormat, constantExpr);
    }

    /// <summary />
    public string MakeLocationExpr(ElementRecordItem recordItem,
                                   Ranorex.Location location,
                                   bool expressionIsRequired) {
        return makeLocationExpr(recordItem, location, expressionIsRequired);
    }

    /// <summary />
    public string MakeDurationExpr(Ranorex.Duration duration) {
        return makeDurationExpr(duration);
    }

    /// <summary />
    public string MakeNewInstanceExpr(string constructorExpr) {
        return makeNewInstanceExpr(constructorExpr);
    }

    /// <summary>
    /// Combines an argument-expression with a value converter.
    /// </summary>
    internal static string ValueConverterExpression(Type type, string argName,
        string argExpression, CodeGenLanguage language) {
        return string.Format(ValueConverterExpressionTemplate(type, argName, language),
                             argExpression);
    }

    /// <summary>
    /// Creates a template for a value converter expression respecting a
    /// specified <paramref name="type"/>.
    /// </summary>
    /// <param name="type">The type of the target value.</param>
    /// <param name="argName">The unique name of the (action)-argument.</param>
    /// <param name="language">The target language for the expression template.</param>
    /// <returns>
    /// A format string with placeholder <c>{0}</c> for the expression.
    /// </returns>
    private static string ValueConverterExpressionTemplate(Type type, string argName,
        CodeGenLanguage language) {
        string exprFormat = "{0}";

        if (type != StringType) {
            string typeName = StringTools.GetCodeProvider(language).GetTypeOutput(new CodeTypeReference(type));
            string argNameExpr = StringTools.MakeStringLiteral(argName, language);
            if (language == CodeGenLanguage.CSharp) {
                exprFormat = string.Format("ValueConverter.ArgumentFromString<{0}>({1}, {{0}})", typeName, argNameExpr);
            } else if (language == CodeGenLanguage.VBNet) {
                exprFormat = string.Format("ValueConverter.ArgumentFromString(Of {0})({1}, {{0}})", typeName, argNameExpr);
            }
        }

        return exprFormat;
    }

    private static string MakeLiteral(bool value, CodeGenLanguage language) {
        return StringTools.MakeBoolLiteral(value, language);
    }

    private static string MakeLiteral(int value, CodeGenLanguage language) {
        return value.ToString();
    }

    private static string MakeLiteral(string value, CodeGenLanguage language) {
        return StringTools.MakeStringLiteral(value, language);
    }

    /// <summary>
    /// Creates a type conversion expression for the given type.
    /// </summary>
    private string TypeConversionTemplate<T>(RecordItem item, string targetName, string constantExpr, CodeGenLanguage language, bool addConverterForConstantExpression = false) {
        var exprFormat = ValueConverterExpressionTemplate(typeof(T), targetName, language);
        if (addConverterForConstantExpression) {
            constantExpr = string.Format(exprFormat, constantExpr); // add TypeConverter around constantExpr
        }
        return MakeConstantOrVarExpr(item, targetName, exprFormat, constantExpr);
    }
}
