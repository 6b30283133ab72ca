using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using JetBrains.Annotations;
using Ranorex.Common.Data;
using Ranorex.Common.Extensions;
using Ranorex.Core.Utils.Help;
using Ranorex.Libs.Xml;

namespace Ranorex.Core;

/// <summary>
/// Represents a limitation of a <see cref="T:Ranorex.Core.Technology" />/<see cref="T:Ranorex.Core.Adapter" />.
/// </summary>
[Serializable]
[TypeConverter( typeof( ExpandableObjectConverter ) )]
public sealed class TechnologyLimitation
{
  // items that are logged once per report
  private static readonly Common.Threading.Locked<HashSet<string>> alreadyReportedLimitations
    = Common.Threading.Locked.From( new HashSet<string>() );

  // All reported limitations
  // This list is not reset on new report.
  private static readonly HashSet<TechnologyLimitation> reportedLimitations = new();

  internal static readonly string ShowInProgressDialogParameter = "showInProgressDialog";
  internal static readonly string XML_NODE_NAME = "limitation";

  internal static IEnumerable<TechnologyLimitation> ReportedLimitations => new List<TechnologyLimitation>( reportedLimitations );

  /// <summary>
  /// Initializes a new <see cref="TechnologyLimitation"/> instance.
  /// Will be removed with version 8.
  /// </summary>
  /// <param name="id">The unique id of the limitation. It can only be added to the report once per project.</param>
  /// <param name="technology">The concerned technology.</param>
  /// <param name="message">The message describing the limitation.</param>
  /// <param name="helpUrl">A url to an online ressource for further reading about the limitation.</param>
  /// <exception cref="ArgumentNullException">If one of the mandatory parameters is null.</exception>
  /// <exception cref="ArgumentException">If one of the mandatory parameters is an empty string.</exception>
  [Obsolete( "Use TechnologyLimitation.Builder." )]
  public TechnologyLimitation( string id, string technology, string message, string helpUrl )
    : this( id, technology, message, helpUrl, LogToReportOption.Once ) {}

  /// <summary>
  /// Initializes a new <see cref="TechnologyLimitation"/> instance.
  /// Will be removed with version 8.
  /// </summary>
  /// <param name="id">The unique id of the limitation.</param>
  /// <param name="technology">The concerned technology.</param>
  /// <param name="message">The message to describe the limitation.</param>
  /// <param name="helpUrl">A url to an online ressource for further reading about the limitation.</param>
  /// <param name="logToReport">Indicates whether this limitation should be logged in the generated report and if that should be done once or always.</param>
  /// <exception cref="ArgumentNullException">If one of the mandatory parameters is null.</exception>
  /// <exception cref="ArgumentException">If one of the mandatory parameters is an empty string.</exception>
  [Obsolete( "Use TechnologyLimitation.Builder." )]
  public TechnologyLimitation( string id, string technology, string message, string helpUrl, LogToReportOption logToReport )
    : this(
        id,
        technology,
        message,
        wizardPageName: null,
        wizardProperties: null,
        helpUrl,
        logToReport ) {}

  /// <summary>
  /// Initializes a new <see cref="TechnologyLimitation"/> instance.
  /// Will be removed with version 8.
  /// </summary>
  /// <param name="id">The unique id of the limitation.</param>
  /// <param name="technology">The concerned technology.</param>
  /// <param name="message">The message to describe the limitation.</param>
  /// <param name="wizardPageName">The configuration wizard name providing a fix for this limitation.</param>
  /// <param name="wizardProperties">Dictionary with wizard properties (key, value pairs).</param>
  /// <param name="helpUrl">A url to an online ressource for further reading about the limitation.</param>
  /// <param name="logToReport">Indicates whether this limitation should be logged in the generated report and if that should be done once or always.</param>
  /// <exception cref="ArgumentNullException">If one of the mandatory parameters is null.</exception>
  /// <exception cref="ArgumentException">If one of the mandatory parameters is an empty string.</exception>
  [Obsolete( "Use TechnologyLimitation.Builder." )]
  public TechnologyLimitation(
    string id,
    string technology,
    string message,
    string wizardPageName,
    IDictionary<string, string> wizardProperties,
    string helpUrl,
    LogToReportOption logToReport )
    : this(
        id,
        technology,
        message,
        wizardPageName,
        wizardProperties,
        helpUrl,
        helpKeyword: null,
        logToReport,
        processName: null,
        processId: null ) {}

  internal TechnologyLimitation(
    string id,
    string technology,
    string message,
    string wizardPageName,
    IDictionary<string, string> wizardProperties,
    string helpUrl,
    HelpKeyword helpKeyword,
    LogToReportOption logToReport,
    string processName,
    int? processId
  ) {
    if ( id == null ) {
      throw new ArgumentNullException( nameof( id ) );
    }

    if ( id == string.Empty ) {
      throw new ArgumentException( nameof( id ) );
    }

    if ( technology == null ) {
      throw new ArgumentNullException( nameof( technology ) );
    }

    if ( technology == string.Empty ) {
      throw new ArgumentException( nameof( technology ) );
    }

    if ( message == null ) {
      throw new ArgumentNullException( nameof( message ) );
    }

    if ( message == string.Empty ) {
      throw new ArgumentException( nameof( message ) );
    }

    Name = id;
    Technology = technology;
    Message = message;
    WizardPageName = wizardPageName;
    WizardProperties = wizardProperties ?? new Dictionary<string, string>();
    HelpUrl = helpUrl;
    HelpKeyword = helpKeyword;
    LogToReport = logToReport;
    ProcessName = processName;
    ProcessId = processId;
  }

  internal TechnologyLimitation( XmlNode node )
    : this(
        node["name"],
        node["technology"],
        node.InnerText,
        wizardPageName: null,
        wizardProperties: null,
        node.Get<string>( "helpUrl", null ),
        HelpKeyword.FromAbsoluteUrl( node.Get<string>( "helpUrl", null ) ),
        LogToReportOption.Once,
        node.Get<string>( "processName", null ),
        node.Get<int?>( "processId", null ) ) {}

  /// <summary>
  /// Gets the name of the adapter/technology limitation.
  /// </summary>
  public string Name { get; }

  /// <summary>
  /// Gets the technology the limitation is related to.
  /// </summary>
  public string Technology { get; }

  /// <summary>
  /// Gets the message that describes the limitation.
  /// </summary>
  public string Message { get; }

  /// <summary>
  /// Gets a url to an online ressource for further reading about the limitation.
  /// </summary>
  [Obsolete( "Will be removed in next major version 8" )]
  public string HelpUrl { get; }

  /// <summary>
  /// Indicates whether this limitation should be logged in the generated report.
  /// </summary>
  public LogToReportOption LogToReport { get; }

  /// <summary>
  /// Creates a link to an online ressource for further reading about the limitation.
  /// </summary>
  [Obsolete( "Will be removed in next major version 8" )]
  public string HelpUrlAbsolute {
    get {
      string url = HelpUrl;

      if ( !string.IsNullOrEmpty( url ) && !url.Contains( "//" ) ) {
        url = "http://www.vendor-portal.example/support" + url;
      }

      return url;
    }
  }

  /// <summary>
  /// Gets the configuration wizard name able to fix the limitation.
  /// </summary>
  public string WizardPageName { get; }

  /// <summary>
  /// Gets the dictionary containing all configuation wizard information (key, value).
  /// </summary>
  public IDictionary<string, string> WizardProperties { get; }

  /// <summary>
  /// Get the name of the process the limitation applies to.
  /// </summary>
  internal string ProcessName { get; }

  /// <summary>
  /// Gets identifier of the process the limitation applies to.
  /// </summary>
  internal int? ProcessId { get; }

  internal HelpKeyword HelpKeyword { get; }

  internal bool HasHelp => HelpKeyword != null && !string.IsNullOrEmpty( HelpKeyword.AbsoluteUrl );

  /// <summary>
  /// Begins building a new <see cref="TechnologyLimitation"/> instance.
  /// </summary>
  /// <param name="id">The unique id of the limitation.</param>
  /// <param name="technology">The concerned technology.</param>
  /// <param name="message">The message to describe the limitation.</param>
  /// <returns>The <see cref="Builder"/> instance.</returns>
  public static Builder Build( string id, string technology, string message ) {
    return new Builder( id, technology, message );
  }

  /// <summary>
  /// Gets the first limitation that is not marked as ignored based on the <see cref="IElement.Parent"/> hierarchy from given element.
  /// </summary>
  /// <param name="element">Some element.</param>
  /// <returns>The first <see cref="TechnologyLimitation"/> that is present and not ignored.</returns>
  [CanBeNull]
  public static TechnologyLimitation GetFirstNonIgnoredLimitation( [NotNull] Element element ) {
    var ignoredLimitations = Configuration.Current.Tools.IgnoredTechnologyLimitations.ToSet();

    return
      element
        .Unfold( x => x.Parent )
        .SelectMany( elem => elem.Limitations )
        .FirstOrDefault( limit => !IsIgnoredLimitation( limit, ignoredLimitations ) );
  }

  /// <summary>
  /// Determines whether the specified <see cref="System.Object"/> is equal to the current <see cref="Ranorex.Core.TechnologyLimitation"/>.
  /// Returns true if the technology/adapter limitation name is equal.
  /// </summary>
  /// <param name="obj">The <see cref="System.Object"/> to compare with the current <see cref="Ranorex.Core.TechnologyLimitation"/>.</param>
  /// <returns><see langword="true"/> if the specified <see cref="System.Object"/> is equal to the current <see cref="Ranorex.Core.TechnologyLimitation"/>; otherwise, <see langword="false"/>.</returns>
  public override bool Equals( object obj ) {
    var limitation = obj as TechnologyLimitation;

    return limitation?.Name == Name;
  }

  /// <summary>
  /// Serves as a hash function for a <see cref="Ranorex.Core.TechnologyLimitation"/> object.
  /// </summary>
  /// <returns>A hash code for this instance that is suitable for use in hashing algorithms and data structures such as a hash table.</returns>
  public override int GetHashCode() {
    return Name.GetHashCode();
  }

  internal static void ReportLimitation( TechnologyLimitation limitation ) {
    static string AttachPrefixNewline( string m ) {
      return string.IsNullOrEmpty( m ) ? m : Environment.NewLine + m;
    }

    RxTelemetry.RuntimeData.Current.Add( limitation );

    if ( limitation == null ||
         IsIgnoredLimitation( limitation, Configuration.Current.Tools.IgnoredTechnologyLimitations ) ||
         !ShouldLogToReport( limitation ) ) {
      return;
    }

    string url = AttachPrefixNewline( GetLimitationUrl( limitation ) );
    string process = AttachPrefixNewline( CreateProcessMessage( limitation ) );

    string logOnceInfo = limitation.LogToReport == LogToReportOption.Always
      ? string.Empty
      : AttachPrefixNewline( "(This message is only shown once per report.)" );

    var message = limitation.Message + process + url + logOnceInfo;
    Report.Log(
      ReportLevel.Warn,
      limitation.Technology,
      message,
      new SimpleReportMetadata( "limitationName", limitation.Name ),
      new SimpleReportMetadata( ShowInProgressDialogParameter, false.ToString() ) );

    reportedLimitations.Add( limitation );
  }

  internal XmlNode AddXmlNode( XmlNode parent ) {
    var xmlNode = parent.AddElement( XML_NODE_NAME );

    xmlNode["name"] = Name;
    xmlNode["technology"] = Technology;

    // add message
    xmlNode.AddText( Message );

    if ( HelpKeyword != null && !string.IsNullOrEmpty( HelpKeyword.AbsoluteUrl ) ) {
      xmlNode["helpUrl"] = HelpKeyword.AbsoluteUrl;
    }

    if ( ProcessId != null ) {
      xmlNode["processId"] = ProcessId.Value.ToString();
    }

    if ( !string.IsNullOrEmpty( ProcessName ) ) {
      xmlNode["processName"] = ProcessName;
    }

    return xmlNode;
  }

  private static bool ShouldLogToReport( TechnologyLimitation limitation ) {
    switch ( limitation.LogToReport ) {
      case LogToReportOption.Always:
        return true;

      case LogToReportOption.Never:
        return false;

      case LogToReportOption.Once:
        return IsFirstReportingEncounter( limitation );

      default:
        throw new NotSupportedException( $"Value '{limitation.LogToReport} is not supported." );
    }
  }

  private static bool IsFirstReportingEncounter( TechnologyLimitation limitation ) {
    using var reportedAccess = alreadyReportedLimitations.Access();
    return reportedAccess.Value.Add( limitation.Name );
  }

  private static string GetLimitationUrl( TechnologyLimitation limitation ) {
    if ( !limitation.HasHelp ) {
      return string.Empty;
    }

    return HelpKeywords.LimitationGeneral.AbsoluteUrl;
  }

  private static string CreateProcessMessage( TechnologyLimitation limitation ) {
    string message = string.Empty;

    if ( !string.IsNullOrEmpty( limitation.ProcessName ) || limitation.ProcessId.HasValue ) {
      message = "Process: ";
    }

    if ( !string.IsNullOrEmpty( limitation.ProcessName ) ) {
      string space = limitation.ProcessId.HasValue ? " " : string.Empty;
      message += "'" + limitation.ProcessName + "'" + space;
    }

    if ( limitation.ProcessId.HasValue ) {
      message += $"(pid {limitation.ProcessId.Value})";
    }

    return message;
  }

  private static bool IsIgnoredLimitation( TechnologyLimitation limitation, ICollection<string> ignoredLimitations ) {
    return limitation == null || ignoredLimitations.Contains( limitation.Name );
  }

  /// <summary>
  /// Defines logging behavior of <see cref="TechnologyLimitation"/> instances.
  /// </summary>
  public enum LogToReportOption
  {
    /// <summary>
    /// Never log the limitation to report.
    /// </summary>
    Never = 0,

    /// <summary>
    /// Logs the limitation each time until first log entry in the report.
    /// So the limitation will be logged once per report.
    /// </summary>
    Once = 1,

    /// <summary>
    /// Always log the limitation everytime.
    /// </summary>
    Always = 2
  }

  /// <summary>
  /// Builds instances of <see cref="TechnologyLimitation"/> instances.
  /// </summary>
  public sealed class Builder
  {
    private readonly string id;
    private readonly string technology;
    private LogToReportOption logToReport = LogToReportOption.Once;
    private string message;
    private string helpUrl;
    private HelpKeyword helpKeyword;
    private string wizardPageName;
    private IDictionary<string, string> wizardProperties;
    private string processName;
    private int? processId;

    internal Builder( string id, string technology, string message ) {
      this.id = id;
      this.technology = technology;
      this.message = message;
    }

    /// <summary>
    /// Specify whether the limitation should be logged to a report or not.
    /// </summary>
    /// <param name="logToReport">Option how to log to report.</param>
    public Builder LogToReport( LogToReportOption logToReport ) {
      var copy = this.Copy();
      copy.logToReport = logToReport;
      return copy;
    }

    /// <summary>
    /// Adds a report-url to the information to be shown to the user.
    /// </summary>
    /// <param name="url">A link to a help page.</param>
    /// <returns></returns>
    [Obsolete( "Will be removed in next major version 8. Url will be ignored and redirected to a default url.", true )]
    public Builder Help( string url ) {
      var copy = this.Copy();
      copy.helpUrl = url;
      return copy;
    }

    internal Builder Help( HelpKeyword keyword ) {
      var copy = this.Copy();
      copy.helpKeyword = keyword;
      return copy;
    }

    /// <summary>
    /// Specify identification of the process the limitation applies to.
    /// </summary>
    /// <param name="name">Process name.</param>
    /// <param name="pid">Process id/identifier.</param>
    public Builder ProcessInfo( [CanBeNull] string name, int? pid ) {
      var copy = this.Copy();
      copy.processName = name;
      copy.processId = pid;
      return copy;
    }

    internal Builder ExtendMessage( string text ) {
      var copy = this.Copy();
      copy.message += text;
      return copy;
    }

    /// <summary>Names the wizard page shown for the limitation, without page properties.</summary>
    public Builder WizardInfo( [CanBeNull] string pageName ) {
      return WizardInfo( pageName, null );
    }

    /// <summary>
    /// Specify a configuration/properties wizard to fix the limitation.
    /// </summary>
    /// <param name="pageName">The configuration wizard name providing a fix for the limitation. (If null, the limitation will not be fixed and only information)</param>
    /// <param name="properties">The map of properties key-value pairs to set in the selected wizard.</param>
    public Builder WizardInfo( [CanBeNull] string pageName, [CanBeNull] IDictionary<string, string> properties ) {
      var copy = this.Copy();
      copy.wizardPageName = pageName;
      copy.wizardProperties = properties;
      return copy;
    }

    /// <summary>
    /// Creates the  <see cref="TechnologyLimitation"/> instance.
    /// </summary>
    public TechnologyLimitation Create() {
      return new TechnologyLimitation(
        id,
        technology,
        message,
        wizardPageName,
        wizardProperties,
        helpUrl,
        helpKeyword,
        logToReport,
        processName,
        processId );
    }

    private Builder Copy() {
      var copy = new Builder( id, technology, message ) {
        helpUrl = helpUrl,
        helpKeyword = helpKeyword,
        wizardPageName = wizardPageName,
        wizardProperties = wizardProperties?.ToDictionary( x => x.Key, x => x.Value ),
        logToReport = logToReport,
        processName = processName,
        processId = processId
      };

      return copy;
    }
  }
}
