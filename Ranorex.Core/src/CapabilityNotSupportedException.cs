using System;
using System.Runtime.Serialization;
using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Exception that indicates that the capability is not supported by the element.
	/// </summary>
    [Serializable]
	public class CapabilityNotSupportedException : RanorexException
	{
		readonly string capabilityName;
		readonly Element element;

		/// <summary>
		/// Gets the capability name.
		/// </summary>
		/// <value>The name of the capability.</value>
		public string CapabilityName {
			get { return capabilityName; }
		}
		
		/// <summary>
		/// Gets the element.
		/// </summary>
		/// <value>The element.</value>
		public Element Element {
			get { return element; }
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="CapabilityNotSupportedException"/> class.
		/// </summary>
		public CapabilityNotSupportedException() : base(CreateMessage(null, null, null))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CapabilityNotSupportedException"/> class with a specified error message.
		/// </summary>
		/// <param name="capabilityName">Name of the capability.</param>
		/// <param name="element">The element.</param>
		public CapabilityNotSupportedException(string capabilityName, Element element) : base(CreateMessage(null, capabilityName, element))
		{
			this.capabilityName = capabilityName;
			this.element = element;
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="CapabilityNotSupportedException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="capabilityName">Name of the capability.</param>
		/// <param name="element">The element.</param>
		public CapabilityNotSupportedException(string message, string capabilityName, Element element)
			: base(CreateMessage(message, capabilityName, element))
		{
			this.capabilityName = capabilityName;
			this.element = element;
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="CapabilityNotSupportedException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="capabilityName">Name of the capability.</param>
		/// <param name="element">The element.</param>
		/// <param name="innerException">The inner exception.</param>
		public CapabilityNotSupportedException(string message, string capabilityName, Element element, Exception innerException)
			: base(CreateMessage(message, capabilityName, element), innerException)
		{
			this.capabilityName = capabilityName;
			this.element = element;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CapabilityNotSupportedException"/> class.
		/// Used for serialization.
		/// </summary>
		/// <param name="si">Object containing serialized object data.</param>
		/// <param name="sc">Structure containing source and destination context information.</param>
		protected CapabilityNotSupportedException(
			SerializationInfo si,
			StreamingContext sc) : base(si, sc)
		{
			capabilityName = si.GetString("capabilityName");
			element = (Element)si.GetValue("element", typeof(Element));
		}

		/// <summary>
		/// Gets the object data.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The serialization context.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			
			info.AddValue("capabilityName", capabilityName);
			info.AddValue("element", element);
		}

		static string CreateMessage(string message, string capabilityName, Element element) {
			if(message == null) {
				message = "Capability ";
				if(capabilityName != null) message += "'" + capabilityName + "' ";
				message += "not supported";
				if(element != null) message += " by element '" + element + "'";
				message += ".";
			}

			return message;
		}
	}
}
