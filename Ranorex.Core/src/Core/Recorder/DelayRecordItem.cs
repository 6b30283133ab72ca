using System;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Recorder;

/// <summary>
/// Abstract class providing a common base for all delay recording items.
/// </summary>
public abstract class DelayRecordItem : RecordItem, IUseDefaultLogging {
    /// <summary>
    /// Gets the default message (that is written into the code editor
    /// when the delay item is recorded). This will either be a
    /// <see cref="DelayRecordItem"/> or an <see cref="IdleRecordItem"/>.
    /// </summary>
    /// <returns>A default message.</returns>
    public abstract string GetDefaultMessage();

    internal DelayRecordItem(XmlNode node, RecordTable owner) : base(node, owner) {
        this.duration = CheckDuration(
            node.Get<Duration>("duration", Duration.Zero));

        this.useDefaultLogging = node.Get<bool?>("useDefaultLogging", null);
    }

    /// <summary>
    /// Constructs a new <see cref="DelayRecordItem"/> by copying another.
    /// </summary>
    /// <param name="delayRecordItem">Source <see cref="DelayRecordItem"/>
    /// to copy.</param>
    protected DelayRecordItem(DelayRecordItem delayRecordItem) : base(delayRecordItem) {
        duration = delayRecordItem.duration;
        useDefaultLogging = delayRecordItem.useDefaultLogging;
    }

    /// <summary>
    /// Constructor to create a new instance.
    /// </summary>
    /// <param name="duration">Amount of time the delay should last.</param>
    /// <param name="comment">Comment to associate with the delay record item.</param>
    /// <param name="owner">Parent <see cref="RecordTable"/> for this instance.</param>
    protected DelayRecordItem(Duration duration, string comment,
        RecordTable owner)
        : base(comment, owner) {
        this.duration = CheckDuration(duration);
    }

    /// <summary>
    /// Gets or sets a specific duration to associate with the record
    /// item. Default value is <see cref="Duration.Zero"/>.
    /// </summary>
    [System.ComponentModel.Description("The amount of time the entire action takes to execute, including wait time before the next action starts. Does not influence how fast the action itself is performed in the AUT. Example: For a Mouse click action with 10s duration, the click performs in a few ms, but Ranorex Studio then waits the full 10s before it executes the next action, effectively adding a delay. 0ms performs the action and then immediately starts the next action (may cause issues if the AUT isn't highly responsive). Duration does NOT include the effective timeout value of a repository item linked to the action.")]
    public virtual Duration Duration {
        get { return duration; }
        set {
            duration = CheckDuration(value);

            // Explicitly not calling Modified() - here, so page isn't marked
            // as modified when value is same as new value.
        }
    }

    /// <summary />
    [System.ComponentModel.DisplayName("Use logging")]
    [System.ComponentModel.Description("Sets whether the action will be logged to the report. Set to 'True' or 'False' to enable or disable logging for this specific action. Set to 'Default' to inherit the value from the setting 'Use item logging by default' under Settings > Recorder defaults.")]
    [System.ComponentModel.TypeConverter(typeof(NullableBoolTypeConverter))]
    public bool? UseDefaultLogging { get { return useDefaultLogging; } set { useDefaultLogging = value; } }

    /// <summary />
    public override XmlNode CreateXmlNode(XmlNode parent, bool withBlobs) {
        XmlNode node = base.CreateXmlNode(parent, withBlobs);
        node.Name = "delayitem";
        if (Duration != Duration.Zero) {
            node.Set("duration", Duration);
        }

        if (UseDefaultLogging.HasValue) {
            node["useDefaultLogging"] = ValueConverter.ToString(UseDefaultLogging.Value);
        }

        return node;
    }

    /// <summary />
    public override string ToString() {
        return string.Format("(DELAY)  Dur:{0}", Duration);
    }

    internal override Libs.LongHash AppendChangeStateHash(Libs.LongHash hash) {
        base.AppendChangeStateHash(hash).Add(Duration);
        if (UseDefaultLogging.HasValue) { // don't change the hash if value is not actually set
            hash.Add(UseDefaultLogging.Value);
        }
        return hash;
    }

    private Duration duration;
    private bool? useDefaultLogging;

    internal bool TrySetDuration(string editorText) {
        Duration val;
        // We only try to workaround our internal Duration parsing
        if (Duration.TryParse(editorText, out val)) {
            Unbind(ExplicitDelayRecordItem.DurationTarget);
            Duration = val;
            return true;
        }
        return false;
    }

    private static Duration CheckDuration(Duration duration) {
        if (duration < Duration.Zero)
            throw new ArgumentOutOfRangeException("duration", @"must not be negative.");

        return (duration ?? Duration.Zero);
    }
}
