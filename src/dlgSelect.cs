/*
 * Builds a pick list from id/name rows and keeps the ids in a list parallel to the ListBox items,
 * so an item's index maps back to its id. After the dialog returns OK, the caller reads the choice
 * through SelectedID. OK is accepted only with a selection, and a double-click goes through the
 * same OK handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace WelneZa
{
    /// <summary>
    /// Picks one row of a type table: the list shows the names, SelectedID gives the row's id
    /// (0 when nothing is selected). Double-click on a name counts as OK.
    /// </summary>
    public class dlgSelect : System.Windows.Forms.Form
    {
        /// <summary>
        /// ids[i] is the id of lst.Items[i]; both are filled in the same loop, so the indices stay
        /// aligned.
        /// </summary>
        private List<int> ids = new List<int>();

        private System.ComponentModel.IContainer components = null;
        public System.Windows.Forms.ListBox lst;
        public System.Windows.Forms.Button btnOK;
        public System.Windows.Forms.Button btnCancel;

        /// <summary>
        /// rows: id in field 0, name in field 1; the row with currentid is selected.
        /// </summary>
        public dlgSelect(string title, IEnumerable<string[]> rows, int currentid)
        {
            InitializeComponent();

            Text = title;
            foreach (string[] f in rows)
            {
                // Field 0 must parse as an int; otherwise int.Parse throws and the constructor
                // fails.
                ids.Add(int.Parse(f[0]));
                lst.Items.Add(f[1]);
            }
            // IndexOf gives -1 when currentid is not among the rows, and a SelectedIndex of -1
            // leaves no row selected.
            lst.SelectedIndex = ids.IndexOf(currentid);
        }

        public int SelectedID
        {
            // For rows {"7","A"} and {"9","B"} with B selected, index 1 gives id 9.
            get { return lst.SelectedIndex < 0 ? 0 : ids[lst.SelectedIndex]; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Without a selection OK does nothing; Cancel leaves.
            if (SelectedID == 0)
                return;
            this.DialogResult = DialogResult.OK;
        }

        private void lst_DoubleClick(object sender, EventArgs e)
        {
            // PerformClick runs btnOK_Click, so a double-click goes through the same selection
            // check as OK.
            btnOK.PerformClick();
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
            this.lst = new System.Windows.Forms.ListBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lst
            // 
            this.lst.FormattingEnabled = true;
            this.lst.IntegralHeight = false;
            this.lst.Location = new System.Drawing.Point(12, 12);
            this.lst.Name = "lst";
            this.lst.Size = new System.Drawing.Size(320, 160);
            this.lst.TabIndex = 0;
            this.lst.DoubleClick += new System.EventHandler(this.lst_DoubleClick);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(136, 184);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(95, 28);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(237, 184);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(95, 28);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // dlgSelect
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(344, 224);
            this.Controls.Add(this.lst);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dlgSelect";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "dlgSelect";
            this.ResumeLayout(false);
        }
    }
}
