using System;

using Ranorex.Core.Validation;

namespace Ranorex.Core.Recorder
{
	#region RecordItemValidationMessage

	/// <summary>
	/// Implements the validation message built from a record item.
	/// </summary>
	/// <remarks>
	/// This class implements <see cref="IValidationMessage"/> using a
	/// <see cref="RecordItem"/> as message source.
	/// </remarks>
	internal class RecordItemValidationMessage : IValidationMessage, IEquatable<IValidationMessage>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RecordItemValidationMessage"/> class.
		/// </summary>
		/// <param name="level">Level of the message</param>
		/// <param name="recordItem">Affected RecordItem which issued this message</param>
		/// <param name="message">Validation message</param>
		/// <param name="resolveMessage">Resolve message</param>
		internal RecordItemValidationMessage(
			MessageLevel level,
			RecordItem recordItem,
			string message,
			string resolveMessage )
		{
			if ( recordItem == null )
				throw new ArgumentNullException( "recordItem" );

			switch ( level )
			{
				case MessageLevel.Error:
				case MessageLevel.Warning:
					//valid level
					break;

				default:
					throw new ArgumentOutOfRangeException( "level", "value not supported: " + level.ToString() );
			}

			if ( string.IsNullOrEmpty( message ) )
				throw new ArgumentNullException( "message" );

			if ( resolveMessage == null )
				throw new ArgumentNullException( "resolveMessage" );

			ErrorMessage = message;
			Level = level;
			ResolveMessage = resolveMessage;

			var itemList = recordItem.Owner.RecordedItems;
			var separatorCount = 0;
			for ( var index = 0; index < itemList.Count; index++ )
			{
				if ( itemList[ index ] is SeparatorRecordItem )
				{
					separatorCount++;
					continue;
				}

				if ( itemList[ index ] == recordItem )
				{
					LinkIndex = index;
					break;
				}
			}

			DisplayIndex = ( LinkIndex + 1 ) - separatorCount;
			DisplayMessage = string.Format( "{0} - Action #{1}: {2}.",
				Level,
				DisplayIndex,
				ErrorMessage );

			if ( resolveMessage != string.Empty )
				DisplayMessage = string.Format( "{0} {1}.",
					DisplayMessage,
					resolveMessage );
		}

		/// <summary>
		/// Gets a string that illustrates the error.
		/// </summary>
		/// <value>The Error message as <see cref="T:System.String"/>.</value>
		/// <remarks>
		/// The error is illustrated depending on the affected object (type) and the occurring error.
		/// </remarks>
		public string ErrorMessage { get; }

		/// <summary>
		/// Gets a string that describes the required steps for resolving the error.
		/// </summary>
		/// <value>The Resolve message as <see cref="T:System.String"/>.</value>
		/// <remarks>
		/// The error is illustrated depending on the affected object (type) and the occurring error.
		/// </remarks>
		public string ResolveMessage { get; }

		/// <summary>
		/// Gets the level of the validation message.
		/// </summary>
		/// <value>The level.</value>
		public MessageLevel Level { get; }

		/// <summary>
		/// Gets a string fully describing the validation message.
		/// </summary>
		/// <value>Display message.</value>
		/// <remarks>
		/// The message is constructed depending on the level, the error and the possible resolution.
		/// </remarks>
		public string DisplayMessage { get; }

		/// <summary>
		/// Index of the involved action
		/// </summary>
		public int LinkIndex { get; }

		/// <summary>
		/// userfriendly index of the involved action
		/// </summary>
		public int DisplayIndex { get; }

		/// <summary>
		/// Returns the string representation of this instance
		/// </summary>
		/// <returns>String representation</returns>
		public override string ToString()
		{
			return DisplayMessage;
		}

		/// <summary>
		/// Compares the message with another message
		/// </summary>
		/// <param name="other">The other item</param>
		/// <returns>True if equal</returns>
		public bool Equals( IValidationMessage other )
		{
			var validationMessage = other as RecordItemValidationMessage;
			if ( validationMessage == null )
				return false;

			if ( this == other )
				return true;

			if ( LinkIndex == validationMessage.LinkIndex
				&& DisplayMessage.Equals( validationMessage.DisplayMessage, StringComparison.OrdinalIgnoreCase ) )
				return true;

			return false;
		}
	}

	#endregion
}
