using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs.Domain;
using Ranorex.Libs.Xml;
using Ranorex.Common.Extensions;
using Res = Ranorex.Common.Types.Res<Ranorex.Core.Testing.EvaluationResult, Ranorex.Core.Testing.Conditions.Error>;

namespace Ranorex.Core.Testing.Conditions
{
    internal sealed class ConditionRoot : IConditionRoot
    {
        private readonly IConditionGroup conditionGroup;
        /// <summary>
        /// Gets the empty.
        /// </summary>
        /// <value>
        /// The empty.
        /// </value>
        public static IConditionRoot Empty
        {
            get { return new ConditionRoot(LogicalComparisonOperator.AND, false); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionRoot" /> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="container">The container.</param>
        public ConditionRoot(XmlNode node, IConditionContainer container)
        {
            if (node.Name != XmlNodeNames.Conditions.ConditionGroup)
            {
                throw new ArgumentException("Node has to be '" + XmlNodeNames.Conditions.ConditionGroup + "'.", "node");
            }
            conditionGroup = new ConditionGroup(node, container);
            Enabled = node.Get(XmlAttributeNames.Conditions.Enabled, Enabled);
            Comparison = node.Get(XmlAttributeNames.Conditions.Comparison, Comparison);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionRoot" /> class.
        /// </summary>
        /// <param name="comparison">The comparison.</param>
        /// <param name="enabled">Whether the condition is enabled.</param>
        /// <param name="conditions">The conditions.</param>
        public ConditionRoot(LogicalComparisonOperator comparison, bool enabled, params ICondition[] conditions)
        {
            conditionGroup = new ConditionGroup(comparison, conditions);
            Enabled = enabled;
            Comparison = comparison;
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        public Common.Types.Res<Common.Types.Unit, Error> Validate()
        {
           return conditionGroup.Validate();
        }

        /// <summary>
        /// Serializes the instance to the xml node.
        /// </summary>
        /// <param name="node">The node.</param>
        public void SerializeToXml(XmlNode node)
        {
            if (conditionGroup.Conditions.Count() > 0)
            {
                conditionGroup.SerializeToXml(node);
                node.Child(XmlNodeNames.Conditions.ConditionGroup).Set(XmlAttributeNames.Conditions.Enabled, Enabled);
                node.Child(XmlNodeNames.Conditions.ConditionGroup).Set(XmlAttributeNames.Conditions.Comparison, Comparison);
            }
        }

        /// <summary>
        /// Evaluates this instance.
        /// </summary>
        public Res Evaluate()
        {
            if (!Enabled)
            {
                const string message = "Calling Evaluate on a disabled condition is not allowed.";
                return Common.Types.Res<EvaluationResult>.Err(new Error
                {
                    ErrorCase = ErrorCase.Disabled,
                    ExceptionObj = new InvalidOperationException(message),
                    Message = message
                });
            }
            return conditionGroup.Evaluate();
        }

        /// <summary>
        /// Gets or sets the conditions.
        /// </summary>
        /// <value>
        /// The conditions.
        /// </value>
        public ICondition[] Conditions
        {
            get { return conditionGroup.Conditions; }
            set { conditionGroup.Conditions = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ConditionRoot"/> is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets the comparison.
        /// </summary>
        /// <value>
        /// The comparison.
        /// </value>
        public LogicalComparisonOperator Comparison { get; set; }

        /// <summary>
        /// Returns an <see cref="System.Collections.Generic.IEnumerable{T}" /> hierarchy in a depth-first manner.
        /// </summary>
        /// <returns>An <see cref="System.Collections.Generic.IEnumerable{T}" /> depth-first manner.</returns>
        public IEnumerable<ICondition> Traverse()
        {
            return ((ICondition) this).Traverse();
        }

        /// <summary>
        /// Equalses the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        public bool Equals(ConditionRoot other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return Equals(conditionGroup, other.conditionGroup) && 
                Enabled == other.Enabled && 
                Comparison == other.Comparison;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.
        /// </returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(ICondition other)
        {
            return Equals(other as ConditionRoot);
        }

        /// <summary>
        /// Returns an <see cref="System.Collections.Generic.IEnumerable{T}" /> of children.
        /// </summary>
        /// <returns>
        /// An <see cref="IEnumerable{T}" /> of children.
        /// </returns>
        public IEnumerable<ICondition> GetChildren()
        {
            return conditionGroup != null ? conditionGroup.Conditions : Enumerable.Empty<ICondition>();
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return conditionGroup.ToString();
        }

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as ConditionRoot);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            unchecked
            {
                return (conditionGroup.GetHashCode() * 397) ^ 42;
            }
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.
        /// </returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(IConditionGroup other)
        {
            return Equals(other as ConditionRoot);
        }

        /// <summary>
        /// Equalses the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        public bool Equals(IConditionRoot other)
        {
            return Equals(other as ConditionRoot);
        }


        /// <summary>
        /// Operator==s the specified left.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        public static bool operator ==(ConditionRoot left, ConditionRoot right)
        {
            return Equals(left, right);
        }

        /// <summary>
        /// Operator!=s the specified left.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        public static bool operator !=(ConditionRoot left, ConditionRoot right)
        {
            return !Equals(left, right);
        }
    }
}
