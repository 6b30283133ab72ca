/*
 * Dialog that collects a variable name and a default value, and can add the pair to a
 * VariableStore. When a store is given, the name box starts with a name from the store. The
 * Validating handler then sets an ErrorProvider message for names that VariableStore.Entry.Create
 * rejects or that are already taken. That message is the shared state that CommitChanges and the
 * FormClosing handler read. OK commits and tries to close, and the close is cancelled while a
 * committed name still shows an error, so the user must correct the name or press Cancel. Callers
 * read Commit, NewVarName and ValueName after the dialog closes.
 */
namespace Ranorex.Controls
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Ranorex.Controls.WinFormsTheme;
    using Ranorex.Core;
    using Ranorex.Core.Data;
    using Ranorex.Libs;

    public class AddVariableForm : Form
    {
        /// <summary>
        /// Returns the error text for a proposed name; an empty result means the name is accepted.
        /// </summary>
        public delegate string GetVariableNameErrorDelegate(string name);

        private readonly VariableStore variableStore;
        /// <summary>
        /// The name-only constructor leaves this null, and then Validating clears any error so
        /// every name passes; callers may assign their own check.
        /// </summary>
        public GetVariableNameErrorDelegate GetVariableNameErrorDel { get; set; }
        /// <summary>
        /// Holds the current name error; HasVariableErrorMessage reads it back, so it doubles as
        /// the form's validation state.
        /// </summary>
        readonly ErrorProvider errorProvider = new ErrorProvider();

        #region designer variables
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.TextBox textBoxVarname;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxVal;
        #endregion

        // default constructor for forms/controls
        public AddVariableForm(string name, string initalDefaultValue)
        {
            InitializeComponent();

            // we need/want the form load event
            Load += AddVariableForm_Load;
            textBoxVarname.Text = name;
            textBoxVal.Text = initalDefaultValue;
            WinFormsThemeManager.Apply(this);
        }

        // main constructor
        public AddVariableForm(VariableStore variableStore, string initalDefaultValue)
        {
            this.variableStore = variableStore;
            InitializeComponent();
            // Wires the duplicate check against this store, which makes the Validating handler
            // active.
            GetVariableNameErrorDel += variableName => GetVariableErrorMessage(variableName);

            // we need/want the form load event
            Load += AddVariableForm_Load;

            // The starting name comes from the store's unique-name generator given an empty base,
            // and Load selects it so one keystroke replaces it.
            textBoxVarname.Text = variableStore.CreateUniqueVariableName(string.Empty).ToString();
            textBoxVal.Text = initalDefaultValue;
            WinFormsThemeManager.Apply(this);
        }

        public CaseInsensitiveString NewVarName { get; set; }
        public string ValueName { get; private set; }
        public bool Commit { get; private set; }

        /// <summary>
        /// True while the ErrorProvider shows a non-empty message for the name box; it reflects the
        /// last Validating run, not necessarily the current text.
        /// </summary>
        bool HasVariableErrorMessage
        {
            get
            {
                var error = errorProvider.GetError(textBoxVarname);
                return !string.IsNullOrEmpty(error);
            }
        }

        void AddVariableForm_Load(object sender, EventArgs e)
        {
            // select the whole text so it can be changed with one keystroke
            textBoxVarname.SelectAll();
            // focus the textbox
            textBoxVarname.Focus();
        }

        void buttonOk_Click(object sender, EventArgs e)
        {
            // set attributes
            CommitChanges();
            // close
            Close();
        }

        /// <summary>
        /// A name counts as free when asking the store for a unique version of it returns the same
        /// name, compared case-insensitively; if "Count" exists, the store returns a different name
        /// and the duplicate message results. Without a store every name is free.
        /// </summary>
        string GetVariableErrorMessage(string name)
        {
            if (variableStore == null || variableStore.CreateUniqueVariableName(name) == (CaseInsensitiveString)name)
            {
                return string.Empty;
            }
            else
            {
                return "Variable name '" + name + "' is already in use.";
            }
        }

        /// <summary>
        /// Commit is set before the error check, so OK with an invalid name still marks the dialog
        /// as committed, and the FormClosing handler then keeps the form open.
        /// </summary>
        void CommitChanges()
        {
            Commit = true;

            var textBoxValue = (CaseInsensitiveString) textBoxVarname.Text;
            if (variableStore != null && !HasVariableErrorMessage)
            {
                // The name goes through the unique-name generator again right before adding, so
                // the stored and returned name is whatever the store hands back.
                textBoxValue = variableStore.CreateUniqueVariableName(textBoxValue.ToString());
                variableStore.AddVariable(textBoxValue, textBoxVal.Text);
            }

            // Set on both paths, so without a store, or while an error is shown, the raw text box
            // contents are returned.
            NewVarName = textBoxValue;
            ValueName = textBoxVal.Text;
        }

        void buttonCancel_Click(object sender, EventArgs e)
        {
            // set attributes
            Commit = false;
            // close
            Close();
        }

        /// <summary>
        /// Only a committing close is blocked; Cancel clears Commit before closing, so it closes
        /// even while an error is shown.
        /// </summary>
        void AddVariableForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (Commit && HasVariableErrorMessage)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs when the name box loses focus. A name that VariableStore.Entry.Create rejects gets
        /// that exception's full message; otherwise the delegate decides, for example on
        /// duplicates.
        /// </summary>
        void textBoxVarname_Validating(object sender, CancelEventArgs e)
        {
            if (GetVariableNameErrorDel != null)
            {
                var variableName = textBoxVarname.Text;
                VariableStore.Entry tempEntry;
                var exception = VariableStore.Entry.Create((CaseInsensitiveString)variableName, Guid.Empty, string.Empty, out tempEntry);

                string error;
                if (exception != null)
                {
                    error = exception.GetExceptionFullMessage();
                }
                else
                {
                    error = GetVariableNameErrorDel(variableName);
                }

                // Replace all & in variable name to &&, '&' would otherwise be interpreted as 'access key'
                error = error.Replace("&", "&&");
                errorProvider.SetError(textBoxVarname,error);
                errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
                // A negative padding of 20 pixels draws the error icon overlapping the text box
                // rather than beside it.
                errorProvider.SetIconPadding(textBoxVarname, -20);
                return;
            }
            errorProvider.SetError(textBoxVarname, string.Empty);
        }

        /// <summary>
        /// Passes the text through VariableStore.FixVariableName on every edit and moves the caret
        /// by the change in length. A caret at 4 in a 6-character text that is fixed to 5
        /// characters lands at 4 + (5 - 6) = 3, and Math.Max keeps it from going below 0.
        /// </summary>
        void textBoxVarname_TextChanged(object sender, EventArgs e)
        {
            int oldSelPos = textBoxVarname.SelectionStart;
            var oldText = textBoxVarname.Text;
            var newText = VariableStore.FixVariableName(oldText);
            textBoxVarname.Text = newText;
            textBoxVarname.SelectionStart = Math.Max(0, oldSelPos + (newText.Length - oldText.Length));
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(AddVariableForm));
            buttonOk = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            textBoxVarname = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            textBoxVal = new System.Windows.Forms.TextBox();
            SuspendLayout();
            // 
            // buttonOk
            // 
            resources.ApplyResources(buttonOk, "buttonOk");
            buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            buttonOk.Name = "buttonOk";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += new System.EventHandler(buttonOk_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(buttonCancel, "buttonCancel");
            buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonCancel.Name = "buttonCancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new System.EventHandler(buttonCancel_Click);
            // 
            // textBoxVarname
            // 
            resources.ApplyResources(textBoxVarname, "textBoxVarname");
            textBoxVarname.Name = "textBoxVarname";
            textBoxVarname.TextChanged += new System.EventHandler(textBoxVarname_TextChanged);
            textBoxVarname.Validating += new System.ComponentModel.CancelEventHandler(textBoxVarname_Validating);
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // textBoxVal
            // 
            resources.ApplyResources(textBoxVal, "textBoxVal");
            textBoxVal.Name = "textBoxVal";
            // 
            // AddVariableForm
            // 
            AcceptButton = buttonOk;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = buttonCancel;
            Controls.Add(textBoxVal);
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(textBoxVarname);
            Controls.Add(buttonCancel);
            Controls.Add(buttonOk);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AddVariableForm";
            ShowInTaskbar = false;
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(AddVariableForm_FormClosing);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
