using Ranorex.Libs.Xml;
using System;
using System.Collections.Generic;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// One generated column: its title, the generator name, and the generator's options as string
    /// key/value pairs.
    /// </summary>
    internal class RandomDataColumn
    {
        internal const string XmlName = "DataColumn";

        private const string XmlTagTitle = "Title";
        private const string XmlTagGenerator = "Generator";
        private const string XmlTagOptions = "GeneratorOptions";
        private const string XmlTagOption = "Option";
        private const string XmlTagKey = "Key";
        private const string XmlTagValue = "Value";

        /// <summary>
        /// Creates a new instance of ths class RandomDataColumn.
        /// </summary>
        /// <param name="title">The title of this data column.</param>
        /// <param name="generator">The name of the generator used to generate the data for this column.</param>
        /// <param name="options">The options for the selected generator.</param>
        public RandomDataColumn(string title, string generator, Dictionary<string, string> options)
        {
            if(title == null)
            {
                throw new ArgumentNullException("title");
            }

            if(generator == null)
            {
                throw new ArgumentNullException("generator");
            }

            if(options == null)
            {
                throw new ArgumentNullException("options");
            }

            Title = title;
            Generator = generator;
            Options = options;
        }
        
        /// <summary>
        /// Creates a new instance of ths class RandomDataColumn from an <see cref="XmlNode"/>.
        /// </summary>
        /// <param name="node">The <see cref="XmlNode"/> used to initialize this colum.</param>
        public RandomDataColumn(XmlNode node)
        {
            if(node == null)
            {
                throw new ArgumentNullException("node");
            }
            
            // Assumes the node has at least one GeneratorOptions child; an exception is thrown if
            // none exists.
            Title = node.Get<string>(XmlTagTitle);
            Generator = node.Get<string>(XmlTagGenerator); 
            Options = new Dictionary<string, string>();
            foreach (var optionsNode in node.GetChildren(XmlTagOptions)[0].GetChildren(XmlTagOption))
            {
                var key = optionsNode.Get<string>(XmlTagKey);
                var val = optionsNode.Get<string>(XmlTagValue);
                // Dictionary.Add throws on a duplicate Key, so two options with the same key make
                // loading fail.
                Options.Add(key, val);
            }
        }

        public string Title { get;   set; }
        public string Generator { get;  set; }
        /// <summary>
        /// The options dictionary is held by reference; changes made by the caller are seen here.
        /// </summary>
        public Dictionary<string, string> Options { get;  set; }

        public XmlNode ToXmlNode()
        {
            var colNode = new XmlNode(XmlName);

            // Title and Generator are written as attributes and read back with node.Get, so the
            // tag names must match on both sides.
            colNode.AddAttribute(XmlTagTitle, Title);
            colNode.AddAttribute(XmlTagGenerator, Generator);
            var optionsNode = new XmlNode(XmlTagOptions);
            foreach (var option in Options)
            {
                var optionNode = new XmlNode(XmlTagOption);
                optionNode.AddAttribute(XmlTagKey, option.Key);
                optionNode.AddAttribute(XmlTagValue, option.Value);
                optionsNode.AddChild(optionNode);
            }
            colNode.AddChild(optionsNode);

            return colNode;
        }
    }
}
