/*
 * Modal dialog for jogging a drive to a position and homing it, then handing back the position
 * reached. The constructor takes the shared VixCore; on load the speed label is written and a 200
 * ms timer starts polling. Each tick reads the device status and the raw position string, converts
 * the position into PositionMM, enables or disables the jog and accept buttons, and detects when a
 * homing run ends. Pressing a jog or homing button sends a motion command and releasing it sends
 * stop, so motion lasts only while the left button is held. Accept closes with OK and a teach
 * error closes with Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WelneZa
{
    public class dlgTeachIn : System.Windows.Forms.Form
    {
        VixCore vixCore;
        /// <summary>
        /// Last position read from the drive, converted by CVT_PT_ToSmmDBL; it is public, so it
        /// still holds the value shown when Accept was pressed.
        /// </summary>
        public double PositionMM;
        /// <summary>
        /// Set on a tick that sees homing active and cleared on the first tick after homing ends;
        /// that transition is the only place a zero position clears the homing-required flag.
        /// </summary>
        private bool HomingStarted;

        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.Label lblTeachInSpeed;
        public System.Windows.Forms.TrackBar tbSpeed;
        public System.Windows.Forms.Button btnJogMinus;
        public System.Windows.Forms.Label lblPosition;
        public System.Windows.Forms.Button btnAcceptPosition;
        private System.Windows.Forms.Timer timerGUI;
        public System.Windows.Forms.Button btnHoming;
        public System.Windows.Forms.Button btnJogPlus;
        public System.Windows.Forms.Label lblHomingRequired;
        public System.Windows.Forms.GroupBox gbxPosition;

        public dlgTeachIn(VixCore vixcore)
        {
            InitializeComponent();
            vixCore = vixcore;
        }

        private void dlgTeachIn_Load(object sender, EventArgs e)
        {
            GUI_ShowTeachInSpeed();
            timerGUI.Enabled = true;
            HomingStarted = false;
            // The banner mirrors the shared flag at open and is hidden later only by a successful
            // homing in GUI_ShowOnlineStatus.
            lblHomingRequired.Visible = vixCore.DriveModel.ONLINE_HomingRequired;
        }

        private void GUI_ShowTeachInSpeed()
        {
            // Writes the slider value into the drive configuration before labelling it, so moving
            // the slider changes the teach-in speed itself, not just the display.
            vixCore.DriveModel.CFG_TeachInSpeed = tbSpeed.Value;
            lblTeachInSpeed.Text = vixCore.DB_GetGuiStr((int)DbSection.DB_GUI_TeachInSpeedField) +
                                    " " + vixCore.MOV_GetVelocityStr(tbSpeed.Value);
        }

        private void timerGUI_Tick(object sender, EventArgs e)
        {
            GUI_ShowOnlineStatus();
        }

        private void btnAcceptPosition_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void GUI_ShowOnlineStatus()
        {
            bool homing = false;
            // The timer is stopped during the tick and restarted at the end so a slow read or the
            // modal error box cannot re-enter; the teach-error path returns early and leaves it
            // stopped as the form closes.
            timerGUI.Enabled = false;
            if (vixCore.DriveModel.Device.ONLINE_StatusIsOK)
            {
                if (vixCore.DriveModel.Device.ONLINE_StatusIsRunningProgram)
                    lblPosition.BackColor = Color.LightGreen;
                else
                    lblPosition.BackColor = Color.Yellow;

                // Homing counts as active if either the device reports it or VixCore's homing
                // state is above zero; jogging is locked while it runs.
                homing = vixCore.DriveModel.Device.ONLINE_StatusIsHoming ||
                         vixCore.ONLINE_HomingState > 0;
                btnJogMinus.Enabled = !homing;
                btnJogPlus.Enabled = !homing;

                // A teach error forces homing to be required again before the dialog cancels.
                if (vixCore.ONLINE_TeachInError)
                {
                    vixCore.DriveModel.ONLINE_HomingRequired = true;
                    vixCore.APP_ShowError((int)vixError.ERR_Teach);
                    this.DialogResult = DialogResult.Cancel;
                    this.Close();
                    return;
                }
                // The position is updated only when ONLINE_PT parses as an integer; otherwise
                // PositionMM and the label keep their last values.
                if (int.TryParse(vixCore.ONLINE_PT, out _))
                {
                    PositionMM = vixCore.DriveModel.CVT_PT_ToSmmDBL(vixCore.ONLINE_PT);
                    if (homing)
                    {
                        lblPosition.BackColor = Color.LightYellow;
                        lblPosition.Text = vixCore.DB_GetGuiStr((int)DbSection.DB_GUI_PositionStatusMsg1Field) +
                                           "   " + PositionMM.ToString("F1");
                        if (!HomingStarted)
                        {
                            HomingStarted = true;
                        }
                    }
                    else
                    {
                        lblPosition.Text = PositionMM.ToString("F1");
                        if (HomingStarted)
                        {
                            HomingStarted = false;
                            // Success needs the first non-homing reading to equal 0 exactly after
                            // conversion; a reading such as 0.04 displays as "0.0" yet leaves
                            // homing required.
                            if (PositionMM == 0)
                            {
                                // Homing succeeded!
                                vixCore.DriveModel.ONLINE_HomingRequired = false;
                                lblHomingRequired.Visible = false;
                            }
                        }
                    }
                }
            }
            // When the status is not OK, homing stays false, so only the homing-required flag
            // decides whether Accept is enabled.
            btnAcceptPosition.Enabled = !homing && (!vixCore.DriveModel.ONLINE_HomingRequired);
            timerGUI.Enabled = true;
        }

        /// <summary>
        /// Only the left button acts; the matching MouseUp sends stop, so the axis moves only while
        /// the button is held.
        /// </summary>
        private void btnJogMinus_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // go minus
                vixCore.ONLINE_SetCmd((int)vixCommand.go_minus);
            }
        }

        private void btnJogMinus_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // stop
                vixCore.ONLINE_SetCmd((int)vixCommand.stop);
            }
         }
        private void btnJogPlus_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // go plus
                vixCore.ONLINE_SetCmd((int)vixCommand.go_plus);
            }
        }

        private void btnJogPlus_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // stop
                vixCore.ONLINE_SetCmd((int)vixCommand.stop);
            }
        }

        private void btnJogPlus_Click(object sender, EventArgs e)
        {

        }

        private void tbSpeed_ValueChanged(object sender, EventArgs e)
        {
            GUI_ShowTeachInSpeed();
        }

        private void btnHoming_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Homing is started the same way as jogging, and releasing the button sends stop.
        /// </summary>
        private void btnHoming_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // start homing
                vixCore.ONLINE_SetCmd((int)vixCommand.go_homing);
            }
        }

        private void btnHoming_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // stop
                vixCore.ONLINE_SetCmd((int)vixCommand.stop);
            }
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
            this.components = new System.ComponentModel.Container();
            this.lblTeachInSpeed = new System.Windows.Forms.Label();
            this.gbxPosition = new System.Windows.Forms.GroupBox();
            this.lblHomingRequired = new System.Windows.Forms.Label();
            this.tbSpeed = new System.Windows.Forms.TrackBar();
            this.btnJogPlus = new System.Windows.Forms.Button();
            this.btnHoming = new System.Windows.Forms.Button();
            this.btnJogMinus = new System.Windows.Forms.Button();
            this.lblPosition = new System.Windows.Forms.Label();
            this.btnAcceptPosition = new System.Windows.Forms.Button();
            this.timerGUI = new System.Windows.Forms.Timer(this.components);
            this.gbxPosition.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbSpeed)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTeachInSpeed
            // 
            this.lblTeachInSpeed.AutoSize = true;
            this.lblTeachInSpeed.Location = new System.Drawing.Point(15, 79);
            this.lblTeachInSpeed.Name = "lblTeachInSpeed";
            this.lblTeachInSpeed.Size = new System.Drawing.Size(116, 13);
            this.lblTeachInSpeed.TabIndex = 0;
            this.lblTeachInSpeed.Text = "Teach in speed [mm/s]";
            // 
            // gbxPosition
            // 
            this.gbxPosition.Controls.Add(this.lblHomingRequired);
            this.gbxPosition.Controls.Add(this.tbSpeed);
            this.gbxPosition.Controls.Add(this.lblTeachInSpeed);
            this.gbxPosition.Controls.Add(this.btnJogPlus);
            this.gbxPosition.Controls.Add(this.btnHoming);
            this.gbxPosition.Controls.Add(this.btnJogMinus);
            this.gbxPosition.Controls.Add(this.lblPosition);
            this.gbxPosition.Location = new System.Drawing.Point(12, 12);
            this.gbxPosition.Name = "gbxPosition";
            this.gbxPosition.Size = new System.Drawing.Size(431, 276);
            this.gbxPosition.TabIndex = 2;
            this.gbxPosition.TabStop = false;
            this.gbxPosition.Text = "Position";
            // 
            // lblHomingRequired
            // 
            this.lblHomingRequired.BackColor = System.Drawing.Color.Yellow;
            this.lblHomingRequired.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblHomingRequired.Location = new System.Drawing.Point(18, 192);
            this.lblHomingRequired.Name = "lblHomingRequired";
            this.lblHomingRequired.Size = new System.Drawing.Size(395, 27);
            this.lblHomingRequired.TabIndex = 4;
            this.lblHomingRequired.Text = "Homing required !";
            this.lblHomingRequired.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tbSpeed
            // 
            this.tbSpeed.Location = new System.Drawing.Point(235, 70);
            this.tbSpeed.Name = "tbSpeed";
            this.tbSpeed.Size = new System.Drawing.Size(178, 42);
            this.tbSpeed.TabIndex = 1;
            this.tbSpeed.ValueChanged += new System.EventHandler(this.tbSpeed_ValueChanged);
            // 
            // btnJogPlus
            // 
            this.btnJogPlus.Location = new System.Drawing.Point(235, 129);
            this.btnJogPlus.Name = "btnJogPlus";
            this.btnJogPlus.Size = new System.Drawing.Size(178, 40);
            this.btnJogPlus.TabIndex = 3;
            this.btnJogPlus.Text = "Move +";
            this.btnJogPlus.UseVisualStyleBackColor = true;
            this.btnJogPlus.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnJogPlus_MouseDown);
            this.btnJogPlus.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnJogPlus_MouseUp);
            // 
            // btnHoming
            // 
            this.btnHoming.Location = new System.Drawing.Point(18, 226);
            this.btnHoming.Name = "btnHoming";
            this.btnHoming.Size = new System.Drawing.Size(395, 40);
            this.btnHoming.TabIndex = 3;
            this.btnHoming.Text = "Homing..";
            this.btnHoming.UseVisualStyleBackColor = true;
            this.btnHoming.Click += new System.EventHandler(this.btnHoming_Click);
            this.btnHoming.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnHoming_MouseDown);
            this.btnHoming.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnHoming_MouseUp);
            // 
            // btnJogMinus
            // 
            this.btnJogMinus.Location = new System.Drawing.Point(18, 129);
            this.btnJogMinus.Name = "btnJogMinus";
            this.btnJogMinus.Size = new System.Drawing.Size(188, 40);
            this.btnJogMinus.TabIndex = 3;
            this.btnJogMinus.Text = "Move -";
            this.btnJogMinus.UseVisualStyleBackColor = true;
            this.btnJogMinus.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnJogMinus_MouseDown);
            this.btnJogMinus.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnJogMinus_MouseUp);
            // 
            // lblPosition
            // 
            this.lblPosition.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblPosition.Location = new System.Drawing.Point(18, 16);
            this.lblPosition.Name = "lblPosition";
            this.lblPosition.Size = new System.Drawing.Size(395, 27);
            this.lblPosition.TabIndex = 0;
            this.lblPosition.Text = "status";
            this.lblPosition.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnAcceptPosition
            // 
            this.btnAcceptPosition.Location = new System.Drawing.Point(12, 303);
            this.btnAcceptPosition.Name = "btnAcceptPosition";
            this.btnAcceptPosition.Size = new System.Drawing.Size(431, 46);
            this.btnAcceptPosition.TabIndex = 3;
            this.btnAcceptPosition.Text = "Accept position";
            this.btnAcceptPosition.UseVisualStyleBackColor = true;
            this.btnAcceptPosition.Click += new System.EventHandler(this.btnAcceptPosition_Click);
            // 
            // timerGUI
            // 
            this.timerGUI.Interval = 200;
            this.timerGUI.Tick += new System.EventHandler(this.timerGUI_Tick);
            // 
            // dlgTeachIn
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(455, 360);
            this.Controls.Add(this.gbxPosition);
            this.Controls.Add(this.btnAcceptPosition);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dlgTeachIn";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "dlgTeachIn";
            this.Load += new System.EventHandler(this.dlgTeachIn_Load);
            this.gbxPosition.ResumeLayout(false);
            this.gbxPosition.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbSpeed)).EndInit();
            this.ResumeLayout(false);

        }

    }
}
