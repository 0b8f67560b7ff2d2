using System.Windows.Forms;

namespace WelneZa
{
    public class ucOnline : UserControl
    {
        private VixCore vixCore;
        public ucOnline(VixCore vixcore) { vixCore = vixcore; }
        public void GUI_BuildPanel() { }
    }
}
