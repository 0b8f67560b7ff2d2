/*
 * Shows one settings value for editing. The constructor fills the labels and the matching input
 * control from the CVarData. btnOK_Click turns that control's state into a string and asks
 * vd.ValidRangeOK whether to accept it. Only an accepted entry sets DialogResult.OK, which closes
 * the modal dialog; Cancel closes through its button's DialogResult.
 */
using System;
using System.Windows.Forms;

namespace WelneZa
{
    /// <summary>
    /// Edits one settings value: name and unit, the range when there is one, the hints, and a text
    /// box (a check box for type 10). OK checks the range and leaves the entry in vd.Value; an
    /// entry outside the range is refused and the dialog stays open.
    /// </summary>
    public class dlgEditValue : System.Windows.Forms.Form
    {
        private VixCore vixCore;
        private CVarData vd;
        /// <summary>
        /// Read once from vd.DataTypeIsBool, so the constructor and the OK handler agree on which
        /// control holds the entry.
        /// </summary>
        private bool isBool;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Label lblRange;
        private System.Windows.Forms.Label lblHint;
        public System.Windows.Forms.TextBox edtValue;
        public System.Windows.Forms.CheckBox chkValue;
        public System.Windows.Forms.Button btnOK;
        public System.Windows.Forms.Button btnCancel;

        public dlgEditValue(VixCore vixcore, CVarData vardata)
        {
            InitializeComponent();
            vixCore = vixcore;
            vd = vardata;
            isBool = vd.DataTypeIsBool;

            string name = vixCore.DB_GetVarName(vd.VarID);
            string unit = vixCore.DriveModel.CFG_GetVarUnitStr(vd.VarID);
            Text = name;
            // With name "Speed" and unit "mm" the label reads "Speed [mm]:"; an empty unit drops
            // the brackets.
            lblName.Text = unit.Length > 0 ? name + " [" + unit + "]:" : name + ":";

            // The range text below is filled either way, but it is shown only when vd has a range
            // and the value is not boolean.
            lblRange.Visible = vd.HasValidRange && !isBool;
            lblRange.Text = "Range: " + vd.MinValue + " .. " + vd.MaxValue + " " + unit;

            // A blank middle hint leaves an empty line between the others; Trim removes only the
            // blank lines at the start and end.
            lblHint.Text = string.Join(Environment.NewLine,
                new string[] { vd.Hint1, vd.Hint2, vd.Hint3 }).Trim();

            edtValue.Visible = !isBool;
            chkValue.Visible = isBool;
            edtValue.Text = vd.Value;
            // Both controls are loaded from vd.Value; the check box is on only for the exact
            // string "1".
            chkValue.Checked = vd.Value == "1";
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A boolean entry becomes "1" or "0"; text is trimmed, so " 5 " is checked as "5".
            string value = isBool ? (chkValue.Checked ? "1" : "0") : edtValue.Text.Trim();
            if (!vd.ValidRangeOK(value))
            {
                // The error text comes through vixCore, then the whole entry is selected so the
                // next typing replaces it.
                vixCore.APP_ShowError((int)vixError.ERR_ValueOutOfRange);
                edtValue.Focus();
                edtValue.SelectAll();
                return;
            }
            this.DialogResult = DialogResult.OK;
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
            this.lblName = new System.Windows.Forms.Label();
            this.edtValue = new System.Windows.Forms.TextBox();
            this.chkValue = new System.Windows.Forms.CheckBox();
            this.lblRange = new System.Windows.Forms.Label();
            this.lblHint = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.Location = new System.Drawing.Point(12, 15);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(210, 20);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Value:";
            // 
            // edtValue
            // 
            this.edtValue.Location = new System.Drawing.Point(228, 12);
            this.edtValue.Name = "edtValue";
            this.edtValue.Size = new System.Drawing.Size(104, 20);
            this.edtValue.TabIndex = 1;
            this.edtValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // chkValue
            // 
            this.chkValue.Location = new System.Drawing.Point(228, 12);
            this.chkValue.Name = "chkValue";
            this.chkValue.Size = new System.Drawing.Size(104, 20);
            this.chkValue.TabIndex = 2;
            this.chkValue.Text = "On";
            this.chkValue.UseVisualStyleBackColor = true;
            // 
            // lblRange
            // 
            this.lblRange.Location = new System.Drawing.Point(12, 38);
            this.lblRange.Name = "lblRange";
            this.lblRange.Size = new System.Drawing.Size(320, 20);
            this.lblRange.TabIndex = 3;
            this.lblRange.Text = "Range: 0 .. 0";
            // 
            // lblHint
            // 
            this.lblHint.Location = new System.Drawing.Point(12, 62);
            this.lblHint.Name = "lblHint";
            this.lblHint.Size = new System.Drawing.Size(320, 48);
            this.lblHint.TabIndex = 4;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(136, 116);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(95, 28);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(237, 116);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(95, 28);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // dlgEditValue
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(344, 156);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.edtValue);
            this.Controls.Add(this.chkValue);
            this.Controls.Add(this.lblRange);
            this.Controls.Add(this.lblHint);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dlgEditValue";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "dlgEditValue";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
