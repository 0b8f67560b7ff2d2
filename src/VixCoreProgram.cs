using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace WelneZa
{
    /// <summary>
    /// The motion program: written from the drive model in exactly the form CImportFromProgram reads
    /// back, sent to the drive, and imported from a file into the model.
    /// </summary>
    public partial class VixCore
    {
        #region program text
        /// <summary>
        /// A whole number as program text: invariant, no grouping.
        /// </summary>
        private static string PRG_Int(long v)
        {
            return v.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A decimal number as program text: '.' as the decimal mark, no grouping, no exponent and
        /// enough digits that the reader's (int)CVT_VdToVmm (rounded to 1e-6) gives back the whole
        /// value it came from.
        /// </summary>
        private static string PRG_Num(double v)
        {
            return v.ToString("0.############", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A variable as a whole number (rounded), for the fields the reader parses as int.
        /// </summary>
        private int PRG_VarInt(int id)
        {
            return (int)Math.Round(DriveModel.CFG_GetVarValueDbl(id));
        }

        /// <summary>
        /// mm/s (or mm/s²) to motor rev/s (or rev/s²) as program text.
        /// </summary>
        private string PRG_Vd(int vmm)
        {
            return PRG_Num(DriveModel.CVT_VmmToVd(vmm));
        }

        /// <summary>
        /// µm to drive steps as program text.
        /// </summary>
        private string PRG_Steps(int um)
        {
            return PRG_Int(DriveModel.CVT_UMToPT(um));
        }

        /// <summary>
        /// One move: AA, AD, V, D. The reader finds AA within 6 lines of the label and each later
        /// field within 2 lines of the one before, so they stay on consecutive lines.
        /// </summary>
        private void PRG_AddMove(List<string> lines, CMovement mv)
        {
            lines.Add("AA" + PRG_Vd(mv.AccelerationMM));
            lines.Add("AD" + PRG_Vd(mv.DeccelerationMM));
            lines.Add("V" + PRG_Vd(mv.VelocityMM));
            lines.Add("D" + PRG_Steps(mv.PositionUM));
        }

        /// <summary>
        /// A position block: label, move, MI (incremental, mode 1) or MA (absolute), G, END.
        /// </summary>
        private void PRG_AddPositionBlock(List<string> lines, string label, CMovement mv)
        {
            lines.Add(label + ":");
            PRG_AddMove(lines, mv);
            lines.Add(mv.Mode == 1 ? "MI" : "MA");
            lines.Add("G");
            lines.Add("END");
        }

        /// <summary>
        /// A sequence block: label, eight steps (move, G, delay or input trigger), GOTO back to the
        /// label when the sequence is endless, END. SEQ_GetTriggerStr gives a comment only line for
        /// a delay below 50 ms, which the reader drops; the windows still hold then.
        /// </summary>
        private void PRG_AddSequenceBlock(List<string> lines, int seq)
        {
            lines.Add("SEQ" + seq + ":");
            for (int i = 1; i <= 8; i++)
            {
                CMovement mv = DriveModel.CFG_SeqTab[seq, i];
                PRG_AddMove(lines, mv);
                lines.Add("G");
                lines.Add(mv.SEQ_GetTriggerStr());
            }
            if (DriveModel.SEQTAB_GetMode(seq) == 1)
                lines.Add("GOTO(SEQ" + seq + ")");
            lines.Add("END");
        }

        /// <summary>
        /// The motion program from the drive model, one line per entry, in the form CImportFromProgram
        /// reads back: MOTOR (8 fields servo, 7 stepper), W(...) values, HOME1 (5 fields, a negative
        /// speed means inverted homing), LIMITS (4 fields), GAINS (servo), GOTO(START) with the four
        /// quoted metadata lines, START: and the motion blocks of the motion mode. Numbers are written
        /// invariant; speeds and accelerations in motor rev/s (rev/s²), distances in drive steps.
        /// </summary>
        public List<string> COM_GetProgramLines()
        {
            CDriveModel m = DriveModel;
            bool servo = m.Device.IsServo;
            List<string> lines = new List<string>();

            // Header (comment lines are dropped by the reader).
            lines.Add("; " + DB_GetGuiStr(1200) + " - motion program");
            lines.Add("; Controller: " + DB_GetTypeName("CONTROLLER", m.Device.ID));
            lines.Add("; Actuator: " + DB_GetTypeName("ACTUATOR", m.CFG_ActuatorID)
                      + ", gear: " + DB_GetTypeName("GEAR", m.CFG_GearID)
                      + ", motor: " + DB_GetTypeName("MOTOR", m.CFG_MotorID));
            lines.Add("; Motion mode: " + DB_GetTypeName("MOTIONMODE", m.CFG_MotionModeID)
                      + ", switch mode: " + DB_GetTypeName("SWITCHMODE", m.CFG_SwitchModeID)
                      + ", homing: " + DB_GetTypeName("HOMINGMODE", m.CFG_HomingModeID));
            lines.Add("; Speeds in motor rev/s, accelerations in rev/s^2, distances in drive steps");

            // MOTOR: motor id, direction inverted (0/1), resolution (101), max speed (102),
            // 3rd harmonic (103), then servo: peak current, tracking limit, error window;
            // stepper: standby current, peak current.
            int dir = m.CFG_MotorInvert == -1 ? 1 : 0;
            string motor = "MOTOR(" + PRG_Int(m.CFG_MotorID) + "," + PRG_Int(dir) + ","
                           + PRG_Int(PRG_VarInt(101)) + "," + PRG_Int(PRG_VarInt(102)) + "," + PRG_Int(PRG_VarInt(103)) + ",";
            if (servo)
                motor += PRG_Int(m.CFG_MotorPeakCurrent) + "," + PRG_Int(m.CFG_MotorTrakingLimit) + "," + PRG_Int(m.CFG_MotorErrorWindow);
            else
                motor += PRG_Int(m.CFG_MotorStandbyCurrent) + "," + PRG_Int(m.CFG_MotorPeakCurrent);
            lines.Add(motor + ")");

            lines.Add("W(IT," + PRG_Int(m.CFG_InPositionSettlingTime) + ")");
            if (servo)
            {
                lines.Add("W(EW," + PRG_Int(m.CFG_MotorErrorWindow) + ")");
                lines.Add("W(PC," + PRG_Int(m.CFG_MotorPeakCurrent) + ")");
                lines.Add("W(TL," + PRG_Int(m.CFG_MotorTrakingLimit) + ")");
                lines.Add("W(IM," + PRG_Int(m.CFG_IntegralMode) + ")");
                lines.Add("W(IA," + PRG_Int(m.CFG_IntegralWindow) + ")");
            }
            else
            {
                lines.Add("W(MS," + PRG_Int(m.CFG_MotorStandbyCurrent) + ")");
            }

            // HOME1: homing mode, direction inverted (0/1), speed (negative when inverted),
            // acceleration, offset in steps.
            int hinv = m.CFG_HomingInvert == -1 ? 1 : 0;
            double hspeed = m.CVT_VmmToVd(m.CFG_HomingSpeed);
            if (hinv == 1)
                hspeed = -hspeed;
            lines.Add("HOME1(" + PRG_Int(m.CFG_HomingModeID) + "," + PRG_Int(hinv) + "," + PRG_Num(hspeed) + ","
                      + PRG_Vd(m.CFG_HomingAccDec) + "," + PRG_Steps(m.CFG_HomingOffset * 1000) + ")");

            // LIMITS: software limit E- and E+ in steps, software limits on, switch mode.
            lines.Add("LIMITS(" + PRG_Steps(m.CFG_SWLimitEminus * 1000) + "," + PRG_Steps(m.CFG_SWLimitEplus * 1000) + ",1,"
                      + PRG_Int(m.CFG_SwitchModeID) + ")");

            if (servo)
            {
                lines.Add("GAINS(" + PRG_Num(m.CFG_GetVarValueDbl(701)) + "," + PRG_Num(m.CFG_GetVarValueDbl(702)) + ","
                          + PRG_Num(m.CFG_GetVarValueDbl(703)) + "," + PRG_Num(m.CFG_GetVarValueDbl(704)) + ","
                          + PRG_Int(PRG_VarInt(705)) + ")");
            }

            // The four metadata lines right after GOTO(START); the drive jumps over them. They are
            // cut at ';' by the reader, so they hold none.
            lines.Add("GOTO(START)");
            lines.Add("\"" + PRG_Int(m.CFG_ActuatorID) + "*" + PRG_Int(m.CFG_GearID) + "*" + PRG_Int(m.CFG_MotorID) + "*"
                      + PRG_Int(m.CFG_MotionModeID) + "*" + PRG_Int(m.CFG_SwitchModeID) + "*" + PRG_Int(m.CFG_HomingModeID) + "*"
                      + PRG_Int(m.CFG_UserUnit) + "\"");
            lines.Add("\"" + PRG_Int(PRG_VarInt(403)) + "*" + PRG_Int(PRG_VarInt(404)) + "*" + PRG_Int(dir) + "*"
                      + PRG_Int(hinv) + "\"");
            lines.Add("\"" + PRG_Int(m.CFG_SWLimitEminus) + "*" + PRG_Int(m.CFG_SWLimitEplus) + "*"
                      + PRG_Int(m.CFG_HomingOffset) + "\"");
            lines.Add("\"" + PRG_Int(m.CFG_DefaultVelocity) + "*" + PRG_Int(m.CFG_DefaultAcceleration) + "*"
                      + PRG_Int(m.SEQTAB_GetMode(1)) + PRG_Int(m.SEQTAB_GetMode(2)) + "\"");

            lines.Add("START:");
            switch (m.CFG_MotionModeID)
            {
                case 1:
                    for (int i = 1; i <= 8; i++)
                        PRG_AddPositionBlock(lines, "POS" + i, m.CFG_PosTab[i]);
                    break;
                case 2:
                    PRG_AddSequenceBlock(lines, 1);
                    PRG_AddSequenceBlock(lines, 2);
                    break;
                case 3:
                    PRG_AddPositionBlock(lines, "POSA", m.CFG_PosTab[1]);
                    PRG_AddPositionBlock(lines, "POSB", m.CFG_PosTab[2]);
                    break;
            }

            return lines;
        }
        #endregion

        /// <summary>
        /// Writes the motion program and sends it to the drive; with showresult the user is told
        /// the outcome (no drive, not all lines taken, or the count of lines downloaded).
        /// </summary>
        public void COM_DownloadProgram(bool showresult)
        {
            List<string> lines = COM_GetProgramLines();
            int n = ONLINE_SendProgram(lines);

            if (!showresult)
                return;

            if (n < 0)
                APP_ShowError((int)vixError.ERR_NoDrive);
            else if (n != lines.Count)
                APP_ShowError((int)vixError.ERR_Download);
            else
                MessageBox.Show(string.Format(DB_GetGuiStr(3011), n), Application.ProductName,
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Imports a motion program file into the model. A missing section is shown by its error
        /// string (ErrorCode 1-5) and changes nothing; a missing, unreadable or truncated file shows
        /// the exception's message. On success every window is refilled from the model.
        /// </summary>
        public bool APP_ImportProgram(string path)
        {
            CImportFromProgram imp;
            bool ok;
            try
            {
                imp = new CImportFromProgram(this, path);
                ok = imp.InterpretProgram();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (!ok)
            {
                MessageBox.Show(DB_GetErrorStr(imp.ErrorCode), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            GUI_RefreshAfterImport();
            return true;
        }

        /// <summary>
        /// Tree icons, every panel and the movement window from the model.
        /// </summary>
        private void GUI_RefreshAfterImport()
        {
            GUI_SetTreeCfgStates();
            GUI_FillControllerPanel();
            GUI_FillUserUnitPanel();
            GUI_FillActuatorPanel();
            GUI_FillGearPanel();
            GUI_FillMotorPanel();
            GUI_FillMotionModePanel();
            GUI_FillSwitchPanel();
            GUI_FillHomingPanel();
            pnlLimits.GUI_BuildPanel();
            frmMovement.GUI_BuildForm();
        }
    }
}
