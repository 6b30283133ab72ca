/*
 * Supplies a condition value from a data binding that is looked up in the condition container by
 * binding type, owner id and source name each time it is needed. Instances come from the direct
 * constructor, from XML, or as the container-less Empty. SerializeToXml writes the same element,
 * child and attributes that the XML constructor reads, so a source round-trips. Validate runs a
 * fixed sequence of checks on the resolved binding and returns the first error found.
 */
using System;
using System.Linq;
using Ranorex.Core.Data;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs.Domain;
using Ranorex.Libs.Xml;
using Ranorex.Common.Validation;
using Res = Ranorex.Common.Types.Res<Ranorex.Common.Types.Unit, Ranorex.Core.Testing.Conditions.Error>;

namespace Ranorex.Core.Testing.Conditions
{
    internal class DataValueSource : IValueSource, IValidateable, ISerializableToXmlNode
    {
        /// <summary>
        /// Null only for Empty, so Binding, and with it ToString, yields null there.
        /// </summary>
        private readonly IConditionContainer container;
        private readonly Guid ownerId;
        private readonly string valueSourceName;
        /// <summary>
        /// None when the XML attribute is missing or unparsable; lookups and validation then use
        /// the enum's default value.
        /// </summary>
        private readonly Common.Types.Opt<DataBindingType> bindingType;

        /// <summary>
        /// Gets the empty.
        /// </summary>
        /// <value>
        /// The empty.
        /// </value>
        public static IValueSource Empty { get; } = new DataValueSource();
        /// <summary>
        /// Gets the binding.
        /// </summary>
        /// <value>
        /// The binding.
        /// </value>
        internal IDataBindingInfo Binding { get { return container?.GetBinding(Common.Types.OptCombinators.UnwrapOrDefault(bindingType), ownerId, valueSourceName); } }


        /// <summary>
        /// Prevents a default instance of the <see cref="DataValueSource"/> class from being created.
        /// </summary>
        private DataValueSource()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataValueSource"/> class.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="bindingType">Type of the binding.</param>
        /// <param name="ownerId">The owner id.</param>
        /// <param name="valueSourceName">Name of the value source.</param>
        internal DataValueSource(IConditionContainer container, DataBindingType bindingType, Guid ownerId, string valueSourceName)
        {
            // Only this constructor checks the container; the XML constructor stores it as given.
            container.CheckNotNull(nameof(container));
            this.container = container;
            // The binding type is always present on this path.
            this.bindingType = Common.Types.Opt.From(bindingType);
            this.ownerId = ownerId;
            this.valueSourceName = valueSourceName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataValueSource"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="container">The container.</param>
        /// <exception cref="System.ArgumentException">Node must contain the data value source child.</exception>
        internal DataValueSource(XmlNode node, IConditionContainer container)
        {
            // The outer node must hold the value-source element; otherwise construction fails with
            // ArgumentException.
            if (!node.HasChild(XmlNodeNames.ValueSources.DataValueSourceNode))
            {
                throw new ArgumentException("Node must contain '" + XmlNodeNames.ValueSources.DataValueSourceNode + "' child.", "node");
            }
            this.container = container;
            var bindingNode = node.Child(XmlNodeNames.ValueSources.DataValueSourceNode).Child(XmlNodeNames.ValueSources.DataBindingNode);
            // A missing name attribute stays null, and serialization then omits it again.
            valueSourceName = bindingNode.Get(XmlAttributeNames.ValueSources.DataNameAttr, (string)null);
            ownerId = bindingNode.Get<Guid>(XmlAttributeNames.ValueSources.IdAttr);
            // Enum.TryParse fails on null or unknown text, giving None. For example, an attribute
            // of DataConnector yields that value, while an absent attribute leaves the type unset
            // and unwritten on save.
            bindingType = Enum.TryParse<DataBindingType>(bindingNode.Get(XmlAttributeNames.ValueSources.BindingTypeAttr, (string)null), out var res)
            ? Common.Types.Opt.From(res) : Common.Types.Opt<DataBindingType>.None;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return Binding?.Name;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        string IValueSource.GetValue()
        {
            return Binding.Value;
        }

        void ISerializableToXmlNode.SerializeToXml(XmlNode node)
        {
            // Writes the value-source element with its binding child, the shape the XML
            // constructor expects.
            var bindingNode = node.AddElement(
                    XmlNodeNames.ValueSources.DataValueSourceNode).AddElement(XmlNodeNames.ValueSources.DataBindingNode);
            if (valueSourceName != null)
            {
                bindingNode[XmlAttributeNames.ValueSources.DataNameAttr] = valueSourceName;
            }
            // The owner id is always written, unlike the optional name and type.
            bindingNode[XmlAttributeNames.ValueSources.IdAttr] = ownerId.ToString();
            if (bindingType.HasValue) { bindingNode[XmlAttributeNames.ValueSources.BindingTypeAttr] = bindingType.Value.ToString(); }
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        Res IValidateable.Validate()
        {
            // A DataConnector binding gets the data source message; any other type, including an
            // unset one, gets the parameter message.
            var exceptionMessage = (Common.Types.OptCombinators.UnwrapOrDefault(bindingType) == DataBindingType.DataConnector)
                ? CoreResources.InvalidDataSourceNameMessage 
                : CoreResources.InvalidParamSourceNameMessage;
            // Checks run in order and the first failure returns; each one reads Binding again, so
            // the container is queried per check.
            if (this.Binding == null)
            {
                return Common.Types.Res<Common.Types.Unit>.Err(new Error
                {
                    ErrorCase = ErrorCase.ArgumentNull,
                    ExceptionObj = new ArgumentException("'Binding' not set"),
                    Message = exceptionMessage
                });
            }
            // Empty text counts as unset here and for Name, whereas the owner id string fails only
            // when null.
            if (string.IsNullOrEmpty(this.Binding.SourceDisplayName))
            {
                return Common.Types.Res<Common.Types.Unit>.Err(new Error
                {
                    ErrorCase = ErrorCase.ArgumentNull,
                    ExceptionObj = new ArgumentException("'SourceDisplayName' not set"),
                    Message = exceptionMessage
                });
            }
            if (this.Binding.OwnerGuidString == null)
            {
                return Common.Types.Res<Common.Types.Unit>.Err(new Error
                {
                    ErrorCase = ErrorCase.ArgumentNull,
                    ExceptionObj = new ArgumentException("'OwnerGuidString' not set"),
                    Message = exceptionMessage
                });
            }
            // Name and registration failures use the value-source messages, not the source-name
            // ones chosen above.
            if (string.IsNullOrEmpty(this.Binding.Name))
            {
                return Common.Types.Res<Common.Types.Unit>.Err(new Error
                {
                    ErrorCase = ErrorCase.ArgumentNull,
                    ExceptionObj = new ArgumentException("'Name' not set"),
                    Message = (Common.Types.OptCombinators.UnwrapOrDefault(bindingType) == DataBindingType.DataConnector)
                        ? CoreResources.InvalidDataValueSourceMessage
                        : CoreResources.InvalidParamValueSourceMessage
                });
            }
            // The resolved binding must also be among the container's binding infos. A null
            // container never gets here, because its Binding is null and fails the first check.
            if (!this.container.DataBindingInfos.Contains(this.Binding))
            {
                return Common.Types.Res<Common.Types.Unit>.Err(new Error
                {
                    ErrorCase = ErrorCase.LeftArgumentInvalid,
                    ExceptionObj = new ArgumentException("'Binding' not valid"),
                    Message = (Common.Types.OptCombinators.UnwrapOrDefault(bindingType) == DataBindingType.DataConnector)
                        ? CoreResources.InvalidDataValueSourceMessage
                        : CoreResources.InvalidParamValueSourceMessage
                });
            }
            
            // Reached only when all five checks pass.
            return Common.Types.Res<Error>.Ok(Common.Types.Unit.Value);
        }
    }
}
