namespace Ranorex.Controls
{
	partial class KeySequenceAssistant
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		System.ComponentModel.IContainer components = null;
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		
		#region Component Designer generated code
		
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KeySequenceAssistant));
			this.textBoxResult = new System.Windows.Forms.TextBox();
			this.buttonClear = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.checkBoxRecordMode = new System.Windows.Forms.CheckBox();
			this.checkBoxOptimization = new System.Windows.Forms.ThemedCheckbox();
			this.SuspendLayout();
			// 
			// textBoxResult
			// 
			resources.ApplyResources(this.textBoxResult, "textBoxResult");
			this.textBoxResult.Name = "textBoxResult";
			this.textBoxResult.Enter += new System.EventHandler(this.textBoxResult_Enter);
			this.textBoxResult.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxResult_KeyUpOrDown);
			this.textBoxResult.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxResult_KeyUpOrDown);
			this.textBoxResult.Leave += new System.EventHandler(this.textBoxResult_Leave);
			// 
			// buttonClear
			// 
			resources.ApplyResources(this.buttonClear, "buttonClear");
			this.buttonClear.Name = "buttonClear";
			this.buttonClear.UseVisualStyleBackColor = true;
			this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
			// 
			// buttonOk
			// 
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonClose
			// 
			resources.ApplyResources(this.buttonClose, "buttonClose");
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// checkBoxRecordMode
			// 
			resources.ApplyResources(this.checkBoxRecordMode, "checkBoxRecordMode");
			this.checkBoxRecordMode.Name = "checkBoxRecordMode";
			this.checkBoxRecordMode.UseVisualStyleBackColor = true;
			this.checkBoxRecordMode.CheckedChanged += new System.EventHandler(this.checkBoxRecordMode_CheckedChanged);
			// 
			// checkBoxOptimization
			// 
			resources.ApplyResources(this.checkBoxOptimization, "checkBoxOptimization");
			this.checkBoxOptimization.Name = "checkBoxOptimization";
			this.checkBoxOptimization.UseVisualStyleBackColor = true;
			this.checkBoxOptimization.CheckedChanged += new System.EventHandler(this.checkBoxOptimization_CheckedChanged);
			// 
			// KeySequenceAssistant
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.checkBoxOptimization);
			this.Controls.Add(this.checkBoxRecordMode);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.buttonClear);
			this.Controls.Add(this.textBoxResult);
			this.DoubleBuffered = true;
			this.Name = "KeySequenceAssistant";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		private System.Windows.Forms.TextBox textBoxResult;
		private System.Windows.Forms.Button buttonClear;
		internal System.Windows.Forms.Button buttonOk;
		internal System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.CheckBox checkBoxRecordMode;
		private System.Windows.Forms.CheckBox checkBoxOptimization;
		#endregion
	}
}
