using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The forms share one display and Application.OpenForms: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelneZa.Tests
{
    /// <summary>
    /// Answers the program's modal dialogs from the test: a Forms timer on the test's thread runs
    /// inside the dialog's own message loop and acts on the dialog once it is shown.
    /// </summary>
    static class UI
    {
        public static void WhenOpen<T>(Action<T> act) where T : Form
        {
            WhenOpen(f => f is T, f => act((T)f));
        }

        /// <summary>
        /// Acts on the next message box with its text; the action closes it.
        /// </summary>
        public static void WhenMessage(Action<Form, string> act)
        {
            WhenOpen(f => f.GetType().Name == "MessageBoxForm", f => act(f, MessageText(f)));
        }

        public static void WhenMessageClose(Action<string> act)
        {
            WhenMessage((f, text) => { act(text); f.Close(); });
        }

        private static void WhenOpen(Func<Form, bool> match, Action<Form> act)
        {
            Timer t = new Timer();
            t.Interval = 50;
            t.Tick += (s, e) =>
            {
                Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Visible && match(x));
                if (f == null)
                    return;
                t.Stop();
                t.Dispose();
                act(f);
            };
            t.Start();
        }

        private static string MessageText(Form f)
        {
            return string.Join("|", f.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(x => x.FieldType == typeof(string)).Select(x => x.GetValue(f) as string));
        }

        /// <summary>
        /// Keeps the message loop turning for the given time.
        /// </summary>
        public static void Pump(int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        public static void MouseDown(Control c) { Mouse(c, "OnMouseDown"); }
        public static void MouseUp(Control c) { Mouse(c, "OnMouseUp"); }

        private static void Mouse(Control c, string name)
        {
            typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
        }

        /// <summary>
        /// A configured axis: servo controller, 5 mm spindle, direct drive, servo motor, the given
        /// motion and switch mode, homing at the negative end.
        /// </summary>
        public static VixCore NewCore(int motionmode, string port = "COM1")
        {
            VixCore vixCore = new VixCore(port);
            CDriveModel m = vixCore.DriveModel;
            m.Device.DB_RdVixDatafromTable(4);
            m.ACTUATOR_SetNewType(1);
            m.GEAR_SetNewType(1);
            m.MOTOR_SetNewType(1);
            m.MOTIONMODE_SetNewType(motionmode);
            m.SWITCHMODE_SetNewType(1);
            m.HOMINGMODE_SetNewType(1);
            return vixCore;
        }
    }
}
