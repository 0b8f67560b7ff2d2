/*
 * Lets the user change the drive configuration through dialogs: pick a row of a type table, edit a
 * settings variable from the tree, or edit one movement of the position, sequence or pneumatic
 * table. Every type picker goes through WIZ_SelectType, and a result of 0 returns before anything
 * is touched. Otherwise the model is changed first and only then are the affected panels and tree
 * icons refilled from it, since the fill methods read the model. The motion and switch mode
 * pickers also rebuild the movement window.
 */
using System.Windows.Forms;

namespace WelneZa
{
    public partial class VixCore
    {
        #region type selection
        /// <summary>
        /// Lets the user pick a row of the type table; returns its id, or 0 on Cancel.
        /// </summary>
        private int WIZ_SelectType(string table, int titleid, int currentid)
        {
            using (dlgSelect dlg = new dlgSelect(DB_GetGuiStr(titleid), DB_GetTypeTable(table), currentid))
            {
                // Any result but OK, including closing the window, gives 0, and every caller
                // returns on 0 without changing the model.
                if (dlg.ShowDialog() != DialogResult.OK)
                    return 0;
                return dlg.SelectedID;
            }
        }

        /// <summary>
        /// The controller table row is read into the device before the panels are refilled.
        /// </summary>
        public void WIZ_SelectController()
        {
            int id = WIZ_SelectType("CONTROLLER", 20200, DriveModel.Device.ID);
            if (id == 0)
                return;
            DriveModel.Device.DB_RdVixDatafromTable(id);
            GUI_FillControllerPanel();
            // Servo and stepper show different motor rows.
            GUI_FillMotorPanel();
            GUI_SetTreeCfgStates();
        }

        public void WIZ_SelectActuator()
        {
            int id = WIZ_SelectType("ACTUATOR", 20410, DriveModel.CFG_ActuatorID);
            if (id == 0)
                return;
            DriveModel.ACTUATOR_SetNewType(id);
            GUI_FillActuatorPanel();
            GUI_SetTreeCfgStates();
        }

        public void WIZ_SelectGear()
        {
            int id = WIZ_SelectType("GEAR", 20420, DriveModel.CFG_GearID);
            if (id == 0)
                return;
            DriveModel.GEAR_SetNewType(id);
            GUI_FillGearPanel();
            GUI_SetTreeCfgStates();
        }

        public void WIZ_SelectMotor()
        {
            int id = WIZ_SelectType("MOTOR", 20430, DriveModel.CFG_MotorID);
            if (id == 0)
                return;
            DriveModel.MOTOR_SetNewType(id);
            GUI_FillMotorPanel();
            GUI_SetTreeCfgStates();
        }

        public void WIZ_SelectMotionMode()
        {
            int id = WIZ_SelectType("MOTIONMODE", 20440, DriveModel.CFG_MotionModeID);
            if (id == 0)
                return;
            // The movement window is rebuilt here and for the switch mode; the other pickers leave
            // it as it is.
            DriveModel.MOTIONMODE_SetNewType(id);
            GUI_FillMotionModePanel();
            GUI_SetTreeCfgStates();
            frmMovement.GUI_BuildForm();
        }

        public void WIZ_SelectSwitchMode()
        {
            int id = WIZ_SelectType("SWITCHMODE", 20450, DriveModel.CFG_SwitchModeID);
            if (id == 0)
                return;
            DriveModel.SWITCHMODE_SetNewType(id);
            GUI_FillSwitchPanel();
            GUI_SetTreeCfgStates();
            frmMovement.GUI_BuildForm();
        }

        public void WIZ_SelectHomingMode()
        {
            int id = WIZ_SelectType("HOMINGMODE", 20460, DriveModel.CFG_HomingModeID);
            if (id == 0)
                return;
            DriveModel.HOMINGMODE_SetNewType(id);
            GUI_FillHomingPanel();
            GUI_SetTreeCfgStates();
        }
        #endregion

        #region settings values
        /// <summary>
        /// Edits the value of the selected row (Tag = variable id); type and project rows (Tag 0)
        /// do nothing. Order stroke and safety distance are edited together in dlgInput2.
        /// </summary>
        public void WIZ_EditSettings(TreeView tree)
        {
            int id = TREE_GetSelectedNodeID(tree);
            // Rows whose Tag is 0 or less have no variable to edit.
            if (id <= 0)
                return;

            if (id == 403 || id == 404)
            {
                // dlgInput2 stores both values itself on OK.
                using (dlgInput2 dlg = new dlgInput2(this, id))
                {
                    if (dlg.ShowDialog() != DialogResult.OK)
                        return;
                }
            }
            else
            {
                // dlgEditValue gets vd, and the model takes vd.Value only after OK, so Cancel
                // leaves the stored value unchanged.
                CVarData vd = DriveModel.CFG_GetVarDataFromDB(id);
                using (dlgEditValue dlg = new dlgEditValue(this, vd))
                {
                    if (dlg.ShowDialog() != DialogResult.OK)
                        return;
                }
                DriveModel.CFG_SetVarValueStr(id, vd.Value);
            }

            // Every root row with a variable id is redrawn, so both rows of the 403/404 pair show
            // their new values. Rows nested below a root are not reached by this loop.
            foreach (TreeNode node in tree.Nodes)
            {
                if (node.Tag is int && (int)node.Tag > 0)
                    node.Text = GUI_GetVarRowStr((int)node.Tag);
            }

            if (id == 301)
            {
                // Every displayed unit follows the user unit.
                GUI_FillUserUnitPanel();
                GUI_FillProjectPanel();
                frmMovement.GUI_BuildForm();
                // After the panels are refilled, the user unit row is looked up by id and selected
                // again; when it is not found, the selection stays as it is.
                TreeNode node = TREE_FindNode(tree.Nodes, id);
                if (node != null)
                    tree.SelectedNode = node;
            }
        }

        /// <summary>
        /// Enter on a row does the same as a double-click.
        /// </summary>
        public void WIZ_EditSettings(TreeView tree, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return)
                return;
            // SuppressKeyPress also keeps the KeyPress event for this Enter from being raised.
            e.Handled = true;
            e.SuppressKeyPress = true;
            WIZ_EditSettings(tree);
        }
        #endregion

        #region movement tables
        /// <summary>
        /// Kind 1 is a position row, 2 a sequence step and 3 position A or B. The dialog writes
        /// into mov itself, and the callers shown ignore the returned flag.
        /// </summary>
        private bool WIZ_EditMovement(CMovement mov, int kind, string title)
        {
            using (dlgEditMovement dlg = new dlgEditMovement(this, mov, kind))
            {
                dlg.Text = title;
                return dlg.ShowDialog() == DialogResult.OK;
            }
        }

        public void WIZ_EditPosTab(int i)
        {
            // COM_GetProgramLines writes rows 1 to 8 of this table as POS1 to POS8.
            WIZ_EditMovement(DriveModel.CFG_PosTab[i], 1, DB_GetGuiStr(50003) + " " + i);
        }

        public void WIZ_EditSeqTab(int sequence, int i)
        {
            WIZ_EditMovement(DriveModel.CFG_SeqTab[sequence, i], 2,
                DB_GetConstStr(260 + sequence) + ", " + DB_GetGuiStr(50101) + " " + i);
        }

        public void WIZ_EditPneumatikTab(int i)
        {
            // The pneumatic rows share CFG_PosTab. In motion mode 3, COM_GetProgramLines writes
            // row 1 as POSA and row 2 as POSB.
            WIZ_EditMovement(DriveModel.CFG_PosTab[i], 3, DB_GetConstStr(610 + i));
        }
        #endregion
    }
}
