using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Common;
using Ranorex.Core.Resolver;
using Ranorex.Libs;
using Ranorex.Libs.Xml;
using NLog;

namespace Ranorex.Core
{
    /// <summary>
    /// A container for information about an action.
    /// </summary>
    [Serializable]
    public class ActionDescriptor : Descriptor
    {
        /// <summary>
        /// These names must match the tags that AddXmlNode writes, or the XML constructor will not
        /// find the argument and return nodes.
        /// </summary>
        private static readonly string ARGUMENT_NODE_NAME = "argument";
        private static readonly string RETURNS_NODE_NAME = "returns";

        /// <summary>
        /// By default the factory returns null, so an action has no custom arguments control until
        /// another factory is assigned.
        /// </summary>
        internal Func<IActionArgumentsControl> CreateCustomArgumentsControl { get; set; } = 
                                                              () => null;

        /// <summary>
        /// A container for information about an action's argument.
        /// </summary>
        [Serializable]
        public class Argument : Descriptor
        {
            private Type type;

            /// <summary>
            /// Creates a new instance of the Argument class with the specified name and type.
            /// </summary>
            /// <param name="name">The argument's name.</param>
            /// <param name="type">The type of the argument.</param>
            /// <param name="description">A description of the argument.</param>
            public Argument(string name, Type type, string description)
                : this(name, type, description, null)
            {
            }

            /// <summary>
            /// Creates a new instance of the Argument class with the specified name and type.
            /// </summary>
            /// <param name="name">The argument's name.</param>
            /// <param name="type">The type of the argument.</param>
            /// <param name="description">A description of the argument.</param>
            /// <param name="defaultValue">The default value of the argument.</param>
            public Argument(string name, Type type, string description, object defaultValue)
                : base(name, description)
            {
                Type = type;
                DefaultValue = defaultValue;
            }

            /// <summary>
            /// When the node has no "type" attribute, null reaches the Type setter, which stores
            /// typeof(object) instead.
            /// </summary>
            internal Argument(XmlNode node)
                : base(node)
            {
                Type = node.Get<Type>("type", null);
            }

            /// <summary>
            /// Gets the type of the argument.
            /// </summary>
            public Type Type 
            {
                get { return type; }
                private set
                {
                    // Type never holds null. A null value is logged at debug level and replaced by
                    // typeof(object).
                    if (value == null)
                    {
                        var nullTypeMsg = "The type provided for argument '{0}' is null. The value for the 'Type' property will be set to 'typeof(object)'.";
                        logger.Debug(() => string.Format(nullTypeMsg, DisplayName));
                    }

                    type = value ?? typeof(object);
                }
            }

            /// <summary>
            /// Gets the argument’s default value.
            /// </summary>
            public object DefaultValue { get; private set; }

            internal override XmlNode AddXmlNode(XmlNode parent, string tagName)
            {
                var node = base.AddXmlNode(parent, tagName);
                // This writes the stored type, so an argument read without a type is written back
                // with typeof(object).
                node.Set("type", type);
                return node;
            }

            private static readonly Logger logger = LogManager.GetCurrentClassLogger();

            private static bool debugFailAlreadyCalled = false;
            [System.Diagnostics.Conditional("DEBUG")]
            private void DebugFailOnce(string nullTypeMsg)
            {
                if (debugFailAlreadyCalled)
                    return;

                debugFailAlreadyCalled = true;
            }
        }

        private readonly Argument returns;
        private IList<Argument> arguments;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Action name.</param>
        /// <param name="description">Action description.</param>
        /// <param name="returns">Action return value.</param>
        /// <param name="arguments">Action arguments.</param>
        public ActionDescriptor(string name, string description,
                                Argument returns, IList<Argument> arguments)
            : base(name, description)
        {
            this.returns = returns;
            this.Arguments = arguments;
        }

        /// <summary>
        /// Constructor for an action with no return value and no arguments.
        /// </summary>
        public ActionDescriptor(string name, string description)
            : this(name, description, null, new Argument[0])
        {
        }

        /// <summary>
        /// Constructor with the arguments listed one by one.
        /// </summary>
        public ActionDescriptor(string name, string description, Argument returns, params Argument[] arguments)
            : this(name, description, returns, (IList<Argument>)arguments)
        {
        }

        /// <summary>
        /// Children named "argument" are added in document order and other tags are ignored. If
        /// several "returns" nodes exist, the last one wins. With no children, the argument list is
        /// empty and Returns stays null.
        /// </summary>
        internal ActionDescriptor(XmlNode node)
            : base(node)
        {
            var argumentList = new List<Argument>();
            if (node.Children != null)
            {
                foreach (var child in node.Children)
                {
                    var name = child.Name;
                    if (name == ARGUMENT_NODE_NAME)
                    {
                        argumentList.Add(new Argument(child));
                    }
                    else if (name == RETURNS_NODE_NAME)
                    {
                        this.returns = new Argument(child);
                    }
                }
            }

            this.Arguments = argumentList;
        }

        /// <summary>
        /// Gets the action’s return value.
        /// </summary>
        public Argument Returns
        {
            get { return returns; }
        }

        /// <summary>
        /// Gets the action’s arguments.
        /// </summary>
        [TypeConverter(typeof(CollectionConverter))]
        [Editor(typeof(CollectionEditor), typeof(UITypeEditor))]
        public IList<Argument> Arguments
        {
            get { return arguments; }
            private set
            {
                // A null list becomes an empty one. The list is wrapped read-only, so callers
                // cannot add or remove arguments.
                arguments = new ReadOnlyListWrapper<Argument>(value ?? new Argument[0]);
            }
        }

        /// <summary>
        /// A callback method which provides human readable error messages from exceptions
        /// thrown while invoking an action.
        /// </summary>
        public Func<Exception, object[], string> ProvideErrorMessage { get; protected set; }

        /// <inheritdoc/>
        public override int CompareTo(Descriptor other)
        {
            // When the base comparison ties, the descriptor with fewer arguments sorts first.
            // Against a descriptor that is not an ActionDescriptor, the base result stands.
            int cmp = base.CompareTo(other);
            if (cmp == 0) {
                ActionDescriptor ad = other as ActionDescriptor;
                if (ad != null) {
                    cmp = this.arguments.Count.CompareTo (ad.arguments.Count);
                }
            }
            return cmp;
        }

        internal override XmlNode AddXmlNode(XmlNode parent, string tagName)
        {
            var node = base.AddXmlNode(parent, tagName);
            foreach (var arg in this.arguments)
            {
                arg.AddXmlNode(node, ARGUMENT_NODE_NAME);
            }
            // Returns is null when none was given or none was read, and then no "returns" node is
            // written.
            if (returns != null)
                returns.AddXmlNode(node, RETURNS_NODE_NAME);
            return node;
        }        
    }
}
