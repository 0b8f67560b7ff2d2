/*
 * Reads a motion program text file into memory and turns it into drive configuration on
 * vixCore.DriveModel. The constructor only loads lines; InterpretProgram must be called next. It
 * checks the MOTOR(, GOTO(START) metadata, HOME1(, LIMITS( and, for servo controllers, GAINS(
 * sections and keeps their fields in this object. It then writes those fields to the drive model
 * and finally imports position or sequence tables through I_ImportMovements. The CFG_ accessors
 * read the stored field arrays when called, so they depend on InterpretProgram having found the
 * matching section first.
 */
using System;
using System.IO;
using System.Collections;

namespace WelneZa
{
    class CImportFromProgram
    {
        /// <summary>
        /// The drive model behind this core receives every imported value, and CVT_StringToDouble
        /// takes its parsing culture from it.
        /// </summary>
        VixCore vixCore;

        /// <summary>
        /// Comma-separated fields of the MOTOR(, HOME1(, GAINS( and LIMITS( lines, with the prefix
        /// and every ')' removed; each stays null until its I_Find...Str method has seen a matching
        /// line.
        /// </summary>
        string[] MotorParams;
        string[] HomeParams;
        string[] GainsParams;
        string[] LimitsParams;

        /// <summary>
        /// Set by I_FindMotorStr from the MOTOR( field count: 4 for eight fields, 5 for seven.
        /// InterpretProgram passes it to DB_RdVixDatafromTable before any other value is written.
        /// </summary>
        public int CFG_ControllerID;

        /// <summary>
        /// True only when the MOTOR( line has eight fields; it decides whether GAINS( is required
        /// and whether the servo or the stepper settings are written.
        /// </summary>
        public bool CFG_ControllerIsServo = false;
        /// <summary>
        /// Taken in this field order from the '*'-separated header line after GOTO(START);
        /// CFG_UserunitID falls back to 1 when the header has only six fields.
        /// </summary>
        public int CFG_ActuatorID;
        public int CFG_GearID;
        public int CFG_MotorID;
        public int CFG_MotionModeID;
        public int CFG_SwitchID;
        public int CFG_HomingID;
        public int CFG_UserunitID;

        /// <summary>
        /// First two fields of the options line; InterpretProgram writes them as text to variables
        /// 403 and 404 right after the actuator type is set.
        /// </summary>
        public int CFG_BestellHub;
        public int CFG_Sicherheit;

        /// <summary>
        /// MotorParams is filled by I_FindMotorStr; with 7 or 8 fields the index is read, otherwise
        /// the default applies. The field is parsed into a temporary, so a field that does not
        /// parse also keeps the default instead of giving 0.
        /// </summary>
        public int CFG_MOTOR_MaxSpeed()
        {
            int n = 3000;
            int v;
            if (MotorParams.Length > 5 && int.TryParse(MotorParams[3], out v)) n = v;
            return n;
        }
        /// <summary>
        /// Same pattern as CFG_MOTOR_MaxSpeed, reading MOTOR( field 2 with a default of 1000.
        /// </summary>
        public int CFG_MOTOR_Resolution()
        {
            int n = 1000;
            int v;
            if (MotorParams.Length > 5 && int.TryParse(MotorParams[2], out v)) n = v;
            return n;
        }
        /// <summary>
        /// Reads MOTOR( field 4 with a default of 1000; only the stepper branch of InterpretProgram
        /// writes it.
        /// </summary>
        public int CFG_MOTOR_3rdHarmonic()
        {
            int n = 1000;
            int v;
            if (MotorParams.Length > 5 && int.TryParse(MotorParams[4], out v)) n = v;
            return n;
        }

        /// <summary>
        /// Filled by I_FindMetaData from the options line (direction flag, homing invert), the
        /// limits line (two soft limits, homing offset) and the defaults line (velocity,
        /// acceleration). CFG_HomingInvert is stored already mapped: 1 in the file becomes -1,
        /// anything else 1.
        /// </summary>
        public int CFG_Drehrichtungsumkehr;
        public int CFG_HomingInvert;
        public int CFG_SoftwareLimitEm;
        public int CFG_SoftwareLimitEp;
        public int CFG_HomingOffset;
        public int CFG_DefaultVelocity;
        public int CFG_DefaultAcceleration;

        /// <summary>
        /// After a failed InterpretProgram it holds 1 to 5, naming the first section that failed in
        /// check order; the I_Find...Str helpers also set it, but InterpretProgram overwrites their
        /// value.
        /// </summary>
        public int ErrorCode;

        /// <summary>
        /// Two digits taken from the third defaults field; they stay 0 when that field is missing
        /// or shorter than two characters.
        /// </summary>
        public int CFG_SEQTAB_Mode1 = 0;
        public int CFG_SEQTAB_Mode2 = 0;

        /// <summary>
        /// Each looks up a W(name,value) line. The default is used only when no such line exists; a
        /// line whose value does not parse gives 0, since CVT_StringToInt returns 0 on failure.
        /// </summary>
        public int CFG_MotorStandbyCurrent_MS(int defvalue) { return I_FindVar("MS", defvalue); }
        public int CFG_InPositionSettlingTime_IT(int defvalue) { return I_FindVar("IT", defvalue); }
        public int CFG_ErrorWindow_EW(int defvalue) { return I_FindVar("EW", defvalue); }
        public int CFG_PeakCurrent_PC(int defvalue) { return I_FindVar("PC", defvalue); }
        public int CFG_MotorTrakingLimit_TL(int defvalue) { return I_FindVar("TL", defvalue); }
        public int CFG_IntegralMode_IM(int defvalue) { return I_FindVar("IM", defvalue); }
        public int CFG_IntegralWindow_IA(int defvalue) { return I_FindVar("IA", defvalue); }

        /// <summary>
        /// HOME1( field 2 is read as the homing speed and field 3 as its acceleration, both as
        /// doubles; an unparsable field yields 0.
        /// </summary>
        public double CFG_HomingSpeedUL() { return CVT_StringToDouble(HomeParams[2]); }
        public double CFG_HomingAccDecc() { return CVT_StringToDouble(HomeParams[3]); }

        /// <summary>
        /// GAINS( fields in the order ff, GI, GP, GV, FT; only FT is parsed as an integer.
        /// </summary>
        public double CFG_GainFeedForward_FF() { return CVT_StringToDouble(GainsParams[0]); }
        public double CFG_GainIntegral_GI() { return CVT_StringToDouble(GainsParams[1]); }
        public double CFG_GainProportional_GP() { return CVT_StringToDouble(GainsParams[2]); }
        public double CFG_GainVelocity_GV() { return CVT_StringToDouble(GainsParams[3]); }
        public int CFG_GainFilterTime_FT() { return CVT_StringToInt(GainsParams[4]); }

        /// <summary>
        /// Program lines in file order, indexed from 0; the range overloads of I_FindStrLine and
        /// I_ImportMovements address lines by this index.
        /// </summary>
        System.Collections.ArrayList aProgram;

        /// <summary>
        /// The file is read completely and closed here, but no section is interpreted yet, so every
        /// check happens later in InterpretProgram.
        /// </summary>
        public CImportFromProgram(VixCore vixcore, string filepath)
        {
            vixCore = vixcore;
            StreamReader sr = new StreamReader(filepath);
            string ln = "";
            string ln2 = "";

            aProgram = new System.Collections.ArrayList();

            while (ln != null)
            {
                ln = sr.ReadLine();
                if (ln == null) break;
                // Split always yields at least one part, so part 0 is the code before any ';'
                // comment: "V10 ; fast" keeps "V10", and a line holding only "; note" is dropped
                // after trimming.
                string[] sp = ln.Split(';');

                if (sp.Length > 0)
                {
                    ln2 = sp[0].Trim();
                    if (ln2.Length > 0)
                        aProgram.Add(ln2);
                }
            }
            sr.Close();
        }

        public int CVT_StringToInt(string s)
        {
            // Any parse failure, including null or an overflowing value, returns 0, so callers
            // cannot tell a literal "0" from bad text.
            int i = 0;
            try
            {
                i = int.Parse(s);
            }
            catch
            {
            }
            return i;
        }

        public double CVT_StringToDouble(string s)
        {
            double d = 0;

            try
            {
                // Program files use '.' as the decimal point. Swapping it for the first character
                // of the drive model culture's separator before parsing with that culture turns
                // "2.5" into "2,5" under a comma culture, which still yields 2.5. Any failure
                // gives 0.
                s = s.Replace('.', vixCore.DriveModel.ci.NumberFormat.NumberDecimalSeparator[0]);
                d = double.Parse(s, vixCore.DriveModel.ci);
            }
            catch
            {
            }
            return d;
        }

        public bool InterpretProgram()
        {
            // The motor section must be checked first, because it sets CFG_ControllerIsServo,
            // which decides below whether GAINS( is required.
            if (!I_FindMotorStr()) //Motor Sektion fehlt
            {
                ErrorCode = 1;
                return false;
            }

            if (!I_FindMetaData()) //GOTO(START) fehlt
            {
                ErrorCode = 2;
                return false;
            }

            if (!I_FindHomingStr()) //Home Sektion fehlt
            {
                ErrorCode = 3;
                return false;
            }

            if (!I_FindLimitStr()) //Limits Sektion fehlt
            {
                ErrorCode = 4;
                return false;
            }

            if (CFG_ControllerIsServo)
                if (!I_FindGainStr()) //Gain Sektion fehlt
                {
                    ErrorCode = 5;
                    return false;
                }

            // Nothing is written to the drive model until every check has passed. Device data for
            // the controller is loaded first, and CFG_ResetAll runs before any imported value, so
            // whatever it sets is overwritten wherever the import writes the same setting.
            vixCore.DriveModel.Device.DB_RdVixDatafromTable(CFG_ControllerID);
            vixCore.DriveModel.CFG_ResetAll();

            // Each type is set before the numeric variables that follow it, so the values from the
            // file replace those the type setters leave behind.
            vixCore.DriveModel.ACTUATOR_SetNewType(CFG_ActuatorID); 
            vixCore.DriveModel.CFG_SetVarValueStr(403, CFG_BestellHub.ToString());
            vixCore.DriveModel.CFG_SetVarValueStr(404, CFG_Sicherheit.ToString());

            vixCore.DriveModel.GEAR_SetNewType(CFG_GearID);
            vixCore.DriveModel.MOTOR_SetNewType(CFG_MotorID);
            // Max speed and resolution come from MOTOR( fields 3 and 2 and are written after
            // MOTOR_SetNewType.
            vixCore.DriveModel.CFG_SetVarValueStr(102, CFG_MOTOR_MaxSpeed().ToString());
            vixCore.DriveModel.CFG_SetVarValueStr(101, CFG_MOTOR_Resolution().ToString());

            // Uses 10 when the program has no W(IT,...) line.
            vixCore.DriveModel.CFG_InPositionSettlingTime = CFG_InPositionSettlingTime_IT(10);
            if (CFG_ControllerIsServo)
            {

                // Each default passed to the W( lookup is the drive model's current value after
                // MOTOR_SetNewType, so a program without that line keeps it.
                vixCore.DriveModel.CFG_SetVarValueStr(108, CFG_ErrorWindow_EW(vixCore.DriveModel.CFG_MotorErrorWindow).ToString());
                vixCore.DriveModel.CFG_SetVarValueStr(106, CFG_PeakCurrent_PC(vixCore.DriveModel.CFG_MotorPeakCurrent).ToString());
                vixCore.DriveModel.CFG_SetVarValueStr(107, CFG_MotorTrakingLimit_TL(vixCore.DriveModel.CFG_MotorTrakingLimit).ToString());
                vixCore.DriveModel.CFG_SetVarValueStr(706, CFG_IntegralMode_IM(vixCore.DriveModel.CFG_IntegralMode).ToString());
                vixCore.DriveModel.CFG_SetVarValueStr(707, CFG_IntegralWindow_IA(vixCore.DriveModel.CFG_IntegralWindow).ToString());
            }
            else
            {
                // Stepper path: the third harmonic comes from MOTOR( field 4 and the standby
                // current from W(MS,...), with 50 as the default.
                vixCore.DriveModel.CFG_SetVarValueStr(103, CFG_MOTOR_3rdHarmonic().ToString());
                vixCore.DriveModel.CFG_MotorStandbyCurrent = CFG_MotorStandbyCurrent_MS(50);
            }

            vixCore.DriveModel.MOTIONMODE_SetNewType(CFG_MotionModeID);
            vixCore.DriveModel.SWITCHMODE_SetNewType(CFG_SwitchID);
            vixCore.DriveModel.HOMINGMODE_SetNewType(CFG_HomingID);
            vixCore.DriveModel.CFG_HomingInvert = CFG_HomingInvert;
            vixCore.DriveModel.CFG_HomingOffset = CFG_HomingOffset;
            
            // The double is converted by CVT_VdToVmm and then truncated toward zero by the int
            // cast.
            vixCore.DriveModel.CFG_HomingSpeed = (int)vixCore.DriveModel.CVT_VdToVmm(CFG_HomingSpeedUL());

            vixCore.DriveModel.CFG_HomingAccDec = (int)vixCore.DriveModel.CVT_VdToVmm(CFG_HomingAccDecc());

            // The sign of the converted homing speed, not the options flag assigned just above,
            // ends up in CFG_HomingInvert: -20 is stored as 20 with invert -1, and 0 or any
            // positive speed gives invert 1.
            if (vixCore.DriveModel.CFG_HomingSpeed < 0)
            {
                vixCore.DriveModel.CFG_HomingSpeed = vixCore.DriveModel.CFG_HomingSpeed * -1;
                vixCore.DriveModel.CFG_HomingInvert = -1;
            }
            else vixCore.DriveModel.CFG_HomingInvert = 1;

            vixCore.DriveModel.CFG_SWLimitEminus = CFG_SoftwareLimitEm;
            vixCore.DriveModel.CFG_SWLimitEplus = CFG_SoftwareLimitEp;
            vixCore.DriveModel.CFG_DefaultVelocity = CFG_DefaultVelocity;
            vixCore.DriveModel.CFG_DefaultAcceleration = CFG_DefaultAcceleration;
            // In motion mode 2 these modes from the defaults line can be replaced, because
            // I_ImportMovements runs later and sets each sequence's mode from a trailing GOTO
            // line.
            vixCore.DriveModel.SEQTAB_SetMode(1, CFG_SEQTAB_Mode1);
            vixCore.DriveModel.SEQTAB_SetMode(2, CFG_SEQTAB_Mode2);

            if (CFG_ControllerIsServo)
            {
                // The gains are written as the text of the parsed numbers, so an unparsable field
                // is written as 0.
                vixCore.DriveModel.CFG_SetVarValueStr(701, CFG_GainFeedForward_FF().ToString()); 
                vixCore.DriveModel.CFG_SetVarValueStr(702, CFG_GainIntegral_GI().ToString());
                vixCore.DriveModel.CFG_SetVarValueStr(703, CFG_GainProportional_GP().ToString());
                vixCore.DriveModel.CFG_SetVarValueStr(704,CFG_GainVelocity_GV().ToString());
                vixCore.DriveModel.CFG_SetVarValueStr(705, CFG_GainFilterTime_FT().ToString());
            }

            // Only the value 1 inverts the motor; any other value, including 0 from an unparsable
            // field, keeps the normal direction.
            if (CFG_Drehrichtungsumkehr == 1)
                vixCore.DriveModel.CFG_MotorInvert = -1;
            else
                vixCore.DriveModel.CFG_MotorInvert = 1;

            // Movements are imported after all scalar settings and its result is not checked; the
            // user unit is set last.
            I_ImportMovements();

            vixCore.DriveModel.CFG_UserUnit = CFG_UserunitID;
            return true;
        }

        /// <summary>
        /// Returns the index of the first line starting with findstr, or -1. Unlike the range
        /// overload, line keeps its prefix: with "POS2:" at index 14 the result is 14.
        /// </summary>
        private int I_FindStrLine(string findstr, out string line)
        {
            int n = 0;
            line = string.Empty;
            

            foreach (string s in aProgram)
            {
                if (s.StartsWith(findstr))
                {
                    line = s;
                    return n;
                }
                n++;
            }
            return -1;
        }

        /// <summary>
        /// Searches from startline to the end of the program.
        /// </summary>
        private bool I_FindStrLine(string findstr, int startline, out string line, out int lineno)
        {
            return I_FindStrLine(findstr, startline, aProgram.Count, out line, out lineno);
        }

        /// <summary>
        /// Searches the half-open range [startline, endline) and returns the first line starting
        /// with findstr with every occurrence of findstr removed, so "V12.5" with "V" gives "12.5".
        /// On a miss lineno stays startline, so a caller chaining searches through lineno keeps its
        /// place. Indexes outside the list read as empty text and never match a non-empty findstr.
        /// </summary>
        private bool I_FindStrLine(string findstr, int startline, int endline, out string line, out int lineno)
        {
            lineno = startline;
            line = string.Empty;
            string s;
            for (int n = startline; n < endline; n++)
            {
                try
                {
                    s = aProgram[n].ToString();
                }
                catch
                {
                    s = string.Empty;
                }
                if (s.StartsWith(findstr))
                {
                    line = s;
                    line = line.Replace(findstr,"");
                    lineno = n;
                    return true;
                }                
            }
            return false;
        }


        /// <summary>
        /// Only the first HOME1( line counts. Its field count must be exactly 5 after the prefix
        /// and all ')' are removed, as in "HOME1(1,0,20,100,0)"; a missing line sets ErrorCode 2.
        /// </summary>
        private bool I_FindHomingStr()
        {
            string tmp;

            foreach (string s in aProgram)
            {
                if (s.StartsWith("HOME1("))
                {
                    tmp = s.Replace("HOME1(", "");
                    tmp = tmp.Replace(")", "");
                    HomeParams = tmp.Split(',');
                    return HomeParams.Length == 5;
                }
            }

            ErrorCode = 2;
            return false;
        }

         /// <summary>
         /// The first MOTOR( line decides. Eight fields mean controller 4 with servo settings and
         /// seven mean controller 5 without; other counts fail with ErrorCode 1, and a missing line
         /// sets 2. MotorParams keeps the split fields even when the count is rejected.
         /// </summary>
         private bool I_FindMotorStr()
        {
            string tmp;

            foreach (string s in aProgram)
            {
                if (s.StartsWith("MOTOR("))
                {
                    tmp = s.Replace("MOTOR(", "");
                    tmp = tmp.Replace(")", "");
                    MotorParams = tmp.Split(',');
                    CFG_ControllerID = 0;
                    CFG_ControllerIsServo = false;

                    if (MotorParams.Length == 8)
                    {
                        CFG_ControllerID = 4;
                        CFG_ControllerIsServo = true;
                        return true;
                    }
                    else if (MotorParams.Length == 7)
                    {
                        CFG_ControllerID = 5;
                        return true;
                    }
                    else
                    {
                        ErrorCode = 1;
                        return false;
                    }
                }
            }

            ErrorCode = 2;
            return false;
        }

        /// <summary>
        /// Exactly five fields must follow GAINS(; only the first such line is checked.
        /// </summary>
        private bool I_FindGainStr()
        {
            string tmp;

            foreach (string s in aProgram)
            {
                if (s.StartsWith("GAINS("))
                {
                    tmp = s.Replace("GAINS(", "");
                    tmp = tmp.Replace(")", "");
                    GainsParams = tmp.Split(',');
                    return GainsParams.Length == 5; //gains(ff,GI,GP,GV,FT)
                }
            }

            ErrorCode = 2;
            return false;
        }

        /// <summary>
        /// Requires the first LIMITS( line to split into exactly 4 fields, which are kept in
        /// LimitsParams.
        /// </summary>
        private bool I_FindLimitStr()
        {
            string tmp;

            foreach (string s in aProgram)
            {
                if (s.StartsWith("LIMITS("))
                {
                    tmp = s.Replace("LIMITS(", "");
                    tmp = tmp.Replace(")","");
                    LimitsParams = tmp.Split(',');
                    return LimitsParams.Length == 4;
                }
            }
                
            ErrorCode = 2;
            return false;
        }

        /// <summary>
        /// Reads the four lines after GOTO(START), with quotes removed, as header, options, limits
        /// and defaults, each split on '*'. Fields assigned before a later count check fails stay
        /// set on this object.
        /// </summary>
        private bool I_FindMetaData()
        {
            int n = 0;
            bool foundpos;
            foundpos = false;

            string[] sp;
            foreach (string s in aProgram)
            {
                // n is advanced before the prefix test, so after the break it is the index of the
                // line following GOTO(START).
                n++;
               if (s.StartsWith("GOTO(START)"))
               {
                   foundpos=true;
                   break;
               }
            }

            if(foundpos){
                string header = aProgram[n++].ToString().Replace("\"","");
                string options = aProgram[n++].ToString().Replace("\"", ""); 
                string limits = aProgram[n++].ToString().Replace("\"", ""); 
                string defaults = aProgram[n++].ToString().Replace("\"", ""); 
                
                
                sp = header.Split('*');
                int count = sp.Length;

                // The header needs at least six fields: "3*1*2*1*0*2" sets actuator 3, gear 1,
                // motor 2, motion mode 1, switch 0 and homing 2, and leaves the user unit at 1.
                if (count < 6) return false; 

                CFG_ActuatorID = CVT_StringToInt(sp[0]);
                CFG_GearID = CVT_StringToInt(sp[1]);
                CFG_MotorID = CVT_StringToInt(sp[2]);
                CFG_MotionModeID = CVT_StringToInt(sp[3]);
                CFG_SwitchID = CVT_StringToInt(sp[4]);
                CFG_HomingID = CVT_StringToInt(sp[5]);

                CFG_UserunitID = 1;
                if (count>=7)
                     CFG_UserunitID = CVT_StringToInt(sp[6]);

                sp = options.Split('*');

                count = sp.Length;
                // The options line must have exactly four fields, and the limits line below
                // exactly three.
                if (count != 4) return false; 
                CFG_BestellHub = CVT_StringToInt(sp[0]); 
                CFG_Sicherheit = CVT_StringToInt(sp[1]);
                CFG_Drehrichtungsumkehr = CVT_StringToInt(sp[2]);
                CFG_HomingInvert = CVT_StringToInt(sp[3]);
                if (CFG_HomingInvert == 1) CFG_HomingInvert = -1; else CFG_HomingInvert = 1;

                sp = limits.Split('*');
                count = sp.Length;
                if (count != 3) return false; 
                CFG_SoftwareLimitEm = CVT_StringToInt(sp[0]);
                CFG_SoftwareLimitEp = CVT_StringToInt(sp[1]);
                CFG_HomingOffset = CVT_StringToInt(sp[2]);

                sp = defaults.Split('*');
                 count = sp.Length;
                if (count < 1) return false; 
                CFG_DefaultVelocity = CVT_StringToInt(sp[0]);
                if (count >= 2)
                    CFG_DefaultAcceleration = CVT_StringToInt(sp[1]);
                // The third defaults field packs both sequence modes as single digits: "10" sets
                // mode 1 to 1 and mode 2 to 0, and any characters after the second are ignored.
                if ((count >= 3)&&(sp[2].Length>=2))
                {
                    CFG_SEQTAB_Mode1 = CVT_StringToInt(sp[2].Substring(0, 1));
                    CFG_SEQTAB_Mode2 = CVT_StringToInt(sp[2].Substring(1, 1));
                }

                return true;
           }
           return false;
       }

        /// <summary>
        /// Falls back to defvalue only when no W( line is found; a value that is found but not
        /// numeric gives 0.
        /// </summary>
        public int I_FindVar(string varname, int defvalue)
        {
            int retval = defvalue;
            string s = "0";
            if (I_FindVar(varname,out s))
            {
                retval = CVT_StringToInt(s);
            }
            return retval;
        }

        public bool I_FindVar(string varname, out string value)
        {
            // The search text includes the comma, so "MS" matches "W(MS,40)" but not "W(MSX,1)".
            // The value is the rest of the line with every ')' removed, here "40".
            string tosearch = "W(" + varname + ",";
            foreach (string s in aProgram)
            {
                if (s.StartsWith(tosearch))
                {
                    value = s.Replace(tosearch, "");
                    value = value.Replace(")", "");
                    return true;
                }
            }
            value = string.Empty;
            return false;
        }


        /// <summary>
        /// Fills the drive model's position or sequence tables from labelled blocks, chosen by
        /// CFG_MotionModeID. Each entry is read as AA, AD, V and D lines plus a mode line. Every
        /// search starts at the line where the previous one matched and looks only a few lines
        /// ahead. Every path returns true.
        /// </summary>
        public bool I_ImportMovements()
        {
            int p,pe,pps;
            string ln;
            if (CFG_MotionModeID == 1)
            {

                // Mode 1: blocks POS1: to POS8: fill CFG_PosTab[1..8]. The AA line must be among
                // the six lines after the label, otherwise that entry is left unchanged. Each
                // later key is searched in a two-line window from the last match, and a miss
                // leaves the position where it was.
                for (int n = 1; n <= 8; n++)
                {
                    p = I_FindStrLine("POS" + n.ToString() + ":", out ln);
                    I_FindStrLine("END", p, out ln, out pe);
                    pps = p + 1;

                    if (I_FindStrLine("AA", pps, pps + 6, out ln, out pps))
                    {
                        // Acceleration, deceleration and velocity are parsed as doubles, converted
                        // by CVT_VdToVmm and truncated to int; the D text goes to CVT_PT_ToSum
                        // unparsed.
                        vixCore.DriveModel.CFG_PosTab[n].AccelerationMM = (int)vixCore.DriveModel.CVT_VdToVmm(CVT_StringToDouble(ln));

                        if (I_FindStrLine("AD", pps, pps + 2, out ln, out pps))
                        {
                            vixCore.DriveModel.CFG_PosTab[n].DeccelerationMM = (int)vixCore.DriveModel.CVT_VdToVmm(CVT_StringToDouble(ln));
                        }

                        if (I_FindStrLine("V", pps, pps + 2, out ln, out pps))
                        {
                            vixCore.DriveModel.CFG_PosTab[n].VelocityMM = (int)vixCore.DriveModel.CVT_VdToVmm(CVT_StringToDouble(ln));
                        }

                        if (I_FindStrLine("D", pps, pps + 2, out ln, out pps))
                        {
                            vixCore.DriveModel.CFG_PosTab[n].PositionUM = vixCore.DriveModel.CVT_PT_ToSum(ln);
                        }

                        // An MI line within the two lines after the last match sets Mode 1;
                        // otherwise Mode is 0.
                        if (I_FindStrLine("MI", pps, pps + 2, out ln, out pps))
                        {
                            vixCore.DriveModel.CFG_PosTab[n].Mode = 1;
                        }
                        else
                        {
                            vixCore.DriveModel.CFG_PosTab[n].Mode = 0;
                        }

                    }                
                }
                return true;
            }
            else if (CFG_MotionModeID == 2)
            {
                // Mode 2: the first lines starting with SEQ1: and SEQ2 head two sequences, each
                // used only if its index is greater than 1, and up to eight entries fill
                // CFG_SeqTab[seq, 1..8].
                p = I_FindStrLine("SEQ1:", out ln);
                if (p > 1)
                {
                    I_FindStrLine("END", p, out ln, out pe);
                    pps = p;

                    // Entries are read one after another, since pps carries the last matched line
                    // across iterations. Mode is reset to 0 for every slot, and a slot whose AA
                    // line is not within six lines keeps its other values.
                    for (int n = 1; n <= 8; n++)
                    {
                        vixCore.DriveModel.CFG_SeqTab[1, n].Mode = 0;
                        if (I_FindStrLine("AA", pps, pps + 6, out ln, out pps))
                        {
                            vixCore.DriveModel.CFG_SeqTab[1, n].AccelerationMM = (int)vixCore.DriveModel.CVT_VdToVmm(CVT_StringToDouble(ln));

                            if (I_FindStrLine("AD", pps, pps + 2, out ln, out pps))
                            {
                                vixCore.DriveModel.CFG_SeqTab[1, n].DeccelerationMM = (int)vixCore.DriveModel.CVT_VdToVmm(CVT_StringToDouble(ln));
                            }

                            if (I_FindStrLine("V", pps, pps + 2, out ln, out pps))
                            {
                                vixCore.DriveModel.CFG_SeqTab[1, n].VelocityMM = (int)vixCore.DriveModel.CVT_VdToVmm(CVT_StringToDouble(ln));
                            }

                            if (I_FindStrLine("D", pps, pps + 2, out ln, out pps))
                            {
                                vixCore.DriveModel.CFG_SeqTab[1, n].PositionUM = vixCore.DriveModel.CVT_PT_ToSum(ln);
                            }

                            // A TR(IN line within four lines sets SequenzMode 1. Otherwise a line
                            // starting with T gives the time as its value times 1000, rounded:
                            // "0.25" becomes 250, with SequenzMode 0. TR(IN is tested first
                            // because such a line also starts with T.
                            if (I_FindStrLine("TR(IN", pps,  pps + 4, out ln, out pps)) 
                            {
                                vixCore.DriveModel.CFG_SeqTab[1, n].SequenzMode = 1;
                            }
                            else if (I_FindStrLine("T", pps, pps + 4, out ln, out pps)) 
                            {
                                vixCore.DriveModel.CFG_SeqTab[1, n].time = (int)Math.Round(CVT_StringToDouble(ln) * 1000);
                                vixCore.DriveModel.CFG_SeqTab[1, n].SequenzMode = 0;
                            }
                        }
                    }
                    // A GOTO(SEQ1 line within four lines after the last match sets sequence 1's
                    // mode to 1, otherwise 0, replacing the mode taken from the defaults line.
                    if (I_FindStrLine("GOTO(SEQ1", pps, pps + 4, out ln, out pps)) 
                    {
                        vixCore.DriveModel.SEQTAB_SetMode(1, 1);
                    }
                    else
                    {
                        vixCore.DriveModel.SEQTAB_SetMode(1, 0);
                    }
                }

                // Same as sequence 1 for the block found by "SEQ2", writing row 2 of the tables
                // and sequence 2's mode.
                p = I_FindStrLine("SEQ2", out ln);
                if (p > 1)
                {
                    I_FindStrLine("END", p, out ln, out pe);
                    pps = p;

                    for (int n = 1; n <= 8; n++)
                    {
                        vixCore.DriveModel.CFG_SeqTab[2, n].Mode = 0;
                        if (I_FindStrLine("AA", pps, pps + 6, out ln, out pps))
                        {
                            vixCore.DriveModel.CFG_SeqTab[2, n].AccelerationMM = (int)vixCore.DriveModel.CVT_VdToVmm(CVT_StringToDouble(ln));

                            if (I_FindStrLine("AD", pps, pps + 2, out ln, out pps))
                            {
                                vixCore.DriveModel.CFG_SeqTab[2, n].DeccelerationMM = (int)vixCore.DriveModel.CVT_VdToVmm(CVT_StringToDouble(ln));
                            }

                            if (I_FindStrLine("V", pps, pps + 2, out ln, out pps))
                            {
                                vixCore.DriveModel.CFG_SeqTab[2, n].VelocityMM = (int)vixCore.DriveModel.CVT_VdToVmm(CVT_StringToDouble(ln));
                            }

                            if (I_FindStrLine("D", pps, pps + 2, out ln, out pps))
                            {
                                vixCore.DriveModel.CFG_SeqTab[2, n].PositionUM = vixCore.DriveModel.CVT_PT_ToSum(ln);
                            }

                            if (I_FindStrLine("TR(IN", pps, pps + 4, out ln, out pps))
                            {
                                vixCore.DriveModel.CFG_SeqTab[2, n].SequenzMode = 1;
                            }
                            else if (I_FindStrLine("T", pps, pps + 4, out ln, out pps))
                            {
                                vixCore.DriveModel.CFG_SeqTab[2, n].time = (int)Math.Round(CVT_StringToDouble(ln) * 1000);
                                vixCore.DriveModel.CFG_SeqTab[2, n].SequenzMode = 0;
                            }
                        }
                    }
                    if (I_FindStrLine("GOTO(SEQ2", pps, pps + 4, out ln, out pps))
                    {
                        vixCore.DriveModel.SEQTAB_SetMode(2, 1);
                    }
                    else
                    {
                        vixCore.DriveModel.SEQTAB_SetMode(2, 0);
                    }
                }
                return true;
            }
            else if (CFG_MotionModeID == 3)
            {
                // Mode 3: blocks POSA: and POSB: fill CFG_PosTab[1] and [2] with the same AA, AD,
                // V and D reading, and Mode is set to 0; no mode line is read.
                p = I_FindStrLine("POSA:", out ln);
                I_FindStrLine("END", p, out ln, out pe);
                pps = p + 1;
                if (I_FindStrLine("AA", pps, pps + 6, out ln, out pps))
                {
                    vixCore.DriveModel.CFG_PosTab[1].AccelerationMM = (int)vixCore.DriveModel.CVT_VdToVmm(CVT_StringToDouble(ln));

                    if (I_FindStrLine("AD", pps, pps + 2, out ln, out pps))
                    {
                        vixCore.DriveModel.CFG_PosTab[1].DeccelerationMM = (int)vixCore.DriveModel.CVT_VdToVmm(CVT_StringToDouble(ln));
                    }

                    if (I_FindStrLine("V", pps, pps + 2, out ln, out pps))
                    {
                        vixCore.DriveModel.CFG_PosTab[1].VelocityMM = (int)vixCore.DriveModel.CVT_VdToVmm(CVT_StringToDouble(ln));
                    }

                    if (I_FindStrLine("D", pps, pps + 2, out ln, out pps))
                    {
                        vixCore.DriveModel.CFG_PosTab[1].PositionUM = vixCore.DriveModel.CVT_PT_ToSum(ln);
                    }

                    vixCore.DriveModel.CFG_PosTab[1].Mode = 0;
                }

                p = I_FindStrLine("POSB:", out ln);
                I_FindStrLine("END", p, out ln, out pe);
                pps = p + 1;
                if (I_FindStrLine("AA", pps, pps + 6, out ln, out pps))
                {
                    vixCore.DriveModel.CFG_PosTab[2].AccelerationMM = (int)vixCore.DriveModel.CVT_VdToVmm(CVT_StringToDouble(ln));

                    if (I_FindStrLine("AD", pps, pps + 2, out ln, out pps))
                    {
                        vixCore.DriveModel.CFG_PosTab[2].DeccelerationMM = (int)vixCore.DriveModel.CVT_VdToVmm(CVT_StringToDouble(ln));
                    }

                    if (I_FindStrLine("V", pps, pps + 2, out ln, out pps))
                    {
                        vixCore.DriveModel.CFG_PosTab[2].VelocityMM = (int)vixCore.DriveModel.CVT_VdToVmm(CVT_StringToDouble(ln));
                    }

                    if (I_FindStrLine("D", pps, pps + 2, out ln, out pps))
                    {
                        vixCore.DriveModel.CFG_PosTab[2].PositionUM = vixCore.DriveModel.CVT_PT_ToSum(ln);
                    }

                    vixCore.DriveModel.CFG_PosTab[2].Mode = 0;

                }
                return true;
            }
            else if (CFG_MotionModeID == 4)
            {
                // Mode 4, like any other value, imports no movements.
                return true;
            }
            return true;

        }
        
    }
}
