using System;
using System.ComponentModel;
using System.Windows.Forms;
using Ranorex.Core.Instrumentation;

namespace Ranorex.Controls
{
    partial class WizardPageControl: UserControl
    {
        /// <summary>
        /// A change event to notify about the change of the page controls properties, e.g. enable/disable NextButton etc.
        /// Invoked via OnStatusChanged.
        /// </summary>
        public event EventHandler StatusChanged;

        /// <summary>
        /// Set by the wizard through PreviousPage each time the page is shown.
        /// </summary>
        protected WizardPageControl previousPage;


        /// <summary>
        /// for checking the use of wizard form, denoting properties is correctly
        /// </summary>
        /// <param name="properties"></param>
        public WizardPageControl( CommonOptions properties )
        {
            InitializeComponent();
            Properties= properties;
        }

        /// <summary>
        /// if we create a WizardPage instance without the special constructor, the Net Framework
        /// will bring problems out.
        /// </summary>
        private WizardPageControl()
        {
            InitializeComponent();
        }
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WizardPageControl));
            SuspendLayout();
            // 
            // WizardPageControl
            // 
            Name = "WizardPageControl";
            resources.ApplyResources(this, "$this");
            Load += new EventHandler(WizardPageControl_Load);
            ResumeLayout(false);

        }


        /// <summary>
        /// Determines if the page supresses updating the Accept(Finish Button)
        /// </summary>
        public bool SupressAcceptButtonUpdate { get; private set; }
        /// <summary>
        /// the previous page of an instance of implementation
        /// </summary>
        public virtual WizardPageControl PreviousPage
        {
            get { return previousPage; }
            set { previousPage = value; }
        }


        /// <summary>
        /// the next page of an instance of implementation
        /// </summary>
        public virtual WizardPageControl NextPage
        {
            // By default a page has no successor, which disables Next.
            get { return null; }
        }

        public virtual bool CanFinish
        {
            get { return false; }
        }

        /// <summary>
        /// The options this page edits; the wizard builds the command line from them.
        /// </summary>
        public CommonOptions Properties { get; set; }
        public virtual void Activate()
        {
        }

        protected void OnStatusChanged( object sender, EventArgs args )
        {
            // Copied to a local so an unsubscribe between the check and the call cannot null it.
            // Subscribers always get this as sender.
            var handler = StatusChanged;
            if( handler != null )
            {
                handler( this, args );
            }
        }

        /// <summary>
        /// While a text box or combo box has focus, the first Enter is swallowed so the accept
        /// button does not fire. Clearing the flag lets the next Enter through.
        /// </summary>
        protected override bool ProcessCmdKey( ref Message msg, Keys keyData )
        {
            if( keyData == Keys.Enter
                && SupressAcceptButtonUpdate )
            {
                SupressAcceptButtonUpdate = false;
                return true;
            }

            return base.ProcessCmdKey( ref msg, keyData );
        }


        /// <summary>
        /// register some suppress method for inner control which belongs to 
        /// the implementation classes
        /// </summary>
        private void WizardPageControl_Load( object sender, EventArgs e )
        {

            // Only direct children are hooked, and only by exact type, so nested controls and
            // subclasses of TextBox or ComboBox do not suppress Enter.
            foreach( Control childControl in Controls )

            {

                if( childControl.GetType() == typeof( TextBox ) || childControl.GetType() == typeof( ComboBox ) )

                {

                    childControl.GotFocus += new EventHandler( c_GotFocus );

                    childControl.LostFocus += new EventHandler( c_LostFocus );

                }

            }

        }

        private void c_GotFocus( object sender, EventArgs e )
        {

            SupressAcceptButtonUpdate = true;

        }

        private void c_LostFocus( object sender, EventArgs e )
        {

            SupressAcceptButtonUpdate = false;

        }
    }
}
