using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Ranorex.Core.Repository;
#if !IPY_COMPAT
using Ranorex.Core.Utils.Domain;
using Ranorex.Core.Validation;
#endif
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Recorder
{
    /// <summary>
    /// Represents opening a web site in the execution record.
    /// </summary>
    internal class OpenWebsiteRecordItem : DelayRecordItem, IRecordItem, IValidationResultProvider
    {
        #region Constants

        public const string Tag = "openwebsiterecorditem";

        #endregion Constants

        #region Binding

        /// <summary>
        /// The browser args target describes the bindings of the args
        /// property.
        /// </summary>
        private const string BrowserArgsTarget = "BrowserArgs";

        /// <summary>
        /// The url target describes the bindings of the url property.
        /// </summary>
        private const string UrlTarget = "Url";

        /// <summary>
        /// The browser name target describes the bindings of the browser
        /// name property.
        /// </summary>
        private const string BrowserNameTarget = "BrowserName";

        /// <summary>
        /// Incognito target describes the bindings of the incognito property.
        /// </summary>
        private const string IncognitoBindingTarget = "Incognito";

        /// <summary>
        /// Clear Cache target describes the bindings of the clear cache property.
        /// </summary>
        private const string ClearCacheBindingTarget = "ClearCache";

        /// <summary>
        /// Clear Code Cache target describes the bindings of the clear code cache
        /// property.
        /// </summary>
        private const string ClearCodeCacheBindingTarget = "ClearCodeCache";

        /// <summary>
        /// Clear Service Worker target describes the bindings of the clear service
        /// worker property.
        /// </summary>
        private const string ClearServiceWorkerBindingTarget = "ClearServiceWorker";

        /// <summary>
        /// Clear cookies target describes the bindings of the clear cookies
        /// property.
        /// </summary>
        private const string ClearCookiesBindingTarget = "ClearCookies";

        /// <summary>
        /// Kill existing target describes the bindings of the kill existing property.
        /// </summary>
        private const string KillExistingBindingTarget = "KillExisting";

        /// <summary>
        /// Instrument browser target describes the bindings of the instrument browser property.
        /// </summary>
        private const string InstrumentBrowserBindingTarget = "InstrumentBrowser";

        /// <summary>
        /// The browser field name
        /// </summary>
        private const string BrowserFieldName = "browser";

        /// <summary>
        /// The URL field name
        /// </summary>
        private const string UrlFieldName = "url";

        /// <summary>
        /// The maximized field name
        /// </summary>
        private const string MaximizedFieldName = "maximized";

        #endregion
        #region Constructors

        public OpenWebsiteRecordItem(Duration duration, string url, string browserName, string browserArgs, bool maximized, bool incognito, bool clearcache, bool clearcodecache, bool clearserviceworker, bool clearcookies, bool killexisting, bool instrument, string comment, RecordTable owner)
            : base(duration, comment, owner)
        {
            Initialize(url, browserName, browserArgs, maximized, incognito, clearcache, clearcodecache, clearserviceworker, clearcookies, killexisting, instrument);
        }

        internal OpenWebsiteRecordItem(XmlNode node, RecordTable owner)
            : base(node, owner)
        {
            Initialize(node.Child("url").InnerText, node["browser"], node.Get("args", string.Empty), node.Get(MaximizedFieldName, false), node.Get("incognito", false), node.Get("clearcache", false), node.Get("clearcodecache", false), node.Get("clearserviceworker", false),node.Get("clearcookies", false), node.Get("killexisting", false), node.Get("instrument", true));
        }

        protected OpenWebsiteRecordItem(OpenWebsiteRecordItem openWebsiteRecordItem)
            : base(openWebsiteRecordItem)
        {
            Initialize(openWebsiteRecordItem.Url, openWebsiteRecordItem.BrowserName, openWebsiteRecordItem.BrowserArgs, openWebsiteRecordItem.Maximized, openWebsiteRecordItem.Incognito, openWebsiteRecordItem.ClearCache, openWebsiteRecordItem.ClearCodeCache, openWebsiteRecordItem.ClearServiceWorker, openWebsiteRecordItem.ClearCookies, openWebsiteRecordItem.KillExisting, openWebsiteRecordItem.Instrument);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The url of the document that will be opened.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// The name of the browser as specified in the browser's
        /// configuration.
        /// </summary>
        [DisplayName("Browser name")]
        public string BrowserName { get; set; }

        /// <summary>
        /// Additional parameters supported by the browser.
        /// </summary>
        [DisplayName("Arguments")]
        public string BrowserArgs { get; set; }

        /// <summary>
        /// Maximized mode.
        /// </summary>
        [DisplayName("Run maximized")]
        public bool Maximized { get; set; }

        /// <summary>
        /// Incognito mode.
        /// </summary>
        [DisplayName("Incognito mode")]
        public bool Incognito { get; set; }

        /// <summary>
        /// Clear cache.
        /// </summary>
        [DisplayName("Clear cache")]
        public bool ClearCache { get; set; }

        /// <summary>
        /// Clear code cache.
        /// </summary>
        [DisplayName("Clear code cache")]
        public bool ClearCodeCache { get; set; }

        /// <summary>
        /// Clear service worker.
        /// </summary>
        [DisplayName("Clear Service Worker")]
        public bool ClearServiceWorker { get; set; }

        /// <summary>
        /// Clear cookies.
        /// </summary>
        [DisplayName("Clear cookies")]
        public bool ClearCookies { get; set; }

        /// <summary>
        /// Kill existing.
        /// </summary>
        [DisplayName("Kill existing")]
        public bool KillExisting { get; set; }

        /// <summary>
        /// Instrument.
        /// </summary>
        [DisplayName("Instrument")]
        public bool Instrument { get; set; } = true;

        /// <inheritdoc />
        [Browsable(false)]
        public override string DisplayName
        {
            get { return "Open browser"; }
        }

        #endregion Properties

        #region Methods

        public override XmlNode CreateXmlNode(XmlNode parent, bool withBlobs)
        {
            XmlNode node = base.CreateXmlNode(parent, withBlobs);

            node.Name = Tag;
            node[BrowserFieldName] = BrowserName;
            node["args"] = BrowserArgs;
            node[MaximizedFieldName] = ValueConverter.ToString(Maximized);
            node["incognito"] = ValueConverter.ToString(Incognito);
            node["clearcache"] = ValueConverter.ToString(ClearCache);
            node["clearcodecache"] = ValueConverter.ToString(ClearCodeCache);
            node["clearserviceworker"] = ValueConverter.ToString(ClearServiceWorker);
            node["clearcookies"] = ValueConverter.ToString(ClearCookies);
            node["killexisting"] = ValueConverter.ToString(KillExisting);
            node["instrument"] = ValueConverter.ToString(Instrument);

            node.AddElementChildWithText(UrlFieldName, Url);

            return node;
        }


        public override string ToString()
        {
            return string.Format($"(OpenWebsite) Url:{Url} Browser:{BrowserName} Args:{BrowserArgs} " +
                $"Max: {Maximized} ClearCache: {ClearCache} ClearCodeCache: {ClearCodeCache} " +
                $"ClearServiceWorker: {ClearServiceWorker} Incognito: {Incognito}");
        }

        public override RecordItem Clone()
        {
            return new OpenWebsiteRecordItem(this);
        }

        public override string GetDefaultMessage()
        {
            string url = StringTools.MakeConstantOrVarExpr(this, UrlTarget, "URL in variable ${0}", "'" + Url + "'");
            string mode = Incognito ? ("incognito" + (Maximized ? " and maximized" : "" )) :
                Maximized ? MaximizedFieldName : "normal";
            string argsPart = !string.IsNullOrEmpty(BrowserArgs) ? " (with arguments " + BrowserArgs + ")" : string.Empty;

            return GetCommentPrefixLine() + $"Opening web site {url} in {mode} mode{argsPart}.";
        }

        /// <summary>
        /// Retrieve all possible target names for this recordable item.
        /// </summary>
        public override void GetBindableTargetNames(IList<string> targets)
        {
            targets.Add(BrowserArgsTarget);
            targets.Add(UrlTarget);
            targets.Add(BrowserNameTarget);

            targets.Add(IncognitoBindingTarget);
            targets.Add(ClearCacheBindingTarget);
            targets.Add(ClearCodeCacheBindingTarget);
            targets.Add(ClearServiceWorkerBindingTarget);
            targets.Add(ClearCookiesBindingTarget);
            targets.Add(KillExistingBindingTarget);
            targets.Add(InstrumentBrowserBindingTarget);
        }

        public override IValidationResult Validate()
        {
            var browserName = BrowserName.ToLowerInvariant();
            if (browserName == "edge" && Incognito)
            {
                const string incognitoWarning = "Incognito mode is not supported for ";

                ValidationResult validationResult = new ValidationResult();
                AppendValidationMessage(validationResult, MessageLevel.Warning, "OpenBrowser", incognitoWarning + browserName);
                return validationResult;
            }

            return ValidationResult.NoValidationErrors;
        }

        public GeneratedLinesResult BuildRecordItemLines(
            List<string[]> destinationList,
            CodeGenLanguage language,
            ICodeGenerationUtils utils)
        {
            var lines = new List<string[]>();
            var generatedLinesResult = utils.AddReportLineExplicit(
                this,
                StringTools.MakeStringLiteral("Website", language),
                null);
            var url = utils.MakeConstantOrVarExpr(
                this,
                UrlTarget,
                StringTools.MakeStringLiteral(Url, language));
            var maximized = StringTools.MakeBoolLiteral(Maximized, language);
            var incognito = utils.MakeConstantOrVarExpr(
                this,
                IncognitoBindingTarget,
                "Boolean.Parse({0})",
                StringTools.MakeBoolLiteral(Incognito, language));
            var clearCache = utils.MakeConstantOrVarExpr(
                this,
                ClearCacheBindingTarget,
                "Boolean.Parse({0})",
                StringTools.MakeBoolLiteral(ClearCache, language));
            var clearCodeCache = utils.MakeConstantOrVarExpr(
                this,
                ClearCodeCacheBindingTarget,
                "Boolean.Parse({0})",
                StringTools.MakeBoolLiteral(ClearCodeCache, language));
            var clearServiceWorker = utils.MakeConstantOrVarExpr(
                this,
                ClearServiceWorkerBindingTarget,
                "Boolean.Parse({0})",
                StringTools.MakeBoolLiteral(ClearServiceWorker, language));
            var clearCookies = utils.MakeConstantOrVarExpr(
                this,
                ClearCookiesBindingTarget,
                "Boolean.Parse({0})",
                StringTools.MakeBoolLiteral(ClearCookies, language));
            var killExisting = utils.MakeConstantOrVarExpr(
                this,
                KillExistingBindingTarget,
                "Boolean.Parse({0})",
                StringTools.MakeBoolLiteral(KillExisting, language));
            var instrument = utils.MakeConstantOrVarExpr(
                this,
                InstrumentBrowserBindingTarget,
                "Boolean.Parse({0})",
                StringTools.MakeBoolLiteral(Instrument, language));
            var browserArgs  = utils.MakeConstantOrVarExpr(
                this, 
                BrowserArgsTarget,
                StringTools.MakeStringLiteral(BrowserArgs, language));
            var browserName = utils.MakeConstantOrVarExpr(
                this,
                BrowserNameTarget,
                StringTools.MakeStringLiteral(BrowserName, language));
            lines.Add(
                new[]
                {
                    "Host.Current",
                    "OpenBrowser",
                    utils.MakeArgumentsExpr(
                        url,
                        browserName,
                        browserArgs,
                        killExisting,
                        maximized,
                        clearCache,
                        clearCodeCache,
                        clearServiceWorker,
                        incognito,
                        clearCookies,
                        instrument)
                });
            return GeneratedLinesResult.AutoAppendCodeLines(
                generatedLinesResult,
                lines,
                false);
        }

        public Control CreateEditorControl(
            string fieldName,
            ListViewItem.ListViewSubItem subItem,
            IEditorControlFactory controlFactory,
            out bool isDefaultControl,
            ExtendedCreateControlArgs args)
        {
            isDefaultControl = false;

            switch (fieldName)
            {
                case UrlFieldName:
                {
                    isDefaultControl = true;
                    var boundVariable = GetBoundVariableName(UrlTarget);
                    return controlFactory.CreateEditComboBox(
                        Url,
                        boundVariable,
                        subItem.Bounds,
                        null,
                        true,
                        false);
                }
                case BrowserFieldName:
                {
                    var browserList = new List<string>
                    {
                        "IE",
                        "Firefox",
                        "Chrome",
                        "Chromium",
                        "Edge",
                        "EdgeChromium"
                    };

                    if (!Browser.IsEdgeInstalled())
                    {
                        browserList.Remove("Edge");
                    }

                    var boundVariable = GetBoundVariableName(BrowserNameTarget);
                    return controlFactory.CreateEditComboBox(
                        BrowserName,
                        boundVariable,
                        subItem.Bounds,
                        browserList.ToArray(),
                        true,
                        false);
                }
                case MaximizedFieldName:
                    return controlFactory.CreateEditComboBox(
                        Maximized.ToString(), null, subItem.Bounds, new[] { "True", "False" }, false, true);
             default:
                    return null;
            }
        }

        public RecordItemCells FillRecordItem(ListViewItem owner, System.Drawing.Color variableColor)
        {
            var result = new RecordItemCells();
            result.FreeCell0 = RecordItemHelpers.CreateSubItem(owner, UrlFieldName, Url, UrlTarget, this, variableColor);
            result.FreeCell1 = RecordItemHelpers.CreateSubItem(owner, BrowserFieldName, BrowserName, BrowserNameTarget, this, variableColor);
            result.FreeCell2 = RecordItemHelpers.CreateSubItem(owner, MaximizedFieldName, Maximized.ToString(), string.Empty, this, variableColor);
            return result;
        }

        public bool UpdateValuesFromEditorControl(string fieldName, string editorText, object selectedItem, CaseInsensitiveString selectedVariable)
        {
            switch (fieldName)
            {
                case UrlFieldName:
                    RecordItemHelpers.UpdateRecordItemProperty<OpenWebsiteRecordItem, string>(this, editorText, UrlTarget, selectedVariable, (o, v) => o.Url = v);
                    break;

                case BrowserFieldName:
                    RecordItemHelpers.UpdateRecordItemProperty<OpenWebsiteRecordItem, string>(this, editorText, BrowserNameTarget, selectedVariable, (o, v) => o.BrowserName = v);
                    break;

                case MaximizedFieldName:
                    RecordItemHelpers.UpdateRecordItemProperty<OpenWebsiteRecordItem, bool>(this, editorText, null, selectedVariable, (o, v) => o.Maximized = v);
                    break;

                default:
                    return false;
            }

            return true;
        }

        public Core.Controls.ColumnHeaders GetColumnHeaders()
        {
            return new Core.Controls.ColumnHeaders("URL", "Browser", "Maximized");
        }

        internal override Libs.LongHash AppendChangeStateHash(Libs.LongHash hash)
        {
            return base.AppendChangeStateHash(hash).Add(BrowserName).Add(BrowserArgs).Add(Maximized).Add(Incognito).Add(ClearCache).Add(ClearCodeCache).Add(ClearServiceWorker).Add(ClearCookies).Add(KillExisting).Add(Instrument)
                .Add(Url);
        }

        #endregion Methods

        #region Helpers

        private void Initialize(string url, string browserName, string browserArgs, bool maximized, bool incognito, bool clearcache, bool clearcodecache, bool clearserviceworker, bool clearcookies, bool killexisting, bool instrument)
        {
            Url = url;
            BrowserName = browserName;
            Maximized = maximized;
            BrowserArgs = browserArgs;
            Incognito = incognito;
            ClearCache = clearcache;
            ClearCodeCache = clearcodecache;
            ClearServiceWorker = clearserviceworker;
            ClearCookies = clearcookies;
            KillExisting = killexisting;
            Instrument = instrument;
        }
        #endregion Helpers
    }
}
