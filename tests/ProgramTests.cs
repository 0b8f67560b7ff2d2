/*
 * Checks that a program written for the drive reads back into the model. A full snapshot of types,
 * values, tables and sequence modes is taken before the download and compared after CFG_ResetAll
 * and APP_ImportProgram; program lines with one section removed check each error code and that a
 * failed import leaves the model as it was.
 */
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace WelneZa.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Everything the program carries: types, values, tables and sequence modes.
        /// </summary>
        private static string Snapshot(CDriveModel m)
        {
            StringBuilder sb = new StringBuilder();
            // The device id, six type ids and the user unit, in fixed order.
            sb.AppendFormat("{0} {1} {2} {3} {4} {5} {6} {7};", m.Device.ID, m.CFG_ActuatorID, m.CFG_GearID, m.CFG_MotorID,
                m.CFG_MotionModeID, m.CFG_SwitchModeID, m.CFG_HomingModeID, m.CFG_UserUnit);
            foreach (int id in new[] { 101, 102, 103, 104, 105, 201, 403, 404, 601, 602, 801, 802, 803, 804, 901, 902 })
                sb.Append(m.CFG_GetVarValueStr(id)).Append(' ');
            // Index 0 of the position table is left out; the two-dimensional sequence table is
            // read row by row, and its null entries are skipped.
            foreach (CMovement p in m.CFG_PosTab.Skip(1).Concat(m.CFG_SeqTab.Cast<CMovement>().Where(x => x != null)))
                sb.AppendFormat("|{0} {1} {2} {3} {4} {5} {6}", p.Mode, p.Position, p.Velocity, p.Acceleration, p.Decceleration,
                    p.SequenzMode, p.time);
            return sb.Append(';').Append(m.SEQTAB_GetMode(1)).Append(m.SEQTAB_GetMode(2)).ToString();
        }

        private static void Fill(CMovement p, int i)
        {
            // Every field depends on i so swapped rows differ: i = 1 gives position -23000,
            // velocity 13, acceleration 107, deceleration 91 and mode 1; i = 3 gives position
            // 11000.
            p.PositionUM = 1000 * (17 * i - 40);
            p.VelocityMM = 10 * i + 3;
            p.AccelerationMM = 100 * i + 7;
            p.DeccelerationMM = 90 * i + 1;
            p.Mode = i % 2;
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        public void DownloadedProgramImportsBackIntoAResetModel(int motionmode)
        {
            using (DriveStandInProcess drive = new DriveStandInProcess())
            {
                VixCore vixCore = UI.NewCore(motionmode, drive.Port);
                CDriveModel m = vixCore.DriveModel;
                // Mode 2 works on sequences: both are filled, sequence 2 with the rows in reverse
                // order, and sequence 1 gets endless mode.
                if (motionmode == 2)
                {
                    m.Device.DB_RdVixDatafromTable(5);
                    m.MOTOR_SetNewType(2);
                    m.CFG_MotorStandbyCurrent = 35;
                    for (int i = 1; i <= 8; i++)
                    {
                        Fill(m.CFG_SeqTab[1, i], i);
                        m.CFG_SeqTab[1, i].Mode = 0;
                        // Times 1010 to 1080 in sequence 1, while every step of sequence 2 waits
                        // for input.
                        m.CFG_SeqTab[1, i].time = 1000 + 10 * i;
                        Fill(m.CFG_SeqTab[2, i], 9 - i);
                        m.CFG_SeqTab[2, i].Mode = 0;
                        m.CFG_SeqTab[2, i].SequenzMode = 1;
                    }
                    m.SEQTAB_SetMode(1, 1);
                }
                else
                {
                    // Mode 1 fills all eight rows, mode 3 only rows 1 and 2.
                    for (int i = 1; i <= (motionmode == 1 ? 8 : 2); i++)
                        Fill(m.CFG_PosTab[i], i);
                    if (motionmode == 3)
                        m.CFG_PosTab[1].Mode = m.CFG_PosTab[2].Mode = 0;
                }
                m.ACTUATOR_SetNewType(2);
                m.GEAR_SetNewType(3);
                m.HOMINGMODE_SetNewType(2);
                m.CFG_SetVarValueStr(403, "800");
                m.CFG_HomingSpeed = 13;
                m.CFG_HomingOffset = -4;
                m.CFG_SWLimitEminus = -7;
                m.CFG_DefaultVelocity = 77;
                m.CFG_MotorInvert = -1;
                m.CFG_UserUnit = 2;
                // Taken once every setting is in place, before the download writes the program.
                string before = Snapshot(m);

                string message = null;
                UI.WhenMessageClose(text => message = text);
                vixCore.COM_DownloadProgram(true);
                Assert.Contains("The motion program was downloaded to the drive", message);

                m.CFG_ResetAll();
                // The reset model reads the other device table than the programmed one, so the
                // snapshots only match if the import restores the device too.
                m.Device.DB_RdVixDatafromTable(motionmode == 2 ? 4 : 5);
                Assert.True(vixCore.APP_ImportProgram(drive.ProgramFile));
                Assert.Equal(before, Snapshot(m));
            }
        }

        /// <summary>
        /// A servo program with the line starting with the given text left out.
        /// </summary>
        private static string WriteProgramWithout(VixCore vixCore, string prefix)
        {
            string path = Path.GetTempFileName();
            // Filters by prefix, so every line starting with the text is dropped.
            File.WriteAllLines(path, vixCore.COM_GetProgramLines().Where(l => !l.StartsWith(prefix)).ToArray());
            return path;
        }

        [Theory]
        [InlineData("MOTOR(", 1)]
        [InlineData("GOTO(START)", 2)]
        [InlineData("HOME1(", 3)]
        [InlineData("LIMITS(", 4)]
        [InlineData("GAINS(", 5)]
        public void AMissingSectionGivesItsErrorCodeAndLeavesTheModel(string section, int errorcode)
        {
            VixCore vixCore = UI.NewCore(1);
            string before = Snapshot(vixCore.DriveModel);
            CImportFromProgram imp = new CImportFromProgram(vixCore, WriteProgramWithout(vixCore, section));

            // The import reports failure with the section's code and, as the snapshot shows,
            // writes nothing into the model.
            Assert.False(imp.InterpretProgram());
            Assert.Equal(errorcode, imp.ErrorCode);
            Assert.Equal(before, Snapshot(vixCore.DriveModel));
        }

        [Fact]
        public void ImportShowsTheErrorOfAFailedOrTruncatedFile()
        {
            VixCore vixCore = UI.NewCore(1);
            string message = null;
            UI.WhenMessageClose(text => message = text);
            Assert.False(vixCore.APP_ImportProgram(WriteProgramWithout(vixCore, "LIMITS(")));
            Assert.Contains("The program has no LIMITS line with 4 fields.", message);

            string path = Path.GetTempFileName();
            // Lines before START:, less the last two, make a file that fails for another reason
            // than a missing section; the motion mode stays 1.
            string[] lines = vixCore.COM_GetProgramLines().TakeWhile(l => l != "START:").ToArray();
            File.WriteAllLines(path, lines.Take(lines.Length - 2).ToArray());
            UI.WhenMessageClose(text => message = text);
            Assert.False(vixCore.APP_ImportProgram(path));
            Assert.DoesNotContain("The program has no", message);
            Assert.Equal(1, vixCore.DriveModel.CFG_MotionModeID);
        }

        [Fact]
        public void MotorFieldsThatDoNotParseKeepTheirDefaults()
        {
            VixCore vixCore = UI.NewCore(1);
            string path = Path.GetTempFileName();
            // The third to fifth MOTOR fields are not numbers; the import still succeeds, and
            // values 101 and 102 keep 1000 and 3000.
            File.WriteAllLines(path, vixCore.COM_GetProgramLines()
                .Select(l => l.StartsWith("MOTOR(") ? "MOTOR(1,0,x,y,z,5,4000,1000)" : l).ToArray());

            Assert.True(vixCore.APP_ImportProgram(path));
            Assert.Equal("1000", vixCore.DriveModel.CFG_GetVarValueStr(101));
            Assert.Equal("3000", vixCore.DriveModel.CFG_GetVarValueStr(102));
        }
    }
}
