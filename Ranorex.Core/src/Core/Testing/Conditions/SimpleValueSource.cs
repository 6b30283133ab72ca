using System;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs.Xml;
using Res = Ranorex.Common.Types.Res<Ranorex.Common.Types.Unit, Ranorex.Core.Testing.Conditions.Error>;

namespace Ranorex.Core.Testing.Conditions
{
    internal class SimpleValueSource : IValueSource, IValidateable, ISerializableToXmlNode
    {
        /// <summary>
        /// Gets the empty.
        /// </summary>
        /// <value>
        /// The empty.
        /// </value>
        public static IValueSource Empty { get { return new SimpleValueSource((string)null); } }

        internal const string NodeName = "simplevaluesource";
        internal const string attributeName = "value";
        internal readonly string value;

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleValueSource" /> class.
        /// </summary>
        /// <param name="value">The value.</param>
        public SimpleValueSource(string value)
        {
            this.value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleValueSource" /> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <exception cref="System.ArgumentException">Node must contain 'simplevaluesource' child.;node</exception>
        public SimpleValueSource(XmlNode node)
        {
            if (!node.HasChild(NodeName))
            {
                throw new ArgumentException("Node must contain 'simplevaluesource' child.", "node");
            }

            var simpleValueSourceNode = node.Child(NodeName);
            value = simpleValueSourceNode.Get(attributeName, (string)null);
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return value;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        string IValueSource.GetValue()
        {
            return value;
        }

        void ISerializableToXmlNode.SerializeToXml(XmlNode node)
        {
            var simpleValueSourceNode = node.AddElement(NodeName);
            if (value != null)
            {
                simpleValueSourceNode[attributeName] = value;
            }
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        Res IValidateable.Validate()
        {
            if (value == null)
            {
                return Common.Types.Res<Common.Types.Unit>.Err(new Error
                {
                    ErrorCase = ErrorCase.ArgumentNull,
                    ExceptionObj = new ArgumentException("'value' not set"), 
                    Message = CoreResources.SimpleValueSourceValidationErrorMessage
                });
            }
            return Common.Types.Res<Error>.Ok(Common.Types.Unit.Value);
        }
    }
}
