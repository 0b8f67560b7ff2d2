using System.Windows.Forms;

namespace WelneZa
{
    public partial class VixCore
    {
        public void WIZ_SelectController() { }
        public void WIZ_SelectActuator() { }
        public void WIZ_SelectGear() { }
        public void WIZ_SelectMotor() { }
        public void WIZ_SelectMotionMode() { }
        public void WIZ_SelectSwitchMode() { }
        public void WIZ_SelectHomingMode() { }
        public void WIZ_EditSettings(TreeView tree) { }
        public void WIZ_EditSettings(TreeView tree, KeyEventArgs e) { }
        public void WIZ_EditPosTab(int i) { }
        public void WIZ_EditSeqTab(int sequence, int i) { }
        public void WIZ_EditPneumatikTab(int i) { }
    }
}
