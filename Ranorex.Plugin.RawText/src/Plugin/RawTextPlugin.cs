/*
 * Publishes text that the GDI capture finds in whitelisted win32 windows as rawtext, rawimage and
 * rawtextblock flavor elements. RawTextPlugin registers the capabilities, the flavor, the rule and
 * the settings, and its Initialize loads the whitelist. RawTextFlavor is a singleton that holds
 * the whitelist: class-name regexes, process-name regexes and window handles. Each time Instance
 * is read, it reloads the whitelist if the configured whitelist node's hash has changed. For each
 * win32 source element, RawTextRule checks the whitelist and captures the rectangles. It adds one
 * RawTextFlavorElement per rectangle, then one RawTextBlockFlavorElement that joins all of them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Core.WinApi;
using Ranorex.Libs.Xml;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Read-only element for one captured TextRect inside its win32 container. Every attribute
	/// comes from textRect. Setting attributes and invoking actions throw NotImplementedException.
	/// </summary>
	internal sealed class RawTextFlavorElement : global::Ranorex.Core.FlavorElement
	{
		readonly global::Ranorex.Plugin.Win32FlavorElement container;
		readonly global::Ranorex.Plugin.RawText.TextRect textRect;

		public RawTextFlavorElement(global::Ranorex.Plugin.Win32FlavorElement container, global::Ranorex.Plugin.RawText.TextRect textRect)
			: base("rawtext")
		{
			this.container = container;
			this.textRect = textRect;
		}

		/// <summary>
		/// Names are matched exactly and case-sensitively, so any other name returns null. The
		/// three selection attributes are always null for this element.
		/// </summary>
		public override object GetAttributeValue(Element element, string name)
		{
			switch(name)
			{
				case "rawtext":
				case "caption": return textRect.Text;
				case "column": return textRect.Column;
				case "row": return textRect.Row;
				case "selectedtext": return null;
				case "selectionstart": return null;
				case "selectionlength": return null;
				case "textcolor":
					// First byte is alpha, we only take RGB
					int color = textRect.TextColor;
					// Builds #RRGGBB with red from the lowest byte, green from the next byte and
					// blue from the third byte. For example, 0x00FF8040 gives red 0x40, green 0x80
					// and blue 0xFF, which formats as "#4080FF".
					return string.Format("#{0:X02}{1:X02}{2:X02}", color & 0xff, ((color >> 8) & 0xff), ((color >> 16) & 0xff));
				case "fontname": return textRect.FontName;
				case "fontsize": return textRect.FontSize;
				case "fontstyle": return textRect.FontStyle;
				case "origin": return textRect.Origin;
				case "id": return textRect.ImageId;
			}

			return null;
		}

		/// <summary>
		/// Has no children: returns an empty lineage with refine mode None.
		/// </summary>
		public override global::System.Collections.Generic.LinkedList<global::Ranorex.Core.FlavorElement> GetChildLineageFromPoint(global::System.Drawing.Point screenLocation, out global::Ranorex.Core.FindRefineMode refineMode)
		{
			refineMode = global::Ranorex.Core.FindRefineMode.None;
			return new global::System.Collections.Generic.LinkedList<global::Ranorex.Core.FlavorElement>();
		}

		public override global::System.Drawing.Rectangle ElementRectangle
		{
			// Bounds are copied unchanged from the captured rectangle, and IsClientRectangle below
			// reports them as client coordinates.
			get { return new global::System.Drawing.Rectangle(textRect.X, textRect.Y, textRect.Width, textRect.Height); }
		}

		public override bool Enabled { get { return true; } }

		public override bool HasFocus { get { return false; } }

		public override bool EnsureVisible() { return false; }

		public override bool IsClientRectangle { get { return true; } }

		public override void Focus() { }

		/// <summary>
		/// One class serves two capabilities. A null ImageId gives the rawtext capability with role
		/// Unknown. Any other ImageId gives rawimage with role Picture, matching the "id" attribute
		/// that the RawImage capability declares.
		/// </summary>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			if (textRect.ImageId == null)
			{
				role = global::Ranorex.Core.Role.Unknown;
				capabilities = new[] { "rawtext" };
				preferredCap = "rawtext";
				return;
			}

			role = global::Ranorex.Core.Role.Picture;
			capabilities = new[] { "rawimage" };
			preferredCap = "rawimage";
		}

		public override object InvokeAction(Element element, string name, object[] args)
		{
			throw new NotImplementedException();
		}

		public override void SetAttributeValue(Element element, string name, object value)
		{
			throw new NotImplementedException();
		}

		protected override object[] GetRuntimeTokenValues()
		{
			// The token values are window handle, text, column and row. Two rectangles in one
			// window with equal text, column and row therefore produce identical values.
			return new object[] { container.Handle, textRect.Text, textRect.Column, textRect.Row };
		}

		public override bool Valid { get { return true; } }

		public override bool Visible { get { return true; } }
	}

	/// <summary>
	/// Element for the whole text of one captured window, with the union rectangle and the joined
	/// text computed by RawTextRule. Unlike RawTextFlavorElement, it reports an empty selection
	/// (empty string, start -1, length 0) rather than nulls.
	/// </summary>
	internal sealed class RawTextBlockFlavorElement : global::Ranorex.Core.FlavorElement
	{
		readonly global::Ranorex.Plugin.Win32FlavorElement container;
		readonly string text;
		global::System.Drawing.Rectangle boundRect;

		public RawTextBlockFlavorElement(global::Ranorex.Plugin.Win32FlavorElement container, global::System.Drawing.Rectangle boundRect, string text)
			: base("rawtext")
		{
			this.container = container;
			this.boundRect = boundRect;
			this.text = text;
		}

		public override object GetAttributeValue(Element element, string name)
		{
			switch (name)
			{
				case "rawtext":
				case "caption": return text;
				case "selectedtext": return string.Empty;
				case "selectionstart": return -1;
				case "selectionlength": return 0;
			}

			return null;
		}

		public override global::System.Collections.Generic.LinkedList<global::Ranorex.Core.FlavorElement> GetChildLineageFromPoint(global::System.Drawing.Point screenLocation, out global::Ranorex.Core.FindRefineMode refineMode)
		{
			refineMode = global::Ranorex.Core.FindRefineMode.None;
			return new global::System.Collections.Generic.LinkedList<global::Ranorex.Core.FlavorElement>();
		}

		public override global::System.Drawing.Rectangle ElementRectangle
		{
			get { return new global::System.Drawing.Rectangle(boundRect.X, boundRect.Y, boundRect.Width, boundRect.Height); }
		}

		public override bool Enabled { get { return true; } }

		public override bool HasFocus { get { return false; } }

		public override bool EnsureVisible() { return false; }

		public override bool IsClientRectangle { get { return true; } }

		public override void Focus() { }

		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			// Always role Text with only the rawtextblock capability, whatever the text holds.
			role = global::Ranorex.Core.Role.Text;
			capabilities = new[] { "rawtextblock" };
			preferredCap = "rawtextblock";
		}

		public override object InvokeAction(Element element, string name, object[] args)
		{
			throw new NotImplementedException();
		}

		public override void SetAttributeValue(Element element, string name, object value)
		{
			throw new NotImplementedException();
		}

		protected override object[] GetRuntimeTokenValues()
		{
			// The token is only the window handle plus the joined text, since the block has no row
			// or column.
			return new object[] { container.Handle, text };
		}

		public override bool Valid { get { return true; } }

		public override bool Visible { get { return true; } }
	}

    /// <summary>
    /// Three boolean plugin settings stored in Configuration.Current under fixed ids. Parameters
    /// builds a fresh array on each read, with defaults ANSI true, GDI+ false and
    /// text-in-comparison false.
    /// </summary>
    public static class RawTextConfiguration
	{
		const string CaptureAnsiTextId = "plugin.rawtext.captureansi";
		const string CaptureGdiPlusTextId = "plugin.rawtext.capturegdiplus";
		const string IncludeTextInRectComparisonId = "plugin.rawtext.includetextinrectcomparison";

		public static IList<CustomConfigurationParam> Parameters
		{
			get
			{
				return new CustomConfigurationParam[] {
					new CustomConfigurationParam(CaptureAnsiTextId, "Capture ANSI text", RawTextPlugin.TheDisplayName, "Determines if ANSI text should be captured", true),
					new CustomConfigurationParam(CaptureGdiPlusTextId, "Capture GDI+ text", RawTextPlugin.TheDisplayName, "Determines if GdiPlus text should be captured", false),
					new CustomConfigurationParam(IncludeTextInRectComparisonId, "Include text in rectangle filter", RawTextPlugin.TheDisplayName, "Determines if the text should be taken into account when comparing captured rectangles", false)
			};
			}
		}

		internal static bool CaptureAnsiText
		{
			// Reads the current configuration on every access; nothing is cached here.
			get { return Configuration.Current.Get<bool>(CaptureAnsiTextId); }
			set { Configuration.Current[CaptureAnsiTextId] = value; }
		}

		internal static bool CaptureGdiPlusText
		{
			get { return Configuration.Current.Get<bool>(CaptureGdiPlusTextId); }
			set { Configuration.Current[CaptureGdiPlusTextId] = value; }
		}

		internal static bool IncludeTextInRectComparison
		{
			get { return Configuration.Current.Get<bool>(IncludeTextInRectComparisonId); }
			set { Configuration.Current[IncludeTextInRectComparisonId] = value; }
		}
	}

	/// <summary>
    /// This is a plugin for capturing raw GDI text.
	/// </summary>
	public sealed class RawTextPlugin : FlavorPlugin
	{
		/// <summary>
		/// Custom display name for resources
		/// </summary>
		internal const string TheDisplayName = "RawText";

		/// <summary>
		/// Creates a new instance of this plugin.
		/// </summary>
		public RawTextPlugin()
			:
            base(TheDisplayName, "This is a plugin for capturing raw GDI text.", "http://www.vendor.example",
				new Capability[]
				{
					new Capability(
                        /* capability id */ TheDisplayName, // rawtext
                        /* capability display name */ TheDisplayName, // RawText
                        /* capability description */ "Raw text drawn by the GDI API.",
						/* capability image id */ ((Capability)Role.Text).Icon,
						/* active */ false,
						/* actions */ new ActionDescriptor[] {},
						/* attributes */ new AttributeDescriptor[]
						{
							new AttributeDescriptor("RawText", "The captured raw text.", typeof(string), 130, true, int.MaxValue),
							new AttributeDescriptor("Column", "The inferred text column.", typeof(int), 120, true, int.MaxValue),
							new AttributeDescriptor("Row", "The inferred text row.", typeof(int), 120, true, int.MaxValue),
							new AttributeDescriptor("TextColor", "The text foreground color.", typeof(string), 0, true, int.MaxValue),
							new AttributeDescriptor("FontName", "The font name.", typeof(string), 0, true, int.MaxValue),
							new AttributeDescriptor("FontSize", "The font size in logical units.", typeof(int), 0, true, int.MaxValue),
							new AttributeDescriptor("FontStyle", "The font style.", typeof(string), 0, true, int.MaxValue),
							new AttributeDescriptor("Origin", "The origin of the captured text.", typeof(string), 0, true, int.MaxValue)
						/* preview provider name */
						}, null, /*role*/ "rawtext"),
					new Capability(
                        /* capability id */ "RawImage",
                        /* capability display name */ "RawImage",
                        /* capability description */ "Raw image data drawn by the GDI API.",
						/* capability image id */ ((Capability)Role.Picture).Icon,
						/* active */ false,
						/* actions */ new ActionDescriptor[] {},
						/* attributes */ new AttributeDescriptor[]
						{
							new AttributeDescriptor("Id", "The generated image id.", typeof(string), 100, true, int.MaxValue),
							new AttributeDescriptor("Origin", "The origin of the captured image.", typeof(string), 0, true, int.MaxValue)
						/* preview provider name */
						}, "id", /*role*/ null),
					new Capability(
                        /* capability id */ "RawTextBlock",
                        /* capability display name */ "RawTextBlock",
                        /* capability description */ "Raw text block drawn by the GDI API.",
						/* capability image id */ ((Capability)Role.Text).Icon,
						/* active */ false,
						/* actions */ new ActionDescriptor[] {},
						/* attributes */ new AttributeDescriptor[]
						{
							new AttributeDescriptor("RawText", "The captured raw text.", typeof(string), 130, true, int.MaxValue)
						/* preview provider name */
						}, null, /*role*/ "rawtext")
				},
				new Flavor[]
				{
					RawTextFlavor.Instance
				},
				new LineageGlueRule[]
				{
					new RawTextRule()
				}, new KeyValuePair<string, Type>[]
				{
					new KeyValuePair<string, Type>("rawtext", typeof(global::Ranorex.RawText)),
					new KeyValuePair<string, Type>("rawimage", typeof(global::Ranorex.RawImage)),
					new KeyValuePair<string, Type>("rawtextblock", typeof(global::Ranorex.RawTextBlock))
				}, RawTextConfiguration.Parameters)
		{
		}

		/// <summary>
		/// Initializes and configures this adapter.
		/// </summary>
		/// <remarks>
		/// This method will be called prior to any execution of your adapter.
		/// It will not be called again during the current execution.
		/// </remarks>
		public override void Initialize()
		{
			// The base initialization runs first. The whitelist is then loaded without clearing.
			// Reading Instance may already have reloaded it through the hash check, but the regex
			// sets ignore duplicates, so entries are not doubled.
			base.Initialize();
			RawTextFlavor.Instance.UpdateFromConfig(false);
		}
	}

    /// <summary>
    /// The RawText flavor.
    /// </summary>
    public sealed class RawTextFlavor : Flavor
    {

        /// <summary>
        /// Declared before updateNeeded so that instance already exists when the watcher's delegate
        /// later calls UpdateFromConfig on it.
        /// </summary>
        private static readonly RawTextFlavor instance = new RawTextFlavor();
        /// <summary>
        /// Watches the hash of the whitelist XmlNode. When that hash changes, the whitelist is
        /// cleared and reloaded. The check runs on every read of Instance.
        /// </summary>
        private static readonly HashWatcher updateNeeded = new HashWatcher(
            () => Configuration.Current.Get<XmlNode>("plugins.rawtext.whitelist"),
            delegate { instance.UpdateFromConfig(true); }
            );

        RawTextFlavor()
            : base("rawtext", "Represents raw captured GDI text", "win32")
        {
            // RegexEqualityComparer makes two regexes with the same pattern and options one entry,
            // whether or not they are compiled.
            ProcessNames = new HashSet<Regex>(new RegexEqualityComparer());
            ClassNames = new HashSet<Regex>(new RegexEqualityComparer());
            WindowHandles = new HashSet<IntPtr>();
        }

        /// <summary>
        /// Singleton instance of this class.
        /// </summary>
        public static RawTextFlavor Instance { get { updateNeeded.Check(); return instance; } }

        /// <summary>
        /// Collection of process names for which to enable search for GDI text.
        /// </summary>
        public ICollection<Regex> ProcessNames { get; private set; }
        /// <summary>
        /// Collection of window class names for which to enable search for GDI text.
        /// </summary>
        public ICollection<Regex> ClassNames { get; private set; }

        /// <summary>
        /// Collection of window handles for which to enable search for GDI text.
        /// </summary>
        public ICollection<IntPtr> WindowHandles { get; private set; }

        /// <summary>
        /// Updates configuration parameters from the current configuration state.
        /// </summary>
        public void UpdateFromConfig()
        {
            // The public overload always clears first, so the sets end up holding exactly the
            // configured entries.
            UpdateFromConfig(true);
        }

        /// <summary>
        /// Saves the current configuration the current configuration, possibly persisting them to the user settings file.
        /// </summary>
        public void SaveToConfig()
        {
            SaveToConfig(true);
        }

        /// <summary>
        /// Saves the current configuration the current configuration, possibly persisting them to the user settings file.
        /// </summary>
        /// <param name="writeToUserSettings">whether to write the values to the user settings file</param>
        /// <param name="ensureDirtyFlag">whether the value write is forced by causing a change event</param>
        public void SaveToConfig(bool writeToUserSettings, bool ensureDirtyFlag = false )
        {
            // Writes process patterns first, then class patterns, each as an include element with
            // type and name. WindowHandles are not written, so handles exist only in memory.
            var config = new XmlNode("rawtextconfig");
            foreach (Regex value in ProcessNames)
            {
                var include = config.AddElement("include");
                include["type"] = "process";
                // Only the pattern text is stored. Options are lost, and UpdateFromConfig
                // recreates each regex with only RegexOptions.Compiled.
                include["name"] = value.ToString();
            }

            foreach (Regex value in ClassNames)
            {
                var include = config.AddElement("include");
                include["type"] = "class";
                include["name"] = value.ToString();
            }

	            // Storing an empty rawtextconfig first makes the following assignment a change
	            // even when config equals the stored whitelist.
	            if (ensureDirtyFlag) {
		            Configuration.Current["plugins.rawtext.whitelist"] = new XmlNode("rawtextconfig");
	            }
	            Configuration.Current["plugins.rawtext.whitelist"] = config;
            
            // Persists to the user settings file only when asked; otherwise the change stays in
            // the current configuration.
            if (writeToUserSettings) 
            {
                Configuration.Current.TrySaveToUserSettings();
            }
        }

        /// <summary>
        /// With clear false, entries are added to the existing sets. Includes lacking a type or
        /// name attribute are skipped. An unknown type throws after earlier entries were already
        /// added, and a malformed pattern makes the Regex constructor throw ArgumentException.
        /// </summary>
        internal void UpdateFromConfig(bool clear)
        {
            if (clear)
            {
                ProcessNames.Clear();
                ClassNames.Clear();
            }

            var whiteList = Configuration.Current.Get<XmlNode>("plugins.rawtext.whitelist");
            foreach (var include in whiteList.GetChildren("include"))
            {
                if (!include.HasAttribute("type") || !include.HasAttribute("name"))
                {
                    continue;
                }

                string type = include["type"];
                string nameRegex = include["name"];

                if (
                    type == "process")
                {
                    ProcessNames.Add(new Regex(nameRegex, RegexOptions.Compiled));
                }
                else if (type == "class")
                {
                    ClassNames.Add(new Regex(nameRegex, RegexOptions.Compiled));
                }
                else
                {
                    throw new RanorexException("Unknown type value '" + type + "' in <include> tag.");
                }
            }
        }

        /// <summary>
        /// Runs an action when the hash of a watched value changes. oldHash starts at 0, so the
        /// first Check runs the action unless the value's hash happens to be 0.
        /// </summary>
        private sealed class HashWatcher
        {
            private readonly Func<object> get;
            private readonly Action action;
            private long oldHash;

            public HashWatcher(Func<object> get, Action action)
            {
                this.action = action;
                this.get = get;
            }

            public void Check()
            {
                long newHash = get().GetHashCode();
                // Only the hash is compared, so a new value that has the same hash does not
                // trigger the action.
                if (oldHash != newHash)
                {
                    oldHash = newHash;
                    action();
                }
            }
        }

        /// <summary>
        /// Equality uses the pattern text plus the options with the Compiled bit masked out. For
        /// example, new Regex("a") equals new Regex("a", RegexOptions.Compiled).
        /// </summary>
        private sealed class RegexEqualityComparer : IEqualityComparer<Regex>
        {
            const RegexOptions BehaviorMask = ~RegexOptions.Compiled;

            public bool Equals(Regex x, Regex y)
            {
                return x?.ToString() == y?.ToString()
                    && (int)(x.Options & BehaviorMask) == (int)(y.Options & BehaviorMask);
            }

            public int GetHashCode(Regex obj)
            {
                if (obj == null) return 0;
                // Hashes the pattern alone, which stays consistent with Equals because equal
                // regexes share their pattern.
                return obj.ToString().GetHashCode();
            }
        }
    }

    /// <summary>
    /// RawTextRule creates RawText FlavorElements for win32 windows and controls.
    /// </summary>
    public sealed class RawTextRule : LineageGlueRule
    {
        static readonly NLog.Logger log = LoggerFactory.Get();

        /// <summary>
        /// Creates a new instance of this rule.
        /// </summary>
        public RawTextRule()
            : base("rawtext_items",
            "Creates raw text items for win32 windows and controls.", "win32", "win32", /*action*/ 0,
                new[] { "win32_child_windows" }, new[] { "msaa_window", WinFormsConstants.FlavorName })
        {

        }

        /// <inheritdoc/>
        public override void Execute(GlueRuleExecutionState state)
        {
            // Converts the source flavor element to its equivalent win32 element; AddFlavorElement
            // handles a null result.
            AddFlavorElement(state, state.SourceFlavorElement.AsEquivalentWin32FlavorElement());
        }

        /// <summary>
        /// Shared entry point that adds the capture results as child elements of the state. It does
        /// nothing for a null window or a source element with the role "host".
        /// </summary>
        internal static void AddFlavorElement(GlueRuleExecutionState state, Win32FlavorElement wfe)
        {
            if (wfe == null || state.SourceElement.Role.Name == "host")
                return;

            // A window qualifies if any regex matches its class or process, or its handle is
            // listed. IsMatch is unanchored, so a class pattern "Edit" also matches "RichEdit20W".
            if (!RawTextFlavor.Instance.ClassNames.Match(wfe.ClassName) &&
                !RawTextFlavor.Instance.ProcessNames.Match(wfe.ProcessName) &&
                !RawTextFlavor.Instance.WindowHandles.Contains(wfe.Handle))
                return;

            try
            {
                TechnologyLimitation technologyLimitation;
                // The capture may report a technology limitation. It is attached to the source
                // element even when rectangles are returned.
                var rects = RawText.CaptureText.CaptureRawText(wfe.Handle,
                out technologyLimitation);
                if (technologyLimitation != null)
                    state.SourceElement.Limitations.Add(technologyLimitation);

                // Without this early return, GetUnionBounds would yield null and unionRect.Value
                // would throw InvalidOperationException.
                if (rects.Count == 0)
                    return;

                // Non-UI-origin rectangles are added before UI-origin ones, so the children are
                // grouped by origin in that order.
                foreach (var textRectangle in rects.Where(r => r.Origin != Core.Capture.CaptureOrigin.Ui))
                {
                    state.AddElement(new RawTextFlavorElement(wfe, textRectangle));
                }

                foreach (var imageRectangle in rects.Where(r => r.Origin == Core.Capture.CaptureOrigin.Ui))
                {
                    state.AddElement(new RawTextFlavorElement(wfe, imageRectangle));
                }

                // Sorts the list in place by ascending Y, after the per-rectangle elements were
                // added, so their order is unaffected. GetUnionText needs equal-Y rectangles to be
                // adjacent. Since List.Sort is not stable, order within one row is not guaranteed.
                rects.Sort((a, b) => a.Y - b.Y);
                var unionRect = GetUnionBounds(rects);
                var unionText = GetUnionText(rects);
                state.AddElement(new RawTextBlockFlavorElement(wfe, unionRect.Value, unionText));
            }
            catch (RanorexException ex)
            {
                // Only RanorexException is caught and logged as a warning. Elements added before
                // the failure remain in the state.
                log.Warn("RawTextRule failed with: " + ex);
            }
        }

        /// <summary>
        /// Folds the rectangles starting from null, so the first rectangle becomes the bound and
        /// each later one is merged with Rectangle.Union. For example, (0,0,10,10) and (20,5,10,10)
        /// give (0,0,30,15). An empty input returns null.
        /// </summary>
        static Rectangle? GetUnionBounds(IEnumerable<RawText.TextRect> textRectangles)
        {
            return textRectangles.Select(
                textRectangle => new Rectangle(textRectangle.X, textRectangle.Y, textRectangle.Width, textRectangle.Height))
                .Aggregate((Rectangle?) null,
                (bound, rectangle) => bound == null ? rectangle : Rectangle.Union(bound.Value, rectangle));
        }

        /// <summary>
        /// Joins texts in input order with no leading separator. A tab goes between neighbours with
        /// equal Y, and "\n\r" goes between neighbours on different rows. For example, "A" at Y 10,
        /// "B" at Y 10 and "C" at Y 30 give "A\tB\n\rC". One StringBuilder is carried through every
        /// step, and only the previous rectangle changes.
        /// </summary>
        static string GetUnionText(IEnumerable<RawText.TextRect> textRectangles)
        {
            return textRectangles
                .Aggregate(new { Previous = (RawText.TextRect)null, Text = new StringBuilder() },
                    (state, rect) =>
                    {
                        string seperator = state.Previous == null
                            ? string.Empty
                            : (state.Previous.Y == rect.Y ? "\t" : "\n\r");

                        state.Text.Append(seperator);
                        state.Text.Append(rect.Text);
                        return new { Previous = rect, Text = state.Text };
                    }, state => state.Text.ToString());
        }
    }

    static class RegexExtensions
    {
        /// <summary>
        /// Returns false for a null value or an empty collection; otherwise returns true at the
        /// first regex that matches anywhere in the value.
        /// </summary>
        public static bool Match(this IEnumerable<Regex> regexs, string value)
        {
            if (value == null)
                return false;

            foreach (var regex in regexs)
            {
                if (regex.IsMatch(value))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
