/*
 * Builds the main window and forms around a VixCore and checks what the user sees: menu names and
 * docking, the Drive Setup tree and its panels, configuration icons, the movement table and the
 * About dialog. Cores from new VixCore("COM1") count as unconfigured and those from UI.NewCore as
 * configured, as the icon checks show. UI.Pump lets queued window messages run before a check.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace WelneZa.Tests
{
    public class BuildStartTests
    {
        [Fact]
        public void MainWindowDocksBothWindowsAndNamesItsMenu()
        {
            VixCore vixCore = new VixCore("COM1");
            using (FrmMain frm = new FrmMain(vixCore))
            {
                frm.Show();
                // Lets the show and the docking finish before the checks.
                UI.Pump(200);

                Assert.Equal(new[] { "Drive Setup", "Movement", "Import program...", "About" },
                    new[] { frm.mnuDeviceSettings, frm.mnuMovement, frm.mnuImport, frm.mnuAbout }.Select(m => m.Text));
                Assert.Contains(vixCore.frmDeviceSettings, frm.dockPanel.Contents.Cast<IDockContent>());
                Assert.Contains(vixCore.frmMovement, frm.dockPanel.Contents.Cast<IDockContent>());
                Assert.Equal(DockState.Document, vixCore.frmMovement.DockState);

                // Both windows sit in one dock panel, so bringing Movement forward leaves Drive
                // Setup not visible.
                frm.mnuMovement.PerformClick();
                UI.Pump(200);
                Assert.True(vixCore.frmMovement.Visible);
                Assert.False(vixCore.frmDeviceSettings.Visible);
            }
        }

        [Fact]
        public void DriveSetupTreeShowsTheSelectedPanelFilledFromTheModel()
        {
            VixCore vixCore = UI.NewCore(1);
            FrmDeviceSettings frm = vixCore.frmDeviceSettings;
            // The checks below rely on showing the main window having filled the tree of
            // frmDeviceSettings.
            new FrmMain(vixCore).Show();

            Assert.Equal(new[] { "Project", "Controller", "User unit", "Actuator", "Gear", "Motor", "Motion mode",
                                 "Switch mode", "Homing", "Limits", "Online" },
                frm.treeProject.Nodes.Cast<TreeNode>().Select(n => n.Text));
            // Take(10) leaves the last node, Online, out of the icon check.
            Assert.All(frm.treeProject.Nodes.Cast<TreeNode>().Take(10), n => Assert.Equal(1, n.ImageIndex));

            // Node ids count from 1 in tree order: 4 is Actuator and 6 is Motor, as the texts
            // checked here and below show.
            frm.treeProject.SelectedNode = frm.GUI_FindTreeNode(4);
            Assert.Same(frm.splitContainer1.Panel2, vixCore.pnlActuator.Parent);
            Assert.True(vixCore.pnlActuator.Visible);
            Assert.Equal("Spindle axis, 5 mm lead", vixCore.pnlActuator.btnSel.Text);
            Assert.Equal("Order stroke: 500 mm", vixCore.pnlActuator.tree.Nodes[2].Text);
            Assert.NotNull(vixCore.pnlActuator.jpgActuator.Image);

            frm.treeProject.SelectedNode = frm.GUI_FindTreeNode(6);
            // Selecting another node hides the panel shown before.
            Assert.False(vixCore.pnlActuator.Visible);
            Assert.Equal(new[] { "Servo motor", "Motor resolution: 4000 steps/rev" },
                vixCore.pnlMotor.tree.Nodes.Cast<TreeNode>().Take(2).Select(n => n.Text));
        }

        [Fact]
        public void UnconfiguredPartsShowNotSelectedAndNokIcons()
        {
            VixCore vixCore = new VixCore("COM1");
            vixCore.frmDeviceSettings.GUI_BuildForm();
            vixCore.GUI_SetTreeCfgStates();

            // ImageIndex 0 marks a part that is not configured; 1 marks a configured one in the
            // previous test.
            Assert.Equal(0, vixCore.frmDeviceSettings.GUI_FindTreeNode(1).ImageIndex);
            Assert.Equal(0, vixCore.frmDeviceSettings.GUI_FindTreeNode(4).ImageIndex);
            Assert.Equal("Actuator: (not selected)", vixCore.pnlProject.tree.Nodes[2].Text);
        }

        [Fact]
        public void MovementTableMarksRowsPastTheMasterValues()
        {
            VixCore vixCore = UI.NewCore(1);
            // Table row n-1 shows CFG_PosTab[n], so index 2 here is lv.Items[1].
            CMovement p = vixCore.DriveModel.CFG_PosTab[2];
            // One above the default: with the default of 200 this gives the 201 mm/s and the hint
            // text checked below.
            p.VelocityMM = vixCore.DriveModel.CFG_DefaultVelocity + 1;
            p.AccelerationMM = 10;
            p.DeccelerationMM = 10;
            FrmMovement frm = vixCore.frmMovement;
            frm.Show();
            frm.GUI_BuildForm();

            ListView lv = frm.gbxMovement.Controls.OfType<ListView>().Single();
            Assert.Equal(8, lv.Items.Count);
            Assert.Equal(Color.Yellow, lv.Items[1].BackColor);
            Assert.NotEqual(Color.Yellow, lv.Items[0].BackColor);
            Assert.Equal("201 mm/s", lv.Items[1].SubItems[3].Text);
            Assert.StartsWith("Yellow rows exceed the master velocity of 200 mm/s",
                frm.gbxMovement.Controls.OfType<Label>().Single(l => l.Name == "lblMasterVelocityHint").Text);
        }

        [Fact]
        public void MovementTableFollowsTheMotionMode()
        {
            VixCore vixCore = UI.NewCore(2);
            FrmMovement frm = vixCore.frmMovement;
            // The effect of this call is read back below as the "Sequence 1" title with Endless
            // checked.
            vixCore.DriveModel.SEQTAB_SetMode(1, 1);
            frm.GUI_BuildForm();
            Assert.Equal("Sequence 1", frm.gbxMovement.Text);
            Assert.True(frm.chkEndless.Checked);

            vixCore.DriveModel.MOTIONMODE_SetNewType(3);
            frm.GUI_BuildForm();
            Assert.Equal("Positions A and B", frm.gbxMovement.Text);

            // User unit 2 shows inch: 254 mm / 25.4 = 10.000 inch in the first row.
            vixCore.DriveModel.CFG_UserUnit = 2;
            vixCore.DriveModel.CFG_PosTab[1].PositionMM = 254;
            frm.GUI_BuildForm();
            ListView lv = frm.gbxMovement.Controls.OfType<ListView>().Single();
            Assert.Equal(new[] { "Position A", "10.000 inch" }, new[] { lv.Items[0].Text, lv.Items[0].SubItems[1].Text });
        }

        [Fact]
        public void AboutShowsTheProgramVersion()
        {
            using (FrmMain frm = new FrmMain(new VixCore("COM1")))
            {
                frm.Show();
                string version = null;
                // The handler is registered before the click opens the dialog; it copies the
                // version label and closes the dialog.
                UI.WhenOpen<dlgAbout>(d => { version = d.lblVersion.Text; d.Close(); });
                frm.mnuAbout.PerformClick();
                Assert.Equal("Version 1.0.0.0", version);
            }
        }
    }
}
