/*
 * Records a report activity with zero duration for an integration type, named by the given string,
 * which extends its parent's path name and writes that name as the "integrationtype" XML
 * attribute.
 */
using System;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Reporting
{
    public class IntegrationsActivity : Activity
    {
        public IntegrationsActivity(string integrationTypeName) : base(Duration.Zero)
        {
            DisplayName = integrationTypeName;
        }

        public string DisplayName { get; }

        internal override string PathName
        {
            get
            {
                // With no Parent, the null-conditional yields null, which concatenates as empty,
                // so the result is just a backslash followed by DisplayName.
                return Parent?.PathName + "\\" + DisplayName;
            }
        }

        protected override void DecorateXml(XmlPrinter printer)
        {
                printer.Attribute("integrationtype", DisplayName);
        }

        public override string DetailMessage { get;} = "";

        protected override  string TypeName { get; } = "integration";
    }
}
