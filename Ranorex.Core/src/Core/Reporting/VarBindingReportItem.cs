using System.Collections.Generic;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Reporting
{
	/// <summary>
	/// Instances of this class represent var bindings added to the report.
	/// </summary>
	public class VarBindingReportItem : IReportItem, IReportItemPrintable
	{
        #region Private members

        #region XmlPrinterImpl

        private class XmlPrinterImpl : IXmlPrintable
        {
            private readonly VarBindingReportItem varBindingReportItem;

            public XmlPrinterImpl(VarBindingReportItem varBindingReportItem)
            {
                this.varBindingReportItem = varBindingReportItem;
            }

            public void PrintXml(XmlPrinter printer)
            {
                printer.TagOpen("varbindings");
                
                if (varBindingReportItem.varBindings != null)
                {
                    foreach (KeyValuePair<string, string> binding in varBindingReportItem.VarBindings)
                    {
                        printer.TagOpen("varbinding")
                            .Attribute("name", binding.Key).Attribute("value", binding.Value).TagClose();
                    }
                }
                printer.TagClose();
            }
        }

        #endregion

        readonly VarBindingReportItem.XmlPrinterImpl xmlPrinterImpl;
		
		Dictionary<string, string> varBindings;

		#endregion

		#region Protected methods & properties

        IXmlPrintable IReportItemPrintable.Printable => xmlPrinterImpl;

		#endregion

		#region Private methods & properties

		private Dictionary<string, string> VarBindings
		{
			get => varBindings ?? (varBindings = new Dictionary<string, string>());
		}

		#endregion

		#region Public methods & properties

		/// <summary> Creates a new instance of the  <see cref="VarBindingReportItem"/> class. </summary>
		public VarBindingReportItem ()
        {
            xmlPrinterImpl = new XmlPrinterImpl(this);
        }

		/// <summary>
		/// Adds the binding to the reportitem
		/// </summary>
		/// <param name="varName">The var name to log</param>
		/// <param name="varValue">The value of the variable</param>
		public void AddBinding(string varName, string varValue)
		{
			var stringTable = ActivityStack.StringTable;
			VarBindings[stringTable.Intern(varName)] = stringTable.Intern(varValue);
		}

        /// <summary>
		/// Creates an XML node from the VarBindingReportItem
		/// </summary>
		/// <param name="doc"></param>
		/// <returns></returns>
		public XmlNode ToXmlNode(XmlDoc doc)
        {
            return Activity.PrintToNodeHelper(doc, this);
        }

        #endregion
	}
}
