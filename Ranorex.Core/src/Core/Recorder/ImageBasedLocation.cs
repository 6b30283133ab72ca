using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using Ranorex.Core.Repository;
using Ranorex.Controls;
using Ranorex.Libs;
using Ranorex.Core.Resolver;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Recorder
{
	/// <summary>
	/// A location based upon an image with information on where
	/// the image has been captured. This is used e.g. for repository
	/// entries and screenshot manipulation.
	/// </summary>
	public class ImageBasedLocation : IBindToRepository
	{
		private readonly RecordItem ownerRecordItem;
		private ImageSearchProperties imageSearchProps;

		/// <summary>
		/// Instantiates a new image based location.
		/// </summary>
		/// <param name="ownerRecordItem">Owner record item of this location.</param>
		/// <param name="imageSearchProps">Properties for location.</param>
		/// <param name="info">Element information</param>
		/// <param name="editMode">Either <c>validate</c> for validation recorder items, or <c>search</c>
		/// for element recorder items.</param>
		public ImageBasedLocation( RecordItem ownerRecordItem, ImageSearchProperties imageSearchProps, ElementInfo info, ImageSelectionEditorMode editMode )
		{
			this.ownerRecordItem = ownerRecordItem;
			this.EditMode = editMode;

			this.Info = ( info == null ) ? null
				: new ElementInfo( null, info.Path, null, info.SourceName, info.Id );

			this.imageSearchProps = new ImageSearchProperties( this ) {
				ScreenshotName = imageSearchProps.ScreenshotName,
				ImageSelectionRectangle = imageSearchProps.ImageSelectionRectangle,
				AdvancedOptions = imageSearchProps.AdvancedOptions.Clone()
			};
		}

		public ImageBasedLocation( XmlNode node, RecordItem ownerRecordItem )
		{
			this.ownerRecordItem = ownerRecordItem;

			this.Info = ElementInfo.FromParentNode( node );
			this.EditMode = node.Get<ImageSelectionEditorMode>( "editmode", ImageSelectionEditorMode.ValidationEditModeRecorder );
			this.imageSearchProps = ImageSearchProperties.FromParentNode( node, this );
		}

		/// <summary>
		/// Gets the edit mode of this instance.
		/// </summary>
		/// <value>
		///   The edit mode.
		/// </value>
		[Browsable( false )]
		public ImageSelectionEditorMode EditMode { get; }


		/// <value>
		/// The image search properties.
		/// </value>
		[DisplayName( "Image based location" )]
		public virtual ImageSearchProperties Location {
			get { return imageSearchProps; }
			set {
				if( value == null ) {
					imageSearchProps.ScreenshotName = null;
				} else {
					imageSearchProps = value;
					imageSearchProps.Owner = this;
				}
			}
		}

		/// <value>The owner record item of this location.</value>
		[Browsable( false )]
		public RecordItem OwnerRecordItem {
			get { return ownerRecordItem; }
		}

		/// <summary>Gets or sets the repository item info.</summary>
		[DisplayName( "Repository item" ),
		Description( "The repository item the action is linked to. Repository items are representations of UI elements." ),
		Editor( "Ranorex.Controls.RecorderRepositorySelectionEditor, Ranorex.Controls", typeof( System.Drawing.Design.UITypeEditor ) )]
		public RepositoryItemInfo RepoItemInfo {
			get {
				return new RepositoryItemInfo( BindToRepository(), IsRepoItemMissing );
			}
			set {
				Info = ( value == null || value.Entry == null ) ? null
					: new ElementInfo( null, value.Entry.AbsolutePath,
					null, "ItemRecorderEditor", value.Entry.Id );
			}
		}

		/// <inheritdoc/>
		[Browsable( false )]
		public ElementInfo Info { get; set; }

		/// <summary>
		/// Gets the repo the owner record item cares about.
		/// </summary>
		[Browsable( false )]
		public ElementRepository Repository {
			get {
				if( ownerRecordItem != null && ownerRecordItem.Owner != null ) {
					return ownerRecordItem.Owner.Repository;
				}
				return null;
			}
		}

		/// <summary>
		/// Checks if the repository item of the <see cref="Info">info</see> can't be found in the repository.
		/// </summary>
		[Browsable( false )]
		public bool IsRepoItemMissing {
			get {
				return Info != null && BindToRepository() == null;
			}
		}

		/// <summary>
		/// Creates an XmlNode from this item.
		/// </summary>
		/// <param name="parent">XmlNode to attach the new child node to.</param>
		/// <returns>An XmlNode representing this element.</returns>
		public XmlNode CreateXmlNode( XmlNode parent )
		{
			XmlNode node = parent.CreateElement( "imagebasedlocation" );
			if( Info != null ) {
				Info.AddToXmlNode( node );
			}
			node[ "editmode" ] = EditMode.ToString();
			imageSearchProps.AddToXmlNode( node );
			return node;
		}

		/// <summary>
		/// Returns the repository entry or null, if not found in <see cref="Repository">repo</see>.
		/// </summary>
		/// <returns>The repository entry or null.</returns>
		public RepositoryEntry BindToRepository()
		{
			if( Info != null && Repository != null ) {
				return this.BindToRepository( Repository );
			}
			return null;
		}

		/// <summary>
		/// Returns the repository entry or null, if not found in given repository.
		/// </summary>
		/// <param name="repo">The repository to search in.</param>
		/// <returns>The repository entry or null.</returns>
		public RepositoryEntry BindToRepository(ElementRepository repo)
		{
			if( Info != null && repo != null ) {
				return repo.GetEntryByInfo( Info, true );
			}
			return null;
		}


		internal LongHash AppendChangeStateHash( LongHash hash )
		{
			if( Info != null ) Info.AppendChangeStateHash( hash );
			hash.Add( this.EditMode );
			return imageSearchProps.AppendChangeStateHash( hash );
		}
	}
}
