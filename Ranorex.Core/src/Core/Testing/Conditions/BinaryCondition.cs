/*
 * Represents a test condition that compares the strings produced by two value sources for equality
 * or inequality. It can also convert itself to and from an XML condition element. The XML
 * constructor reads a comparison attribute plus LValue and RValue wrapper elements, each holding
 * exactly one data or simple value source, and SerializeToXml writes the same shape back. Evaluate
 * first runs Validate, then fetches both values and compares them as strings, turning fetch
 * exceptions into an error result. Two conditions are equal when they serialize to equal XML
 * nodes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs.Domain;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing.Conditions
{
    /// <summary>
    /// A leaf condition whose whole state is the two value sources and the comparison operator.
    /// </summary>
    internal class BinaryCondition : IBinaryCondition, ICondition, IValidateable, ISerializableToXmlNode, IEquatable<ICondition>, TreeOperationExtensions.IGetChildren<ICondition>, IEquatable<BinaryCondition>
    {
        public static IBinaryCondition Empty
        {
            // Builds a new instance on every access, so a caller can change the returned condition
            // without affecting anyone else who reads Empty.
            get => new BinaryCondition(DataValueSource.Empty, SimpleValueSource.Empty, ValueComparisonOperator.IsEqual);
        }

        public IValueSource LValue { get; set; }
        public IValueSource RValue { get; set; }

        /// <summary>
        /// Evaluate handles only IsEqual and IsNotEqual and throws NotSupportedException for any
        /// other value; ToString prints '!=' for everything except IsEqual.
        /// </summary>
        public ValueComparisonOperator Comparison { get; set; }

        #region Construction
        public BinaryCondition(IValueSource lValue, IValueSource rValue, ValueComparisonOperator comparison)
        {
            this.LValue = lValue;
            this.RValue = rValue;
            this.Comparison = comparison;
        }

        /// <summary>
        /// The node must be a condition element with an LValue child, otherwise ArgumentException
        /// is thrown before anything is parsed. The comparison attribute is read before either
        /// operand.
        /// </summary>
        public BinaryCondition(XmlNode node, IConditionContainer container)
        {
            if (node.Name != XmlNodeNames.Conditions.Condition)
            {
                throw new ArgumentException("Node has to be '" + XmlNodeNames.Conditions.Condition + "'.",
                    nameof(node));
            }

            if (!node.HasChild(XmlNodeNames.Conditions.LValue))
            {
                throw new ArgumentException(
                    "Node must contain '" + XmlNodeNames.Conditions.LValue + "' child.",
                    nameof(node));
            }

            this.Comparison = node.Get<ValueComparisonOperator>(XmlAttributeNames.Conditions.Comparison);

            var lValueNode = node.Child(XmlNodeNames.Conditions.LValue);
            // The wrapper must hold exactly one element; no child list, no children or several
            // children are all rejected with ArgumentException.
            if ((lValueNode.Children == null) || (lValueNode.Children.Count != 1))
            {
                throw new ArgumentException(
                    "'" + XmlNodeNames.Conditions.LValue + "' must contain exact one child.",
                    nameof(node));
            }

            var lValueSource = lValueNode.Children[0];

            // The value source constructors receive the wrapper element, not its single child; the
            // child's name only selects which source type to build.
            if (lValueSource.Name == XmlNodeNames.ValueSources.DataValueSourceNode)
            {
                this.LValue = new DataValueSource(lValueNode, container);
            }
            else if (lValueSource.Name == "simplevaluesource")
            {
                this.LValue = new SimpleValueSource(lValueNode);
            }
            else
            {
                throw new ArgumentException(
                    $"'{XmlNodeNames.Conditions.LValue}' must contain a child of supported type '{nameof(IValueSource)}'.",
                    nameof(node));
            }

            var rValueNode = node.Child(XmlNodeNames.Conditions.RValue);
            // Same single-child rule as for LValue.
            if ((rValueNode.Children == null) || (rValueNode.Children.Count != 1))
            {
                throw new ArgumentException(
                    "'" + XmlNodeNames.Conditions.RValue + "' must contain exact one child.",
                    nameof(node));
            }

            var rValueSource = rValueNode.Children[0];

            if (rValueSource.Name == XmlNodeNames.ValueSources.DataValueSourceNode)
            {
                this.RValue = new DataValueSource(rValueNode, container);
            }
            else if (rValueSource.Name == "simplevaluesource")
            {
                this.RValue = new SimpleValueSource(rValueNode);
            }
            else
            {
                throw new ArgumentException(
                    $"'{XmlNodeNames.Conditions.RValue}' must contain a child of supported type '{nameof(IValueSource)}'.",
                    nameof(node));
            }

            if ((this.LValue == null) || (this.RValue == null))
            {
                throw new ArgumentException("XML not usable to construct Condition");
            }
        }
        #endregion

        #region Query
        /// <summary>
        /// Any ICondition that is not a BinaryCondition becomes null here and so compares unequal.
        /// </summary>
        public bool Equals(ICondition other) => Equals(other as BinaryCondition);

        /// <summary>
        /// Returns no children, so a walk over a condition tree stops at this node.
        /// </summary>
        public IEnumerable<ICondition> GetChildren() => Enumerable.Empty<ICondition>();
        #endregion

        public override string ToString()
        {
            string comparison = this.Comparison == ValueComparisonOperator.IsEqual ? "==" : "!=";
            return $"{LValue} {comparison} {RValue}";
        }

        #region ICondition
        /// <summary>
        /// Validation runs first, so a missing operand produces an error result instead of a
        /// NullReferenceException when GetValue is called.
        /// </summary>
        Res<EvaluationResult, Error> ICondition.Evaluate()
        {
            var isValid = ((IValidateable)this).Validate();

            if (isValid.IsErr)
            {
                return isValid.FromErr<EvaluationResult>();
            }

            string lValue;
            string rValue;

            // An exception from either GetValue call becomes an UnknownError result carrying the
            // exception message; if the left call throws, the right value is never read.
            try
            {
                lValue = this.LValue.GetValue();
                rValue = this.RValue.GetValue();
            }
            catch (Exception ex)
            {
                return Res.Err(new Error
                {
                    ErrorCase = ErrorCase.UnknownError,
                    Message = ex.Message,
                }).FromErr<EvaluationResult>();
            }

            // Uses ordinal string equality; for example '5' and '05' fail IsEqual and pass
            // IsNotEqual.
            if (Comparison == ValueComparisonOperator.IsEqual)
            {
                return Res.Ok(new EvaluationResult
                {
                    HasPassed = (lValue == rValue),
                    Message = $"'{lValue}' from {LValue} == '{rValue}'",
                });
            }
            else if (Comparison == ValueComparisonOperator.IsNotEqual)
            {
                return Res.Ok(new EvaluationResult
                {
                    HasPassed = (lValue != rValue),
                    Message = $"'{lValue}' from {LValue} != '{rValue}'",
                });
            }
            else
            {
                throw new NotSupportedException($"'{Comparison}' not supported.");
            }
        }

        /// <summary>
        /// Checks both operands for null before asking each source to validate itself. Both source
        /// Validate calls run, and their results are combined with And.
        /// </summary>
        Res<Unit, Error> IValidateable.Validate()
        {
            if (LValue == null)
            {
                return Res.Err(new Error
                {
                    ErrorCase = ErrorCase.LeftArgumentNull,
                    ExceptionObj = new ArgumentException("Argument 'LValue' not set"),
                    Message = "Argument 'LValue' not set",
                });
            }
            if (RValue == null)
            {
                return Res.Err(new Error
                {
                    ErrorCase = ErrorCase.LeftArgumentNull,
                    ExceptionObj = new ArgumentException("Argument 'RValue' not set"),
                    Message = "Argument 'RValue' not set",
                });
            }
            return this.LValue.Validate().And(this.RValue.Validate());
        }
        #endregion ICondition

        #region ISerializableToXmlNode

        /// <summary>
        /// Writes the layout the XML constructor reads: a condition element with the comparison
        /// attribute, and LValue and RValue wrappers into which each source serializes itself. Both
        /// operands must be non-null here.
        /// </summary>
        void ISerializableToXmlNode.SerializeToXml(XmlNode node)
        {
            var conditionNode = node.AddElement(XmlNodeNames.Conditions.Condition);
            conditionNode[XmlAttributeNames.Conditions.Comparison] = this.Comparison.ToString();

            var lValueElement = conditionNode.AddElement(XmlNodeNames.Conditions.LValue);
            this.LValue.SerializeToXml(lValueElement);

            var rValueElement = conditionNode.AddElement(XmlNodeNames.Conditions.RValue);
            this.RValue.SerializeToXml(rValueElement);
        }

        #endregion

        #region Equality Overrides

        /// <summary>
        /// Two distinct instances are equal when their serialized condition elements compare equal.
        /// Each condition is written into its own temporary document, and the condition child of
        /// each document is compared.
        /// </summary>
        public bool Equals(BinaryCondition other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            var temp1 = new XmlDoc("temp1");
            ((ISerializableToXmlNode)this).SerializeToXml(temp1);
            var conditionNode1 = temp1.Child(XmlNodeNames.Conditions.Condition);

            var temp2 = new XmlDoc("temp2");
            ((ISerializableToXmlNode)other).SerializeToXml(temp2);
            var conditionNode2 = temp2.Child(XmlNodeNames.Conditions.Condition);

            return conditionNode1.Equals(conditionNode2);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as ICondition);
        }

        /// <summary>
        /// Returns one constant for every instance, so any two conditions that Equals treats as
        /// equal also hash alike.
        /// </summary>
        public override int GetHashCode() => 42;

        /// <summary>
        /// object.Equals handles null on either side and then calls the left operand's
        /// Equals(object), which goes through Equals(ICondition) to the XML comparison.
        /// </summary>
        public static bool operator ==(BinaryCondition left, BinaryCondition right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(BinaryCondition left, BinaryCondition right)
        {
            return !Equals(left, right);
        }

        #endregion
    }
}
