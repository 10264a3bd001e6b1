using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace JalveNix.Tests
{
    /// <summary>
    /// The gauge stand-ins (stubs/gauge) on loopback ports, and the Bluetooth devices that lead
    /// to them: a thickness and a climate gauge with PIN 1234, a thickness gauge whose port
    /// nobody listens on, and a device whose port a test plays itself.
    /// </summary>
    static class GaugeStandIns
    {
        public const string Address456 = "00A0F0000456";
        public const string Address319 = "00A0F0000319";
        public const string AddressGone = "00A0F0000999";
        public const string AddressPlayed = "00A0F0000777";
        public static readonly int PortPlayed;
        public static readonly Process Gauge456;
        public static readonly Process Gauge319;

        static GaugeStandIns()
        {
            int[] ports = FreePorts(4);
            int port456 = ports[0], port319 = ports[1], portGone = ports[2];
            PortPlayed = ports[3];
            Environment.SetEnvironmentVariable("JALVENIX_BT_DEVICES",
                "Galtadex 456 Test," + Address456 + ",1234," + port456 +
                ";Galtadex 319 Test," + Address319 + ",1234," + port319 +
                ";Galtadex 456 Gone," + AddressGone + ",1234," + portGone +
                ";Phone,001122334455,0000," + portGone +
                ";Played," + AddressPlayed + ",1234," + PortPlayed);
            Gauge456 = Start("456", port456, "gauge456.txt");
            Gauge319 = Start("319", port319, "gauge319.txt");
            AppDomain.CurrentDomain.DomainUnload += delegate { Stop(); };
            AppDomain.CurrentDomain.ProcessExit += delegate { Stop(); };
        }

        /// <summary>Sets the devices up before the Bluetooth stand-in first reads them.</summary>
        public static void Touch()
        {
        }

        static void Stop()
        {
            foreach (Process p in new Process[] { Gauge456, Gauge319 })
                if (p != null && !p.HasExited)
                    p.Kill();
        }

        /// <summary>Distinct ports free on loopback: each is held until all are chosen.</summary>
        static int[] FreePorts(int count)
        {
            TcpListener[] listeners = new TcpListener[count];
            int[] ports = new int[count];
            for (int i = 0; i < count; i++)
            {
                listeners[i] = new TcpListener(IPAddress.Loopback, 0);
                listeners[i].Start();
                ports[i] = ((IPEndPoint)listeners[i].LocalEndpoint).Port;
            }
            foreach (TcpListener l in listeners)
                l.Stop();
            return ports;
        }

        static Process Start(string type, int port, string dataFile)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            ProcessStartInfo info = new ProcessStartInfo("mono", string.Format("\"{0}\" {1} {2} \"{3}\"",
                Path.Combine(folder, "Gauge.exe"), type, port, Path.Combine(folder, dataFile)));
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            Process p = Process.Start(info);
            p.StandardOutput.ReadLine();
            System.Threading.Thread reader = new System.Threading.Thread(delegate()
            {
                string line;
                while ((line = p.StandardOutput.ReadLine()) != null)
                    if (line == "Connected." || line == "Disconnected.")
                        lock (connected)
                            connected[p] = line == "Connected.";
            });
            reader.IsBackground = true;
            reader.Start();
            return p;
        }

        static readonly System.Collections.Generic.Dictionary<Process, bool> connected = new System.Collections.Generic.Dictionary<Process, bool>();

        /// <summary>
        /// A reading taken on the thickness gauge, as typed to the stand-in once it has taken the
        /// program's link (a person types after seeing the gauge connected).
        /// </summary>
        public static void TakeReading(string line)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (true)
            {
                lock (connected)
                    if (connected.ContainsKey(Gauge456) && connected[Gauge456])
                        break;
                if (DateTime.Now > end)
                    throw new TimeoutException("the gauge stand-in has no link");
                System.Threading.Thread.Sleep(20);
            }
            Gauge456.StandardInput.WriteLine(line);
            Gauge456.StandardInput.Flush();
        }
    }
}
