// Stand-in for the drive controller: simulates the axis behind a TCP port so the
// program can be run and tested without a drive.
//
// Usage: DriveStandIn <port> <programfile> [travel]   (travel in steps, default 200000)
//
// Protocol (text lines, ASCII, each ends with "\n"; one reply line per command):
//   ST            -> ST <ok> <running> <homing> <fault>   (each 0 or 1)
//   PT            -> PT <position>   (whole steps, rounded toward zero)
//   J+ <speed>    -> OK | ERR FAULT | ERR HOMING   (jog + at <speed> steps/s)
//   J- <speed>    -> OK | ERR FAULT | ERR HOMING   (jog - at <speed> steps/s)
//   S             -> OK   (stop jog, or abort homing where the axis stands)
//   H <speed>     -> OK | ERR FAULT   (homing: 1.0 s, linear move to 0)
//   R             -> OK   (reset fault, axis stands still)
//   PRG           -> OK   (start receiving a program)
//   L <text>      -> OK | ERR   (one program line; ERR without PRG)
//   PRGEND        -> OK <lines> | ERR   (writes the program file; ERR without PRG)
//   anything else -> ERR

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace WelneZa.Stubs
{
    internal static class Program
    {
        private const double HomingSeconds = 1.0;

        private static readonly object Sync = new object();
        private static readonly Stopwatch Clock = Stopwatch.StartNew();
        private static readonly Encoding Utf8 = new UTF8Encoding(false);

        private static string programFile;
        private static double travel = 200000;

        // Axis state, guarded by Sync.
        private static double position;
        private static double lastUpdate;
        private static int jogDirection;   // -1, 0 or +1
        private static double jogSpeed;
        private static bool homing;
        private static double homingStart;
        private static double homingFrom;
        private static bool fault;

        private static int Main(string[] args)
        {
            int port;
            if (args.Length < 2 || args.Length > 3 || !int.TryParse(args[0], out port) || port < 1 || port > 65535
                || (args.Length == 3 && !ParseSpeed(args[2], out travel)))
            {
                Console.Error.WriteLine("usage: DriveStandIn <port> <programfile> [travel]");
                return 2;
            }
            programFile = args[1];

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.Out.WriteLine("listening on 127.0.0.1:" + port);
            Console.Out.Flush();

            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Thread thread = new Thread(() => Serve(client));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        private static void Serve(TcpClient client)
        {
            List<string> program = null;   // non-null while a program is being received
            try
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                using (StreamReader reader = new StreamReader(stream, Utf8))
                using (StreamWriter writer = new StreamWriter(stream, Utf8))
                {
                    writer.NewLine = "\n";
                    writer.AutoFlush = true;
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        writer.WriteLine(Handle(line, ref program));
                    }
                }
            }
            catch (IOException)
            {
                // client went away
            }
        }

        private static string Handle(string line, ref List<string> program)
        {
            if (line == "L" || line.StartsWith("L ", StringComparison.Ordinal))
            {
                if (program == null) return "ERR";
                program.Add(line.Length > 2 ? line.Substring(2) : "");
                return "OK";
            }

            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string argument = space < 0 ? null : line.Substring(space + 1);

            bool takesSpeed = command == "J+" || command == "J-" || command == "H";
            double speed = 0;
            if (takesSpeed ? !ParseSpeed(argument, out speed) : argument != null)
            {
                return "ERR";
            }

            lock (Sync)
            {
                Advance();
                switch (command)
                {
                    case "ST":
                        return "ST 1 " + Bit(jogDirection != 0 || homing) + " " + Bit(homing) + " " + Bit(fault);
                    case "PT":
                        return "PT " + ((long)Math.Truncate(position)).ToString(CultureInfo.InvariantCulture);
                    case "J+":
                    case "J-":
                        if (fault) return "ERR FAULT";
                        if (homing) return "ERR HOMING";
                        jogDirection = command == "J+" ? 1 : -1;
                        jogSpeed = speed;
                        return "OK";
                    case "S":
                        jogDirection = 0;
                        homing = false;
                        return "OK";
                    case "H":
                        if (fault) return "ERR FAULT";
                        jogDirection = 0;
                        homing = true;
                        homingStart = lastUpdate;
                        homingFrom = position;
                        return "OK";
                    case "R":
                        fault = false;
                        jogDirection = 0;
                        homing = false;
                        return "OK";
                    case "PRG":
                        program = new List<string>();
                        return "OK";
                    case "PRGEND":
                        if (program == null) return "ERR";
                        List<string> lines = program;
                        program = null;
                        try
                        {
                            File.WriteAllText(programFile, lines.Count == 0 ? "" : string.Join("\n", lines) + "\n", Utf8);
                        }
                        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                        {
                            Console.Error.WriteLine("cannot write " + programFile + ": " + e.Message);
                            return "ERR";
                        }
                        return "OK " + lines.Count.ToString(CultureInfo.InvariantCulture);
                    default:
                        return "ERR";
                }
            }
        }

        // Brings the axis state up to the current time. Caller holds Sync.
        private static void Advance()
        {
            double now = Clock.Elapsed.TotalSeconds;
            double elapsed = now - lastUpdate;
            lastUpdate = now;

            if (jogDirection != 0)
            {
                position += jogDirection * jogSpeed * elapsed;
                if (position > travel || position < -travel)
                {
                    position = position > travel ? travel : -travel;
                    jogDirection = 0;
                    fault = true;
                }
            }
            else if (homing)
            {
                double t = (now - homingStart) / HomingSeconds;
                if (t >= 1.0)
                {
                    position = 0;
                    homing = false;
                }
                else
                {
                    position = homingFrom * (1.0 - t);
                }
            }
        }

        private static bool ParseSpeed(string text, out double speed)
        {
            speed = 0;
            return text != null
                && double.TryParse(text, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out speed)
                && speed > 0 && !double.IsInfinity(speed);
        }

        private static string Bit(bool value)
        {
            return value ? "1" : "0";
        }
    }
}
