/*
 * Turns a record table into user-code source text by running a TemplateParser and answering its
 * callbacks. The two static entry points create an instance, set it to produce either a full
 * user-code file or a single method, and call the base Generate, which uses the template chosen by
 * GetTemplate. While the template runs, tp_EnterContext supplies the lists to iterate,
 * tp_RequestConditional answers boolean labels, and tp_RequestField fills placeholders. Per-item
 * output lines are string arrays whose first entry tags literal or merged literal code, and the
 * conditionals and fields check that tag later. Image features are created on Params.ImageHelper
 * before its feature-name map is read.
 */
using System;
using System.Collections.Generic;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Text;
using Ranorex.Common.Validation;

namespace Ranorex.Core.Recorder
{
    using DateTime = System.DateTime;
    internal sealed class RecordTableUserCodeGenerator : RecordTableBaseCodeGenerator
    {
        /// <summary>
        /// Set by the static factories after construction and before Generate; GetTemplate reads it
        /// to choose the method-only template over the full-file template.
        /// </summary>
        private bool isGeneratingMethodOnly;

        /// <summary>
        /// Maps CLR types to C# keywords for return types and is read only in the C# branch of
        /// REC_ITEM_RETURN_TYPE; an unlisted type falls back to Type.ToString(), e.g.
        /// typeof(DateTime) gives "System.DateTime".
        /// </summary>
        static readonly Dictionary<Type, string> Aliases = new Dictionary<Type, string>
        {
            { typeof(byte), "byte" },
            { typeof(sbyte), "sbyte" },
            { typeof(short), "short" },
            { typeof(ushort), "ushort" },
            { typeof(int), "int" },
            { typeof(uint), "uint" },
            { typeof(long), "long" },
            { typeof(ulong), "ulong" },
            { typeof(float), "float" },
            { typeof(double), "double" },
            { typeof(decimal), "decimal" },
            { typeof(object), "object" },
            { typeof(bool), "bool" },
            { typeof(char), "char" },
            { typeof(string), "string" },
            { typeof(void), "void" }
        };

        /// <summary>
        /// Private, so instances come only from the two static methods, which also set the mode
        /// flag.
        /// </summary>
        RecordTableUserCodeGenerator(RecordTable recordTable, CodeGenLanguage language, IList<int> itemIndices, string rootNamespace)
                    : base(recordTable, language, itemIndices, rootNamespace)
                { }

        /// <summary>
        /// Full-file mode; item indices are passed as null.
        /// </summary>
        public static string GenerateUserCode(RecordTable recordTable, CodeGenLanguage language, string rootNamespace)
        {
            var gen = new RecordTableUserCodeGenerator(recordTable, language, null, rootNamespace);
            gen.isGeneratingMethodOnly = false;

            return gen.Generate();
        }

        public static string GenerateMethod(RecordTable recordTable, CodeGenLanguage language, IList<int> itemIndices, string rootNamespace)
        {
            // Method-only mode needs an explicit set of item indices, so a null list is rejected
            // before anything is built.
            itemIndices.CheckNotNull("itemIndices");
            
            var gen = new RecordTableUserCodeGenerator(recordTable, language, itemIndices, rootNamespace);
            gen.isGeneratingMethodOnly = true;

            return gen.Generate();
        }

        internal override TemplateParser CreateTemplate()
        {
            var templateText = GetTemplate();
            // Capacity hint of 200 characters per recorded item plus the template length, e.g. 10
            // items and a 3000-character template give 5000.
            var capacity = (Params.RecordTable.RecordedItems.Count * 200) + templateText.Length;
            var template = new TemplateParser(templateText, capacity);

            // The handlers must be attached before Generate runs, because the parser resolves
            // contexts, fields and conditionals only through these events.
            template.EnterContext += tp_EnterContext;
            template.RequestField += tp_RequestField;
            template.RequestConditional += tp_RequestConditional;

            return template;
        }

        /// <summary>
        /// Gets the language-specific type name from the CodeDom provider. If that name is a key in
        /// UserCodeMethodInfo.SupportedTypes, it is replaced by the mapped type's short Name,
        /// except when the mapped type is DateTime, which keeps the provider output.
        /// </summary>
        internal static string MakeTypeExpr(Type type, CodeDomProvider codeProvider)
        {
            string result = codeProvider.GetTypeOutput(new CodeTypeReference(type));
            Type unaliasedType;
            if (UserCodeMethodInfo.SupportedTypes.TryGetValue(result, out unaliasedType))
            {
                if(unaliasedType != typeof(DateTime))
                    result = unaliasedType.Name;
            }
            return result;
        }

        /// <summary>
        /// If the item still has cached code, emits it as one literal line and returns true;
        /// otherwise returns false so the caller builds lines from the nested items.
        /// </summary>
        private static bool TryAddExistingUserCode(List<string[]> itemLines, UserCodeRecordItem userCodeRecItem, bool internalItem)
        {
            bool hasExistingCode = false;
            string cachedCode = userCodeRecItem.CachedCode;
            if (cachedCode != null)
            {
                // The cache is cleared before the line is added, so each cached code is emitted at
                // most once; a later call for the same item returns false.
                userCodeRecItem.CachedCode = null;
                AddLiteralUserCode(itemLines, userCodeRecItem.Method, cachedCode, internalItem);
                hasExistingCode = true;
            }

            return hasExistingCode;
        }

        private static void AddLiteralUserCode(List<string[]> itemLines, string methodName, string code, bool merged)
        {
            // Each line has the form [tag, method name, code], tagged MERGED_LITERAL_CODE when the
            // item is nested in another user-code item. Trailing CR/LF are trimmed, e.g.
            // "x();\r\n" becomes "x();".
            itemLines.Add(new[] { merged ? "MERGED_LITERAL_CODE" : "LITERAL_CODE", methodName, code.TrimEnd('\n', '\r') });
        }

        /// <summary>
        /// Labels that match no branch leave e.Result as it was.
        /// </summary>
        private void tp_RequestConditional(object sender, TemplateContext e)
        {
            if (e.Label == "IS_NAMESPACE_EMPTY")
            {
                e.Result = Params.CodeGenerator.IsNamespaceEmpty;
            }
            else if (e.Label == "IS_LITERAL_CODE")
            {
                var strArray = e.UserItem as string[];
                // Both tags count as literal code; IS_MERGED_LITERAL_CODE below narrows this to
                // the nested variant.
                e.Result = (strArray != null) && ((strArray[0] == "LITERAL_CODE") || (strArray[0] == "MERGED_LITERAL_CODE"));
            }
            else if (e.Label == "IS_MERGED_LITERAL_CODE")
            {
                var strArray = e.UserItem as string[];
                e.Result = (strArray != null) && (strArray[0] == "MERGED_LITERAL_CODE");
            }
            else if (e.Label == "REC_HAS_USER_CODE_BLOCKS" && e.UserItem is Core.Recorder.UserCodeRecordItem)
            {
                var userCodeRecordItem = (Core.Recorder.UserCodeRecordItem)e.UserItem;
                // True when there are nested items or cached code that is still unconsumed.
                // Emitting cached code clears it, so the answer depends on whether
                // REC_USER_CODE_BLOCKS was already expanded for this item.
                e.Result = userCodeRecordItem.InternalRecordItems.Count > 0 || userCodeRecordItem.CachedCode != null;
            }
            else if (e.Label == "REC_HAS_IMG_DATA")
            {
                // Direct cast: a null item reaches UserCodeItemHasImageProperties and yields
                // false, while an item of another type throws InvalidCastException.
                var userCodeRecordItem = (Core.Recorder.UserCodeRecordItem) e.UserItem;
                e.Result = UserCodeItemHasImageProperties(userCodeRecordItem);
            }
            else if (e.Label == "REC_HAS_RETURN_TYPE")
            {
                // For items that are not user-code items, the result is left unset.
                var userCodeRecordItem = e.UserItem as Core.Recorder.UserCodeRecordItem;
                if (userCodeRecordItem != null)
                {
                    e.Result = userCodeRecordItem.HasReturnValue;
                }
            }
        }

        /// <summary>
        /// Chooses one of four embedded templates by mode and language. Any language other than
        /// CSharp gets the VB template, and the resource bytes are decoded as UTF-8.
        /// </summary>
        private string GetTemplate()
        {
            if (isGeneratingMethodOnly)
            {
                if (Params.Language != CodeGenLanguage.CSharp)
                    return StringTools.SafeUtf8Encoding.GetString(CodeGeneration.CodeGen_Recording_UserCodeMethod_VB);
                else
                    return StringTools.SafeUtf8Encoding.GetString(CodeGeneration.CodeGen_Recording_UserCodeMethod_CS);
            }
            else
            {
                if (Params.Language != CodeGenLanguage.CSharp)
                    return StringTools.SafeUtf8Encoding.GetString(CodeGeneration.CodeGen_Recording_UserCode_VB);
                else
                    return StringTools.SafeUtf8Encoding.GetString(CodeGeneration.CodeGen_Recording_UserCode_CS);
            }
        }

        private void tp_EnterContext(object sender, TemplateContext e)
        {
            if (e.UserItem is RecordTable)
            {
                if (e.Label == "REC_ITEMS")
                {
                    // get all userCodeRecordItems that will generate a method
                    var userCodeRecordItems = new Dictionary<string, RecordItem>();
                    // Only user-code items with AutoGenMethod set and a non-null MethodInfo
                    // produce a method.
                    foreach (var recItem in Params.EffectiveRecordItems)
                    {
                        var userCodeRecItem = recItem as UserCodeRecordItem;
                        if (userCodeRecItem != null && userCodeRecItem.AutoGenMethod)
                        {
                            var methodInfo = userCodeRecItem.MethodInfo;
                            if (methodInfo != null)
                            {
                                // Keyed by MethodInfo.ToString(), so items with the same method
                                // text collapse into one entry, and the last item enumerated
                                // replaces earlier ones.
                                userCodeRecordItems[methodInfo.ToString()] = recItem;
                            }
                        }
                    }
                    e.Result = userCodeRecordItems.Values;
                }
            }
            else
            {
                var recordItem = e.UserItem as RecordItem;
                if (recordItem != null)
                {
                    var itemLines = new List<string[]>();
                    if (e.Label == "REC_USER_CODE_BLOCKS")
                    {
                        var userCodeRecordItem = recordItem as UserCodeRecordItem;
                        // Passes isinternalItem false, so top-level cached code is tagged
                        // LITERAL_CODE. A non-user-code item becomes null here and yields an empty
                        // list.
                        BuildUserCodeItemLines(itemLines, false, userCodeRecordItem, false);
                        e.Result = itemLines;
                    }
                    else if (e.Label == "REC_ITEM_COMMENTLINE")
                        GetCommentLine(e, recordItem);
                }
            }
        }

        private void tp_RequestField(object sender, TemplateContext e)
        {
            // The shared name and comment helpers get the first chance; if either sets e.Result,
            // the local labels below are skipped.
            MakeNameExpression(e);
            ExpressionGenerator.MakeRecordItemCommentExpression(e);
            if (e.Result != null)
                return;
            var strArray = e.UserItem as string[];
            if (strArray != null && e.Label == "LITERAL_CODE")
            {
                // Index 2 is the trimmed code text stored by AddLiteralUserCode.
                e.Result = strArray[2];
            }
            else if (e.Label == "ROOT_INDENT")
            {
                // No indent when the code is not wrapped in a namespace, otherwise one indent
                // step.
                e.Result = Params.CodeGenerator.IsNamespaceEmpty ? string.Empty : Params.CodeGenerator.IndentString;
            }
            else if (e.Label == "REC_ITEM_METHOD_NAME")
            {
                var userCodeRecordItem = e.UserItem as UserCodeRecordItem;
                if (userCodeRecordItem != null && !String.IsNullOrEmpty(userCodeRecordItem.Method))
                {
                    e.Result = userCodeRecordItem.Method;
                }
                else
                {
                    e.Result = string.Empty;
                }
            }
            else if (e.Label == "REC_ITEM_RETURN_TYPE" && e.UserItem is Core.Recorder.IReturnVariable)
            {
                var item = (Core.Recorder.IReturnVariable)e.UserItem;
                
                string type;
                string res;

                // C# uses the keyword alias if one exists, otherwise the type's full name: int
                // gives "int". VB gives an empty string for void, otherwise "as " plus the full
                // name, e.g. "as System.Int32".
                if (Params.Language == CodeGenLanguage.CSharp)
                {
                    // On a miss, TryGetValue leaves type null, so the IsNullOrEmpty check picks
                    // ReturnType.ToString().
                    Aliases.TryGetValue(item.ReturnType, out type);
                    res = string.IsNullOrEmpty(type) ? item.ReturnType.ToString() : type;
                }
                else
                {
                    res = item.ReturnType == typeof(void) ? string.Empty : "as " + item.ReturnType.ToString();
                }

                e.Result = res;
            }
            else if (e.Label == "USER_CODE_ITEM_ARGS")
            {
                var argumentItem = e.UserItem as Core.Recorder.IArguments;
                // Builds a comma-separated parameter list: "T1 a, T2 b" in C#, or "a as T1, b as
                // T2" otherwise. The separator is skipped after the last argument, and an item
                // with no arguments gives an empty string.
                if (argumentItem != null && argumentItem.Arguments.Count > 0)
                {
                    var buffer = new StringBuilder();
                    const string format = "{0} {1}";
                    for (var index = 0; index < argumentItem.Arguments.Count; ++index)
                    {
                        if (Params.Language == CodeGenLanguage.CSharp)
                            buffer.AppendFormat(format, MakeTypeExpr(argumentItem.Arguments[index].ValueType), argumentItem.Arguments[index].Name);
                        else
                            buffer.AppendFormat("{0} as {1}", argumentItem.Arguments[index].Name, MakeTypeExpr(argumentItem.Arguments[index].ValueType));

                        if (index < argumentItem.Arguments.Count - 1)
                            buffer.Append(", ");
                    }
                    e.Result = buffer.ToString();
                }
                else
                    e.Result = String.Empty;
            }
            else if (e.Label == "REC_IMG_DATA_EXPR")
            {
                var userCodeRecordItem = e.UserItem as Core.Recorder.UserCodeRecordItem;
                // Empty string when the item is not a user-code item.
                e.Result = BuildUserCodeImageProperties(userCodeRecordItem);
            }
        }

        /// <summary>
        /// Recursively flattens a user-code item into lines. Stops at once if the item is null or
        /// its cached code was emitted. Otherwise, nested user-code items emit their cached code as
        /// merged literals or are expanded recursively with the nested flag set, and other items go
        /// to LineGenerator after element items are linked to an argument.
        /// </summary>
        private void BuildUserCodeItemLines(List<string[]> itemLines, bool addDelay, UserCodeRecordItem userCodeRecordItem, bool isinternalItem)
        {
            if (userCodeRecordItem == null || TryAddExistingUserCode(itemLines, userCodeRecordItem, isinternalItem))
                return;
            foreach (var item in userCodeRecordItem.InternalRecordItems)
            {
                var userCodeItem = item as UserCodeRecordItem;
                if (userCodeItem != null)
                {
                    if (TryAddExistingUserCode(itemLines, userCodeItem, true))
                        continue;
                    BuildUserCodeItemLines(itemLines, addDelay, userCodeItem, true);
                }
                else
                {
                    var elementItem = item as ElementRecordItem;
                    if (elementItem != null)
                    {
                        foreach (var argument in ((IArguments)userCodeRecordItem).Arguments)
                        {
                            // Compares repository bindings by reference; the first matching
                            // argument wins. If none matches, RepoItemArg keeps its earlier value.
                            if (ReferenceEquals(argument.BindToRepository(), elementItem.BindToRepository()))
                            {
                                elementItem.RepoItemArg = argument;
                                break;
                            }
                        }
                    }
                    LineGenerator.BuildItemLines(item, itemLines, addDelay);
                }
            }
        }

        /// <summary>
        /// Instance shortcut that uses the current generator's CodeDom provider.
        /// </summary>
        private string MakeTypeExpr(Type type)
        {
            CodeDomProvider codeProvider = Params.CodeGenerator.CodeProvider;
            return MakeTypeExpr(type, codeProvider);
        }

        /// <summary>
        /// Returns true as soon as one direct child element has a registered image feature name.
        /// Nested user-code items are not searched.
        /// </summary>
        private bool UserCodeItemHasImageProperties(UserCodeRecordItem userCodeRecordItem)
        {
            if (userCodeRecordItem == null)
                return false;

            // Features are created over all effective items so that the name map is filled before
            // it is read.
            Params.ImageHelper.EnsureImageFeaturesCreated(Params.EffectiveRecordItems);

            foreach (var recordItem in userCodeRecordItem.InternalRecordItems)
            {
                ElementRecordItem elementRecordItem = recordItem as ElementRecordItem;
                if (elementRecordItem != null && Params.ImageHelper.recordItemToFeatureName.TryGetValue(elementRecordItem, out string imageFeatureVarName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Emits one 12-space-indented, CRLF-terminated declaration per distinct image expression
        /// and per distinct find-options expression. Both kinds share one list of seen strings, so
        /// two elements with the same image expression produce one declaration, named after the
        /// first element's variable.
        /// </summary>
        private string BuildUserCodeImageProperties(UserCodeRecordItem userCodeRecordItem)
        {
            if (userCodeRecordItem == null)
                return string.Empty;
            var featureAdded = new List<string>();
            StringBuilder builder = new StringBuilder();

            Params.ImageHelper.EnsureImageFeaturesCreated(Params.EffectiveRecordItems);

            foreach (var recordItem in userCodeRecordItem.InternalRecordItems)
            {
                ElementRecordItem elementRecordItem = recordItem as ElementRecordItem;
                if (elementRecordItem != null && Params.ImageHelper.recordItemToFeatureName.TryGetValue(elementRecordItem, out string imageFeatureVarName))
                {
                    string featureString = ExpressionGenerator.MakeImageInfoExpression(
                        elementRecordItem.ImageBasedLocation, Params, true, true);

                    string findOptionsStr = ExpressionGenerator.MakeImageOptionExpression(elementRecordItem.ImageBasedLocation, Params);

                    if (!featureAdded.Contains(featureString))
                    {
                        // Add image type constructor
                        if (Params.Language == CodeGenLanguage.CSharp)
                            builder.Append("            CompressedImage " + imageFeatureVarName + " = " + featureString + ";\r\n");
                        else
                            builder.Append("            Dim " + imageFeatureVarName + " As CompressedImage = " + featureString + "\r\n");

                        featureAdded.Add(featureString);
                    }

                    if (!featureAdded.Contains(findOptionsStr))
                    {
                        // The options variable name is derived from the feature variable name, so
                        // each pair stays linked by naming.
                        var optionsName = LineGenerator.CreateOptionsName(imageFeatureVarName);

                        // Add image finding options
                        if (Params.Language == CodeGenLanguage.CSharp)
                            builder.Append("            Imaging.FindOptions " + optionsName + " = " + findOptionsStr + ";\r\n");
                        else
                            builder.Append("            Dim " + optionsName + " As Imaging.FindOptions = " + findOptionsStr + "\r\n");

                        featureAdded.Add(findOptionsStr);
                    }
                }
            }
            return builder.ToString();
        }
    }
}
