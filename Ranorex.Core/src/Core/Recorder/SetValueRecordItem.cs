using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ranorex.Core.Reporting;
using Ranorex.Core.Validation;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Recorder
{
    using DateTime = System.DateTime;
	/// <summary>
	/// Recorder item for Set value actions.
	/// </summary>
	public class SetValueRecordItem : GetSetValueRecordItemBase, IMaskPasswords
	{
		/// <summary>
		/// Bind target name for the attribute value edit field of a SetValueRecordItem.
		/// </summary>
		public const string AttributeValueTarget = "AttributeValue";
		private const string maskPasswordStr = "hidevalue";
		private const string MaskValueStr = "Mask value";
		private string attributeValue;
		private bool maskPassword;

		/// <summary>
		/// Gets or sets the value of datetime expression.
		/// </summary>
		/// <value>The datetime.</value>
		public string DateTimeValue { get; set; }

		/// <summary>
		/// Creates set value recorder item.
		/// </summary>
		/// <param name="duration">The duration.</param>
		/// <param name="info">The element information.</param>
		/// <param name="attributeName">Name of the attribute.</param>
		/// <param name="attributeValue">The attribute value.</param>
		/// <param name="comment">The comment.</param>
		/// <param name="owner">Record table this record item is in.</param>
		public SetValueRecordItem( Duration duration, ElementInfo info, string attributeName, string attributeValue, string comment, RecordTable owner )
			: base( duration, info, attributeName, comment, owner )
		{
			Initialize( attributeValue );
			if( CheckifDateTimeFieldAndValue( info ) ) {
				DateTimeValue = attributeValue;
			}
		}

		/// <summary>
		/// Checks the ifdate time field and value.
		/// </summary>
		/// <param name="info">The element information.</param>
		/// <returns></returns>
		public bool CheckifDateTimeFieldAndValue( ElementInfo info )
		{
			return ( ( ( info != null ) && ( info.Element != null ) && ( info.Element.Role.Name == "datetime" ) ) && AttributeName.Equals( "Value" ) ) ||
				( AttributeType.Name.Equals( "DateTime", StringComparison.CurrentCultureIgnoreCase ) && AttributeName.Equals( "Value" ) );
		}

		/// <summary>
		/// Creates a set value recorder item from an xml node. This constructor is
		/// required for serialization of the value recorder item.
		/// </summary>
		/// <param name="node">The xml node to create this item from.</param>
		/// <param name="owner">The parent recorder table.</param>
		internal SetValueRecordItem( XmlNode node, RecordTable owner )
			: base( node, owner )
		{
			XmlNode tmpNode;
			// check for current name and for upward compatible name
			string attrValue = node.Child( "attrvalue", out tmpNode )
				|| node.Child( AttributeValueTarget, out tmpNode )
				? tmpNode.InnerText
				: null;

			if( CheckifDateTimeFieldAndValue( Info ) ) {
				DateTimeValue = attrValue;
			}
			Initialize( attrValue );
			if( node.HasAttribute( maskPasswordStr ) ) {
				maskPassword = bool.Parse( node[ maskPasswordStr ] );
			}
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="setValueRecordItem"></param>
		protected SetValueRecordItem( SetValueRecordItem setValueRecordItem )
			: base( setValueRecordItem )
		{
			Initialize( setValueRecordItem.attributeValue );
			maskPassword = setValueRecordItem.maskPassword;
			DateTimeValue = setValueRecordItem.DateTimeValue;
		}
		/// <summary>
		/// Gets the native attributes type.
		/// </summary>
		/// <value>The type of the native attribute.</value>
		[Browsable( false )]
		public Type AttributeType {
			get {
				var attributeInfo = Owner.GetAttributeFromInfo( Info, true, AttributeName );
				if( attributeInfo != null )
					return attributeInfo.valueType;
				else
					return typeof( String );
			}
		}

		/// <summary>
		/// Gets or sets the name of the set attribute.
		/// </summary>
		/// <value>The name of the set attribute.</value>
		[DisplayName( "Attribute name" )]
		public override string AttributeName {
			get { return base.AttributeName; }
			set {
				if( base.AttributeName != value ) {
					base.AttributeName = value;
					this.Unbind( AttributeValueTarget );
					if( !string.IsNullOrEmpty( value ) ) {
						object valueObject = null;
						if( DateTimeValue != null ) {
							valueObject = AttributeValue = DateTimeValue;
						}
						else if( Info != null && Info.Element != null ) {
							try {
								if( valueObject == null ) {
									valueObject = Info.Element.GetAttributeValue( value );
								}
								if( valueObject != null ) {
									AttributeValue = ValueConverter.ToString( valueObject );
								}
							} catch( Exception ) { /* don't worry about attributes that cannot be requested */ }
						}

						if( valueObject == null ) {
							AttributeValue = ValueConverter.ToDefaultString( AttributeType );
						}
					}
				}
			}
		}

		/// <summary>
		/// Mask the value when code script is generated
		/// </summary>
		[DisplayName( MaskValueStr )]
		public bool MaskPasswords
		{
			get
			{
				if( IsBound( AttributeValueTarget ) )
				{
					return false;
				}
				return this.maskPassword;
			}
			set { this.maskPassword = value; }
		}

		/// <summary>
		/// Gets or sets the set value.
		/// </summary>
		/// <value>The value.</value>
		[DisplayName( "Attribute value" )]
		public string AttributeValue {
			get { return attributeValue; }
			set { attributeValue = value; }
		}

		/// <summary>
		/// Gets the name to display.
		/// </summary>
		/// <value></value>
		[Browsable(false)]
		public override string DisplayName { get { return "Set value"; } }

		/// <summary>
		/// Creates the xml node.
		/// </summary>
		/// <param name="parent">The parent.</param>
		/// <param name="withBlobs">if set to <c>true</c> [with blobs].</param>
		/// <returns></returns>
		///<inheritdoc/>
		public override XmlNode CreateXmlNode( XmlNode parent, bool withBlobs )
		{
			XmlNode node = base.CreateXmlNode( parent, withBlobs );
			node.Name = "setvaluerecorditem";

			var attribValue = attributeValue;
			if( DateTimeValue != null && AttributeType.Name.Contains( "Int" ) ) {
				attribValue = DateTimeValue;
			}

			if( attribValue != null ) {
				node.AddElementChildWithText( AttributeValueTarget, attribValue );
			}

			if( maskPassword ) {
				node[ maskPasswordStr ] = maskPassword.ToString();
			}

			return node;
		}

		/// <inheritdoc/>
		public virtual bool ShouldMaskProperty( string propertyName )
		{
			return CanMaskProperty( propertyName ) && MaskPasswords;
		}

		/// <inheritdoc/>
		public bool CanMaskProperty( string propertyName )
		{
			return propertyName == AttributeValueTarget;
		}

		///<inheritdoc/>
		public override string ToString()
		{
			return string.Format( "(SetValue) Name:{0} Value:{1}", AttributeName, attributeValue );
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns></returns>
		///<inheritdoc/>
		public override RecordItem Clone()
		{
			return new SetValueRecordItem( this );
		}

		/// <summary>
		/// Gets the default message.
		/// </summary>
		/// <returns></returns>
		///<inheritdoc/>
		public override string GetDefaultMessage()
		{
			string expr;
			if( MaskPasswords ) {
				expr = StringTools2.MaskString( AttributeValue ?? ValidationRecordItem.NullValueString );
			}
			else {
				expr = StringTools.MakeConstantOrVarExpr( this, AttributeValueTarget, "${0}", AttributeValue ?? ValidationRecordItem.NullValueString );
			}

			return this.GetCommentPrefixLine()
				+ "Setting attribute " + AttributeName
				+ " to '" + expr + "'"
				+ " on item '" + RepoItemMsgName + "'.";
		}

		///<inheritdoc/>
		public override void GetBindableTargetNames( IList<string> targets )
		{
			targets.Add( AttributeValueTarget );
		}

		///<inheritdoc/>
		public override IValidationResult Validate()
		{
			var result = new CombinedValidationResult(base.Validate());
			if( Enabled ) {
				if( String.IsNullOrEmpty( AttributeName ) || String.IsNullOrEmpty( AttributeName.Trim() ) ) {
					AppendValidationMessage( result, MessageLevel.Error, "Attribute name must not be empty", "Provide the attribute name to set the value for" );
				}
			}
			return result;
		}

		///<inheritdoc/>
		internal override LongHash AppendChangeStateHash( LongHash hash )
		{
			return base.AppendChangeStateHash( hash )
				.Add( attributeValue )
				.Add( maskPassword );
		}

		/// <inheritdoc/>
		protected override Func<PropertyDescriptor, bool>[] GetPropertyFilterExpressions()
		{
			return RecordItemWithPropertyFilter.ToArray(
				p => p.DisplayName == MaskValueStr && IsBound( AttributeValueTarget )
			);
		}

		private void Initialize( string attributeValue )
		{
			this.attributeValue = attributeValue;
		}
	}
}
