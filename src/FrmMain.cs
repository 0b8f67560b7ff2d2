/*
 * Builds the main window: a menu and a dock panel filling the rest of the client area, with its
 * captions taken from the GUI strings of the data file. The VixCore passed in owns both document
 * windows. This form only builds, shows and switches them, and opens the import file dialog and
 * the About box.
 */
using System;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace WelneZa
{
    /// <summary>
    /// Main window: the Drive Setup and movement windows as documents of one DockPanel, and the menu.
    /// </summary>
    public class FrmMain : System.Windows.Forms.Form
    {
        private VixCore vixCore;

        private System.ComponentModel.IContainer components = null;
        public WeifenLuo.WinFormsUI.Docking.DockPanel dockPanel;
        private System.Windows.Forms.MenuStrip menuStrip1;
        public System.Windows.Forms.ToolStripMenuItem mnuDeviceSettings;
        public System.Windows.Forms.ToolStripMenuItem mnuMovement;
        public System.Windows.Forms.ToolStripMenuItem mnuImport;
        public System.Windows.Forms.ToolStripMenuItem mnuAbout;

        public FrmMain(VixCore vixcore)
        {
            // Must come first, because the lines below write to the dock panel and the menu items
            // it creates. Their designer texts are replaced by GUI strings 1200 to 1211.
            InitializeComponent();
            vixCore = vixcore;

            dockPanel.Theme = new ThemeStandIn();
            Text = vixCore.DB_GetGuiStr(1200);
            mnuDeviceSettings.Text = vixCore.DB_GetGuiStr(1201);
            mnuMovement.Text = vixCore.DB_GetGuiStr(1205);
            mnuImport.Text = vixCore.DB_GetGuiStr(1210);
            mnuAbout.Text = vixCore.DB_GetGuiStr(1211);
        }

        private void FrmMain_Load(object sender, EventArgs e)
        {
            // Both windows are built before they are shown. The tree states are set after Drive
            // Setup is built, and that call also fills the project panel.
            vixCore.frmDeviceSettings.GUI_BuildForm();
            vixCore.GUI_SetTreeCfgStates();
            vixCore.frmMovement.GUI_BuildForm();
            vixCore.frmMovement.Show(dockPanel, DockState.Document);
            vixCore.frmDeviceSettings.Show(dockPanel, DockState.Document);
        }

        private void mnuDeviceSettings_Click(object sender, EventArgs e)
        {
            vixCore.frmDeviceSettings.Show(dockPanel);
        }

        private void mnuMovement_Click(object sender, EventArgs e)
        {
            // Asked before the switch: when Drive Setup shows itself again from its VisibleChanged
            // in the middle of the switch, the dock panel ends with neither window shown.
            if (vixCore.frmDeviceSettings.Visible && !vixCore.ONLINE_UserWantsToLeaveOnlineWindow())
                return;
            vixCore.frmMovement.Show(dockPanel);
            // Rebuilt on every switch to Movement, not only at load.
            vixCore.frmMovement.GUI_BuildForm();
        }

        private void mnuImport_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                // Import runs only on OK; cancelling does nothing.
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    vixCore.APP_ImportProgram(dlg.FileName);
            }
        }

        private void mnuAbout_Click(object sender, EventArgs e)
        {
            using (dlgAbout dlg = new dlgAbout())
            {
                dlg.Text = vixCore.DB_GetGuiStr(1211);
                // Shows the version of the assembly that holds VixCore, after GUI string 1212.
                dlg.lblVersion.Text = vixCore.DB_GetGuiStr(1212) + " " + typeof(VixCore).Assembly.GetName().Version;
                dlg.ShowDialog(this);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.dockPanel = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.mnuDeviceSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuMovement = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuImport = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dockPanel
            // 
            this.dockPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dockPanel.DocumentStyle = WeifenLuo.WinFormsUI.Docking.DocumentStyle.DockingWindow;
            this.dockPanel.Location = new System.Drawing.Point(0, 24);
            this.dockPanel.Name = "dockPanel";
            this.dockPanel.Size = new System.Drawing.Size(944, 617);
            this.dockPanel.TabIndex = 0;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuDeviceSettings,
            this.mnuMovement,
            this.mnuImport,
            this.mnuAbout});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(944, 24);
            this.menuStrip1.TabIndex = 1;
            // 
            // mnuDeviceSettings
            // 
            this.mnuDeviceSettings.Name = "mnuDeviceSettings";
            this.mnuDeviceSettings.Text = "Drive Setup";
            this.mnuDeviceSettings.Click += new System.EventHandler(this.mnuDeviceSettings_Click);
            // 
            // mnuMovement
            // 
            this.mnuMovement.Name = "mnuMovement";
            this.mnuMovement.Text = "Movement";
            this.mnuMovement.Click += new System.EventHandler(this.mnuMovement_Click);
            // 
            // mnuImport
            // 
            this.mnuImport.Name = "mnuImport";
            this.mnuImport.Text = "Import program...";
            this.mnuImport.Click += new System.EventHandler(this.mnuImport_Click);
            // 
            // mnuAbout
            // 
            this.mnuAbout.Name = "mnuAbout";
            this.mnuAbout.Text = "About";
            this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(944, 641);
            this.Controls.Add(this.dockPanel);
            this.Controls.Add(this.menuStrip1);
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "FrmMain";
            this.Text = "FrmMain";
            this.Load += new System.EventHandler(this.FrmMain_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
