#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;
using Ranorex.Core.Validation;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

#endregion Using directives

namespace Ranorex.Core.Recorder
{
    /// <summary>
    /// Base class for all RanoreX actions working on controls, windows or menus.
    /// </summary>
    public abstract class ElementRecordItem : DelayRecordItem, IBindToRepository
    {
        ImageSearchProperties imageSearchProps;
        Ranorex.CompressedImage helperScreenshot;

        internal ElementRecordItem(XmlNode node, RecordTable owner)
            : base(node, owner)
        {
            Info        = ElementInfo.FromParentNode(node);
            imageSearchProps   = ImageSearchProperties.FromParentNode(node, this);

            if (node.HasChild("helperscreenshot"))
            {
                var n = node.Child("helperscreenshot");
                var guid = n.Get<string>("guid", null);
                var data = n.InnerText;

                if (guid != null && Libs.StringTools2.ContainsOnlyWhiteSpaces(data))
                    helperScreenshot = owner.ExternalImages[guid];
                else
                    helperScreenshot = new Ranorex.CompressedImage(data, guid);
            }
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="elementRecordItem">Source ElementRecordItem object.</param>
        protected ElementRecordItem(ElementRecordItem elementRecordItem)
            : base(elementRecordItem)
        {
            Info = elementRecordItem.Info == null ? elementRecordItem.Info : elementRecordItem.Info.Clone();
            imageSearchProps = new ImageSearchProperties(this)
            {
                ScreenshotName = elementRecordItem.imageSearchProps.ScreenshotName,
                ImageSelectionRectangle = elementRecordItem.imageSearchProps.ImageSelectionRectangle,
                AdvancedOptions = elementRecordItem.imageSearchProps.AdvancedOptions.Clone()
            };
        }

        /// <summary>
        /// CTOR for derived classes.
        /// </summary>
        /// <remarks>
        /// This CTOR will normally be called by derived classes.
        /// This CTOR does not create any RepositoryItem. <br />
        /// This will allow the creation of storable RecordItems that do not
        /// depend on any specific instance of a RepositoryItem.
        /// </remarks>
        /// <param name="time">Delay before this record item.</param>
        /// <param name="info">The ElementInfo object of the control.</param>
        /// <param name="comment">A comment as additional explanation for this record item.</param>
        /// <param name="owner">Owning RecordTable object.</param>
        /// <param name="screenshotName">The name of the feature.</param>
        /// <param name="selectionRectangle">Selection rectangle that was used to generate the feature.</param>
        protected ElementRecordItem(Duration time, ElementInfo info, string comment, RecordTable owner, string screenshotName = null, Rectangle selectionRectangle = default(Rectangle))
                : base(time, comment, owner)
        {
            Info = info;
            imageSearchProps = new ImageSearchProperties(this)
            {
                ScreenshotName = screenshotName,
                ImageSelectionRectangle = selectionRectangle
            };
        }

        /// <summary>
        /// Gets the repository.
        /// </summary>
        [Browsable(false)]
        public Ranorex.Core.Repository.ElementRepository Repository
        {
            get { return Owner == null ? null : Owner.Repository; }
        }
        [Browsable(false)]
        public bool IsRepoItemMissing
        {
            get { return Info != null && BindToRepository() == null; }
        }
        /// <summary>
        /// Gets or sets the <see cref="RepositoryItem">RepositoryItem</see> contained in this
        /// record item that identifies the UI element the recorded method
        /// is attached to.
        /// </summary>
        /// <value>
        /// The element this action is linked to.
        /// </value>
        [DisplayName("Repository item")]
        [Description("The repository item the action is linked to. Repository items are representations of UI elements.")]
        [Editor("Ranorex.Controls.RecorderRepositorySelectionEditor, Ranorex.Controls", typeof(UITypeEditor))]
        public RepositoryItemInfo RepoItemInfo
        {
            get
            {
                return new RepositoryItemInfo(GetBoundRepositoryEntry(), IsRepoItemMissing);
            }
            set
            {
                Info = value == null || value.Entry == null ? null : new ElementInfo(null, value.Entry.AbsolutePath, null, "ItemRecorderEditor", value.Entry.Id);
            }
        }

        /// <summary>
        /// Gets or sets the ElementInfo object that is used to identify
        /// the control for this recorded action.
        /// </summary>
        /// <value>
        /// ElementInfo object of the action.
        /// </value>
        [Browsable(false)]
        public ElementInfo Info { get; set; }

        /// <summary>
        /// The search options for finding elements based on features.
        /// </summary>
        [DisplayName("Image based")]
        public virtual ImageSearchProperties ImageBasedLocation
        {
            get { return imageSearchProps; }
            set
            {
                if (value == null)
                {
                    imageSearchProps.ScreenshotName = null;
                    return;
                }
                imageSearchProps = value;
                imageSearchProps.Owner = this;
            }
        }

        [Browsable(false)]
        public Ranorex.CompressedImage HelperScreenshot
        {
            get { return helperScreenshot; }
            set { helperScreenshot = value; }
        }

        /// <summary>
        /// Gets a value indicating whether an element reference is required.
        /// </summary>
        [Browsable(false)]
        public virtual bool IsElementRequired
        {
            get { return true; }
        }

        /// <summary>
        /// Create the XmlNode for this record item.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="withBlobs">Defines whether the node will contain blobs.</param>
        /// <returns>Xml node.</returns>
        public override XmlNode CreateXmlNode(XmlNode parent, bool withBlobs)
        {
            XmlNode node = base.CreateXmlNode(parent, withBlobs);
            node.Name = "elemitem";
            if (Info != null)
                Info.AddToXmlNode(node);
            imageSearchProps.AddToXmlNode(node);
            if (helperScreenshot != null)
            {
                var helperScreenshotNode = node.CreateElement("helperscreenshot");
                if (withBlobs)
                    helperScreenshotNode.AddText(ValueConverter.ToString(helperScreenshot));
                helperScreenshotNode["guid"] = helperScreenshot.Guid;
                node.AddChild(helperScreenshotNode);
            }

            return node;
        }

        /// <summary>
        /// Gets the <see cref="RepositoryEntry">RepositoryEntry</see> that this
        /// record item references from the test-suite's repository.
        /// </summary>
        /// <returns>The <see cref="RepositoryEntry">RepositoryEntry</see> that belongs to this item.</returns>
        public RepositoryEntry BindToRepository()
        {
            if (Owner == null)
                return null;
            return BindToRepository(Owner.Repository);
        }

        /// <summary>
        /// Gets the <see cref="RepositoryEntry">RepositoryEntry</see> that this
        /// record item references from the test-suite's repository.
        /// </summary>
        /// <param name="repo">Specifies one repository as search arena.</param>
        /// <returns>The <see cref="RepositoryEntry">RepositoryEntry</see> that belongs to this item.</returns>
        public RepositoryEntry BindToRepository(Ranorex.Core.Repository.ElementRepository repo)
        {
            return BindToRepository(repo, true);
        }

        /// <summary>
        /// Gets the <see cref="RepositoryEntry">RepositoryEntry</see> that this
        /// record item references from the test-suite's repository.
        /// </summary>
        /// <param name="repo">Specifies one repository as search arena.</param>
        /// <param name="pathFallback">
        /// If <paramref name="pathFallback">pathFallback</paramref> is enabled the path will bond to the first matching element in
        /// the repository and returns the <see cref="RepositoryEntry">RepositoryEntry</see>. When disabled the path will bond to
        /// one specified element in the repository and returns this <see cref="RepositoryEntry">RepositoryEntry</see> or
        /// will return the SelfRootedRepositoryFolder, Repository or null.
        /// </param>
        /// <returns>The <see cref="RepositoryEntry">RepositoryEntry</see> that belongs to this item.</returns>
        public RepositoryEntry BindToRepository(Ranorex.Core.Repository.ElementRepository repo, bool pathFallback)
        {
            if (Info != null && repo != null)
                return repo.GetEntryByInfo(Info, pathFallback);
            return null;
        }

        public RepositoryEntry GetBoundRepositoryEntry()
        {
            if (Owner == null)
                return null;
            return BindToRepository(Owner.Repository, false);
        }

        public override RecordItem CloneWithBlobs()
        {
            var item = ((ElementRecordItem)base.CloneWithBlobs());
            item.helperScreenshot = helperScreenshot;
            return item;
        }

        /// <summary>
        /// Validates properties of recording item.
        /// </summary>
        /// <returns><see cref="IValidationResult"/> Returns a ValidationResult whether recording item is valid. </returns>
        public override IValidationResult Validate()
        {
            var result = new ValidationResult();

            var entry = this.BindToRepository(Owner.Repository);
            if (entry == null)
            {
                string validationMessage = null;
                string resolution = null;

                if (Info == null)
                {
                    if (IsElementRequired)
                    {
                        validationMessage = "No repository item is linked";
                        resolution = "Select an item from the repository";
                    }
                }
                else
                {
                    validationMessage = "The repository item can not be found";
                    if (!IsElementRequired)
                    {
                        resolution = "Select \"No Item\" or restore the missing item to the repository";
                    }
                    else
                    {
                        resolution = "Select an item from the repository or restore the missing item to the repository";
                    }
                }
                if (validationMessage != null)
                {
                    AppendValidationMessage(result, MessageLevel.Error, validationMessage, resolution);
                }
            }
            return result;
        }

        internal override LongHash AppendChangeStateHash(LongHash hash)
        {
            base.AppendChangeStateHash(hash)
                .Add(Duration);

            if (Info != null)
                Info.AppendChangeStateHash(hash);

            return imageSearchProps.AppendChangeStateHash(hash);
        }

        [Browsable(false)]
        internal virtual bool IsRepoBindingVisibleInUI
        {
            get
            {
                return true;
            }
        }

        [Browsable(false)]
        internal Core.Recorder.Argument RepoItemArg { get; set; }

        [Browsable(false)]
        protected internal string RepoItemMsgName
        {
            get
            {
                var name = RepoItemArg?.Name;
                if (name == null)
                {
                    var entry = this.BindToRepository();

                    if (entry == null)
                        return null;

                    name = entry.FullName;
                }
                return name;

            }
        }

    }
}
