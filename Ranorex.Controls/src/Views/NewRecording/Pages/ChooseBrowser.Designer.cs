namespace Ranorex.Controls.Views.NewRecording.Pages
{
    partial class ChooseBrowser
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseBrowser));
            this.cbIncognito = new System.Windows.Forms.CheckBox();
            this.lOptions = new System.Windows.Forms.Label();
            this.cbUrl = new System.Windows.Forms.ComboBox();
            this.lWeb = new System.Windows.Forms.Label();
            this.lBrowser = new System.Windows.Forms.Label();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.pbWarning = new System.Windows.Forms.PictureBox();
            this.ttChromeWarning = new System.Windows.Forms.ToolTip(this.components);
            this.lvBrowser = new Ranorex.Controls.Views.NewRecording.Pages.ChooseBrowserDesignAble();
            ((System.ComponentModel.ISupportInitialize)(this.pbWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // cbIncognito
            // 
            resources.ApplyResources(this.cbIncognito, "cbIncognito");
            this.cbIncognito.Name = "cbIncognito";
            this.cbIncognito.UseVisualStyleBackColor = true;
            this.cbIncognito.CheckedChanged += new System.EventHandler(this.cbIncognito_CheckedChanged);
            // 
            // lOptions
            // 
            resources.ApplyResources(this.lOptions, "lOptions");
            this.lOptions.Name = "lOptions";
            // 
            // cbUrl
            // 
            resources.ApplyResources(this.cbUrl, "cbUrl");
            this.cbUrl.FormattingEnabled = true;
            this.cbUrl.Name = "cbUrl";
            // 
            // lWeb
            // 
            resources.ApplyResources(this.lWeb, "lWeb");
            this.lWeb.Name = "lWeb";
            // 
            // lBrowser
            // 
            resources.ApplyResources(this.lBrowser, "lBrowser");
            this.lBrowser.Name = "lBrowser";
            // 
            // pbWarning
            // 
            this.pbWarning.Image = Images.WarnGray24;
            this.pbWarning.InitialImage = Images.WarnGray24;
            resources.ApplyResources(this.pbWarning, "pbWarning");
            this.pbWarning.Name = "pbWarning";
            this.pbWarning.TabStop = false;
            // 
            // ttChromeWarning
            // 
            this.ttChromeWarning.IsBalloon = true;
            this.ttChromeWarning.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Warning;
            this.ttChromeWarning.ToolTipTitle = "Allow Incognito mode";
            // 
            // lvBrowser
            // 
            resources.ApplyResources(this.lvBrowser, "lvBrowser");
            this.lvBrowser.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvBrowser.HideSelection = false;
            this.lvBrowser.HintText = null;
            this.lvBrowser.HintTextColor = System.Drawing.SystemColors.ControlDark;
            this.lvBrowser.HintTextFont = null;
            this.lvBrowser.HoverBackgroundColor = System.Drawing.Color.FromArgb(235, 235, 235);
            this.lvBrowser.HoverBorderColor = System.Drawing.SystemColors.ActiveBorder;
            this.lvBrowser.ItemPadding = 3;
            this.lvBrowser.MultiSelect = false;
            this.lvBrowser.Name = "lvBrowser";
            this.lvBrowser.OwnerDraw = true;
            this.lvBrowser.SelectionBackgroundColor = System.Drawing.SystemColors.ControlLight;
            this.lvBrowser.SelectionBorderColor = System.Drawing.SystemColors.WindowFrame;
            this.lvBrowser.SkipImageScaling = false;
            this.lvBrowser.Slots = 0;
            this.lvBrowser.TextColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lvBrowser.TileSize = new System.Drawing.Size(100, 65);
            this.lvBrowser.UseCompatibleStateImageBehavior = false;
            this.lvBrowser.View = System.Windows.Forms.View.Tile;
            // 
            // ChooseBrowser
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pbWarning);
            this.Controls.Add(this.lvBrowser);
            this.Controls.Add(this.lBrowser);
            this.Controls.Add(this.lWeb);
            this.Controls.Add(this.cbUrl);
            this.Controls.Add(this.lOptions);
            this.Controls.Add(this.cbIncognito);
            this.Name = "ChooseBrowser";
            ((System.ComponentModel.ISupportInitialize)(this.pbWarning)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox cbIncognito;
        private System.Windows.Forms.Label lOptions;
        private System.Windows.Forms.ComboBox cbUrl;
        private System.Windows.Forms.Label lWeb;
        private System.Windows.Forms.Label lBrowser;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private ChooseBrowserDesignAble lvBrowser;
        private System.Windows.Forms.PictureBox pbWarning;
        private System.Windows.Forms.ToolTip ttChromeWarning;
    }
}
