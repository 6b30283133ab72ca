/*
 * Declares the XML-serializable types used to build XML-RPC messages. These are a methodCall root
 * carrying an id, a method name and a params list, a name/value Member used inside structs, and a
 * Fault whose value must be a struct holding exactly a faultCode and a faultString. Fault's
 * constructor builds that struct from two Members and assigns it through the validating Value
 * setter. Its FaultCode and FaultString properties then read and write those members by name
 * through the struct indexer.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Ranorex.Plugin.Mobile.XmlRpc
{
    /* note we don't use the namespace directive here, as after serialization, the method name
     * must be only methodCall.  With a namespace value, it would be make it methodname with
     * the namespace name in front (xf:methodCall) which fails to be picked up by the remote 
     * target procedure handler.
     */
    [XmlType(AnonymousType = true)]
    [XmlRoot("methodCall", IsNullable = false)]
    [Serializable]
    public class MethodCall
    {
        public const string TAG_NAME = "methodcall";
        public const string START_TAG = "<methodcall>";
        public const string END_TAG  = "</methodcall>";

        public MethodCall()
        {
            // Starts with an empty list so parameters can be appended right after construction
            // without a null check.
            this.Parameters = new List<Parameter>();
        }

        /// <summary>
        /// Serialized as an id child element; as an int it defaults to 0 when never set.
        /// </summary>
        [XmlElement("id")]
        public int MethodCallId { get; set; }

        [XmlElement("methodName")]
        public string MethodName { get; set; }

        /// <summary>
        /// Produces a params element wrapping one param element per list entry.
        /// </summary>
        [XmlArray("params")]
        [XmlArrayItem("param")]
        public List<Parameter> Parameters { get; set; }

    }


    [XmlType]
    [Serializable]
    public class Member
    {
        public Member()
        {
            // A new Member already carries a Value, so Value is non-null unless a caller replaces
            // it.
            Value = new Value();
        }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("value")]
        public Value Value { get; set; }
    }


    /// <summary>
    /// Represents a fault returned by a remote procedure call
    /// Provides a nice interface for managing this.
    /// </summary>
    [XmlType]
    [Serializable]
    public class Fault
    {
        /// <summary>
        /// Only the Value setter writes this field, after its shape checks pass.
        /// </summary>
        Value _Value;
        public Fault()
            : this(0, "")
        {
        }
        /// <summary>
        /// Members are added in faultCode, faultString order, though the setter also accepts the
        /// reverse order.
        /// </summary>
        public Fault(int faultCode, string faultString)
        {
            RpcStruct rpcResult = new RpcStruct();
            rpcResult.Add(new Member { Name = "faultCode", Value = Value.From(faultCode) });
            rpcResult.Add(new Member { Name = "faultString", Value = Value.From(faultString) });
            // Goes through the Value setter, so a Fault built here meets the same shape rules as
            // any other assigned value.
            Value = Value.From(rpcResult);
        }

        [XmlElement("value")]
        public Value Value
        {
            get
            {
                return _Value;
            }
            set
            {
                // ItemType is read before anything else, so a null value fails here before any
                // named check runs.
                if (value.ItemType != ItemChoiceType.Struct)
                {
                    throw new InvalidCastException("The supplied data object is not a struct." +
                        "  A Fault must only have a struct as the value");
                }
                RpcStruct structValue = (RpcStruct)value;
                // Exactly two members are required, so a struct with faultCode, faultString and a
                // third member is rejected.
                if (2 != structValue.Members.Length)
                {
                    throw new InvalidCastException("The supplied struct object for the fault must contain only two members.");
                }

                Value faultCodeVal = null, faultStringVal = null;
                // The two names may appear in either order; whichever slot holds faultCode, the
                // other slot must be named faultString, otherwise an exception is thrown.
                if (structValue.Members[0].Name == "faultCode")
                {
                    faultCodeVal = structValue.Members[0].Value;
                    if (structValue.Members[1].Name != "faultString")
                    {
                        throw new InvalidCastException("The supplied struct object must contain a faultString node");
                    }
                    faultStringVal = structValue.Members[1].Value;
                }
                else if (structValue.Members[1].Name == "faultCode")
                {
                    faultCodeVal = structValue.Members[1].Value;
                    if (structValue.Members[0].Name != "faultString")
                    {
                        throw new InvalidCastException("The supplied struct object must contain a faultString node");
                    }
                    faultStringVal = structValue.Members[0].Value;
                }
                else
                {
                    throw new InvalidCastException("The supplied struct object must contain a faultCode node");
                }

                // Both the int and i4 integer item types are accepted for the code.
                if (faultCodeVal.ItemType != ItemChoiceType.Int
                    && faultCodeVal.ItemType != ItemChoiceType.I4)
                {
                    throw new InvalidCastException("The supplied struct object fault code must be an integer");
                }

                if (faultStringVal.ItemType != ItemChoiceType.String)
                {
                    throw new InvalidCastException("The supplied struct object fault string must be a string");
                }

                _Value = value;
            }
        }


        /// <summary>
        /// The string describing the error 
        /// </summary>
        public string FaultString
        {
            get
            {
                // Looks up the member by name through the struct indexer and casts its Value to
                // string, relying on Value's conversion.
                return (string)((RpcStruct)Value)["faultString"].Value;
            }
            set
            {
                ((RpcStruct)Value)["faultString"].Value = Value.From(value);
            }
        }

        /// <summary>
        /// The error code of the fault
        /// </summary>
        public int FaultCode
        {
            get
            {
                return (int)((RpcStruct)Value)["faultCode"].Value;
            }
            // Writes the member's value in place instead of reassigning the whole struct through
            // the Value setter.
            set
            {
                ((RpcStruct)Value)["faultCode"].Value = Value.From(value);
            }
        }

        /// <summary>
        /// Creates a fault with the value defined by the parameters
        /// </summary>
        public static Fault CreateFault(int faultCode, string faultString)
        {
            return new Fault(faultCode, faultString);
        }
        public override string ToString()
        {
            // Returns only the fault message, not the code.
            return FaultString;
        }
    }

}
