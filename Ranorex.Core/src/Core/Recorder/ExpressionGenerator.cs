/*
 * Builds C# or VB.NET source fragments used during code generation for recorded items. These cover
 * argument lists, new-instance calls, durations, rectangles, keys, locations, report options,
 * embedded image data and repository adapter lookups. Static helpers either need no language or
 * take it as a parameter. Instance methods read the language from the CodeGenerator supplied at
 * construction and use it to fix and escape repository names. Repository expressions start from an
 * item's own bound repository argument when present, else from the "repo." path of its bound
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Ranorex.Common;
using Ranorex.Common.Validation;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;
using Ranorex.Core.Validation;

namespace Ranorex.Core.Recorder
{
    sealed class ExpressionGenerator
    {
        private readonly CodeGenerator codeGenerator;

        /// <summary>
        /// A null generator is rejected, because the language and name escaping come from it.
        /// </summary>
        internal ExpressionGenerator(CodeGenerator codeGenerator)
        {
            codeGenerator.CheckNotNull("codeGenerator");
            this.codeGenerator = codeGenerator;
        }

        CodeGenLanguage Language => codeGenerator.Language;

        /// <summary>
        /// Joins the non-empty argument texts with ", " and skips nulls and empty strings. For
        /// example, ("a", null, "", 5) gives "a, 5", and all-empty input gives "".
        /// </summary>
        internal static string MakeArgumentsExpr(params object[] args)
        {
            var argumentsExprBuilder = new StringBuilder();
            foreach (var argument in args)
            {
                string text = argument == null ? string.Empty : argument.ToString();
                if (string.IsNullOrEmpty(text))
                    continue;
                argumentsExprBuilder.Append(text + ", ");
            }
            // remove the last ", "
            if (args.Length > 0 && argumentsExprBuilder.Length > 2)
                argumentsExprBuilder.Length = argumentsExprBuilder.Length - 2;
            return argumentsExprBuilder.ToString();
        }

        /// <summary>
        /// Fills only the REC_ITEM_COMMENT label, and only when the user item is a string; other
        /// labels are left untouched.
        /// </summary>
        internal static void MakeRecordItemCommentExpression(TemplateContext e)
        {
            if (e.Label == "REC_ITEM_COMMENT" &&
                e.UserItem is string)
            {
                e.Result = e.UserItem as string;
            }
        }

        internal static string MakeNewInstanceExpr(string constructorExpr)
        {
            constructorExpr = "new " + constructorExpr;
            return constructorExpr;
        }

        /// <summary>
        /// Zero values are kept because their text "0" is not empty, so Rectangle(0, 0, 30, 40)
        /// becomes "new Rectangle(0, 0, 30, 40)".
        /// </summary>
        internal static string MakeRectangleExpr(System.Drawing.Rectangle rec)
        {
            string args = MakeArgumentsExpr(new object[] { rec.X, rec.Y, rec.Width, rec.Height });
            string rectExpr = "Rectangle(" + args + ")";
            return MakeNewInstanceExpr(rectExpr);
        }

        /// <summary>
        /// Returns the assignment prefix for storing a call result and may close it by appending
        /// ")" to argsString. A non-string return into variable x gives "x =
        /// ValueConverter.ToString(", and argsString gets ")". A string return gives "x = ", and
        /// void or an empty variable gives "".
        /// </summary>
        internal static string MakeVarReturnExpr(ref string argsString, IReturnVariable iArgs)
        {
            string varAssign = "";
            if (iArgs.ReturnType != typeof(void) && iArgs.ReturnVariable != string.Empty)
            {
                if (iArgs.ReturnType != typeof(string))
                {
                    varAssign = iArgs.ReturnVariable + " = ValueConverter.ToString(";
                    argsString += ")";
                }
                else
                    varAssign = iArgs.ReturnVariable + " = ";
            }
            return varAssign;
        }

        /// <summary>
        /// Uses the variable itself when one is set, otherwise the given constant expression.
        /// </summary>
        internal static string MakeConstantOrVarExpr(CaseInsensitiveString varName, string constantExpr)
        {
            // just use the set variable for the whole code generation process
            return StringTools.MakeConstantOrVarExpr("{0}", constantExpr, varName);
        }

        internal static string MakeConstantOrVarExpr(RecordItem item, string targetName, string varExprFormat, string constantExpr)
        {
            return StringTools.MakeConstantOrVarExpr(item, targetName, varExprFormat, constantExpr);
        }

        internal static string MakeConstantOrVarExpr(RecordItem item, string targetName, string constantExpr)
        {
            return MakeConstantOrVarExpr(item, targetName, "{0}", constantExpr);
        }

        /// <summary>
        /// A millisecond text of "0" becomes "new Duration(0)"; any other value is returned as the
        /// bare number text.
        /// </summary>
        internal static string MakeDurationExpr(Duration duration)
        {
            string duration_expr = duration.Milliseconds.ToString();
            if (duration_expr == "0")
                duration_expr = MakeNewInstanceExpr("Duration(" + duration_expr + ")");
            return duration_expr;
        }

        /// <summary>
        /// Splits the compressed image's Base64 text at CRLF and emits each line indented by 12
        /// spaces. C# wraps all lines in a single verbatim literal separated by line breaks. VB
        /// emits String.Concat with each line quoted and joined by ", _". Any other language
        /// throws.
        /// </summary>
        internal static string MakeImageFeatureDataExpr(Bitmap bmp, CodeGenLanguage lang)
        {
            var strings = new CompressedImage(bmp).ToBase64String();

            string delim = "\r\n";
            string bmpBase64 = strings;
            string[] bmpBase64Strings = bmpBase64.Split(new string[] { delim }, StringSplitOptions.RemoveEmptyEntries);
            StringBuilder sb = new StringBuilder();

            string concatSeparator;
            string stringDelim;
            string concatOpening;
            string concatClosing;

            int indent;
            switch (lang)
            {
                case CodeGenLanguage.CSharp:
                    concatSeparator = string.Empty;
                    concatOpening = "@\"";
                    concatClosing = "\"";
                    stringDelim = string.Empty;
                    indent = 12;
                    break;
                case CodeGenLanguage.VBNet:
                    concatSeparator = ", _";
                    stringDelim = "\"";
                    concatOpening = "String.Concat( _";
                    concatClosing = ")";
                    indent = 12;
                    break;
                default:
                    throw new RanorexException("unknown language");
            }

            sb.AppendLine(concatOpening);
            string indentStr = new string(' ', indent);
            for (int i = 0; i < bmpBase64Strings.Length; i++)
            {
                sb.Append(indentStr + stringDelim + bmpBase64Strings[i] + stringDelim);
                if (i < bmpBase64Strings.Length - 1)
                    sb.AppendLine(concatSeparator);
                else
                    sb.Append(concatClosing);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Makes the image feature expression.
        /// </summary>
        /// <param name="e">The <see cref="Ranorex.Core.Recorder.TemplateContext"/> instance containing the event data.</param>
        /// <param name="param">The code generation parameter</param>
        /// <param name="usingImageResource">Whether the call is made from within ResourceImage context.</param>
        /// <param name="isInternalUserCode">Whether the call is made from within internal user code.</param>
        /// <returns></returns>
        internal static string MakeImageFeatureExpression(TemplateContext e,
            RecordTableBaseCodeGenerator.CodeGenParams param, bool usingImageResource, bool isInternalUserCode)
        {
            // The user item must be a five-element array. Element 0 is the image name, element 2
            // the repository entry, element 3 the screenshot name and element 4 the search
            // properties. Any other shape, or an unknown label, yields "".
            string exprString = string.Empty;
            // extract target ElementRecordItem and excepted screenshot from e.UserItem
            object[] recordItemAndLabel = e.UserItem as object[];
            //if user item was null or argument count != 5, return no expression
            if (recordItemAndLabel == null
                || recordItemAndLabel.Length != 5) return exprString;

            if (e.Label == "REC_IMAGE_NAME")
            {
                exprString = recordItemAndLabel[0] as string;
            }
            else
                if (e.Label == "REPO_ITEM_IMAGE_GUID")
            {
                string screenhost_name = recordItemAndLabel[3] as string;
                exprString = (recordItemAndLabel[2] as RepositoryEntry).Images[screenhost_name].Guid;
            }
            else
                    if (e.Label == "REC_IMAGE_OPTION")
            {
                exprString = MakeImageOptionExpression(recordItemAndLabel[4] as ImageSearchProperties, param);
            }
            else
                        if (e.Label == "REC_IMAGE_INFO_EXP")
            {
                exprString = MakeImageInfoExpression(recordItemAndLabel[4] as ImageSearchProperties, param, usingImageResource, isInternalUserCode);
            }

            return exprString;
        }

        internal static string MakeImageOptionExpression(ImageSearchProperties imgFeatures, RecordTableBaseCodeGenerator.CodeGenParams param)
        {
            var featureSettings = imgFeatures;
            string optionExpression;
            // Default options become a constant; anything else is rebuilt at run time by parsing
            // its "s" string form.
            if (featureSettings.AdvancedOptions == Imaging.FindOptions.Default)
            {
                optionExpression = "Imaging.FindOptions.Default";
            }
            else
            {
                var escapedString = StringTools.MakeStringLiteral(featureSettings.AdvancedOptions.ToString("s"), param.Language);
                optionExpression = "Imaging.FindOptions.Parse(" + escapedString + ")";
            }
            return optionExpression;
        }

        internal static string MakeImageInfoExpression(ImageSearchProperties imgFeatures,
            RecordTableBaseCodeGenerator.CodeGenParams param, bool usingImageResource, bool isInternalUserCode)
        {
            if (imgFeatures == null)
                return string.Empty;

            string retValueExpr;

            var recordItem = imgFeatures.Owner;
            var features = imgFeatures;
            var featureName = imgFeatures.ScreenshotName;
            var repoBond = imgFeatures.RepositoryEntry;

            // With an image resource file and a resource context, the code calls
            // Get<ScreenshotName>(rectangle) on the item's info expression. Otherwise the cropped
            // screenshot is embedded as compressed image data.
            if (!string.IsNullOrEmpty(param.RecordTable.Repository.ImageResourceFileName) && usingImageResource)
            {
                var oldItemArg = default(Argument);
                // For internal user code the item's RepoItemArg is cleared for the duration of the
                // call. This makes MakeItemInfoExpr build the "repo." path instead of the argument
                // name, and the argument is restored below.
                if (isInternalUserCode)
                {
                    var recordItemAsElemBased = recordItem as ElementRecordItem;
                    if (recordItemAsElemBased != null)
                    {
                        oldItemArg = recordItemAsElemBased.RepoItemArg;
                        recordItemAsElemBased.RepoItemArg = null;
                    }
                }

                var rect = features.ImageSelectionRectangle;
                retValueExpr = $"{param.ExpressionGenerator.MakeItemInfoExpr(recordItem)}.Get{featureName}({MakeRectangleExpr(rect)})";

                var old_As_ElemBased = recordItem as ElementRecordItem;
                if (isInternalUserCode && old_As_ElemBased != null)
                {
                    old_As_ElemBased.RepoItemArg = oldItemArg;
                }
            }
            else
            {
                var featureImg = repoBond.Images[featureName].Image;
                // The cropped bitmap is disposed once its data has been written into the
                // expression.
                using (Bitmap featureRegionImg = Imaging.Crop(featureImg, features.ImageSelectionRectangle))
                {
                    var bitmapExpr = MakeImageFeatureDataExpr(featureRegionImg, param.Language);
                    retValueExpr = MakeNewInstanceExpr("CompressedImage(" + bitmapExpr + ")");
                }
            }
            return retValueExpr;
        }

        internal string MakeReportScreenshotExpr(Validate.ResultOption reportScreenshot)
        {
            // For example, C# gives "ReportScreenshot=Validate.ResultOption.<value>", and VB gets
            // the same text with a leading ".".
            return MakeObjectInitVarAssignExpr("ReportScreenshot")
                + typeof(Validate).Name + "." + typeof(Validate.ResultOption).Name + "." + reportScreenshot;
        }

        internal string MakeReportSimilarityExpr(Validate.ResultOption reportSimilarity)
        {
            return MakeObjectInitVarAssignExpr("ReportSimilarity")
                + typeof(Validate).Name + "." + typeof(Validate.ResultOption).Name + "." + reportSimilarity;
        }

        internal string MakeReportDifferenceImagesExpr(Validate.ResultOption reportDifferenceImages)
        {
            return MakeObjectInitVarAssignExpr("ReportDifferenceImages")
                + typeof(Validate).Name + "." + typeof(Validate.ResultOption).Name + "." + reportDifferenceImages;
        }

        internal string MakeReportExpectedAndActualImagesExpr(Validate.ResultOption reportExpectedAndActualImages)
        {
            return MakeObjectInitVarAssignExpr("ReportExpectedAndActualImages")
                + typeof(Validate).Name + "." + typeof(Validate.ResultOption).Name + "." + reportExpectedAndActualImages;
        }

        internal string MakeObjectInitVarAssignExpr(string varExpr)
        {
            // VB requires a "." before variables inside the initializer class
            string assignString = varExpr + "=";
            // VB initializers refer to members with a leading "."; C# does not.
            if (this.Language == CodeGenLanguage.VBNet)
                assignString = assignString.Insert(0, ".");
            return assignString;
        }

        internal string MakeObjectInitializerExpr(string newInstanceExpr, string optionArgs)
        {
            // "new X()" with "A=1" gives "new X(){A=1}" in C# and "new X() With {A=1}" in VB.
            string newInstance = this.Language == CodeGenLanguage.VBNet ? " With " : string.Empty;
            return newInstanceExpr + newInstance + "{" + optionArgs + "}";
        }

        internal string MakeKeysExpr(Keys key)
        {
            // A combined key's text lists its names separated by commas. Each name gets the full
            // enum prefix and is joined with " | " in C# or " Or " in VB. The loop puts the
            // operator in front of every name, and Substring removes the first one.
            var str = key.ToString().Split(',');
            string op = this.Language == CodeGenLanguage.VBNet ? " Or " : " | ";
            var expr = string.Empty;
            foreach (var value in str)
            {
                expr = expr + op + "System.Windows.Forms.Keys." + value.Trim();
            }
            expr = expr.Substring(op.Length);
            return expr;
        }

        /// <summary>
        /// Starts from the bound variable or a string literal of the value. Non-string values are
        /// then converted, unless the type is a repository-entry type. For those, an unbound
        /// argument becomes the null literal, adapter types get an adapter expression, and
        /// RepoItemInfo types get an info expression. Any other repository-entry type keeps the
        /// literal expression.
        /// </summary>
        internal string MakeArgumentExpr(Argument arg)
        {
            // get constant or variant expression for argument value
            string argExpr = MakeConstantOrVarExpr(arg.BoundVariableName,
                StringTools.MakeStringLiteral(arg.Value, this.Language));
            Type argValueType = arg.ValueType;
            // generate conversion from string literal to target type
            if (argValueType != typeof(string))
            {
                if (!arg.IsValueTypeOfRepoEntry)
                    argExpr = CodeGenerationUtils.ValueConverterExpression(argValueType, arg.Name,
                        argExpr, this.Language);
                else
                {
                    if (arg.BindToRepository() == null)
                        argExpr = StringTools.MakeNullLiteral(Language);
                    else if (typeof(Ranorex.Adapter).IsAssignableFrom(argValueType))
                        argExpr = MakeAdapterExpr(arg);
                    else if (typeof(Ranorex.Core.Repository.RepoItemInfo).IsAssignableFrom(argValueType))
                        argExpr = MakeItemInfoExpr(arg);
                }
            }
            return argExpr;
        }

        internal string MakeLocationExpr(ElementRecordItem recordItem, Location location, bool expressionIsRequired, Dictionary<ElementRecordItem, string> recordItemToFeatureName)
        {
            string locationStr;
            // The nine standard locations map to named constants. Any other location becomes a
            // string literal of its text.
            if (location.Equals(Location.UpperLeft))
                locationStr = "Location.UpperLeft";
            else if (location.Equals(Location.UpperCenter))
                locationStr = "Location.UpperCenter";
            else if (location.Equals(Location.UpperRight))
                locationStr = "Location.UpperRight";
            else if (location.Equals(Location.CenterLeft))
                locationStr = "Location.CenterLeft";
            else if (location.Equals(Location.Center))
                locationStr = expressionIsRequired ? "Location.Center" : string.Empty;
            else if (location.Equals(Location.CenterRight))
                locationStr = "Location.CenterRight";
            else if (location.Equals(Location.LowerLeft))
                locationStr = "Location.LowerLeft";
            else if (location.Equals(Location.LowerCenter))
                locationStr = "Location.LowerCenter";
            else if (location.Equals(Location.LowerRight))
                locationStr = "Location.LowerRight";
            else
                locationStr = StringTools.MakeStringLiteral(location.ToString(), Language);

            // For image-based locations, the feature name from the dictionary is wrapped in a
            // Location. The ")" is part of the last argument text, so feature "img" with an
            // omitted Center gives "new Location(img, img_Options)".
            if (recordItem.ImageBasedLocation.ScreenshotName != null)
            {
                var featureName = recordItemToFeatureName[recordItem];
                locationStr = MakeNewInstanceExpr("Location(" + MakeArgumentsExpr(featureName,
                        locationStr, featureName + "_Options)"));
            }

            return locationStr;
        }

        /// <summary>
        /// A bound repository argument on the item takes precedence. Otherwise the bound entry's
        /// full name is fixed and escaped under "repo.", with "Info" added for info expressions and
        /// ".Self" first for rooted folders. For example, folder App with Info gives a path ending
        /// in "App.SelfInfo". An unbound item returns null. adapterType stays null when the
        /// capability has no registered adapter type.
        /// </summary>
        internal string MakeAdapterExpr(IBindToRepository item, AdapterExprType exprType, out Type adapterType)
        {
            adapterType = null;

            var item_AsElementRecordItem = item as ElementRecordItem;
            if (item_AsElementRecordItem != null && item_AsElementRecordItem.RepoItemArg != null
                && item_AsElementRecordItem.RepoItemArg.BindToRepository() != null)
                return MakeAdapterInfoArgExpr(item_AsElementRecordItem.RepoItemArg, exprType, out adapterType);

            var repoEntry = item.BindToRepository();
            if (repoEntry == null)
                return null;

            ElementEngine.Instance.AdapterTypes.TryGetValue(repoEntry.CapabilityName, out adapterType);

            var typeName = exprType == AdapterExprType.Info ? AdapterExprType.Info.ToString() : string.Empty;
            if (repoEntry is RootedRepositoryFolder)
                typeName = ".Self" + typeName;
            var adapterItemName = FixNameWithDotCached(repoEntry.FullName);
            return "repo." + codeGenerator.EscapeNameCached(adapterItemName + typeName, true);
        }

        internal string MakeReportLevelExpr(Ranorex.ReportLevel reportLevel)
        {
            // Standard levels are written as named members; others are rebuilt by parsing their
            // "h" string form.
            if (ReportLevel.IsStandardValue(reportLevel))
                return "ReportLevel." + reportLevel;
            else
                return "ReportLevel.Parse(" + StringTools.MakeStringLiteral(reportLevel.ToString("h"), Language) + ")";
        }

        internal string MakeAdapterExpr(ElementRecordItem item)
        {
            Type adapterType;
            return MakeAdapterExpr(item, AdapterExprType.Element, out adapterType);
        }

        internal string MakeItemInfoExpr(IBindToRepository item)
        {
            Type adapterType;
            return MakeAdapterExpr(item, AdapterExprType.Info, out adapterType);
        }

        string MakeAdapterExpr(IBindToRepository item)
        {
            Type adapterType;
            return MakeAdapterExpr(item, AdapterExprType.Element, out adapterType);
        }

        string FixNameWithDotCached(string name)
        {
            return codeGenerator.FixNameCached(name, ".");
        }

        /// <summary>
        /// For info expressions the argument name itself is returned. Otherwise a FindAdapter call
        /// is emitted, with the short type name for types in the Adapter namespace. For example,
        /// argument btn with Button gives "btn.FindAdapter&lt;Button&gt;()" in C# and
        /// "btn.FindAdapter(Of Button)()" in VB. An unbound argument throws ArgumentException.
        /// </summary>
        string MakeAdapterInfoArgExpr(Argument repoItemArg, AdapterExprType exprType, out Type adapterType)
        {
            adapterType = null;

            repoItemArg.CheckNotNull("repoItemArg");

            var repoEntry = repoItemArg.BindToRepository();
            if (repoEntry == null)
                throw new ArgumentException("The repoItemArg is not bound to a repository item.", "repoItemArg");

            ElementEngine.Instance.AdapterTypes.TryGetValue(repoEntry.CapabilityName, out adapterType);

            if (exprType == AdapterExprType.Info)
                return repoItemArg.Name;

            var adapterTypeName = adapterType.Namespace == typeof(Ranorex.Adapter).Namespace ? adapterType.Name : adapterType.FullName;

            if (Language == CodeGenLanguage.CSharp)
                return repoItemArg.Name + ".FindAdapter<" + adapterTypeName + ">()";

            return repoItemArg.Name + ".FindAdapter(Of " + adapterTypeName + ")()";
        }

    }
}
