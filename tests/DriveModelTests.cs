/*
 * Checks the drive model without any form: unit conversions at a known steps-per-mm ratio, what
 * CFG_ResetAll clears and keeps, and value data read from the data file together with the current
 * setting. Each test starts from UI.NewCore, which reads the device table and sets the types
 * first.
 */
using System;
using Xunit;

namespace WelneZa.Tests
{
    public class DriveModelTests
    {
        [Fact]
        public void StepsAndMotorRevolutionsConvertBackToTheSameWholeValues()
        {
            CDriveModel m = UI.NewCore(1).DriveModel;
            m.ACTUATOR_SetNewType(2);   // 10 mm lead
            m.GEAR_SetNewType(3);       // 5:1, 4000 steps/rev: 2000 steps a mm

            // At 2000 steps a mm, 24690 steps are 12.345 mm, expected as 12345, and -3000 steps
            // are -1.5 mm.
            Assert.Equal(12345, m.CVT_PT_ToSum("24690"));
            Assert.Equal(-1.5, m.CVT_PT_ToSmmDBL("-3000"));
            Assert.Equal(24690, m.CVT_UMToPT(12345));
            // The int cast truncates, so a round trip that lands even slightly below v fails.
            for (int v = 1; v <= 2000; v++)
                Assert.Equal(v, (int)m.CVT_VdToVmm(m.CVT_VmmToVd(v)));
        }

        [Fact]
        public void TypesLoadTheirValuesAndResetKeepsTheController()
        {
            CDriveModel m = UI.NewCore(2).DriveModel;
            m.HOMINGMODE_SetNewType(2);
            Assert.Equal(-1, m.CFG_HomingInvert);
            m.CFG_PosTab[3].VelocityMM = 50;
            m.SEQTAB_SetMode(2, 1);

            // Device ID 4 and the servo flag come from NewCore's table read and must survive the
            // reset, while types, tables and values return to their defaults.
            m.CFG_ResetAll();

            Assert.Equal(4, m.Device.ID);
            Assert.True(m.Device.IsServo);
            Assert.Equal(0, m.CFG_MotionModeID);
            Assert.Equal(0, m.CFG_PosTab[3].VelocityMM);
            Assert.Equal(0, m.SEQTAB_GetMode(2));
            Assert.Equal(1, m.CFG_HomingInvert);
            Assert.Equal("500", m.CFG_GetVarValueStr(403));
        }

        [Fact]
        public void ValueDataComesFromTheDataFileWithTheCurrentValue()
        {
            CDriveModel m = UI.NewCore(1).DriveModel;
            m.CFG_DefaultVelocity = 150;

            CVarData vd = m.CFG_GetVarDataFromDB(601);
            Assert.Equal("150", vd.OldValue);
            Assert.Equal("mm/s", m.CFG_GetVarUnitStr(601));
            Assert.False(vd.ValidRangeOK("10001"));
            Assert.False(m.CFG_GetVarDataFromDB(902).ValidRangeOK("abc"));   // range 0..3000
            Assert.True(m.CFG_GetVarDataFromDB(803).DataTypeIsBool);
            Assert.Throws<FormatException>(() => m.USERUNIT_MM_SetValueStr("ten"));
        }
    }
}
