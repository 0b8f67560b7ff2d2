/*
 * Runs the DriveStandIn.exe program under mono on a loopback port and drives the teach-in and
 * online parts of a VixCore against it through their dialogs. DriveStandInProcess starts the
 * process, waits for its listening line, and removes the process and its program file on Dispose.
 * The tests register UI.WhenOpen handlers before the call that opens a dialog and act inside them.
 * They wait with Until, which pumps messages so polling goes on while a condition is awaited.
 * Message boxes are caught and answered by WithMessage.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace WelneZa.Tests
{
    /// <summary>
    /// The stand-in drive (DriveStandIn.exe next to the test dll) on a free loopback port.
    /// </summary>
    public sealed class DriveStandInProcess : IDisposable
    {
        private readonly Process process;

        public string Port { get; private set; }
        public string ProgramFile { get; private set; }

        /// <summary>
        /// travel becomes the process's third argument: jogging past ±travel steps makes it stop
        /// and report a fault, which the last test uses with 2000.
        /// </summary>
        public DriveStandInProcess(int travel = 200000)
        {
            int port = FreePort();
            Port = "127.0.0.1:" + port;
            // A fresh GUID per instance keeps the program files of separate runs apart.
            ProgramFile = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N") + ".prg");
            // The test runner may shadow-copy the test dll; the stand-in stays in the build folder.
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DriveStandIn.exe");

            // Quoting the paths keeps spaces intact; invariant culture formats travel the way the
            // process parses it.
            ProcessStartInfo psi = new ProcessStartInfo("mono", string.Format(CultureInfo.InvariantCulture,
                "\"{0}\" {1} \"{2}\" {3}", exe, port, ProgramFile, travel));
            psi.UseShellExecute = false;
            // Standard output is redirected to spot the listening line.
            psi.RedirectStandardOutput = true;
            process = Process.Start(psi);

            // ReadLine blocks, so the lines are read on a task that the wait below can time out.
            // The task returns false if output ends before the listening line, as when the process
            // quits.
            Task<bool> ready = Task.Run(() =>
            {
                string line;
                while ((line = process.StandardOutput.ReadLine()) != null)
                    if (line.StartsWith("listening", StringComparison.Ordinal))
                        return true;
                return false;
            });
            // On failure Dispose ends the process and deletes the file before the exception is
            // thrown.
            if (!ready.Wait(20000) || !ready.Result)
            {
                Dispose();
                throw new InvalidOperationException("The stand-in drive did not start: " + exe);
            }
        }

        /// <summary>
        /// A loopback port nothing listens on (at the moment).
        /// </summary>
        public static int FreePort()
        {
            // Port 0 lets the system choose a free port; stopping the listener leaves it unused
            // for the caller.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            try
            {
                // Kill throws InvalidOperationException when the process has already exited; that
                // is ignored so disposal and file deletion still follow.
                if (!process.HasExited)
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
            }
            catch (InvalidOperationException)
            {
            }
            process.Dispose();
            // File.Delete does not throw when no program was ever written.
            File.Delete(ProgramFile);
        }
    }

    public class DriveLinkTests
    {
        [Fact]
        public void TeachInFromTheRowEditorHomesJogsAndStoresTheAcceptedPosition()
        {
            using (DriveStandInProcess drive = new DriveStandInProcess())
            {
                VixCore vixCore = UI.NewCore(1, drive.Port);
                string jogged = null, homed = null, box = null;
                // Both start opposite to the expected result, so a handler that never runs fails
                // the checks.
                bool acceptBeforeHoming = true, requiredLabelAfterHoming = true;
                // NaN fails accepted > 0 if Accept is never reached.
                double accepted = double.NaN;

                // The editor's handler registers the teach-in handler and then clicks Teach-in, so
                // the whole teach-in runs inside that click.
                UI.WhenOpen<dlgEditMovement>(ed =>
                {
                    UI.WhenOpen<dlgTeachIn>(t =>
                    {
                        t.tbSpeed.Value = 5;
                        Hold(t.btnJogPlus, 500);
                        // Waits until the drive stands and the label shows its last position
                        // before reading it.
                        Until(() => Mm(t.lblPosition.Text) > 0 && Settled(vixCore, t));
                        jogged = t.lblPosition.Text;
                        // Before homing, Accept is expected to be disabled.
                        acceptBeforeHoming = t.btnAcceptPosition.Enabled;

                        // Held for 1500 ms, longer than the 1.0 s homing move of the drive
                        // process.
                        Hold(t.btnHoming, 1500);
                        Until(() => !vixCore.DriveModel.ONLINE_HomingRequired && Settled(vixCore, t));
                        homed = t.lblPosition.Text;
                        requiredLabelAfterHoming = t.lblHomingRequired.Visible;

                        Hold(t.btnJogPlus, 300);
                        // After homing, a new jog must leave Accept enabled.
                        Until(() => t.PositionMM > 0 && Settled(vixCore, t) && t.btnAcceptPosition.Enabled);
                        accepted = t.PositionMM;
                        t.btnAcceptPosition.PerformClick();
                        if (t.Visible)
                            t.Close();   // Accept was disabled: fail below, do not hang
                    });
                    ed.btnTeachIn.PerformClick();
                    // The editor's position box now holds the taught value.
                    box = ed.edtPosition.Text;
                    ed.edtVelocity.Text = ed.edtAcceleration.Text = ed.edtDeceleration.Text = "100";
                    ed.btnOK.PerformClick();
                    if (ed.Visible)
                        ed.Close();
                });
                // Opens the row editor for row 1, which runs the handlers above.
                vixCore.WIZ_EditPosTab(1);

                Assert.True(Mm(jogged) > 0, "jogged label: " + jogged);
                Assert.False(acceptBeforeHoming);
                Assert.Equal(0.0.ToString("F1"), homed);
                Assert.False(requiredLabelAfterHoming);
                Assert.False(vixCore.DriveModel.ONLINE_HomingRequired);
                Assert.True(accepted > 0, "accepted: " + accepted);
                Assert.Equal(accepted.ToString("F1"), box);
                // The row stores micrometres: a box of 12.3 mm gives 12300.
                Assert.Equal((int)Math.Round(Mm(box) * 1000), vixCore.DriveModel.CFG_PosTab[1].PositionUM);
                // Closing the teach-in is expected to leave the core offline.
                Assert.False(vixCore.ONLINE_IsOnline);
            }
        }

        [Fact]
        public void OnlineNodeShowsTheDriveAndLeavingDriveSetupAsksToGoOffline()
        {
            using (DriveStandInProcess drive = new DriveStandInProcess())
            {
                VixCore vixCore = UI.NewCore(1, drive.Port);
                FrmDeviceSettings settings = vixCore.frmDeviceSettings;
                ucOnline pnl = vixCore.pnlOnline;
                using (FrmMain frm = new FrmMain(vixCore))
                {
                    try
                    {
                        frm.Show();
                        // Node 11 is Online; selecting it goes online.
                        settings.treeProject.SelectedNode = settings.GUI_FindTreeNode(11);
                        Assert.True(vixCore.ONLINE_IsOnline);
                        Assert.True(pnl.Visible);
                        Assert.Equal(new[] { drive.Port, "Online", "no", "no", 0.0.ToString("F1") },
                            new[] { pnl.lblPort.Text, pnl.lblStatus.Text, pnl.lblHoming.Text, pnl.lblFault.Text, pnl.lblPosition.Text });

                        vixCore.DriveModel.CFG_TeachInSpeed = 5;
                        // Starts a plus jog at speed 5; the panel must follow the drive's position
                        // and running state.
                        vixCore.ONLINE_SetCmd((int)vixCommand.go_plus);
                        bool follows = Until(() => Mm(pnl.lblPosition.Text) > 0 && pnl.lblRunning.Text == "yes");
                        // Stop comes before the assertion so a failed check does not leave the
                        // drive jogging.
                        vixCore.ONLINE_SetCmd((int)vixCommand.stop);
                        Assert.True(follows, "panel position: " + pnl.lblPosition.Text);

                        // Answering No keeps the core online and Drive Setup shown; answering Yes
                        // goes offline and hides it.
                        string question = Leave(frm.mnuMovement.PerformClick, "No");
                        Assert.Contains(vixCore.DB_GetGuiStr(3020), question);
                        Assert.True(vixCore.ONLINE_IsOnline);
                        Assert.True(settings.Visible);

                        question = Leave(frm.mnuMovement.PerformClick, "Yes");
                        Assert.Contains(vixCore.DB_GetGuiStr(3020), question);
                        Assert.False(vixCore.ONLINE_IsOnline);
                        Assert.False(settings.Visible);
                    }
                    finally
                    {
                        vixCore.ONLINE_GoOffline();   // closing the window must not ask
                    }
                }
            }
        }

        [Fact]
        public void OnlineNodeWithNoDriveAtThePortSaysSoAndStaysOffline()
        {
            // A free port with no listener gives a drive that never answers.
            VixCore vixCore = UI.NewCore(1, "127.0.0.1:" + DriveStandInProcess.FreePort());
            using (FrmMain frm = new FrmMain(vixCore))
            {
                frm.Show();
                vixCore.frmDeviceSettings.treeProject.SelectedNode = vixCore.frmDeviceSettings.GUI_FindTreeNode(11);

                Assert.False(vixCore.ONLINE_IsOnline);
                Assert.Equal("No drive answers at the port.", vixCore.pnlOnline.lblStatus.Text);
                Assert.Equal("Go online", vixCore.pnlOnline.btnOnline.Text);
            }
        }

        [Fact]
        public void AFaultWhileJoggingStopsTheTeachInAndTheNextTeachInResetsTheDrive()
        {
            // A travel of 2000 steps lets a jog soon pass the limit, so the drive faults.
            using (DriveStandInProcess drive = new DriveStandInProcess(2000))
            {
                VixCore vixCore = UI.NewCore(1, drive.Port);
                vixCore.DriveModel.ONLINE_HomingRequired = false;   // homed in an earlier teach-in
                double mm = 0;
                bool result = true;

                UI.WhenOpen<dlgTeachIn>(t =>
                {
                    t.tbSpeed.Value = 5;
                    // Pressed without a release: the jog runs on until the fault ends the
                    // teach-in.
                    UI.MouseDown(t.btnJogPlus);
                    // The dialog should close by itself; otherwise it is closed here so the test
                    // does not hang.
                    if (!Until(() => !t.Visible))
                        t.Close();
                });
                string message = WithMessage(() => result = vixCore.ONLINE_TeachIn(out mm), f => f.Close());

                Assert.False(result);
                Assert.Contains("Teach-in stopped: ", message);
                // The fault makes homing required again and marks the teach-in error.
                Assert.True(vixCore.DriveModel.ONLINE_HomingRequired);
                Assert.True(vixCore.ONLINE_TeachInError);

                // Teach-in again: the drive still reports the fault until it is reset.
                bool stillOpen = false, errorAfterPolls = true;
                UI.WhenOpen<dlgTeachIn>(t =>
                {
                    // 800 ms of pumping lets status polls run before the dialog and the error
                    // state are read.
                    UI.Pump(800);
                    stillOpen = t.Visible;
                    errorAfterPolls = vixCore.ONLINE_TeachInError || vixCore.ONLINE_StatusIsFault;
                    if (t.Visible)
                        t.Close();
                });
                // No message box is expected this time.
                Assert.Null(WithMessage(() => vixCore.ONLINE_TeachIn(out mm), f => f.Close()));
                Assert.True(stillOpen);
                Assert.False(errorAfterPolls);
            }
        }

        /// <summary>
        /// Keeps the loop turning until the condition holds (true) or 5 s passed (false).
        /// </summary>
        private static bool Until(Func<bool> condition)
        {
            // Pumps in 20 ms steps so queued messages keep being handled while waiting.
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                UI.Pump(20);
            }
            return true;
        }

        /// <summary>
        /// The drive stands and the dialog shows the position the drive reported last.
        /// </summary>
        private static bool Settled(VixCore vixCore, dlgTeachIn t)
        {
            // The drive's PT reply, converted to mm by the model, must equal the dialog's
            // PositionMM.
            return !vixCore.DriveModel.Device.ONLINE_StatusIsRunningProgram && vixCore.ONLINE_PT.Length > 0
                && t.PositionMM == vixCore.DriveModel.CVT_PT_ToSmmDBL(vixCore.ONLINE_PT);
        }

        private static void Hold(Control button, int ms)
        {
            UI.MouseDown(button);
            UI.Pump(ms);
            UI.MouseUp(button);
        }

        private static double Mm(string text)
        {
            double d;
            // Labels are parsed in the current culture, the same culture the F1 checks format
            // with. Text that cannot be parsed gives NaN, which fails every > 0 check.
            return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out d) ? d : double.NaN;
        }

        /// <summary>
        /// Runs the action and answers a message box it shows; returns the box's text (null: none).
        /// </summary>
        private static string WithMessage(Action act, Action<Form> answer)
        {
            string text = null;
            bool armed = true;   // a box that comes later is not this one's
            UI.WhenMessage((f, t) =>
            {
                if (armed)
                {
                    text = t;
                    answer(f);
                }
            });
            act();
            armed = false;
            return text;
        }

        /// <summary>
        /// Leaves Drive Setup by the action; returns the question asked, answered with the button.
        /// </summary>
        private static string Leave(Action act, string button)
        {
            string question = WithMessage(act,
                f => f.Controls.OfType<Button>().Single(b => b.Text.Replace("&", "") == button).PerformClick());
            // Lets the menu action finish before the caller checks the result.
            UI.Pump(200);
            return question;
        }
    }
}
