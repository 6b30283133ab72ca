using System;
using System.ComponentModel;
using System.Text.RegularExpressions;

using Ranorex.Core.Reporting;
using Ranorex.Core.Validation;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Recorder
{
	/// <summary>
	/// Recorder item for get value actions.
	/// </summary>
	public class GetValueRecordItem : GetSetValueRecordItemBase
	{
		private CaseInsensitiveString variableName;
		private string captureRegex;

		/// <summary>
		/// Creates get value recorder item.
		/// </summary>
		/// <param name="duration">The duration.</param>
		/// <param name="info">The element information.</param>
		/// <param name="attributeName">Name of the attribute.</param>
		/// <param name="variableName">Variable name.</param>
		/// <param name="captureRegex">Capture regex.</param>
		/// <param name="comment">The comment.</param>
		/// <param name="owner">The owner.</param>
		public GetValueRecordItem( Duration duration, ElementInfo info, string attributeName, CaseInsensitiveString variableName, string captureRegex, string comment, RecordTable owner )
			: base( duration, info, attributeName, comment, owner )
		{
			Initialize( variableName, captureRegex );
		}

		/// <summary>
		/// Creates a get value recorder item from an xml node. This constructor is
		/// required for serialization of the value recorder item.
		/// </summary>
		/// <param name="node">The xml node to create this item from.</param>
		/// <param name="owner">The parent recorder table.</param>
		internal GetValueRecordItem( XmlNode node, RecordTable owner )
			: base( node, owner )
		{
			Initialize( node.Get<CaseInsensitiveString>( "varname" ), node.Get<string>( "captureregex", null ) );
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="getValueRecordItem"></param>
		protected GetValueRecordItem( GetValueRecordItem getValueRecordItem )
			: base( getValueRecordItem )
		{
			Initialize( getValueRecordItem.variableName, getValueRecordItem.captureRegex );
		}

		/// <summary>
		/// Gets or sets the name of the get attribute.
		/// </summary>
		/// <value>The name of the get attribute.</value>
		[DisplayName("Attribute name")]
		public override string AttributeName {
			get {
				return base.AttributeName;
			}
			set {
				if( AttributeName != value ) {
					VariableName = string.Empty;
				}
				base.AttributeName = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the variable.
		/// </summary>
		/// <value>The name of the variable.</value>
		[DisplayName("Variable name"), TypeConverter( typeof( VariableNameTypeConverter ) )]
		public CaseInsensitiveString VariableName {
			get { return variableName; }
			set {
				variableName = value;
				Owner.VariableStore.EnsureVariableExists( variableName );
			}
		}

		/// <summary>
		/// Gets or sets the capture regex.
		/// </summary>
		/// <value>The capture regex.</value>
		[DisplayName( "Capture regex" )]
		public string CaptureRegex {
			get { return captureRegex; }
			set {
				CheckRegex( value );
				captureRegex = value;
			}
		}

		/// <summary>
		/// Gets the name to display.
		/// </summary>
		/// <value></value>
		[Browsable(false)]
		public override string DisplayName { get { return "Get value"; } }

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
			node.Name = "getvaluerecorditem";

			node[ "varname" ] = variableName.ToString();
			if( !String.IsNullOrEmpty( captureRegex ) ) {
				node[ "captureregex" ] = captureRegex;
			}
			return node;
		}

		///<inheritdoc/>
		public override string ToString()
		{
			return string.Format( "(GetValue) Name:{0} Variable:{1} CaptureRegex:{2}", AttributeName, variableName, captureRegex );
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns></returns>
		///<inheritdoc/>
		public override RecordItem Clone()
		{
			return new GetValueRecordItem( this );
		}

		/// <summary>
		/// Gets the default message.
		/// </summary>
		/// <returns></returns>
		///<inheritdoc/>
		public override string GetDefaultMessage()
		{
			string expr = String.IsNullOrEmpty( captureRegex ) ?
				"its value" :
				"the part of its value captured by '" + captureRegex + "'";

			return this.GetCommentPrefixLine()
				+ "Getting attribute '" + AttributeName + "'"
				+ " from item '" + RepoItemMsgName + "'"
				+ " and assigning " + expr + " to variable '" + VariableName + "'.";
		}

		///<inheritdoc/>
		public override void GetBindableTargetNames( System.Collections.Generic.IList<string> targets )
		{
			// binding to set value not supported at the moment.
		}

		///<inheritdoc/>
		public override System.Collections.Generic.ICollection<CaseInsensitiveString> GetBoundVariableNames()
		{
			var baseNames = base.GetBoundVariableNames();

			if( variableName == null ) {
				return baseNames;	// no variable referenced
			}
			var names = new System.Collections.Generic.List<CaseInsensitiveString>( baseNames );
			names.Add( variableName );
			return names;
		}

		///<inheritdoc/>
		public override bool RenameVariableInBindings( CaseInsensitiveString oldName, CaseInsensitiveString newName )
		{
			var changed = base.RenameVariableInBindings( oldName, newName );
			if( variableName == oldName ) {
				variableName = newName;
				changed = true;
			}
			return changed;
		}

		///<inheritdoc/>
		public override IValidationResult Validate()
		{
			CombinedValidationResult result = new CombinedValidationResult(base.Validate());
			if( Enabled ) {
				if( String.IsNullOrEmpty( AttributeName ) || String.IsNullOrEmpty( AttributeName.Trim() ) ) {
					AppendValidationMessage( result, MessageLevel.Error, "Attribute name must not be empty", "Provide the attribute name to retrive value for" );
				}
			}
			if( !Owner.VariableStore.ContainsVariable( VariableName ) ) {
				AppendValidationMessage( result, MessageLevel.Error, "No variable to store the value is selected", "Select a variable to store the retrived value in" );
			}
			return result;
		}

		///<inheritdoc/>
		internal override LongHash AppendChangeStateHash( LongHash hash )
		{
			return base.AppendChangeStateHash( hash )
				.Add( variableName )
				.Add( captureRegex );
		}

		/// <inheritdoc/>
		protected override Func<PropertyDescriptor, bool>[] GetPropertyFilterExpressions()
		{
			return RecordItemWithPropertyFilter.ToArray();
		}

		#region Private methods

		private static void CheckRegex( string value )
		{
			if( !String.IsNullOrEmpty( value ) ) {
				new Regex( value );
			}
		}

		private void Initialize( CaseInsensitiveString variableName, string captureRegex )
		{
			this.variableName = variableName ?? string.Empty;
			this.captureRegex = captureRegex;
		}

		#endregion

		public class VariableNameTypeConverter : TypeConverter
		{
			public CaseInsensitiveString FromString( string varName ) {
				return new CaseInsensitiveString( varName.Trim( '$' ) );
			}

			public string ToString( CaseInsensitiveString varName, RecordItem ri ) {
				if( ri == null || !ri.Owner.VariableStore.AvailableVariableNames.Contains( varName ) ) {
					return string.Empty;
				}
				return "$" + varName;
			}

			// Overrides the CanConvertFrom method of TypeConverter.
			// The ITypeDescriptorContext interface provides the context for the
			// conversion. Typically, this interface is used at design time to 
			// provide information about the design-time container.
			public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType ) {
				if( sourceType == typeof( string ) ) {
					return true;
				}
				return base.CanConvertFrom( context, sourceType );
			}

			// Overrides the ConvertFrom method of TypeConverter.
			public override object ConvertFrom( ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value ) {
				var str = value as string;
				if( str != null ) {
					return this.FromString( str );
				}
				return base.ConvertFrom( context, culture, value );
			}

			// Overrides the ConvertTo method of TypeConverter.
			public override object ConvertTo( ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value,
				Type destinationType ) {
				if( context != null ) {
					var varName = value as CaseInsensitiveString;
					if( varName != null ) {
						if( destinationType == typeof( string ) ) {
							var ri = GetRecordItem( context );
							return this.ToString( varName, ri );
						}
					}
				}
				return base.ConvertTo( context, culture, value, destinationType );
			}

			// Overrides the GetStandardValues method of TypeConverter.
			public override TypeConverter.StandardValuesCollection GetStandardValues( ITypeDescriptorContext context ) {
				var list = new System.Collections.Generic.List<CaseInsensitiveString>();
				var recItem = GetRecordItem( context );
				if( recItem != null ) {
					list.AddRange( recItem.Owner.VariableStore.AvailableVariableNames );
				}
				return new TypeConverter.StandardValuesCollection( list );
			}

			// Overrides the GetStandardValuesSupported method of TypeConverter.
			public override bool GetStandardValuesSupported( ITypeDescriptorContext context ) {
				return true;
			}

			// Overrides the GetStandardValuesExclusive method of TypeConverter.
			public override bool GetStandardValuesExclusive( ITypeDescriptorContext context ) {
				return true;
			}

			private static RecordItem GetRecordItem( ITypeDescriptorContext context ) {
				var obj = context.Instance;
				var arr = obj as Array;
				if( arr != null && arr.GetLength( 0 ) > 0 ) {
					obj = arr.GetValue( arr.GetLowerBound( 0 ) );
				}
				return obj as RecordItem;
			}
		}
	}
}
