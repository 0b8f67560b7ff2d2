/*
 * Central object that Program builds with the port text and hands to FrmMain. It loads WelneZa.dat
 * from the exe folder, creates the drive model over it, then every settings panel and the two
 * windows. It wraps lookups by section (GUI, CONST, ERROR, VAR and the type tables), fills each
 * panel from the model's chosen types and values, sets the Drive Setup tree icons, and formats
 * positions and speeds in the chosen user unit. Panels are refilled only when a GUI_Fill* method
 * is called; GUI_SetTreeCfgStates also refreshes the project panel.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace WelneZa
{
    /// <summary>
    /// The hub: created once at start and handed to every form and panel. It holds the data file,
    /// the drive model, the panels and the two windows; the wizards, the drive link and the program
    /// download are in the other VixCore files.
    /// </summary>
    public partial class VixCore
    {
        private CDatabase db;

        public CDriveModel DriveModel;

        public ucSettings pnlProject;
        public ucSettings pnlController;
        public ucSettings pnlUserUnit;
        public ucActuator pnlActuator;
        public ucSettings pnlGear;
        public ucSettings pnlMotor;
        public ucSettings pnlMotionMode;
        public ucSettings pnlSwitches;
        public ucSettings pnlHoming;
        public ucSettings pnlLimits;
        public ucOnline pnlOnline;

        public FrmDeviceSettings frmDeviceSettings;
        public FrmMovement frmMovement;

        /// <summary>
        /// The folder of the exe, where the data file and the pictures lie.
        /// </summary>
        public static string APP_Dir
        {
            // CodeBase is a URI; LocalPath turns it into a file path before the folder is taken.
            get { return Path.GetDirectoryName(new Uri(typeof(VixCore).Assembly.CodeBase).LocalPath); }
        }

        public VixCore(string port)
        {
            ONLINE_Port = port;
            // File.ReadAllLines throws when the file is missing, so construction fails.
            db = new CDatabase(Path.Combine(APP_Dir, "WelneZa.dat"));
            // The database must exist first, because the model reads the VAR defaults in its
            // constructor.
            DriveModel = new CDriveModel(db);

            // For the panels from 20200 to 20460, the first number is also the GUI string id that
            // labels that part in GUI_FillProjectPanel. The numbers after it match the variable
            // ids that the Fill methods list for the same panel.
            pnlProject = new ucSettings(this, 20100);
            pnlController = new ucSettings(this, 20200);
            pnlUserUnit = new ucSettings(this, 20300, 301);
            pnlActuator = new ucActuator(this);
            pnlGear = new ucSettings(this, 20420, 501);
            pnlMotor = new ucSettings(this, 20430);
            pnlMotionMode = new ucSettings(this, 20440, 601, 602);
            pnlSwitches = new ucSettings(this, 20450);
            pnlHoming = new ucSettings(this, 20460, 801, 802, 803, 804);
            pnlLimits = new ucSettings(this, 20470, 901, 902);
            pnlOnline = new ucOnline(this);

            frmDeviceSettings = new FrmDeviceSettings(this);
            frmMovement = new FrmMovement(this);
        }

        #region data file
        public string DB_GetGuiStr(int id) { return db.DB_GetStr("GUI", id); }
        public string DB_GetConstStr(int id) { return db.DB_GetStr("CONST", id); }
        public string DB_GetErrorStr(int id) { return db.DB_GetStr("ERROR", id); }
        public string DB_GetVarName(int id) { return db.DB_GetStr("VAR", id); }

        /// <summary>
        /// The name of a type in its table, or the "not selected" text for id 0.
        /// </summary>
        public string DB_GetTypeName(string table, int id)
        {
            // Id 0 means no type is chosen; it shows GUI string 20001 even if the table has a row
            // 0.
            if (id == 0)
                return DB_GetGuiStr(20001);
            return db.DB_GetStr(table, id);
        }

        /// <summary>
        /// The rows of a type table: id, name, values and, for some tables, one more field.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string[]> DB_GetTypeTable(string table)
        {
            return db.DB_GetRows(table);
        }

        /// <summary>
        /// The picture images\id.png beside the exe, or null when there is none.
        /// </summary>
        public Image IMAGE_LoadFile(int id)
        {
            string path = Path.Combine(Path.Combine(APP_Dir, "images"), id + ".png");
            if (!File.Exists(path))
                return null;
            // Image.FromFile keeps the file open for as long as the Image exists.
            return Image.FromFile(path);
        }

        public void APP_ShowError(int id)
        {
            MessageBox.Show(DB_GetErrorStr(id), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        #endregion

        #region tree
        public int TREE_GetSelectedNodeID(TreeView tree)
        {
            // Gives 0 when nothing is selected or the tag is not an int, the same value used for
            // "nothing chosen".
            if (tree.SelectedNode == null || !(tree.SelectedNode.Tag is int))
                return 0;
            return (int)tree.SelectedNode.Tag;
        }

        public TreeNode TREE_FindNode(TreeNodeCollection nodes, int id)
        {
            // Searches only the given level, not child nodes, and returns the first match.
            foreach (TreeNode node in nodes)
            {
                if (node.Tag is int && (int)node.Tag == id)
                    return node;
            }
            return null;
        }

        /// <summary>
        /// A settings row: "name: value unit" with the variable id as Tag.
        /// </summary>
        public string GUI_GetVarRowStr(int id)
        {
            // A variable with no value yields "name:  unit", with two spaces.
            return DB_GetVarName(id) + ": " + DriveModel.CFG_GetVarValueStr(id) + " " + DriveModel.CFG_GetVarUnitStr(id);
        }

        public void GUI_FillVarRows(TreeView tree, params int[] ids)
        {
            foreach (int id in ids)
                tree.Nodes.Add(GUI_GetVarRowStr(id)).Tag = id;
        }
        #endregion

        #region panels
        private void GUI_FillPanel(ucSettings pnl, string typename, params int[] ids)
        {
            // Lines and VarIDs are both set before GUI_BuildPanel.
            pnl.Lines = new string[] { typename };
            pnl.VarIDs = ids;
            pnl.GUI_BuildPanel();
        }

        public void GUI_FillProjectPanel()
        {
            pnlProject.Lines = new string[] {
                DB_GetGuiStr(20200) + ": " + DB_GetTypeName("CONTROLLER", DriveModel.Device.ID),
                DB_GetGuiStr(20300) + ": " + DriveModel.CFG_UserUnitStr,
                DB_GetGuiStr(20410) + ": " + DB_GetTypeName("ACTUATOR", DriveModel.CFG_ActuatorID),
                DB_GetGuiStr(20420) + ": " + DB_GetTypeName("GEAR", DriveModel.CFG_GearID),
                DB_GetGuiStr(20430) + ": " + DB_GetTypeName("MOTOR", DriveModel.CFG_MotorID),
                DB_GetGuiStr(20440) + ": " + DB_GetTypeName("MOTIONMODE", DriveModel.CFG_MotionModeID),
                DB_GetGuiStr(20450) + ": " + DB_GetTypeName("SWITCHMODE", DriveModel.CFG_SwitchModeID),
                DB_GetGuiStr(20460) + ": " + DB_GetTypeName("HOMINGMODE", DriveModel.CFG_HomingModeID) };
            pnlProject.GUI_BuildPanel();
        }

        public void GUI_FillControllerPanel()
        {
            // A servo controller shows the settling time (201) and the ids 701 to 707; a stepper
            // shows only 201.
            if (DriveModel.Device.IsServo)
                GUI_FillPanel(pnlController, DB_GetTypeName("CONTROLLER", DriveModel.Device.ID), 201, 701, 702, 703, 704, 705, 706, 707);
            else
                GUI_FillPanel(pnlController, DB_GetTypeName("CONTROLLER", DriveModel.Device.ID), 201);
        }

        public void GUI_FillUserUnitPanel()
        {
            GUI_FillPanel(pnlUserUnit, DriveModel.CFG_UserUnitStr, 301);
        }

        public void GUI_FillActuatorPanel()
        {
            pnlActuator.gbxActuator.Text = DB_GetGuiStr(20410);
            pnlActuator.btnSel.Text = DB_GetTypeName("ACTUATOR", DriveModel.CFG_ActuatorID);
            // Cleared first so the rows are not added twice on a refill.
            pnlActuator.tree.Nodes.Clear();
            GUI_FillVarRows(pnlActuator.tree, 401, 402, 403, 404);

            string[] f = db.DB_GetRow("ACTUATOR", DriveModel.CFG_ActuatorID);
            // The fourth field of the actuator row is the picture id; when the row is missing, the
            // picture is cleared.
            pnlActuator.jpgActuator.Image = (f == null) ? null : IMAGE_LoadFile(int.Parse(f[3]));
        }

        public void GUI_FillGearPanel()
        {
            GUI_FillPanel(pnlGear, DB_GetTypeName("GEAR", DriveModel.CFG_GearID), 501);
        }

        public void GUI_FillMotorPanel()
        {
            // A servo motor shows 106 to 108 instead of 103 and 104; both show 101, 102 and 105.
            if (DriveModel.Device.IsServo)
                GUI_FillPanel(pnlMotor, DB_GetTypeName("MOTOR", DriveModel.CFG_MotorID), 101, 102, 105, 106, 107, 108);
            else
                GUI_FillPanel(pnlMotor, DB_GetTypeName("MOTOR", DriveModel.CFG_MotorID), 101, 102, 103, 104, 105);
        }

        public void GUI_FillMotionModePanel()
        {
            GUI_FillPanel(pnlMotionMode, DB_GetTypeName("MOTIONMODE", DriveModel.CFG_MotionModeID), 601, 602);
        }

        public void GUI_FillSwitchPanel()
        {
            // No variable ids are passed, so this panel shows only the type name.
            GUI_FillPanel(pnlSwitches, DB_GetTypeName("SWITCHMODE", DriveModel.CFG_SwitchModeID));
        }

        public void GUI_FillHomingPanel()
        {
            GUI_FillPanel(pnlHoming, DB_GetTypeName("HOMINGMODE", DriveModel.CFG_HomingModeID), 801, 802, 803, 804);
        }

        /// <summary>
        /// Tree icons: a part is OK once its type is chosen; the project once all are.
        /// </summary>
        public void GUI_SetTreeCfgStates()
        {
            // The order is controller, user unit, actuator, gear, motor, motion mode, switches,
            // homing, limits, which become tree nodes 2 to 10. User unit and limits are fixed at 1
            // and always count as OK.
            int[] ids = { DriveModel.Device.ID, 1, DriveModel.CFG_ActuatorID, DriveModel.CFG_GearID, DriveModel.CFG_MotorID,
                          DriveModel.CFG_MotionModeID, DriveModel.CFG_SwitchModeID, DriveModel.CFG_HomingModeID, 1 };
            int all = 1;
            for (int i = 0; i < ids.Length; i++)
            {
                int state = ids[i] > 0 ? 1 : 0;
                frmDeviceSettings.GUI_SetTreeCfgState(i + 2, state);
                // Example: with no motor chosen, i = 4 sets node 6 to 0, and all becomes 0, so
                // project node 1 shows not OK.
                all &= state;
            }
            frmDeviceSettings.GUI_SetTreeCfgState(1, all);
            GUI_FillProjectPanel();
        }
        #endregion

        #region movement display
        /// <summary>
        /// A length in mm (or a speed or acceleration per s) as text in the user unit.
        /// </summary>
        private string MOV_GetUserUnitStr(double mm, string format, string per)
        {
            // User unit 2 divides by 25.4 and always uses three decimals, ignoring format. For
            // example, 12700 µm shows as "0.500".
            if (DriveModel.CFG_UserUnit == 2)
                return (mm / 25.4).ToString("F3") + " " + DriveModel.CFG_UserUnitStr + per;
            return mm.ToString(format) + " " + DriveModel.CFG_UserUnitStr + per;
        }

        /// <summary>
        /// Mode 0 reads CONST 500 and mode 3 reads CONST 503.
        /// </summary>
        public string MOV_GetModeStr(int mode) { return DB_GetConstStr(500 + mode); }
        /// <summary>
        /// Micrometres to mm with one decimal: 12345 shows as "12.3" (or "12.4", depending on the
        /// culture's rounding), followed by the unit.
        /// </summary>
        public string MOV_GetPositionStrUM(int um) { return MOV_GetUserUnitStr(um / 1000.0, "F1", ""); }
        public string MOV_GetVelocityStr(int v) { return MOV_GetUserUnitStr(v, "F0", "/s"); }
        public string MOV_GetAccDeccStr(int a) { return MOV_GetUserUnitStr(a, "F0", "/s²"); }
        #endregion
    }
}
