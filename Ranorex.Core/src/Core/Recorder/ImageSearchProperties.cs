using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using Ranorex.Core.Repository;
using Ranorex.Controls;
using Ranorex.Core.Recorder;
using Ranorex.Libs;
using Ranorex.Libs.Xml;
using static Ranorex.Imaging;

namespace Ranorex.Core.Recorder
{
	/// <summary>
	///  Provides repository image as an editable property.
	/// </summary>
	[Editor( "Ranorex.Controls.RepositoryImageEditor, Ranorex.Controls", typeof( UITypeEditor ) )]
	[TypeConverter( typeof( ImageSearchPropertiesConverter ) )]
	public class ImageSearchProperties
	{
		internal string screenshotName;
		internal string screenshotGuid;
		private IBindToRepository owner;
		private string codeGenPropName;
		private Rectangle imageSelectionRectangle = Rectangle.Empty;
		private FindOptions advancedOptions = FindOptions.Default.Clone();
		
		/// <summary>
		/// Creates image search properties for the given owner.
		/// </summary>
		/// <param name="owner">Owner of this instance</param>
		public ImageSearchProperties( IBindToRepository owner )
		{
			this.owner = owner;
			Id = Guid.NewGuid().ToString();
		}

		public static event EventHandler<CodeGenPropertyNameChangedArgs> CodeGenPropertyNameChanged;

		[Browsable( false )]
		public string CodeGenPropertyName {
			get { return codeGenPropName; }
			set {
				string oldName = codeGenPropName;
				codeGenPropName = value;
				if( oldName != value ) OnCodeGenPropertyNameChanged( oldName, value );
			}
		}

		[Browsable( false )]
		public string Id { get; private set; }

		[Browsable( false )]
		public virtual Ranorex.Core.Repository.RepositoryEntry RepositoryEntry
		{
			get { return owner.BindToRepository(); }
		}

		[Browsable( false )]
		public string ScreenshotGuid {
			get { return screenshotGuid; }
		}

		[Browsable( false )]
		public IBindToRepository Owner {
			get { return owner; }
			internal set { owner = value; }
		}

		/// <summary>
		/// Gets or sets the screenshot name.
		/// </summary>
		/// <value>The screenshot  name.</value>
		[TypeConverter( typeof( ImageSearchPropertiesConverter ) )]
		[DisplayName( "Screenshot name" )]
		public string ScreenshotName {
			get {
				if( this.screenshotName != null ) {
					var hRepo = RepositoryEntry;
					if( hRepo != null ) {
						if( screenshotGuid != null ) {
							foreach( var it in hRepo.Images ) {
								if( it.Value.Guid == screenshotGuid ) {
									screenshotName = it.Key;
									return screenshotName;
								}
							}
						}
						CompressedImage ci;
						// restore guid, if screenshot is available
						if( hRepo.Images.TryGetValue( screenshotName, out ci ) ) {
							screenshotGuid = ci.Guid;
							return screenshotName;
						}
					}
				}
				return null;
			}
			set {
				screenshotName = value;
				if( screenshotName != null ) {
					var hRepo = RepositoryEntry;
					CompressedImage ci;
					// restore guid, if screenshot is available
					if( hRepo != null && hRepo.Images.TryGetValue( screenshotName, out ci ) ) {
						screenshotGuid = ci.Guid;
					}
				} else {
					this.screenshotGuid = null;
				}
			}
		}

		/// <summary>Gets or sets the image selection rectangle (position and size is specified relative to the image).</summary>
		[Editor( "Ranorex.Controls.RepositoryImageEditor, Ranorex.Controls", typeof( UITypeEditor ) )]
		[DisplayName( "Selection rectangle" )]
		public Rectangle ImageSelectionRectangle {
			get {
				return imageSelectionRectangle;
			}
			set {
				if( value != Rectangle.Empty
					&& ( value.Width <= 0 || value.Height <= 0 ) ) {
					throw new ArgumentOutOfRangeException( "ImageSelectionRectangle", "Image location selection rectangle must have positive width and height." );
				}
				imageSelectionRectangle = value;
				var validationItem = owner as ValidationRecordItem;
				if( validationItem != null
					&& validationItem.Action == ValidationAction.CompareImage ) {
					advancedOptions.Clipping = imageSelectionRectangle;
				}
			}
		}

		/// <summary>Gets or sets advanced options (<see cref="FindOptions"/>) for template matching</summary>
		/// <value>Options</value>
		[TypeConverterAttribute( typeof( ExpandableObjectConverter ) )]
		[DisplayName( "Advanced options" )]
		public FindOptions AdvancedOptions {
			get {
				return advancedOptions;
			}
			set {
				advancedOptions = value ?? FindOptions.Default.Clone();
			}
		}

		/// <summary>Gets or sets similarity threshold <see cref="FindOptions.Similarity"/>.</summary>
		/// <value>Similarity (value between 0.0 and 1.0)</value>
		public double Similarity {
			get { return advancedOptions.Similarity; }
			set { advancedOptions.Similarity = value; }
		}

		/// <summary>Gets or sets preprocessing which should be applied before template matching</summary>
		/// <value>Preprocessings</value>
		public Preprocessings Preprocessing {
			get { return advancedOptions.Preprocessing; }
			set { advancedOptions.Preprocessing = value; }
		}

		/// <summary>Gets or sets the timeout after which an exception is thrown if no match is found.</summary>
		/// <value>Timeout</value>
		public Duration Timeout {
			get { return advancedOptions.Timeout; }
			set { advancedOptions.Timeout = value; }
		}

		/// <summary>This method is used for serialization. Serialize this object and store the information in the xml node.</summary>
		/// <param name="node">The xml node this object's data should be stored in.</param>
		public void AddToXmlNode( XmlNode node )
		{
			if( screenshotName != null ) {
				node[ "screenshotname" ] = screenshotName;
				if( screenshotGuid != null ) node[ "screenshotguid" ] = screenshotGuid;
			}
            if( codeGenPropName != null ) node[ "codegenpropertyname" ] = codeGenPropName;
			node[ "searchpropertyid" ] = Id;
			if( !ImageSelectionRectangle.IsEmpty ) {
				node[ "imagerect" ] = ValueConverter.ToString( ImageSelectionRectangle );
			}
			if( AdvancedOptions != FindOptions.Default ) {
				node[ "imageoptions" ] = ValueConverter.ToString( AdvancedOptions );
			}
		}

		/// <summary>Clones this instance</summary>
		/// <returns>Copy of this instance</returns>
		public ImageSearchProperties Clone()
		{
			return new ImageSearchProperties( owner ) {
				Id = this.Id,
				codeGenPropName = this.codeGenPropName,
				screenshotName = this.screenshotName,
				screenshotGuid = this.screenshotGuid,
				imageSelectionRectangle = this.imageSelectionRectangle,
				advancedOptions = this.advancedOptions.Clone()
			};
		}

		/// <summary>Create <see cref="ImageSearchProperties"/> from xml node</summary>
		/// <remarks>This method is used for deserialization.</remarks>
		/// <param name="node">Xml node to be deserialized</param>
		/// <param name="owner">Owner of this instance</param>
		internal static ImageSearchProperties FromParentNode( XmlNode node, IBindToRepository owner )
		{
			ImageSearchProperties result = new ImageSearchProperties(owner)
			{
				screenshotGuid = node.Get<string>( "screenshotguid", null ),
				ScreenshotName = node.Get<string>( "screenshotname", null ),
				Id = node.Get<string>( "searchpropertyid", null )
			};
			if( result.Id == null ) result.Id = Guid.NewGuid().ToString( );

			result.codeGenPropName = node.Get<string>( "codegenpropertyname", null );

			Rectangle rect = node.Get<Rectangle>( "imagerect", Rectangle.Empty );
			if( rect.Width <= 0 || rect.Height <= 0 ) rect = Rectangle.Empty;
			result.ImageSelectionRectangle = rect;

			result.AdvancedOptions = node.Get<FindOptions>( "imageoptions", null );
			return result;
		}

		internal LongHash AppendChangeStateHash( LongHash hash )
		{
			return hash
				.Add( screenshotName )
				.Add( screenshotGuid )
				.Add( codeGenPropName )
				.Add( Id )
				.Add( imageSelectionRectangle )
				.Add( advancedOptions );
		}

		private void OnCodeGenPropertyNameChanged( string oldName, string newName )
		{
			var ev = CodeGenPropertyNameChanged;
			if( ev != null ) ev( this, new CodeGenPropertyNameChangedArgs( oldName, newName ) );
		}

		#region Definition of ImageSearchPropertiesConverter
		/// <summary>
		/// Type converter for image search properties.
		/// </summary>
		public class ImageSearchPropertiesConverter : TypeConverter
		{
			private const string NONE = "(None)";

			/// <inheritdoc/>
			public override PropertyDescriptorCollection GetProperties( ITypeDescriptorContext context, object value, Attribute[] attributes )
			{
				return TypeDescriptor.GetProperties( value, attributes );
			}

			/// <inheritdoc/>
			public override bool GetPropertiesSupported( ITypeDescriptorContext context )
			{
				if( context.PropertyDescriptor.PropertyType == typeof( ImageSearchProperties ) ) {
					return true;
				}
				return false;
			}

			/// <summary>Convert from one type to another type(only string is possible).</summary>
			/// <param name="context">Descriptor</param>
			/// <param name="culture">Culture</param>
			/// <param name="value">Value to convert</param>
			/// <param name="destinationType">Which type it should be converted to</param>
			/// <returns>True if the values can be converted, false otherwise.</returns>
			public override object ConvertTo( ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType )
			{
				if( destinationType == typeof( string ) ) {
					string str = value as string;
					if( value is ImageSearchProperties ) {
						str = ((ImageSearchProperties)value).ScreenshotName;
					}
					if( String.IsNullOrEmpty( str ) ) str = NONE;
					return str;
				}
				return base.ConvertTo( context, culture, value, destinationType );
			}

			/// <summary>Determines whether this converters can convert the object to the specified type.</summary>
			/// <param name="context">Descriptor</param>
			/// <param name="sourceType">Which type the object should be converted to.</param>
			/// <returns>True if the values can be converted, false otherwise.</returns>
			public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType )
			{
				return sourceType == typeof( string ) || base.CanConvertFrom( context, sourceType );
			}

			/// <summary>Convert the object to the type of this converter, using the specified context and culture information.</summary>
			/// <param name="context">Descriptor</param>
			/// <param name="culture">Culture</param>
			/// <param name="value">Value to convert</param>
			/// <returns>The conversion result.</returns>
			public override object ConvertFrom( ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value )
			{
				var str = value as string;
				if( str != null ) {
					if( str == NONE ) str = null;
					if( context.Instance is ImageSearchProperties ) {
						return str;
					}
					var eprovider = context.Instance as ElementRecordItem;
					if( eprovider != null ) {
						var imgProp = eprovider.ImageBasedLocation;
						imgProp.ScreenshotName = str;
						return imgProp;
					}
				}
				return base.ConvertFrom( context, culture, value );
			}

			/// <summary>In most cases this returns a list with all available elements (otherwise declared by the context).</summary>
			/// <param name="context">Descriptor</param>
			/// <returns>Array with all available elements.</returns>
			public override StandardValuesCollection GetStandardValues( ITypeDescriptorContext context )
			{
				IBindToRepository owner = context.Instance as IBindToRepository;
				ImageSearchProperties prop;
				if( owner == null && (prop = context.Instance as ImageSearchProperties) != null) {
					owner = prop.Owner;
				}
				var list = new List<object>();
				if( owner != null ) {
					var entry = owner.BindToRepository();
					if( entry != null ) {
						foreach( var it in entry.Images.Keys ) {
							list.Add( it );
						}
					}
				}
				list.Add( null );
				return new StandardValuesCollection( list );
			}

			/// <inheritdoc/>
			public override bool GetStandardValuesSupported( ITypeDescriptorContext context )
			{
				return context.Instance is ImageSearchProperties;
			}

			/// <inheritdoc/>
			public override bool GetStandardValuesExclusive( ITypeDescriptorContext context )
			{
				return true;
			}
		}
		#endregion

		/// <summary>Contains event args when <see cref="ImageSearchProperties.CodeGenPropertyName"/> was changed.</summary>
		public class CodeGenPropertyNameChangedArgs : EventArgs
		{
			public CodeGenPropertyNameChangedArgs( string oldName, string newName )
			{
				OldName = oldName;
				NewName = newName;
			}

			public string OldName { get; }

			public string NewName { get; }
		}
	}
}
