using System;
using System.Configuration;
using System.Windows.Forms;

namespace WelneZa
{
    static class Program
    {
        /// <summary>
        /// The drive port comes from the setting "Port" in the app config; a first command-line
        /// argument overrides it (a serial port name such as COM1, or HOST:PORT).
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            string port = args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["Port"];
            Application.Run(new FrmMain(new VixCore(port)));
        }
    }
}
