using System;
using System.Runtime.Serialization;
using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Exception that indicates that an operation failed.
	/// </summary>
    [Serializable]
	public class OperationFailedException : RanorexException
	{
		readonly string name;
		readonly Element element;

		/// <summary>
		/// Gets the element on which the operation failed.
		/// </summary>
		/// <value>The element.</value>
		public Element Element {
			get { return element; }
		}
		
		/// <summary>
		/// Gets the name of the operation.
		/// </summary>
		/// <value>The name.</value>
		public string Name {
			get { return name; }
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="OperationFailedException"/> class.
		/// </summary>
		public OperationFailedException() : base(CreateMessage(null, null, null))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OperationFailedException"/> class with a specified error message.
		/// </summary>
		/// <param name="name">The name of the operation.</param>
		/// <param name="element">The element.</param>
		public OperationFailedException(string name, Element element) : base(CreateMessage(null, name, element))
		{
			this.name = name;
			this.element = element;
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="OperationFailedException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="name">The name of the operation.</param>
		/// <param name="element">The element.</param>
		public OperationFailedException(string message, string name, Element element)
			: base(CreateMessage(message, name, element))
		{
			this.name = name;
			this.element = element;
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="OperationFailedException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="name">The name of the operation.</param>
		/// <param name="element">The element.</param>
		/// <param name="innerException">The inner exception.</param>
		public OperationFailedException(string message, string name, Element element, Exception innerException)
			: base(CreateMessage(message, name, element), innerException)
		{
			this.name = name;
			this.element = element;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OperationFailedException"/> class.
		/// Used for serialization.
		/// </summary>
		/// <param name="si">Object containing serialized object data.</param>
		/// <param name="sc">Structure containing source and destination context information.</param>
		protected OperationFailedException(
			SerializationInfo si,
			StreamingContext sc) : base(si, sc)
		{
			name = si.GetString("name");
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
			
			info.AddValue("name", name);
			info.AddValue("element", element);
		}

		static string CreateMessage(string message, string name, Element element) {
			if(message == null) {
				message = "Operation";
				if(name != null) message += " '" + name + "'";
				message += " failed";
				if(element != null) message += " on element '" + element + "'";
				message += ".";
			}

			return message;
		}
	}
}
