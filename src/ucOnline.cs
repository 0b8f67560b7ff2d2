/*
 * Shows the drive link state held by VixCore and lets the user switch it. GUI_BuildPanel and
 * btnOnline_Click call ONLINE_GoOnline and record a failure in noDrive. GUI_ShowStatus reads
 * noDrive to choose between the no-drive error text and plain "Offline". GUI_ShowStatus repaints
 * every label from VixCore and its device after each connect attempt, when the control becomes
 * visible, and on each 250 ms timer tick. The tick and VisibleChanged handlers turn the timer off
 * when the control is hidden.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelneZa
{
    /// <summary>
    /// Online panel: the port, the drive status and the live position, and a button to go offline
    /// or online. GUI_BuildPanel goes online; a display timer refreshes the labels while the panel
    /// is visible. The link itself is in VixCore.
    /// </summary>
    public class ucOnline : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Container that owns timerGUI, so disposing it here also disposes the timer.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public System.Windows.Forms.GroupBox gbxOnline;
        public System.Windows.Forms.Label lblPortCaption;
        public System.Windows.Forms.Label lblPort;
        public System.Windows.Forms.Label lblStatusCaption;
        public System.Windows.Forms.Label lblStatus;
        public System.Windows.Forms.Label lblRunningCaption;
        public System.Windows.Forms.Label lblRunning;
        public System.Windows.Forms.Label lblHomingCaption;
        public System.Windows.Forms.Label lblHoming;
        public System.Windows.Forms.Label lblFaultCaption;
        public System.Windows.Forms.Label lblFault;
        public System.Windows.Forms.Label lblPositionCaption;
        public System.Windows.Forms.Label lblPosition;
        public System.Windows.Forms.Button btnOnline;
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread and can set the labels directly.
        /// </summary>
        private System.Windows.Forms.Timer timerGUI;

        private VixCore vixCore;
        /// <summary>
        /// The last attempt to go online found no drive; the status label says so until the next
        /// attempt.
        /// </summary>
        private bool noDrive;

        #region "Window standard methods"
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
            this.gbxOnline = new System.Windows.Forms.GroupBox();
            this.lblPortCaption = new System.Windows.Forms.Label();
            this.lblPort = new System.Windows.Forms.Label();
            this.lblStatusCaption = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblRunningCaption = new System.Windows.Forms.Label();
            this.lblRunning = new System.Windows.Forms.Label();
            this.lblHomingCaption = new System.Windows.Forms.Label();
            this.lblHoming = new System.Windows.Forms.Label();
            this.lblFaultCaption = new System.Windows.Forms.Label();
            this.lblFault = new System.Windows.Forms.Label();
            this.lblPositionCaption = new System.Windows.Forms.Label();
            this.lblPosition = new System.Windows.Forms.Label();
            this.btnOnline = new System.Windows.Forms.Button();
            this.timerGUI = new System.Windows.Forms.Timer(this.components);
            this.gbxOnline.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbxOnline
            // 
            this.gbxOnline.Controls.Add(this.lblPortCaption);
            this.gbxOnline.Controls.Add(this.lblPort);
            this.gbxOnline.Controls.Add(this.lblStatusCaption);
            this.gbxOnline.Controls.Add(this.lblStatus);
            this.gbxOnline.Controls.Add(this.lblRunningCaption);
            this.gbxOnline.Controls.Add(this.lblRunning);
            this.gbxOnline.Controls.Add(this.lblHomingCaption);
            this.gbxOnline.Controls.Add(this.lblHoming);
            this.gbxOnline.Controls.Add(this.lblFaultCaption);
            this.gbxOnline.Controls.Add(this.lblFault);
            this.gbxOnline.Controls.Add(this.lblPositionCaption);
            this.gbxOnline.Controls.Add(this.lblPosition);
            this.gbxOnline.Controls.Add(this.btnOnline);
            this.gbxOnline.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbxOnline.Location = new System.Drawing.Point(10, 10);
            this.gbxOnline.Name = "gbxOnline";
            this.gbxOnline.Padding = new System.Windows.Forms.Padding(10);
            this.gbxOnline.Size = new System.Drawing.Size(710, 533);
            this.gbxOnline.TabIndex = 0;
            this.gbxOnline.TabStop = false;
            this.gbxOnline.Text = "Online";
            // 
            // lblPortCaption
            // 
            this.lblPortCaption.Location = new System.Drawing.Point(15, 30);
            this.lblPortCaption.Name = "lblPortCaption";
            this.lblPortCaption.Size = new System.Drawing.Size(120, 23);
            this.lblPortCaption.TabIndex = 0;
            this.lblPortCaption.Text = "Port:";
            this.lblPortCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPort
            // 
            this.lblPort.Location = new System.Drawing.Point(140, 30);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new System.Drawing.Size(400, 23);
            this.lblPort.TabIndex = 1;
            this.lblPort.Text = "port";
            this.lblPort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblStatusCaption
            // 
            this.lblStatusCaption.Location = new System.Drawing.Point(15, 60);
            this.lblStatusCaption.Name = "lblStatusCaption";
            this.lblStatusCaption.Size = new System.Drawing.Size(120, 23);
            this.lblStatusCaption.TabIndex = 2;
            this.lblStatusCaption.Text = "Drive:";
            this.lblStatusCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblStatus
            // 
            this.lblStatus.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblStatus.Location = new System.Drawing.Point(140, 60);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(400, 23);
            this.lblStatus.TabIndex = 3;
            this.lblStatus.Text = "status";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblRunningCaption
            // 
            this.lblRunningCaption.Location = new System.Drawing.Point(15, 90);
            this.lblRunningCaption.Name = "lblRunningCaption";
            this.lblRunningCaption.Size = new System.Drawing.Size(120, 23);
            this.lblRunningCaption.TabIndex = 4;
            this.lblRunningCaption.Text = "Running:";
            this.lblRunningCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblRunning
            // 
            this.lblRunning.Location = new System.Drawing.Point(140, 90);
            this.lblRunning.Name = "lblRunning";
            this.lblRunning.Size = new System.Drawing.Size(400, 23);
            this.lblRunning.TabIndex = 5;
            this.lblRunning.Text = "-";
            this.lblRunning.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblHomingCaption
            // 
            this.lblHomingCaption.Location = new System.Drawing.Point(15, 120);
            this.lblHomingCaption.Name = "lblHomingCaption";
            this.lblHomingCaption.Size = new System.Drawing.Size(120, 23);
            this.lblHomingCaption.TabIndex = 6;
            this.lblHomingCaption.Text = "Homing:";
            this.lblHomingCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblHoming
            // 
            this.lblHoming.Location = new System.Drawing.Point(140, 120);
            this.lblHoming.Name = "lblHoming";
            this.lblHoming.Size = new System.Drawing.Size(400, 23);
            this.lblHoming.TabIndex = 7;
            this.lblHoming.Text = "-";
            this.lblHoming.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblFaultCaption
            // 
            this.lblFaultCaption.Location = new System.Drawing.Point(15, 150);
            this.lblFaultCaption.Name = "lblFaultCaption";
            this.lblFaultCaption.Size = new System.Drawing.Size(120, 23);
            this.lblFaultCaption.TabIndex = 8;
            this.lblFaultCaption.Text = "Fault:";
            this.lblFaultCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblFault
            // 
            this.lblFault.Location = new System.Drawing.Point(140, 150);
            this.lblFault.Name = "lblFault";
            this.lblFault.Size = new System.Drawing.Size(400, 23);
            this.lblFault.TabIndex = 9;
            this.lblFault.Text = "-";
            this.lblFault.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPositionCaption
            // 
            this.lblPositionCaption.Location = new System.Drawing.Point(15, 185);
            this.lblPositionCaption.Name = "lblPositionCaption";
            this.lblPositionCaption.Size = new System.Drawing.Size(120, 27);
            this.lblPositionCaption.TabIndex = 10;
            this.lblPositionCaption.Text = "Position [mm]:";
            this.lblPositionCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPosition
            // 
            this.lblPosition.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblPosition.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPosition.Location = new System.Drawing.Point(140, 185);
            this.lblPosition.Name = "lblPosition";
            this.lblPosition.Size = new System.Drawing.Size(200, 27);
            this.lblPosition.TabIndex = 11;
            this.lblPosition.Text = "-";
            this.lblPosition.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnOnline
            // 
            this.btnOnline.Location = new System.Drawing.Point(140, 230);
            this.btnOnline.Name = "btnOnline";
            this.btnOnline.Size = new System.Drawing.Size(200, 30);
            this.btnOnline.TabIndex = 12;
            this.btnOnline.Text = "Go offline";
            this.btnOnline.UseVisualStyleBackColor = true;
            this.btnOnline.Click += new System.EventHandler(this.btnOnline_Click);
            // 
            // timerGUI
            // 
            this.timerGUI.Interval = 250;
            this.timerGUI.Tick += new System.EventHandler(this.timerGUI_Tick);
            // 
            // ucOnline
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbxOnline);
            this.Name = "ucOnline";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.Size = new System.Drawing.Size(730, 553);
            this.VisibleChanged += new System.EventHandler(this.ucOnline_VisibleChanged);
            this.gbxOnline.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region "User methods"
        public ucOnline(VixCore vixcore)
        {
            this.InitializeComponent();
            vixCore = vixcore;
        }

        /// <summary>
        /// Called each time the Online node is selected: goes online if not yet (no drive: the
        /// status label says so and the panel stays offline) and starts the display timer.
        /// </summary>
        public void GUI_BuildPanel()
        {
            // The group box caption is taken from vixCore's string table on every call, replacing
            // the designer text.
            gbxOnline.Text = vixCore.DB_GetGuiStr(20480);
            // When already online, no new connect attempt is made.
            if (!vixCore.ONLINE_IsOnline)
                noDrive = !vixCore.ONLINE_GoOnline();
            GUI_ShowStatus();
            // The timer starts even after a failed attempt, so the labels keep refreshing either
            // way.
            timerGUI.Enabled = true;
        }

        private static string GUI_YesNo(bool b)
        {
            return b ? "yes" : "no";
        }

        /// <summary>
        /// Fills the labels from VixCore and the device status.
        /// </summary>
        private void GUI_ShowStatus()
        {
            CDevice device = vixCore.DriveModel.Device;
            bool online = vixCore.ONLINE_IsOnline;

            lblPort.Text = vixCore.ONLINE_Port;
            // The caption follows the current state, so it names the branch that btnOnline_Click
            // will take.
            btnOnline.Text = online ? "Go offline" : "Go online";

            if (!online)
            {
                lblStatus.Text = noDrive ? vixCore.DB_GetErrorStr((int)vixError.ERR_NoDrive) : "Offline";
                lblStatus.BackColor = noDrive ? Color.LightCoral : SystemColors.Control;
                lblRunning.Text = "-";
                lblHoming.Text = "-";
                lblFault.Text = "-";
                lblFault.BackColor = SystemColors.Control;
                lblPosition.Text = "-";
                lblPosition.BackColor = SystemColors.Control;
                return;
            }

            // Being online clears any earlier no-drive mark, so a later offline shows plain
            // "Offline".
            noDrive = false;
            lblStatus.Text = device.ONLINE_StatusIsOK ? "Online" : "Online, no valid status";
            lblStatus.BackColor = device.ONLINE_StatusIsOK ? Color.LightGreen : Color.Yellow;
            lblRunning.Text = GUI_YesNo(device.ONLINE_StatusIsRunningProgram);
            // Shows yes if either the device status reports homing or VixCore's homing state is
            // above zero.
            lblHoming.Text = GUI_YesNo(device.ONLINE_StatusIsHoming || vixCore.ONLINE_HomingState > 0);
            lblFault.Text = GUI_YesNo(vixCore.ONLINE_StatusIsFault);
            lblFault.BackColor = vixCore.ONLINE_StatusIsFault ? Color.LightCoral : SystemColors.Control;

            if (vixCore.ONLINE_PT.Length > 0)
                lblPosition.Text = vixCore.DriveModel.CVT_PT_ToSmmDBL(vixCore.ONLINE_PT).ToString("F1");
            else
                lblPosition.Text = "-";
            // Green while the device runs a program, yellow otherwise.
            lblPosition.BackColor = device.ONLINE_StatusIsRunningProgram ? Color.LightGreen : Color.Yellow;
        }
        #endregion

        #region "User event handlers"
        private void timerGUI_Tick(object sender, EventArgs e)
        {
            // When a tick finds the control not visible, it stops the timer instead of repainting.
            if (!Visible)
            {
                timerGUI.Enabled = false;
                return;
            }
            GUI_ShowStatus();
        }

        /// <summary>
        /// The display runs only while the panel can be seen (hidden panel or hidden window).
        /// </summary>
        private void ucOnline_VisibleChanged(object sender, EventArgs e)
        {
            // Repainting at once on show keeps the labels from staying stale until the first tick,
            // up to 250 ms later.
            timerGUI.Enabled = Visible;
            if (Visible)
                GUI_ShowStatus();
        }

        /// <summary>
        /// Online: stop the axis and go offline. Offline: try again to go online.
        /// </summary>
        private void btnOnline_Click(object sender, EventArgs e)
        {
            if (vixCore.ONLINE_IsOnline)
            {
                // The stop command is sent before going offline, while the link is still up.
                vixCore.ONLINE_SetCmd((int)vixCommand.stop);
                vixCore.ONLINE_GoOffline();
                noDrive = false;
            }
            else
            {
                // A failed retry sets noDrive, so the status label shows the no-drive error; a
                // success clears it.
                noDrive = !vixCore.ONLINE_GoOnline();
            }
            GUI_ShowStatus();
        }
        #endregion
    }
}
