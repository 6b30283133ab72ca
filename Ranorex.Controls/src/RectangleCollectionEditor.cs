using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Ranorex.Controls
{
	/// <summary>
	/// Provides functionality to edit collections of rectangles.
	/// </summary>
	internal sealed class RectangleCollectionEditor : CollectionEditor
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="RectangleCollectionEditor"/> class.
		/// </summary>
		public RectangleCollectionEditor() : base(typeof(List<Rectangle>))
		{
		}

		/// <summary>
		///Specifies a custom <c>Rectangle</c> editor for a collection being edited.
		/// </summary>
		/// <param name="context">
		/// An <c>ITypeDescriptorContext</c> that provides the context for the control within a design environment.
		/// </param>
		/// <param name="provider">An <c>IServiceProvider</c> that can provide the requested services.</param>
		/// <param name="value">The object the method is requesting to edit.</param>
		/// <returns>The edited object.</returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			TypeDescriptor.AddAttributes(typeof(Rectangle), new TypeConverterAttribute());

			var editValue = base.EditValue(context, provider, value);

			TypeDescriptor.AddAttributes(typeof(Rectangle), new TypeConverterAttribute(typeof(RectangleConverter)));

            PropertyValueChanged?.Invoke(this, new PropertyValueChangedEventArgs(context as GridItem, value));

			return editValue;
		}
		#endregion

		#region Helper properties
        public static event PropertyValueChangedEventHandler PropertyValueChanged;
		#endregion
	}
}
