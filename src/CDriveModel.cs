/*
 * Keeps the setup of one axis as text values keyed by variable id. CFG_ResetAll seeds them from
 * the defaults of the VAR table, and each *_SetNewType call then overwrites the ids its type row
 * lists. The typed properties parse and format that same text in the culture ci. The step, mm and
 * µm conversions read the motor resolution (101), lead (401) and gear ratio (501) on every call,
 * so they follow any later change to those values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace WelneZa
{
    /// <summary>
    /// The axis being set up: the chosen types, every value by its variable id and the motion tables.
    /// Values are kept as text in the culture ci; the typed properties read and write those variables.
    /// </summary>
    public class CDriveModel
    {
        private CDatabase db;
        /// <summary>
        /// The only store of values. An id with no entry reads as an empty string, and as 0 through
        /// the numeric getters.
        /// </summary>
        private Dictionary<int, string> vars = new Dictionary<int, string>();
        /// <summary>
        /// Only sequences 1 and 2 are reset; any index above 2 throws.
        /// </summary>
        private int[] seqMode = new int[3];

        /// <summary>
        /// Changing ci after values are stored changes how they parse. For example, "2,5" stored
        /// under a German culture reads as 2.5 there, but under en-US NumberStyles.Float has no
        /// thousands separator, so parsing fails and the value reads as 0.
        /// </summary>
        public CultureInfo ci = CultureInfo.CurrentCulture;
        public CDevice Device;

        /// <summary>
        /// The tables are 1-based: CFG_ResetAll fills entries 1 to 8 of rows 1 and 2, and index 0
        /// stays null.
        /// </summary>
        public CMovement[] CFG_PosTab = new CMovement[9];
        public CMovement[,] CFG_SeqTab = new CMovement[3, 9];

        public int CFG_ActuatorID;
        public int CFG_GearID;
        public int CFG_MotorID;
        public int CFG_MotionModeID;
        public int CFG_SwitchModeID;
        public int CFG_HomingModeID;

        public int CFG_TeachInSpeed;
        /// <summary>
        /// Starts true and is not touched by CFG_ResetAll.
        /// </summary>
        public bool ONLINE_HomingRequired = true;

        public CDriveModel(CDatabase database)
        {
            db = database;
            Device = new CDevice(db);
            // Runs here so every variable has its default before any property is read.
            CFG_ResetAll();
        }

        /// <summary>
        /// Every value back to its default, fresh tables, no types chosen; the controller stays.
        /// </summary>
        public void CFG_ResetAll()
        {
            // Cleared first, so ids that a previously chosen type added, and that have no VAR row,
            // are gone after a reset.
            vars.Clear();
            // The seventh field of each VAR row is its default, so every VAR row needs at least
            // seven fields.
            foreach (string[] f in db.DB_GetRows("VAR"))
                vars[int.Parse(f[0])] = f[6];

            for (int i = 1; i <= 8; i++)
            {
                // New objects, not cleared ones, so a reference to an old CMovement kept elsewhere
                // still holds the old data.
                CFG_PosTab[i] = new CMovement();
                CFG_SeqTab[1, i] = new CMovement();
                CFG_SeqTab[2, i] = new CMovement();
            }
            seqMode[1] = 0;
            seqMode[2] = 0;

            CFG_ActuatorID = 0;
            CFG_GearID = 0;
            CFG_MotorID = 0;
            CFG_MotionModeID = 0;
            CFG_SwitchModeID = 0;
            CFG_HomingModeID = 0;
        }

        #region values by id
        /// <summary>
        /// The variable's definition from the data file with OldValue and Value set to the current value.
        /// </summary>
        public CVarData CFG_GetVarDataFromDB(int id)
        {
            CVarData vd = new CVarData(id);
            string[] f = db.DB_GetRow("VAR", id);
            if (f != null)
            {
                // A VAR row must have at least ten fields, since f[9] is read. Its fourth field
                // must be an integer.
                vd.DataType = int.Parse(f[3]);
                vd.MinValue = f[4];
                vd.MaxValue = f[5];
                vd.DefaultValue = f[6];
                vd.Hint1 = f[7];
                vd.Hint2 = f[8];
                vd.Hint3 = f[9];
            }
            // Both come from the current value, not from the table default.
            vd.OldValue = CFG_GetVarValueStr(id);
            vd.Value = vd.OldValue;
            return vd;
        }

        public void CFG_SetVarValueStr(int id, string s)
        {
            vars[id] = s;
        }

        public string CFG_GetVarValueStr(int id)
        {
            string s;
            if (vars.TryGetValue(id, out s))
                return s;
            return string.Empty;
        }

        public string CFG_GetVarUnitStr(int id)
        {
            string[] f = db.DB_GetRow("VAR", id);
            if (f == null)
                return string.Empty;
            return f[2];
        }

        public double CFG_GetVarValueDbl(int id)
        {
            double d;
            // The TryParse result is ignored: on failure d is 0, so "" or "abc" read as 0.
            double.TryParse(CFG_GetVarValueStr(id), NumberStyles.Float, ci, out d);
            return d;
        }

        private int CFG_GetVarValueInt(int id)
        {
            // The cast truncates toward zero, so "2.7" gives 2 and "-2.7" gives -2.
            return (int)CFG_GetVarValueDbl(id);
        }

        private void CFG_SetVarValueInt(int id, int value)
        {
            CFG_SetVarValueStr(id, value.ToString(ci));
        }
        #endregion

        #region typed values
        public int CFG_MotorStandbyCurrent { get { return CFG_GetVarValueInt(104); } set { CFG_SetVarValueInt(104, value); } }
        public int CFG_MotorPeakCurrent { get { return CFG_GetVarValueInt(106); } set { CFG_SetVarValueInt(106, value); } }
        public int CFG_MotorTrakingLimit { get { return CFG_GetVarValueInt(107); } set { CFG_SetVarValueInt(107, value); } }
        public int CFG_MotorErrorWindow { get { return CFG_GetVarValueInt(108); } set { CFG_SetVarValueInt(108, value); } }
        public int CFG_InPositionSettlingTime { get { return CFG_GetVarValueInt(201); } set { CFG_SetVarValueInt(201, value); } }
        public int CFG_UserUnit { get { return CFG_GetVarValueInt(301); } set { CFG_SetVarValueInt(301, value); } }
        public int CFG_DefaultVelocity { get { return CFG_GetVarValueInt(601); } set { CFG_SetVarValueInt(601, value); } }
        public int CFG_DefaultAcceleration { get { return CFG_GetVarValueInt(602); } set { CFG_SetVarValueInt(602, value); } }
        public int CFG_IntegralMode { get { return CFG_GetVarValueInt(706); } set { CFG_SetVarValueInt(706, value); } }
        public int CFG_IntegralWindow { get { return CFG_GetVarValueInt(707); } set { CFG_SetVarValueInt(707, value); } }
        public int CFG_HomingSpeed { get { return CFG_GetVarValueInt(801); } set { CFG_SetVarValueInt(801, value); } }
        public int CFG_HomingAccDec { get { return CFG_GetVarValueInt(802); } set { CFG_SetVarValueInt(802, value); } }
        public int CFG_HomingOffset { get { return CFG_GetVarValueInt(804); } set { CFG_SetVarValueInt(804, value); } }
        public int CFG_SWLimitEminus { get { return CFG_GetVarValueInt(901); } set { CFG_SetVarValueInt(901, value); } }
        public int CFG_SWLimitEplus { get { return CFG_GetVarValueInt(902); } set { CFG_SetVarValueInt(902, value); } }

        /// <summary>
        /// -1 inverted, 1 normal; kept as the check box variable 105 (1 = inverted).
        /// </summary>
        public int CFG_MotorInvert
        {
            // Only a stored 1 means inverted; 0, 2 or an empty value all read as 1 (normal). The
            // setter stores 1 only for negative values, so setting 0 reads back as 1.
            get { return CFG_GetVarValueInt(105) == 1 ? -1 : 1; }
            set { CFG_SetVarValueInt(105, value < 0 ? 1 : 0); }
        }

        /// <summary>
        /// -1 inverted, 1 normal; kept as the check box variable 803 (1 = inverted).
        /// </summary>
        public int CFG_HomingInvert
        {
            get { return CFG_GetVarValueInt(803) == 1 ? -1 : 1; }
            set { CFG_SetVarValueInt(803, value < 0 ? 1 : 0); }
        }

        public string CFG_UserUnitStr
        {
            // An unknown user unit shows as "#id", from DB_GetStr.
            get { return db.DB_GetStr("USERUNIT", CFG_UserUnit); }
        }

        public string CFG_ActuatorName
        {
            get { return db.DB_GetStr("ACTUATOR", CFG_ActuatorID); }
        }
        #endregion

        #region types
        /// <summary>
        /// Sets the values a type row loads ("id=value;id=value" in its third field).
        /// </summary>
        private void DB_LoadTypeValues(string table, int id)
        {
            string[] f = db.DB_GetRow(table, id);
            if (f == null || f.Length < 3)
                return;

            // Given "104=500;abc;105=1", the middle entry has no '=' and is skipped, while 104 and
            // 105 are set. The keys must be integers or int.Parse throws.
            foreach (string kv in f[2].Split(';'))
            {
                string[] p = kv.Split('=');
                if (p.Length == 2)
                    vars[int.Parse(p[0])] = p[1];
            }
        }

        /// <summary>
        /// The id is stored even when the table has no such row; nothing is loaded then.
        /// </summary>
        public void ACTUATOR_SetNewType(int id) { CFG_ActuatorID = id; DB_LoadTypeValues("ACTUATOR", id); }
        public void GEAR_SetNewType(int id) { CFG_GearID = id; DB_LoadTypeValues("GEAR", id); }
        public void MOTOR_SetNewType(int id) { CFG_MotorID = id; DB_LoadTypeValues("MOTOR", id); }
        public void MOTIONMODE_SetNewType(int id) { CFG_MotionModeID = id; DB_LoadTypeValues("MOTIONMODE", id); }
        public void SWITCHMODE_SetNewType(int id) { CFG_SwitchModeID = id; DB_LoadTypeValues("SWITCHMODE", id); }
        public void HOMINGMODE_SetNewType(int id) { CFG_HomingModeID = id; DB_LoadTypeValues("HOMINGMODE", id); }

        public int SEQTAB_GetMode(int sequence)
        {
            return seqMode[sequence];
        }

        public void SEQTAB_SetMode(int sequence, int mode)
        {
            seqMode[sequence] = mode;
        }
        #endregion

        #region conversions
        /// <summary>
        /// mm of travel per motor revolution: actuator lead (401) over gear ratio (501).
        /// </summary>
        private double CVT_MMPerRev
        {
            // For example, a lead of 5 and a ratio of 2 give 2.5 mm per revolution.
            get { return CFG_GetVarValueDbl(401) / CFG_GetVarValueDbl(501); }
        }

        /// <summary>
        /// Drive steps (text) to mm, from the motor resolution (101, steps/rev).
        /// </summary>
        public double CVT_PT_ToSmmDBL(string pt)
        {
            // The position text comes from the drive, so it is parsed invariantly, not in ci.
            // Example: "4000" steps at 2000 steps/rev and 2.5 mm/rev gives 4000 × 2.5 / 2000 = 5
            // mm, which CVT_PT_ToSum turns into 5000 µm.
            return double.Parse(pt, CultureInfo.InvariantCulture) * CVT_MMPerRev / CFG_GetVarValueDbl(101);
        }

        public int CVT_PT_ToSum(string pt)
        {
            return (int)Math.Round(CVT_PT_ToSmmDBL(pt) * 1000);
        }

        public long CVT_UMToPT(int um)
        {
            // This is the inverse of CVT_PT_ToSum: 5000 µm gives 5 × 2000 / 2.5 = 4000 steps.
            // Math.Round rounds halves to even.
            return (long)Math.Round(um / 1000.0 * CFG_GetVarValueDbl(101) / CVT_MMPerRev);
        }

        /// <summary>
        /// Motor rev/s (or rev/s²) to mm/s (or mm/s²); rounded to 1e-6 so the inverse gives the whole value back.
        /// </summary>
        public double CVT_VdToVmm(double vd)
        {
            return Math.Round(vd * CVT_MMPerRev, 6);
        }

        public double CVT_VmmToVd(double vmm)
        {
            // Not rounded, unlike CVT_VdToVmm.
            return vmm / CVT_MMPerRev;
        }

        /// <summary>
        /// Text in mm to whole mm; throws when the text is no number.
        /// </summary>
        public int USERUNIT_MM_SetValueStr(string s)
        {
            // Math.Round rounds halves to even, so "2.5" gives 2 and "3.5" gives 4.
            return (int)Math.Round(double.Parse(s, ci));
        }

        public string CVT_mmToInch(int mm)
        {
            // 25.4 mm per inch; for example 100 gives "3.94 inch", with a decimal comma under a
            // culture that uses one.
            return (mm / 25.4).ToString("F2", ci) + " inch";
        }
        #endregion
    }
}
