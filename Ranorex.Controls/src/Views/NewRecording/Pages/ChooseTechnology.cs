/*
 * Page where the user picks a recording technology. Desktop, web and instant recording share one
 * tile list, while mobile sits in a second list next to a clickable description. Init builds the
 * items, so it must run before the page is used. Each pick calls the matching OnChoose action;
 * these actions have no default and must be assigned first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Controls.Components;
using Ranorex.Controls.Components.Controls;

namespace Ranorex.Controls.Views.NewRecording.Pages
{
	class ChooseTechnology : UserControl
	{
		private IItem desktop;
		private IItem web;
		private IItem mobile;

		private System.ComponentModel.IContainer components;
		private ChooseTechnologyDesignAble lvChooseTech;
		private Timer timer1;
		private Label separator;
		private TableLayoutPanel tabalePanelMobile;
		private ChooseTechnologyDesignAble lvMobile;
		private TableLayoutPanel tablePanelMobileDesciption;
		private Label labelMobileTestingHeder;
		private Label labelMobileTestingDescription;
		private TableLayoutPanel tablePanelMain;

		public Action OnChooseDesktop { get; set; }
		public Action OnChooseMobile { get; set; }
		public Action OnChooseWeb { get; set; }
		public Action OnChooseGlobal { get; set; }
        
		internal void Init(ILayoutStyle style)
		{
			style.Apply(lvChooseTech);
            style.Apply(lvMobile);
            lvMobile.ItemPadding = 10;

			var desktop_icon = style.Resolve<Image>("Desktop");
			var web_icon = style.Resolve<Image>("Web");
            var mobile_icon = style.Resolve<Image>("Mobile");
			var global_icon = style.Resolve<Image>("Global");
            // Items are compared by reference in the selection callback. The mobile tile has no
            // text because the description labels next to it carry the wording.
            desktop = RanorexListView<DefaultItem>.CreateDefaultItem("Desktop", desktop_icon);
			web = RanorexListView<DefaultItem>.CreateDefaultItem("Web", web_icon);
			mobile = RanorexListView<DefaultItem>.CreateDefaultItem("", mobile_icon);
			var global = RanorexListView<DefaultItem>.CreateDefaultItem("Instant recording", global_icon);

			lvChooseTech.Items.Clear();
			lvChooseTech.Items.Add(desktop);
			lvChooseTech.Items.Add(web);
            lvChooseTech.Items.Add(global);
		    lvChooseTech.Scrollable = false;
		    // The selected item is compared by reference with the three created above, and any
		    // other item does nothing.
		    lvChooseTech.SelectedAction = item =>
		        {
		            if (item == desktop)
		                OnChooseDesktop();
		            if (item == web)
		                OnChooseWeb();
                    if (item == global)
                        OnChooseGlobal();
		        };

			lvMobile.Items.Clear();
			lvMobile.Items.Add(mobile);
			lvMobile.Scrollable = false;
			lvMobile.SelectedAction = item =>
  		        {
					OnChooseMobile(); 
		        };

		    lvMobile.UpdateItems();
		    lvChooseTech.UpdateItems();
		    UpdateSize();
		}

		public ChooseTechnology()
		{
			InitializeComponent();
			Resize += ChooseTechnology_Resize;
		}

		private void ChooseTechnology_Resize(object sender, EventArgs e)
		{
		    UpdateSize();
		}

	    /// <summary>
	    /// Fits three tiles in one row for the main list and one tile for the mobile list.
	    /// </summary>
	    private void UpdateSize()
	    {
	        lvChooseTech.AjustTileSizeForItems(3, 1);
	        lvMobile.AjustTileSizeForItems(1, 1);
	    }

        /// <summary>
        /// Clicks on the description panel and on both of its labels come here, so they act like
        /// picking the mobile tile.
        /// </summary>
        void tablePanelMobileDescription_Click(object sender, EventArgs e)
        {
            OnChooseMobile();
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseTechnology));
			timer1 = new Timer(components);
			separator = new Label();
			tabalePanelMobile = new TableLayoutPanel();
			lvMobile = new ChooseTechnologyDesignAble();
			tablePanelMobileDesciption = new TableLayoutPanel();
			labelMobileTestingDescription = new Label();
			labelMobileTestingHeder = new Label();
			tablePanelMain = new TableLayoutPanel();
			lvChooseTech = new ChooseTechnologyDesignAble();
			tabalePanelMobile.SuspendLayout();
			tablePanelMobileDesciption.SuspendLayout();
			tablePanelMain.SuspendLayout();
			SuspendLayout();
			// 
			// separator
			// 
			separator.BackColor = SystemColors.ControlDark;
			separator.BorderStyle = BorderStyle.Fixed3D;
			resources.ApplyResources(separator, "separator");
			separator.Name = "separator";
			// 
			// tabalePanelMobile
			// 
			resources.ApplyResources(tabalePanelMobile, "tabalePanelMobile");
			tabalePanelMobile.Controls.Add(lvMobile, 0, 0);
			tabalePanelMobile.Controls.Add(tablePanelMobileDesciption, 1, 0);
			tabalePanelMobile.Cursor = Cursors.Default;
			tabalePanelMobile.Name = "tabalePanelMobile";
			// 
			// lvMobile
			// 
			lvMobile.AutoArrange = false;
			lvMobile.BackColor = Color.Blue;
			lvMobile.BorderStyle = BorderStyle.None;
			resources.ApplyResources(lvMobile, "lvMobile");
			lvMobile.HintText = null;
			lvMobile.HintTextColor = Color.Empty;
			lvMobile.HintTextFont = null;
			lvMobile.HoverBackgroundColor = Color.Empty;
			lvMobile.HoverBorderColor = Color.Empty;
			lvMobile.ItemPadding = 0;
			lvMobile.Name = "lvMobile";
			lvMobile.OwnerDraw = true;
			lvMobile.SelectionBackgroundColor = Color.Empty;
			lvMobile.SelectionBorderColor = Color.Empty;
			lvMobile.SkipImageScaling = true;
			lvMobile.Slots = 0;
			lvMobile.TextColor = Color.Empty;
			lvMobile.UseCompatibleStateImageBehavior = false;
			lvMobile.View = System.Windows.Forms.View.Tile;
			// 
			// tablePanelMobileDesciption
			// 
			resources.ApplyResources(tablePanelMobileDesciption, "tablePanelMobileDesciption");
			tablePanelMobileDesciption.Controls.Add(labelMobileTestingDescription, 0, 1);
			tablePanelMobileDesciption.Controls.Add(labelMobileTestingHeder, 0, 0);
			tablePanelMobileDesciption.Cursor = Cursors.Hand;
			tablePanelMobileDesciption.Name = "tablePanelMobileDesciption";
			tablePanelMobileDesciption.Click += tablePanelMobileDescription_Click;
			// 
			// labelMobileTestingDescription
			// 
			resources.ApplyResources(labelMobileTestingDescription, "labelMobileTestingDescription");
			labelMobileTestingDescription.Cursor = Cursors.Hand;
			labelMobileTestingDescription.Name = "labelMobileTestingDescription";
			labelMobileTestingDescription.Click += tablePanelMobileDescription_Click;
			// 
			// labelMobileTestingHeder
			// 
			resources.ApplyResources(labelMobileTestingHeder, "labelMobileTestingHeder");
			labelMobileTestingHeder.Cursor = Cursors.Hand;
			labelMobileTestingHeder.Name = "labelMobileTestingHeder";
			labelMobileTestingHeder.Click += tablePanelMobileDescription_Click;
			// 
			// tablePanelMain
			// 
			resources.ApplyResources(tablePanelMain, "tablePanelMain");
			tablePanelMain.Controls.Add(tabalePanelMobile, 0, 2);
			tablePanelMain.Controls.Add(separator, 0, 1);
			tablePanelMain.Controls.Add(lvChooseTech, 0, 0);
			tablePanelMain.Name = "tablePanelMain";
			// 
			// lvChooseTech
			// 
			lvChooseTech.AutoArrange = false;
			lvChooseTech.BackColor = Color.Red;
			lvChooseTech.BorderStyle = BorderStyle.None;
			resources.ApplyResources(lvChooseTech, "lvChooseTech");
			lvChooseTech.HintText = null;
			lvChooseTech.HintTextColor = Color.Empty;
			lvChooseTech.HintTextFont = null;
			lvChooseTech.HoverBackgroundColor = Color.Empty;
			lvChooseTech.HoverBorderColor = Color.Empty;
			lvChooseTech.ItemPadding = 0;
			lvChooseTech.Name = "lvChooseTech";
			lvChooseTech.OwnerDraw = true;
			lvChooseTech.SelectionBackgroundColor = Color.Empty;
			lvChooseTech.SelectionBorderColor = Color.Empty;
			lvChooseTech.SkipImageScaling = false;
			lvChooseTech.Slots = 0;
			lvChooseTech.TextColor = Color.Empty;
			lvChooseTech.UseCompatibleStateImageBehavior = false;
			lvChooseTech.View = System.Windows.Forms.View.Tile;
			// 
			// ChooseTechnology
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(tablePanelMain);
			Name = "ChooseTechnology";
			tabalePanelMobile.ResumeLayout(false);
			tablePanelMobileDesciption.ResumeLayout(false);
			tablePanelMobileDesciption.PerformLayout();
			tablePanelMain.ResumeLayout(false);
			ResumeLayout(false);
		}
    }

    /// <summary>
    /// Non-generic list type used for both lists on this page.
    /// </summary>
    class ChooseTechnologyDesignAble : RanorexListView<IItem>{}
}
