using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs.Domain;
using Ranorex.Libs.Xml;
using Ranorex.Common.Extensions;
using Res = Ranorex.Common.Types.Res<Ranorex.Core.Testing.EvaluationResult, Ranorex.Core.Testing.Conditions.Error>;

namespace Ranorex.Core.Testing.Conditions
{
    internal class ConditionGroup : IConditionGroup, IEquatable<ConditionGroup>
    {
        /// <summary>
        /// Gets or sets the comparison.
        /// </summary>
        /// <value>
        /// The comparison.
        /// </value>
        public LogicalComparisonOperator Comparison { get; set; }

        /// <summary>
        /// Gets or sets the conditions.
        /// </summary>
        /// <value>
        /// The conditions.
        /// </value>
        public ICondition[] Conditions { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionGroup" /> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="container">The container.</param>
        public ConditionGroup(XmlNode node, IConditionContainer container)
        {
            if (node.Name != XmlNodeNames.Conditions.ConditionGroup)
            {
                throw new ArgumentException("Node has to be '" + XmlNodeNames.Conditions.ConditionGroup + "'.", "node");
            }
            Comparison = node.Get<LogicalComparisonOperator>(XmlAttributeNames.Conditions.Comparison);
            Conditions = node.Children
                .Select(c => DeserializeChild(c, container))
                .ToArray();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionGroup" /> class.
        /// </summary>
        /// <param name="comparison">The comparison.</param>
        /// <param name="conditions">The conditions.</param>
        public ConditionGroup(LogicalComparisonOperator comparison, params ICondition[] conditions)
        {
            Comparison = comparison;
            Conditions = conditions;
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
            return Equals(other as ConditionGroup);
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
            return Equals(other as ConditionGroup);
        }

        /// <summary>
        /// Returns an <see cref="IEnumerable{T}" /> of children.
        /// </summary>
        /// <returns>
        /// An <see cref="IEnumerable{T}" /> of children.
        /// </returns>
        public IEnumerable<ICondition> GetChildren()
        {
            return Conditions ?? Enumerable.Empty<ICondition>();
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            var sb = new StringBuilder().Append("(");
            for (var i = 0; i < Conditions.Length; i++)
            {
                if (i > 0)
                {
                    sb.Append($" {Comparison} ");
                }
                sb.Append(Conditions[i]);
            }
            sb.Append(")");
            return sb.ToString();
        }

        /// <summary>
        /// Evaluates this instance.
        /// </summary>
        /// <returns>EvaluationResult object</returns>
        public Res Evaluate()
        {
            var validation = ((IValidateable)this).Validate();
            if (validation.IsErr)
            {
                return validation.FromErr<EvaluationResult>();
            }
            switch (Comparison)
            {
                case LogicalComparisonOperator.AND: return EvaluateAll();
                case LogicalComparisonOperator.OR: return EvaluateAny();
                default: 
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        public Common.Types.Res<Common.Types.Unit, Error> Validate()
        {
            foreach(var c in Conditions)
            {
                var result = c.Validate();
                if(result.IsErr) { return result.FromErr<Common.Types.Unit>(); }
            }

            return Common.Types.Res<Error>.Ok(Common.Types.Unit.Value);
        }

        /// <summary>
        /// Serializes the instance to the xml node.
        /// </summary>
        /// <param name="node">The node.</param>
        public void SerializeToXml(XmlNode node)
        {
            var condNode = node.AddElement(XmlNodeNames.Conditions.ConditionGroup);
            condNode[XmlAttributeNames.Conditions.Comparison] = Comparison.ToString();
            foreach (var c in Conditions)
            {
                c.SerializeToXml(condNode);
            }
        }

        /// <summary>
        /// Equalses the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        public bool Equals(ConditionGroup other)
        {
            // this is implemented by comparison
            // of the serialized xml
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            
            var doc1 = new XmlDoc("temp1");
            SerializeToXml(doc1);
            var node1 = doc1.Child(XmlNodeNames.Conditions.ConditionGroup);

            var doc2 = new XmlDoc("temp2");
            other.SerializeToXml(doc2);
            var node2 = doc2.Child(XmlNodeNames.Conditions.ConditionGroup);

            return node1.Equals(node2);
        }

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object"/> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as ConditionGroup);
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
                // ReSharper disable once NonReadonlyMemberInGetHashCode
                return ((int)Comparison * 397) ^ 42;
            }
        }

        /// <summary>
        /// Operator==s the specified left.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        public static bool operator ==(ConditionGroup left, ConditionGroup right)
        {
            return Equals(left, right);
        }

        /// <summary>
        /// Operator!=s the specified left.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        public static bool operator !=(ConditionGroup left, ConditionGroup right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Deserializes the child.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="container">The container.</param>
        /// <exception cref="System.ArgumentException">Node must NOT contain '" + node.Name + "' child.;node</exception>
        private static ICondition DeserializeChild(XmlNode node, IConditionContainer container)
        {
            if(node.Name == XmlNodeNames.Conditions.Condition)
            {
                return new BinaryCondition(node, container);
            }
            if (node.Name == XmlNodeNames.Conditions.ConditionGroup)
            {
                return new ConditionGroup(node, container);
            }

            throw new ArgumentException("Node must NOT contain '" + node.Name + "' child.", "node");
        }

        /// <summary>
        /// Evaluates any.
        /// </summary>
        private Res EvaluateAny()
        {
            return EvaluateInternal(stopOnResult: true);
        }

        /// <summary>
        /// Evaluates all.
        /// </summary>
        private Res EvaluateAll()
        {
            return EvaluateInternal(stopOnResult: false);
        }

        /// <summary>
        /// Evaluates the internal management of AND/OR logic.
        /// </summary>
        /// <param name="stopOnResult">Evaluation is performed until a condition of this state is found.</param>
        private Res EvaluateInternal(bool stopOnResult)
        {
            for (int i = 0; i < Conditions.Length; i++)
            {
                var res = this.Conditions[i].Evaluate();
                if (res.IsErr) { return res; }

                var result = res.Ok.Value;
                if (result.HasPassed == stopOnResult)
                {
                    return Common.Types.Res<Error>.Ok(new EvaluationResult
                    {
                        HasPassed = stopOnResult,
                        Message = stopOnResult ? CoreResources.ConditionsAnyMet : CoreResources.ConditionsAllNotMet
                    });
                }
            }

            return Common.Types.Res<Error>.Ok(new EvaluationResult
            {
                HasPassed = !stopOnResult,
                Message = stopOnResult ? CoreResources.ConditionsAnyNotMet : CoreResources.ConditionsAllMet
            });
        }
    }
}
