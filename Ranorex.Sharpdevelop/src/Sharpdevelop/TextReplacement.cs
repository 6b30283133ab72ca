using System;

using ICSharpCode.NRefactory;

namespace Ranorex.Sharpdevelop
{
	/// <summary>
	/// Describes a text replacement.
	/// </summary>
	public class TextReplacement : IComparable<TextReplacement>, IComparable
    {
        /// <summary>
        /// Instantiate new textreplacement (converts coodinates from 1-based to 0-based coordinates)
        /// </summary>
        /// <param name="replacementText">The desired replacement text.</param>
        /// <param name="startLocation">The position (1 based) in the original text where the replacement begins.</param>
        /// <param name="endLocation">The position (1 based) in the original text where the replacement ends.</param>
        public TextReplacement(string replacementText, ICSharpCode.NRefactory.Location startLocation, ICSharpCode.NRefactory.Location endLocation)
        {
            Text = replacementText;
            StartLocation = new ICSharpCode.AvalonEdit.Document.TextLocation(startLocation.Line - 1, startLocation.Column);
            EndLocation = new ICSharpCode.AvalonEdit.Document.TextLocation(endLocation.Line - 1, endLocation.Column - 1);
        }

		/// <summary>
		/// The replacement text.
		/// </summary>
        public string Text { get; private set; }

        /// <summary>
		/// The start location of a text code snippet.
		/// </summary>
        public ICSharpCode.AvalonEdit.Document.TextLocation StartLocation { get; private set; }

        /// <summary>
        /// End location of a codesnippet
        /// </summary>
        public ICSharpCode.AvalonEdit.Document.TextLocation EndLocation { get; private set; }

        #region CompareTo()
        
        /// <summary>
        /// Compares two replacements by their start location.
        /// </summary>
        public int CompareTo(TextReplacement other)
        {
            if (other == null)
                return 1;
            if (other == this)
                return 0;
            
            return StartLocation.CompareTo(other.StartLocation);
        }

        /// <summary>
        /// Compares two replacements by their start location.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo(obj as TextReplacement);
        }
        
        #endregion
	}
}
