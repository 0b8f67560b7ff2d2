/*
 * Drives the program's forms the way a user does and checks that each edit reaches the drive model
 * and the shown texts. A test queues its answer with UI.WhenOpen before the call that opens the
 * modal dialog, because that call blocks until the dialog closes; the queued timer then fills
 * fields and clicks inside the dialog's own message loop. Refusals are checked while the dialog is
 * still open, as a visible dialog with DialogResult None, and a message box raised by an OK click
 * is answered by a WhenMessageClose registered inside the same callback.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace WelneZa.Tests
{
    public class EditingTests
    {
        [Fact]
        public void ActuatorWizardTakesThePickedTypeAndCancelKeepsIt()
        {
            // Built without NewCore, so the actuator node starts with image index 0 and the test
            // can see it change after a pick.
            VixCore vixCore = new VixCore("COM1");
            FrmDeviceSettings frm = vixCore.frmDeviceSettings;
            using (FrmMain main = new FrmMain(vixCore))
            {
                main.Show();
                Assert.Equal(0, frm.GUI_FindTreeNode(4).ImageIndex);

                bool okWithoutPickStaysOpen = false;
                UI.WhenOpen<dlgSelect>(d =>
                {
                    // A first OK with no entry picked must leave the dialog open; the second OK,
                    // after picking index 2, closes it.
                    d.btnOK.PerformClick();
                    okWithoutPickStaysOpen = d.Visible && d.DialogResult == DialogResult.None;
                    d.lst.SelectedIndex = 2;
                    d.btnOK.PerformClick();
                });
                frm.WIZ_StartWizard(4);

                Assert.True(okWithoutPickStaysOpen);
                // List index 2 becomes actuator ID 3, and the choice shows in the panel button,
                // the node image and the project tree.
                Assert.Equal(3, vixCore.DriveModel.CFG_ActuatorID);
                Assert.Equal("Belt axis, 100 mm per revolution", vixCore.pnlActuator.btnSel.Text);
                Assert.Equal(1, frm.GUI_FindTreeNode(4).ImageIndex);
                Assert.Equal("Actuator: Belt axis, 100 mm per revolution", vixCore.pnlProject.tree.Nodes[2].Text);

                int preselected = -1;
                // Reopening must preselect the current type's index; Cancel after picking index 0
                // leaves ID 3 in place.
                UI.WhenOpen<dlgSelect>(d => { preselected = d.lst.SelectedIndex; d.lst.SelectedIndex = 0; d.btnCancel.PerformClick(); });
                frm.WIZ_StartWizard(4);

                Assert.Equal(2, preselected);
                Assert.Equal(3, vixCore.DriveModel.CFG_ActuatorID);
            }
        }

        [Fact]
        public void EnterOnAValueRowRefusesAnOutOfRangeValueAndStoresOnlyAValidOk()
        {
            VixCore vixCore = UI.NewCore(1);
            vixCore.GUI_FillMotionModePanel();
            TreeView tree = vixCore.pnlMotionMode.tree;
            // Nodes are found by the id held in their Tag; 601 is the master velocity row.
            tree.SelectedNode = vixCore.TREE_FindNode(tree.Nodes, 601);

            string message = null;
            bool refusedStaysOpen = false;
            UI.WhenOpen<dlgEditValue>(d =>
            {
                // 20000 lies outside the row's range, so the OK click raises a message box instead
                // of closing.
                d.edtValue.Text = "20000";
                UI.WhenMessageClose(text => message = text);
                d.btnOK.PerformClick();
                refusedStaysOpen = d.Visible && d.DialogResult == DialogResult.None;
                d.btnCancel.PerformClick();
            });
            vixCore.WIZ_EditSettings(tree, new KeyEventArgs(Keys.Return));

            Assert.Contains("The value is outside the range.", message);
            Assert.True(refusedStaysOpen);
            // The refused value and the Cancel leave the default of 200 untouched.
            Assert.Equal(200, vixCore.DriveModel.CFG_DefaultVelocity);

            UI.WhenOpen<dlgEditValue>(d => { d.edtValue.Text = "150"; d.btnOK.PerformClick(); });
            KeyEventArgs e = new KeyEventArgs(Keys.Return);
            vixCore.WIZ_EditSettings(tree, e);

            // A handled Return sets SuppressKeyPress, and the row text is rebuilt with the new
            // value.
            Assert.True(e.SuppressKeyPress);
            Assert.Equal(150, vixCore.DriveModel.CFG_DefaultVelocity);
            Assert.Equal("Master velocity: 150 mm/s", tree.Nodes[1].Text);
        }

        [Fact]
        public void UserUnitInchRedrawsTheMovementTableAndKeepsTheRowSelected()
        {
            VixCore vixCore = UI.NewCore(1);
            // 254 mm in row 1 reads 10.000 inch once the unit changes, 254 / 25.4; the movement
            // form is built first so the test sees it redrawn.
            vixCore.DriveModel.CFG_PosTab[1].PositionMM = 254;
            vixCore.frmMovement.GUI_BuildForm();
            ListView lv = vixCore.frmMovement.gbxMovement.Controls.OfType<ListView>().Single();
            vixCore.GUI_FillUserUnitPanel();
            TreeView tree = vixCore.pnlUserUnit.tree;
            tree.SelectedNode = vixCore.TREE_FindNode(tree.Nodes, 301);

            UI.WhenOpen<dlgEditValue>(d => { d.edtValue.Text = "2"; d.btnOK.PerformClick(); });
            vixCore.WIZ_EditSettings(tree, new KeyEventArgs(Keys.Return));

            Assert.Equal(2, vixCore.DriveModel.CFG_UserUnit);
            Assert.Equal("10.000 inch", lv.Items[0].SubItems[2].Text);
            Assert.Equal("inch", tree.Nodes[0].Text);
            Assert.Equal("User unit: inch", vixCore.pnlProject.tree.Nodes[1].Text);
            // After the panel is refilled, the selection returns to the row tagged 301.
            Assert.Equal(301, tree.SelectedNode.Tag);
        }

        [Fact]
        public void OrderStrokeRowStoresStrokeAndSafetyOnlyOnAValidOk()
        {
            VixCore vixCore = UI.NewCore(1);
            vixCore.GUI_FillActuatorPanel();
            TreeView tree = vixCore.pnlActuator.tree;
            tree.SelectedNode = vixCore.TREE_FindNode(tree.Nodes, 403);

            bool okOffOutOfRange = true, okOffNoTravel = true, okOffNegative = true, okOffNoNumber = true;
            // The dialog enables OK only while both fields hold valid values; each bad entry is
            // checked through btnOK.Enabled before the pair 800 and 25 is confirmed.
            UI.WhenOpen<dlgInput2>(d =>
            {
                Find<TextBox>(d, "edtOrderstroke").Text = "20";      // below 50
                okOffOutOfRange = !d.btnOK.Enabled;
                Find<TextBox>(d, "edtOrderstroke").Text = "100";
                Find<TextBox>(d, "edtSafety").Text = "50";           // travel 0
                okOffNoTravel = !d.btnOK.Enabled;
                Find<TextBox>(d, "edtOrderstroke").Text = "800";
                Find<TextBox>(d, "edtSafety").Text = "-20";
                okOffNegative = !d.btnOK.Enabled;
                Find<TextBox>(d, "edtSafety").Text = "abc";
                okOffNoNumber = !d.btnOK.Enabled;
                Find<TextBox>(d, "edtSafety").Text = "25";
                d.btnOK.PerformClick();
            });
            DoubleClick(tree);

            Assert.True(okOffOutOfRange);
            Assert.True(okOffNoTravel);
            Assert.True(okOffNegative);
            Assert.True(okOffNoNumber);
            // Both values are stored from one dialog, and the two rows after the first two show
            // them with their unit.
            Assert.Equal(new[] { "800", "25" }, new[] { 403, 404 }.Select(vixCore.DriveModel.CFG_GetVarValueStr));
            Assert.Equal(new[] { "Order stroke: 800 mm", "Safety distance: 25 mm" },
                tree.Nodes.Cast<TreeNode>().Skip(2).Select(n => n.Text));

            // The safety row opens the same two-field dialog; Cancel after typing 30 must keep
            // both stored values.
            tree.SelectedNode = vixCore.TREE_FindNode(tree.Nodes, 404);
            UI.WhenOpen<dlgInput2>(d => { Find<TextBox>(d, "edtSafety").Text = "30"; Find<Button>(d, "btnCancel").PerformClick(); });
            DoubleClick(tree);

            Assert.Equal(new[] { "800", "25" }, new[] { 403, 404 }.Select(vixCore.DriveModel.CFG_GetVarValueStr));
        }

        [Fact]
        public void PositionRowEditRefusesZeroVelocityAndWritesValidValues()
        {
            VixCore vixCore = UI.NewCore(1);
            FrmMovement frm = vixCore.frmMovement;
            frm.Show();
            frm.GUI_BuildForm();
            ListView lv = frm.gbxMovement.Controls.OfType<ListView>().Single();
            // List row 2 shows the third table entry, PosTab[3].
            lv.Items[2].Selected = true;
            CMovement p = vixCore.DriveModel.CFG_PosTab[3];

            string message = null;
            int positionAfterRefusal = -1;
            UI.WhenOpen<dlgEditMovement>(d =>
            {
                d.cbxMode.SelectedIndex = 1;
                d.edtPosition.Text = "120";
                // An empty velocity is refused with the above-zero message and no field of the
                // entry is written: the position still reads 0 after the refusal.
                d.edtVelocity.Text = "";
                d.edtAcceleration.Text = "500";
                d.edtDeceleration.Text = "400";
                UI.WhenMessageClose(text => message = text);
                d.btnOK.PerformClick();
                positionAfterRefusal = p.PositionUM;
                d.edtVelocity.Text = "100";
                d.btnOK.PerformClick();
            });
            // Return on the list opens the editor for the selected row, which is redrawn and stays
            // selected.
            Key(lv, Keys.Return);

            Assert.Contains("Velocity, acceleration and deceleration must be above 0.", message);
            Assert.Equal(0, positionAfterRefusal);
            // The 120 typed in mm is stored as 120000 in PositionUM; mode index 1 shows as
            // Incremental.
            Assert.Equal(new[] { 1, 120000, 100, 500, 400 },
                new[] { p.Mode, p.PositionUM, p.VelocityMM, p.AccelerationMM, p.DeccelerationMM });
            Assert.Equal(new[] { "3", "Incremental", "120.0 mm", "100 mm/s", "500 mm/s²", "400 mm/s²" },
                lv.Items[2].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
            Assert.True(lv.Items[2].Selected);
        }

        [Fact]
        public void SequenceStepsAndEndlessAreKeptPerSequence()
        {
            VixCore vixCore = UI.NewCore(2);
            FrmMovement frm = vixCore.frmMovement;
            frm.Show();
            frm.GUI_BuildForm();
            ListView lv = frm.gbxMovement.Controls.OfType<ListView>().Single();
            RadioButton seq1 = Find<RadioButton>(frm, "rbtnSequence1"), seq2 = Find<RadioButton>(frm, "rbtnSequence2");

            // Endless is held per sequence as its SEQTAB mode: checking it sets sequence 1 to 1,
            // and switching to sequence 2 shows that sequence's 0 without touching sequence 1.
            frm.chkEndless.Checked = true;
            seq2.Checked = true;
            Assert.False(frm.chkEndless.Checked);
            Assert.Equal(new[] { 1, 0 }, new[] { vixCore.DriveModel.SEQTAB_GetMode(1), vixCore.DriveModel.SEQTAB_GetMode(2) });

            // List row 1 is step 2 of the selected sequence, CFG_SeqTab[2, 2].
            lv.Items[1].Selected = true;
            // A time gives SequenzMode 0 with the time kept; wait-for-input gives SequenzMode 1
            // and the row shows Input.
            UI.WhenOpen<dlgEditMovement>(d => { Valid(d); d.edtTime.Text = "250"; d.btnOK.PerformClick(); });
            DoubleClick(lv);
            lv.Items[2].Selected = true;
            UI.WhenOpen<dlgEditMovement>(d => { Valid(d); d.rbtnWaitInput.Checked = true; d.btnOK.PerformClick(); });
            DoubleClick(lv);

            CMovement s2 = vixCore.DriveModel.CFG_SeqTab[2, 2], s3 = vixCore.DriveModel.CFG_SeqTab[2, 3];
            Assert.Equal(new[] { 0, 250, 1 }, new[] { s2.SequenzMode, s2.time, s3.SequenzMode });
            Assert.Equal(new[] { "250 ms", "Input" }, new[] { lv.Items[1].SubItems[6].Text, lv.Items[2].SubItems[6].Text });
            // Sequence 1's step 2 keeps its 0 velocity, so the edits went to sequence 2 only.
            Assert.Equal(0, vixCore.DriveModel.CFG_SeqTab[1, 2].VelocityMM);

            seq1.Checked = true;
            Assert.True(frm.chkEndless.Checked);
            Assert.Equal("0 ms", lv.Items[1].SubItems[6].Text);

            // A/B mode shows sequence 1's setting, also while sequence 2 was the last one chosen.
            seq2.Checked = true;
            // The form is rebuilt after the mode change; unchecking Endless then clears sequence
            // 1's mode while sequence 2 stays 0.
            vixCore.DriveModel.MOTIONMODE_SetNewType(3);
            frm.GUI_BuildForm();
            frm.chkEndless.Checked = false;
            Assert.Equal(new[] { 0, 0 }, new[] { vixCore.DriveModel.SEQTAB_GetMode(1), vixCore.DriveModel.SEQTAB_GetMode(2) });
        }

        /// <summary>
        /// Puts 100 in the three rates so the editor's above-zero check passes and only the field
        /// under test differs.
        /// </summary>
        private static void Valid(dlgEditMovement d)
        {
            d.edtVelocity.Text = d.edtAcceleration.Text = d.edtDeceleration.Text = "100";
        }

        /// <summary>
        /// Searches all nested controls by name; Single throws when the name is missing or found
        /// twice.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        // The user's double-click and key press, raised on the control so its handler wiring runs.
        private static void DoubleClick(Control c) { Raise(c, "OnDoubleClick", EventArgs.Empty); }
        private static void Key(Control c, Keys key) { Raise(c, "OnKeyDown", new KeyEventArgs(key)); }

        /// <summary>
        /// Calls the protected Control method by reflection, so the control raises its event to
        /// every subscribed handler; the name must match a single method or GetMethod throws.
        /// </summary>
        private static void Raise(Control c, string name, EventArgs e)
        {
            typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
        }
    }
}
