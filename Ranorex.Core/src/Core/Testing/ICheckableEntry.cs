using System.Windows.Forms;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing
{
  public interface ICheckableEntry
  {
    /// <summary>
    /// Gets property CheckState: 
    /// indicates whether the checkbox is checked(CheckState.Checked) or not (CheckState.Unchecked)
    /// </summary>
    CheckState CheckState { get; set; }

    /// <summary>
    /// Sets the state of the checkbox.
    /// </summary>
    /// <param name="state">State of the checkbox. In most cases CheckState.Checked or CheckState.Unchecked.</param>
    void SetCheckState(CheckState state);

    /// <summary>
    /// Sets the state of the checkbox.
    /// </summary>
    /// <param name="state">State of the checkbox. In most cases CheckState.Checked or CheckState.Unchecked.</param>
    /// <param name="notifyDescendands">If set to true descendands with differing checkstates will notified to change.</param>
    void SetCheckState(CheckState state, bool notifyDescendands);

    /// <summary>
    /// Gets the xml-node representation of the checkbox data.
    /// </summary>
    /// <param name="parent">Parent node of the new node.</param>
    /// <returns>The new xml node.</returns>
    XmlNode GetRunXMLNode(XmlNode parent);
  }
}
