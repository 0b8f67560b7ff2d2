/*
 * Shows one CMovement in mm, mm/s and ms and writes it back only when the entered values pass
 * HasValidValues. The constructor fills every box from the movement, then stacks only the rows the
 * kind shows, so hidden rows take no space and the buttons and height follow the last visible row.
 * OK parses the boxes into a fresh CMovement and keeps mode, sequence mode and time from the
 * original where the kind hides them. It checks that copy and only then copies it into the
 * caller's movement.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace WelneZa
{
    /// <summary>
    /// Edits one movement in mm: kind 1 a position table row (with mode), kind 2 a sequence step
    /// (with delay or wait for input), kind 3 position A or B. OK writes into the given CMovement
    /// only when velocity, acceleration and deceleration are above 0.
    /// </summary>
    public class dlgEditMovement : System.Windows.Forms.Form
    {
        private VixCore vixCore;
        private CMovement movement;
        private int kind;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblMode;
        public System.Windows.Forms.ComboBox cbxMode;
        private System.Windows.Forms.Label lblPosition;
        public System.Windows.Forms.TextBox edtPosition;
        public System.Windows.Forms.Button btnTeachIn;
        private System.Windows.Forms.Label lblVelocity;
        public System.Windows.Forms.TextBox edtVelocity;
        private System.Windows.Forms.Label lblAcceleration;
        public System.Windows.Forms.TextBox edtAcceleration;
        private System.Windows.Forms.Label lblDeceleration;
        public System.Windows.Forms.TextBox edtDeceleration;
        public System.Windows.Forms.RadioButton rbtnDelay;
        public System.Windows.Forms.TextBox edtTime;
        public System.Windows.Forms.RadioButton rbtnWaitInput;
        public System.Windows.Forms.Button btnOK;
        public System.Windows.Forms.Button btnCancel;

        public dlgEditMovement(VixCore vixcore, CMovement mov, int kind)
        {
            InitializeComponent();
            vixCore = vixcore;
            movement = mov;
            this.kind = kind;

            cbxMode.Items.Add(vixCore.MOV_GetModeStr(0));
            cbxMode.Items.Add(vixCore.MOV_GetModeStr(1));
            // Mode 1 selects the second entry, and any other mode the first; for kind 1, OK stores
            // the index, so a mode other than 0 or 1 becomes 0.
            cbxMode.SelectedIndex = mov.Mode == 1 ? 1 : 0;

            // F1 uses the current culture like GUI_GetValue: 12340 µm shows as 12.3 and is read
            // back on OK as 12300 µm.
            edtPosition.Text = (mov.PositionUM / 1000.0).ToString("F1");
            edtVelocity.Text = mov.VelocityMM.ToString();
            edtAcceleration.Text = mov.AccelerationMM.ToString();
            edtDeceleration.Text = mov.DeccelerationMM.ToString();
            edtTime.Text = mov.time.ToString();
            // A SequenzMode of 0 means delay; any other value checks wait for input.
            rbtnDelay.Checked = mov.SequenzMode == 0;
            rbtnWaitInput.Checked = mov.SequenzMode != 0;

            // Stack the rows this kind shows and fit the dialog around them.
            int y = 12;
            y = GUI_PlaceRow(y, kind == 1, lblMode, cbxMode);
            y = GUI_PlaceRow(y, true, lblPosition, edtPosition, btnTeachIn);
            y = GUI_PlaceRow(y, true, lblVelocity, edtVelocity);
            y = GUI_PlaceRow(y, true, lblAcceleration, edtAcceleration);
            y = GUI_PlaceRow(y, true, lblDeceleration, edtDeceleration);
            y = GUI_PlaceRow(y, kind == 2, rbtnDelay, edtTime);
            y = GUI_PlaceRow(y, kind == 2, rbtnWaitInput);
            // For kind 1 five rows end at y 152, so the buttons sit at 160 and the height is 200.
            // For kind 2 six rows give 180, 188 and 228, and for kind 3 four rows give 124, 132
            // and 172.
            btnOK.Top = y + 8;
            btnCancel.Top = y + 8;
            ClientSize = new System.Drawing.Size(ClientSize.Width, y + 48);
        }

        private int GUI_PlaceRow(int y, bool show, params Control[] row)
        {
            foreach (Control c in row)
            {
                c.Visible = show;
                // Labels and radio buttons sit 3 px lower to line up with the boxes. A hidden row
                // keeps its place but does not advance y.
                c.Top = (c is Label || c is RadioButton) ? y + 3 : y;
            }
            return show ? y + 28 : y;
        }

        /// <summary>
        /// Text that does not parse counts 0.
        /// </summary>
        private double GUI_GetValue(TextBox edt)
        {
            double d;
            // Empty or unparsable text counts as 0, so it reaches HasValidValues as a zero value.
            if (!double.TryParse(edt.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out d))
                return 0;
            return d;
        }

        private void rbtnDelay_CheckedChanged(object sender, EventArgs e)
        {
            edtTime.Enabled = rbtnDelay.Checked;
        }

        private void btnTeachIn_Click(object sender, EventArgs e)
        {
            double mm;
            // When teach-in fails, the position box keeps its text.
            if (vixCore.ONLINE_TeachIn(out mm))
                edtPosition.Text = mm.ToString("F1");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Building a separate object means a rejected entry leaves the caller's movement
            // untouched.
            CMovement m = new CMovement();
            // Only kind 1 shows the mode combo; its index 0 or 1 is the mode.
            m.Mode = (kind == 1) ? cbxMode.SelectedIndex : movement.Mode;
            // For example, 12.3 mm times 1000 rounds to 12300 µm.
            m.PositionUM = (int)Math.Round(GUI_GetValue(edtPosition) * 1000);
            m.VelocityMM = (int)Math.Round(GUI_GetValue(edtVelocity));
            m.AccelerationMM = (int)Math.Round(GUI_GetValue(edtAcceleration));
            m.DeccelerationMM = (int)Math.Round(GUI_GetValue(edtDeceleration));
            m.SequenzMode = (kind == 2) ? (rbtnWaitInput.Checked ? 1 : 0) : movement.SequenzMode;
            m.time = (kind == 2) ? (int)Math.Round(GUI_GetValue(edtTime)) : movement.time;

            if (!m.HasValidValues)
            {
                vixCore.APP_ShowError((int)vixError.ERR_MovementInvalid);
                return;
            }

            // Fields are copied into the caller's object, so the table entry passed in sees the
            // change.
            movement.Mode = m.Mode;
            movement.Position = m.Position;
            movement.Velocity = m.Velocity;
            movement.Acceleration = m.Acceleration;
            movement.Decceleration = m.Decceleration;
            movement.SequenzMode = m.SequenzMode;
            movement.time = m.time;
            // btnOK has no DialogResult of its own, so only this assignment closes the dialog with
            // OK.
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
            this.lblMode = new System.Windows.Forms.Label();
            this.cbxMode = new System.Windows.Forms.ComboBox();
            this.lblPosition = new System.Windows.Forms.Label();
            this.edtPosition = new System.Windows.Forms.TextBox();
            this.btnTeachIn = new System.Windows.Forms.Button();
            this.lblVelocity = new System.Windows.Forms.Label();
            this.edtVelocity = new System.Windows.Forms.TextBox();
            this.lblAcceleration = new System.Windows.Forms.Label();
            this.edtAcceleration = new System.Windows.Forms.TextBox();
            this.lblDeceleration = new System.Windows.Forms.Label();
            this.edtDeceleration = new System.Windows.Forms.TextBox();
            this.rbtnDelay = new System.Windows.Forms.RadioButton();
            this.edtTime = new System.Windows.Forms.TextBox();
            this.rbtnWaitInput = new System.Windows.Forms.RadioButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMode
            // 
            this.lblMode.Location = new System.Drawing.Point(12, 15);
            this.lblMode.Name = "lblMode";
            this.lblMode.Size = new System.Drawing.Size(150, 20);
            this.lblMode.TabIndex = 0;
            this.lblMode.Text = "Mode";
            // 
            // cbxMode
            // 
            this.cbxMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxMode.Location = new System.Drawing.Point(168, 12);
            this.cbxMode.Name = "cbxMode";
            this.cbxMode.Size = new System.Drawing.Size(186, 21);
            this.cbxMode.TabIndex = 1;
            // 
            // lblPosition
            // 
            this.lblPosition.Location = new System.Drawing.Point(12, 43);
            this.lblPosition.Name = "lblPosition";
            this.lblPosition.Size = new System.Drawing.Size(150, 20);
            this.lblPosition.TabIndex = 2;
            this.lblPosition.Text = "Position [mm]";
            // 
            // edtPosition
            // 
            this.edtPosition.Location = new System.Drawing.Point(168, 40);
            this.edtPosition.Name = "edtPosition";
            this.edtPosition.Size = new System.Drawing.Size(90, 20);
            this.edtPosition.TabIndex = 3;
            this.edtPosition.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // btnTeachIn
            // 
            this.btnTeachIn.Location = new System.Drawing.Point(264, 39);
            this.btnTeachIn.Name = "btnTeachIn";
            this.btnTeachIn.Size = new System.Drawing.Size(90, 23);
            this.btnTeachIn.TabIndex = 4;
            this.btnTeachIn.Text = "Teach-in...";
            this.btnTeachIn.UseVisualStyleBackColor = true;
            this.btnTeachIn.Click += new System.EventHandler(this.btnTeachIn_Click);
            // 
            // lblVelocity
            // 
            this.lblVelocity.Location = new System.Drawing.Point(12, 71);
            this.lblVelocity.Name = "lblVelocity";
            this.lblVelocity.Size = new System.Drawing.Size(150, 20);
            this.lblVelocity.TabIndex = 5;
            this.lblVelocity.Text = "Velocity [mm/s]";
            // 
            // edtVelocity
            // 
            this.edtVelocity.Location = new System.Drawing.Point(168, 68);
            this.edtVelocity.Name = "edtVelocity";
            this.edtVelocity.Size = new System.Drawing.Size(90, 20);
            this.edtVelocity.TabIndex = 6;
            this.edtVelocity.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblAcceleration
            // 
            this.lblAcceleration.Location = new System.Drawing.Point(12, 99);
            this.lblAcceleration.Name = "lblAcceleration";
            this.lblAcceleration.Size = new System.Drawing.Size(150, 20);
            this.lblAcceleration.TabIndex = 7;
            this.lblAcceleration.Text = "Acceleration [mm/s²]";
            // 
            // edtAcceleration
            // 
            this.edtAcceleration.Location = new System.Drawing.Point(168, 96);
            this.edtAcceleration.Name = "edtAcceleration";
            this.edtAcceleration.Size = new System.Drawing.Size(90, 20);
            this.edtAcceleration.TabIndex = 8;
            this.edtAcceleration.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblDeceleration
            // 
            this.lblDeceleration.Location = new System.Drawing.Point(12, 127);
            this.lblDeceleration.Name = "lblDeceleration";
            this.lblDeceleration.Size = new System.Drawing.Size(150, 20);
            this.lblDeceleration.TabIndex = 9;
            this.lblDeceleration.Text = "Deceleration [mm/s²]";
            // 
            // edtDeceleration
            // 
            this.edtDeceleration.Location = new System.Drawing.Point(168, 124);
            this.edtDeceleration.Name = "edtDeceleration";
            this.edtDeceleration.Size = new System.Drawing.Size(90, 20);
            this.edtDeceleration.TabIndex = 10;
            this.edtDeceleration.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // rbtnDelay
            // 
            this.rbtnDelay.Location = new System.Drawing.Point(12, 155);
            this.rbtnDelay.Name = "rbtnDelay";
            this.rbtnDelay.Size = new System.Drawing.Size(150, 20);
            this.rbtnDelay.TabIndex = 11;
            this.rbtnDelay.Text = "Delay [ms]";
            this.rbtnDelay.UseVisualStyleBackColor = true;
            this.rbtnDelay.CheckedChanged += new System.EventHandler(this.rbtnDelay_CheckedChanged);
            // 
            // edtTime
            // 
            this.edtTime.Location = new System.Drawing.Point(168, 152);
            this.edtTime.Name = "edtTime";
            this.edtTime.Size = new System.Drawing.Size(90, 20);
            this.edtTime.TabIndex = 12;
            this.edtTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // rbtnWaitInput
            // 
            this.rbtnWaitInput.Location = new System.Drawing.Point(12, 183);
            this.rbtnWaitInput.Name = "rbtnWaitInput";
            this.rbtnWaitInput.Size = new System.Drawing.Size(150, 20);
            this.rbtnWaitInput.TabIndex = 13;
            this.rbtnWaitInput.Text = "Wait for input";
            this.rbtnWaitInput.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(158, 212);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(95, 28);
            this.btnOK.TabIndex = 14;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(259, 212);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(95, 28);
            this.btnCancel.TabIndex = 15;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // dlgEditMovement
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(366, 252);
            this.Controls.Add(this.lblMode);
            this.Controls.Add(this.cbxMode);
            this.Controls.Add(this.lblPosition);
            this.Controls.Add(this.edtPosition);
            this.Controls.Add(this.btnTeachIn);
            this.Controls.Add(this.lblVelocity);
            this.Controls.Add(this.edtVelocity);
            this.Controls.Add(this.lblAcceleration);
            this.Controls.Add(this.edtAcceleration);
            this.Controls.Add(this.lblDeceleration);
            this.Controls.Add(this.edtDeceleration);
            this.Controls.Add(this.rbtnDelay);
            this.Controls.Add(this.edtTime);
            this.Controls.Add(this.rbtnWaitInput);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dlgEditMovement";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "dlgEditMovement";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
