using System.ComponentModel;
using System.Windows.Forms;

using Ranorex.Controls;

namespace Ranorex.Tools
{
    partial class TestSuiteForm
    {
        System.ComponentModel.IContainer components;

        StatusStrip statusStrip;
        ToolStripStatusLabel toolStripStatusLabel;
        ToolStripStatusLabel toolStripStatusImage;
        TestSuiteEditor testSuiteEditor;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(TestSuiteForm));
            statusStrip = new StatusStrip();
            toolStripStatusImage = new ToolStripStatusLabel();
            toolStripStatusLabel = new ToolStripStatusLabel();
            testSuiteEditor = new TestSuiteEditor();
            statusStrip.SuspendLayout();
            SuspendLayout();
            // 
            // statusStrip
            // 
            statusStrip.Items.AddRange(new ToolStripItem[] {
            toolStripStatusImage,
            toolStripStatusLabel});
            resources.ApplyResources(statusStrip, "statusStrip");
            statusStrip.Name = "statusStrip";
            statusStrip.ShowItemToolTips = true;
            // 
            // toolStripStatusImage
            // 
            toolStripStatusImage.Margin = new Padding(0, 3, 4, 2);
            toolStripStatusImage.Name = "toolStripStatusImage";
            resources.ApplyResources(toolStripStatusImage, "toolStripStatusImage");
            // 
            // toolStripStatusLabel
            // 
            toolStripStatusLabel.Name = "toolStripStatusLabel";
            resources.ApplyResources(toolStripStatusLabel, "toolStripStatusLabel");
            toolStripStatusLabel.Spring = true;
            // 
            // testSuiteEditor
            // 
            testSuiteEditor.AllowDrop = true;
            resources.ApplyResources(testSuiteEditor, "testSuiteEditor");
            testSuiteEditor.IsReadOnly = false;
            testSuiteEditor.Name = "testSuiteEditor";
            testSuiteEditor.PlayEnabled = true;
            // 
            // TestSuiteForm
            // 
            AllowDrop = true;
            AutoScaleMode = AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            Controls.Add(testSuiteEditor);
            Controls.Add(statusStrip);
            Name = "TestSuiteForm";
            FormClosing += new FormClosingEventHandler(TestSuiteForm_FormClosing);
            DragDrop += new DragEventHandler(TestSuiteForm_DragDrop);
            DragEnter += new DragEventHandler(TestSuiteForm_DragEnter);
            statusStrip.ResumeLayout(false);
            statusStrip.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
