// The drive link. ONLINE_Port "HOST:PORT" opens a TCP connection (a serial device server or the
// stand-in drive), any other text a serial port (9600 8N1). Text lines, ASCII, each ends with "\n";
// one command, one reply line (timeout 1 s):
//   ST            -> ST <ok> <running> <homing> <fault>   (each 0 or 1)
//   PT            -> PT <position>   (whole steps)
//   J+ <speed>    -> OK | ERR FAULT | ERR HOMING   (jog + at <speed> steps/s)
//   J- <speed>    -> OK | ERR FAULT | ERR HOMING   (jog - at <speed> steps/s)
//   S             -> OK   (stop jog, or abort homing where the axis stands)
//   H <speed>     -> OK | ERR FAULT   (homing to 0)
//   R             -> OK   (reset fault)
//   PRG           -> OK   (start receiving a program)
//   L <text>      -> OK | ERR   (one program line)
//   PRGEND        -> OK <lines> | ERR   (end of the program, the drive stores it)
//   anything else -> ERR

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;

namespace WelneZa
{
    /// <summary>
    /// The drive link: going online and offline, the status poll, the jog and homing commands, the
    /// teach-in and the program transfer. Everything runs on the GUI thread; a command waits for its
    /// reply line, so commands and the poll never overlap.
    /// </summary>
    public partial class VixCore
    {
        public string ONLINE_Port;
        /// <summary>
        /// The last position the drive reported, in whole steps as text (empty before the first one).
        /// </summary>
        public string ONLINE_PT = string.Empty;
        /// <summary>
        /// 1 from the homing command until the drive reports that it is not homing, else 0.
        /// </summary>
        public int ONLINE_HomingState;
        /// <summary>
        /// Set when the drive reports a fault; cleared only when a teach-in starts.
        /// </summary>
        public bool ONLINE_TeachInError;
        /// <summary>
        /// The fault bit of the last status reply.
        /// </summary>
        public bool ONLINE_StatusIsFault;

        private const int ONLINE_TimeoutMs = 1000;
        private const int ONLINE_PollMs = 200;

        private TcpClient onlineTcp;
        private StreamReader onlineReader;
        private StreamWriter onlineWriter;
        private SerialPort onlineSerial;
        private Timer onlinePollTimer;

        public bool ONLINE_IsOnline
        {
            get { return onlineTcp != null || onlineSerial != null; }
        }

        #region link
        /// <summary>
        /// Opens the link and checks with ST that a drive answers; then the poll runs. On failure
        /// the link is closed and false returned (no message: the caller shows ERR_NoDrive).
        /// </summary>
        public bool ONLINE_GoOnline()
        {
            if (ONLINE_IsOnline)
                return true;

            if (!ONLINE_OpenLink())
            {
                ONLINE_CloseLink();
                return false;
            }

            string reply = ONLINE_Transact("ST");
            if (reply == null || !reply.StartsWith("ST ", StringComparison.Ordinal))
            {
                ONLINE_GoOffline();
                return false;
            }

            if (onlinePollTimer == null)
            {
                onlinePollTimer = new Timer();
                onlinePollTimer.Interval = ONLINE_PollMs;
                onlinePollTimer.Tick += new EventHandler(ONLINE_PollTimer_Tick);
            }
            ONLINE_Poll();
            if (!ONLINE_IsOnline)
                return false;
            onlinePollTimer.Enabled = true;
            return true;
        }

        /// <summary>
        /// Stops the poll and closes the link. It sends nothing: callers that want the axis to
        /// stop send stop first.
        /// </summary>
        public void ONLINE_GoOffline()
        {
            if (onlinePollTimer != null)
                onlinePollTimer.Enabled = false;
            ONLINE_CloseLink();
            DriveModel.Device.ONLINE_StatusIsOK = false;
            DriveModel.Device.ONLINE_StatusIsRunningProgram = false;
            DriveModel.Device.ONLINE_StatusIsHoming = false;
            ONLINE_StatusIsFault = false;
            ONLINE_HomingState = 0;
        }

        private bool ONLINE_OpenLink()
        {
            string port = ONLINE_Port;
            try
            {
                int colon = port.LastIndexOf(':');
                if (colon >= 0)
                {
                    onlineTcp = new TcpClient();
                    IAsyncResult ar = onlineTcp.BeginConnect(port.Substring(0, colon), int.Parse(port.Substring(colon + 1)), null, null);
                    if (!ar.AsyncWaitHandle.WaitOne(ONLINE_TimeoutMs))
                        return false;
                    onlineTcp.EndConnect(ar);
                    onlineTcp.NoDelay = true;
                    onlineTcp.ReceiveTimeout = ONLINE_TimeoutMs;
                    onlineTcp.SendTimeout = ONLINE_TimeoutMs;

                    NetworkStream stream = onlineTcp.GetStream();
                    stream.ReadTimeout = ONLINE_TimeoutMs;
                    stream.WriteTimeout = ONLINE_TimeoutMs;
                    Encoding ascii = new ASCIIEncoding();
                    onlineReader = new StreamReader(stream, ascii, false);
                    onlineWriter = new StreamWriter(stream, ascii);
                    onlineWriter.NewLine = "\n";
                    onlineWriter.AutoFlush = true;
                }
                else
                {
                    onlineSerial = new SerialPort(port, 9600, Parity.None, 8, StopBits.One);
                    onlineSerial.NewLine = "\n";
                    onlineSerial.Encoding = new ASCIIEncoding();
                    onlineSerial.ReadTimeout = ONLINE_TimeoutMs;
                    onlineSerial.WriteTimeout = ONLINE_TimeoutMs;
                    onlineSerial.Open();
                    onlineSerial.DiscardInBuffer();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void ONLINE_CloseLink()
        {
            try
            {
                // The flush of a broken connection fails; the link is gone either way.
                if (onlineWriter != null)
                    onlineWriter.Dispose();
            }
            catch (Exception)
            {
            }
            try
            {
                if (onlineReader != null)
                    onlineReader.Dispose();
                if (onlineTcp != null)
                    onlineTcp.Close();
                if (onlineSerial != null)
                    onlineSerial.Close();
            }
            catch (Exception)
            {
            }
            onlineWriter = null;
            onlineReader = null;
            onlineTcp = null;
            onlineSerial = null;
        }

        /// <summary>
        /// Sends one command line and returns the reply line, or null when offline. A failure or
        /// timeout takes the link offline and returns null.
        /// </summary>
        private string ONLINE_Transact(string cmd)
        {
            if (!ONLINE_IsOnline)
                return null;

            try
            {
                string reply;
                if (onlineSerial != null)
                {
                    onlineSerial.WriteLine(cmd);
                    reply = onlineSerial.ReadLine();
                }
                else
                {
                    onlineWriter.WriteLine(cmd);
                    reply = onlineReader.ReadLine();
                }
                if (reply == null)
                    throw new IOException("The drive closed the link.");
                return reply.Trim();
            }
            catch (Exception)
            {
                ONLINE_GoOffline();
                return null;
            }
        }

        /// <summary>
        /// True when the command got the reply "OK".
        /// </summary>
        private bool ONLINE_SendOK(string cmd)
        {
            return ONLINE_Transact(cmd) == "OK";
        }
        #endregion

        #region poll
        private void ONLINE_PollTimer_Tick(object sender, EventArgs e)
        {
            if (!ONLINE_IsOnline)
            {
                onlinePollTimer.Enabled = false;
                return;
            }
            ONLINE_Poll();
        }

        /// <summary>
        /// Reads the status, then the position (in this order: once homing is reported done, the
        /// position read after it is the final one).
        /// </summary>
        private void ONLINE_Poll()
        {
            string reply = ONLINE_Transact("ST");
            if (reply == null)
                return;   // offline now

            string[] f = reply.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (f.Length == 5 && f[0] == "ST")
            {
                DriveModel.Device.ONLINE_StatusIsOK = f[1] == "1";
                DriveModel.Device.ONLINE_StatusIsRunningProgram = f[2] == "1";
                DriveModel.Device.ONLINE_StatusIsHoming = f[3] == "1";
                ONLINE_StatusIsFault = f[4] == "1";
                if (ONLINE_StatusIsFault)
                    ONLINE_TeachInError = true;
                if (!DriveModel.Device.ONLINE_StatusIsHoming)
                    ONLINE_HomingState = 0;
            }
            else
            {
                DriveModel.Device.ONLINE_StatusIsOK = false;
            }

            reply = ONLINE_Transact("PT");
            if (reply == null)
                return;
            f = reply.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            long pt;
            if (f.Length == 2 && f[0] == "PT" && long.TryParse(f[1], NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out pt))
                ONLINE_PT = pt.ToString(CultureInfo.InvariantCulture);
        }
        #endregion

        #region commands
        /// <summary>
        /// Steps/s for a speed in whole mm/s.
        /// </summary>
        private string ONLINE_SpeedStr(int mmPerS)
        {
            return DriveModel.CVT_UMToPT(mmPerS * 1000).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sends a vixCommand to the drive; does nothing while offline.
        /// </summary>
        public void ONLINE_SetCmd(int cmd)
        {
            if (!ONLINE_IsOnline)
                return;

            switch ((vixCommand)cmd)
            {
                case vixCommand.stop:
                    ONLINE_Transact("S");
                    break;
                case vixCommand.go_minus:
                    ONLINE_Transact("J- " + ONLINE_SpeedStr(DriveModel.CFG_TeachInSpeed));
                    break;
                case vixCommand.go_plus:
                    ONLINE_Transact("J+ " + ONLINE_SpeedStr(DriveModel.CFG_TeachInSpeed));
                    break;
                case vixCommand.go_homing:
                    ONLINE_HomingState = 1;
                    ONLINE_Transact("H " + ONLINE_SpeedStr(DriveModel.CFG_HomingSpeed));
                    break;
                case vixCommand.reset:
                    ONLINE_Transact("R");
                    break;
            }
        }

        /// <summary>
        /// True when the user may leave the online window: offline, or the user agrees to stop the
        /// drive and go offline.
        /// </summary>
        public bool ONLINE_UserWantsToLeaveOnlineWindow()
        {
            if (!ONLINE_IsOnline)
                return true;

            if (MessageBox.Show(DB_GetGuiStr(3020), Application.ProductName, MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question) != DialogResult.Yes)
                return false;

            ONLINE_SetCmd((int)vixCommand.stop);
            ONLINE_GoOffline();
            return true;
        }

        /// <summary>
        /// Teach-in of a position: the dialog jogs and homes the axis. True with the position in mm
        /// when it was accepted.
        /// </summary>
        public bool ONLINE_TeachIn(out double positionMM)
        {
            positionMM = 0;

            bool wentOnline = !ONLINE_IsOnline;
            if (wentOnline && !ONLINE_GoOnline())
            {
                APP_ShowError((int)vixError.ERR_NoDrive);
                return false;
            }

            ONLINE_TeachInError = false;
            ONLINE_SetCmd((int)vixCommand.reset);

            bool ok;
            using (dlgTeachIn dlg = new dlgTeachIn(this))
            {
                ok = dlg.ShowDialog() == DialogResult.OK;
                if (ok)
                    positionMM = dlg.PositionMM;
            }

            // Whatever closed the dialog, the axis must not go on moving.
            ONLINE_SetCmd((int)vixCommand.stop);
            if (wentOnline)
                ONLINE_GoOffline();
            return ok;
        }

        /// <summary>
        /// Sends a motion program to the drive. Returns the line count the drive confirmed (0 when it
        /// did not take it), or -1 when no drive answers (no message: the caller shows it).
        /// </summary>
        public int ONLINE_SendProgram(IList<string> lines)
        {
            bool wentOnline = !ONLINE_IsOnline;
            if (wentOnline && !ONLINE_GoOnline())
                return -1;

            int count = 0;
            if (ONLINE_SendOK("PRG"))
            {
                bool allOK = true;
                foreach (string line in lines)
                {
                    if (!ONLINE_SendOK("L " + line))
                    {
                        allOK = false;
                        break;
                    }
                }

                // Without every line PRGEND is not sent, so the drive does not store a part.
                if (allOK)
                {
                    string reply = ONLINE_Transact("PRGEND");
                    int n;
                    if (reply != null && reply.StartsWith("OK ", StringComparison.Ordinal)
                        && int.TryParse(reply.Substring(3), NumberStyles.None, CultureInfo.InvariantCulture, out n))
                        count = n;
                }
            }

            if (wentOnline)
                ONLINE_GoOffline();
            return count;
        }
        #endregion
    }
}
