/*
 * Builds the code expression for an enum-valued target of a record item, either as an enum literal
 * or as an Enum.Parse expression in C# or VB syntax, and reports whether the literal was used.
 */
using System;

namespace Ranorex.Core.Recorder
{
    internal static class CodeGenerationUtilsExtensions
    {
        public static string MakeConstantOrVarEnumExpr(
            this ICodeGenerationUtils utils,
            RecordItem item,
            string targetName,
            Enum constantValue,
            CodeGenLanguage language,
            out bool madeConstExpr )
        {
            const string VbFmt = "DirectCast([Enum].Parse(GetType(RunAppFlags), {0}), RunAppFlags)";
            const string CsFmt = "(RunAppFlags)Enum.Parse(typeof(RunAppFlags), {0})";

            // Any language other than CSharp gets the VB format.
            var fmt = language == CodeGenLanguage.CSharp ? CsFmt : VbFmt;
            var constValStr = StringTools.MakeEnumLiteral( constantValue, language );
            var expr = utils.MakeConstantOrVarExpr( item, targetName, fmt, constValStr );

            // True only when the returned expression is exactly the literal string.
            madeConstExpr = ( constValStr == expr );

            return expr;
        }

    }
}
