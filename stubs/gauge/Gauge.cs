// Stand-in for a gauge: plays one thickness (456), profile (224) or climate (319) gauge on a
// loopback TCP port, which the Bluetooth stand-in connects the program to.
//   mono Gauge.exe <456|224|319> <port> [data file]
// Reading mode: for 456 and 224, each line typed on standard input ("value units side", e.g.
// "25.4 um M") goes out as a reading; for 319, each '?' is answered with the next "live" row of
// the data file. Batch mode ('*', then the A, B and C commands; EOS and EOC return to reading
// mode) serves the data file's batches. The data file's lines:
//   batch <name>                      starts a batch
//   probe <serial> <type>             (456, 224) probe serial (7 or more characters) and type
//   sides <side 0> <side 1>           (456, 224) two-character side names
//   limits <low> <high>               (456, 224) applied limits, in microns
//   reading <microns> [side1] [cancelled]
//   date <yyyy-MM-dd> <HH:mm>         (456, 224) a date record
//   recal <0|1>                       (456, 224) a recalibration of that side, after a date
//   probeserial <2 letters> <8 digits>  (456, 224) a probe change, after a date
//   limits <column> <low> <high>      (319) applied limits of one column
//   row <yyyy-MM-dd> <HH:mm:ss> <RH> <Ta> <Ts> <Td> <dT> <Tdb> <Twb> [invalid]
//   live <RH> <Ta> <Ts> <Td> <dT> <Tdb> <Twb>   (319) a row '?' answers
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GaugeStandIn
{
    class Batch
    {
        public string Name;
        public string Serial = "0000000000";
        public string ProbeType = "F";
        public string[] Sides = { "M ", "  " };
        public List<string> Fields = new List<string>();
        public int Readings;
        public string Limits456 = "";
        public double[] Low = new double[7];
        public double[] High = new double[7];
        public bool[] Applied = new bool[7];
    }

    class Gauge
    {
        const byte SOH = 0x01, ACK = 0x06, EOP = 0x17, EOT = 0x14, MDLM = 0x1C, EOS = 0x10, EOC = 0x1B;
        // The gauge keeps Ts before Ta, so its column g is the program's column Order[g].
        static readonly int[] Order = { 0, 2, 1, 3, 4, 5, 6 };
        const int FieldsPerPacket = 8;

        readonly string type;
        readonly List<Batch> batches = new List<Batch>();
        readonly List<double[]> live = new List<double[]>();
        int nextLive;
        readonly object sendLock = new object();
        NetworkStream stream;
        volatile bool batchMode;

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        Gauge(string type, string dataFile)
        {
            this.type = type;
            if (dataFile != null)
                Load(dataFile);
        }

        static void Main(string[] args)
        {
            if (args.Length < 2 || (args[0] != "456" && args[0] != "224" && args[0] != "319"))
            {
                Console.Error.WriteLine("usage: Gauge.exe <456|224|319> <port> [data file]");
                Environment.Exit(2);
            }
            Gauge gauge = new Gauge(args[0], args.Length > 2 ? args[2] : null);
            gauge.Run(int.Parse(args[1]));
        }

        void Run(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Gauge {0} listening on 127.0.0.1:{1}", type, port);
            Thread input = new Thread(ReadInput);
            input.IsBackground = true;
            input.Start();
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    Console.WriteLine("Connected.");
                    batchMode = false;
                    stream = client.GetStream();
                    try
                    {
                        Serve();
                    }
                    catch (IOException)
                    {
                    }
                    stream = null;
                    Console.WriteLine("Disconnected.");
                }
            }
        }

        /// <summary>Each typed line is a reading, sent while connected in reading mode.</summary>
        void ReadInput()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] p = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (p.Length == 0 || type == "319")
                    continue;
                double value;
                if (!double.TryParse(p[0], NumberStyles.Float, Inv, out value))
                {
                    Console.WriteLine("Type: value units side, e.g. 25.4 um M");
                    continue;
                }
                string units = p.Length > 1 ? p[1] : "um";
                string side = p.Length > 2 ? p[2] : "";
                string reading = value.ToString("0.00", Inv).PadLeft(8) + " " + units.PadRight(4) + " " + side.PadRight(2) + "\r\n";
                if (stream == null || batchMode)
                    Console.WriteLine("Not sent: no connection in reading mode.");
                else
                    Send(Encoding.ASCII.GetBytes(reading));
            }
        }

        void Send(byte[] data)
        {
            lock (sendLock)
            {
                NetworkStream s = stream;
                if (s != null)
                    s.Write(data, 0, data.Length);
            }
        }

        void SendByte(byte b)
        {
            Send(new byte[] { b });
        }

        void SendPacket(IList<string> fields)
        {
            Send(Encoding.ASCII.GetBytes((char)SOH + string.Join(((char)MDLM).ToString(), fields) + (char)EOP));
        }

        int ReadByte()
        {
            int b = stream.ReadByte();
            if (b < 0)
                throw new IOException("closed");
            return b;
        }

        void WaitForAck()
        {
            while (ReadByte() != ACK)
            {
            }
        }

        void Serve()
        {
            while (true)
            {
                int b = ReadByte();
                if (b == '*')
                {
                    batchMode = true;
                    SendPacket(new string[] { "E" + type, "1.00" });
                }
                else if (b == '?' && type == "319" && !batchMode)
                {
                    SendPacket(new string[] { LiveRow() });
                }
                else if (b == EOS || b == EOC)
                {
                    if (b == EOC)
                        batchMode = false;
                }
                else if (b == SOH && batchMode)
                {
                    StringBuilder command = new StringBuilder();
                    while ((b = ReadByte()) != EOP)
                        command.Append((char)b);
                    Command(command.ToString().Split((char)MDLM));
                }
            }
        }

        void Command(string[] p)
        {
            SendByte(ACK);
            int slot = p.Length > 1 ? int.Parse(p[1], Inv) : -1;
            switch (p[0])
            {
                case "A":
                    for (int i = 0; i < batches.Count; i++)
                    {
                        SendPacket(new string[] { batches[i].Name, i.ToString("X"), batches[i].Readings.ToString("X") });
                        WaitForAck();
                    }
                    SendByte(EOT);
                    WaitForAck();
                    break;
                case "B":
                    SendPacket(type == "319" ? Details319(batches[slot]) : Details456(batches[slot]));
                    WaitForAck();
                    break;
                case "C":
                    List<string> fields = batches[slot].Fields;
                    for (int i = 0; i < fields.Count; i += FieldsPerPacket)
                    {
                        SendPacket(fields.GetRange(i, Math.Min(FieldsPerPacket, fields.Count - i)));
                        WaitForAck();
                    }
                    SendByte(EOT);
                    WaitForAck();
                    break;
            }
        }

        static string Hex(byte[] bytes)
        {
            StringBuilder s = new StringBuilder();
            foreach (byte b in bytes)
                s.Append(b.ToString("X2"));
            return s.ToString();
        }

        static string FloatHex(double value)
        {
            return Hex(BitConverter.GetBytes((float)value));
        }

        static string ShortHex(double value)
        {
            return Hex(BitConverter.GetBytes((short)Math.Round(value * 100)));
        }

        string[] Details456(Batch b)
        {
            string[] limits = b.Limits456.Split(' ');
            bool applied = limits.Length == 2;
            return new string[] {
                b.Name, "0", b.Serial, b.ProbeType, b.Sides[0], b.Sides[1], "0", "0", "0",
                FloatHex(0), FloatHex(applied ? double.Parse(limits[1], Inv) : 0),
                FloatHex(applied ? double.Parse(limits[0], Inv) : 0), applied ? "1" : "0" };
        }

        string[] Details319(Batch b)
        {
            string[] fields = new string[3 + 7 * 3];
            fields[0] = b.Name;
            fields[1] = "0";
            fields[2] = b.Readings.ToString("X");
            for (int column = 0; column < 7; column++)
            {
                int g = Order[column];
                fields[3 + g * 3] = FloatHex(b.High[column] * 100);
                fields[4 + g * 3] = FloatHex(b.Low[column] * 100);
                fields[5 + g * 3] = b.Applied[column] ? "3" : "0";
            }
            return fields;
        }

        /// <summary>Seven values in the gauge's order, each a 16-bit hundredth.</summary>
        static string Values319(double[] v, bool invalid)
        {
            StringBuilder s = new StringBuilder();
            for (int g = 0; g < 7; g++)
                s.Append(invalid && g == 6 ? Hex(BitConverter.GetBytes(short.MinValue)) : ShortHex(v[Order[g]]));
            return s.ToString();
        }

        string LiveRow()
        {
            if (live.Count == 0)
                return Values319(new double[7], false);
            double[] row = live[nextLive];
            nextLive = (nextLive + 1) % live.Count;
            return Values319(row, false);
        }

        static string Date456(DateTime t)
        {
            uint y = (uint)(t.Year % 100);
            uint word = (y / 10) << 28 | (y % 10) << 24
                | (uint)(t.Month / 10) << 23 | (uint)(t.Month % 10) << 19
                | (uint)(t.Day / 10) << 17 | (uint)(t.Day % 10) << 13
                | (uint)(t.Hour / 10) << 11 | (uint)(t.Hour % 10) << 7
                | (uint)(t.Minute / 10) << 4 | (uint)(t.Minute % 10);
            return "80" + Hex(BitConverter.GetBytes(word));
        }

        static double[] Values(string[] p, int from)
        {
            double[] v = new double[7];
            for (int i = 0; i < 7; i++)
                v[i] = double.Parse(p[from + i], Inv);
            return v;
        }

        void Load(string file)
        {
            Batch b = null;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                string[] p = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                switch (p[0])
                {
                    case "batch":
                        b = new Batch();
                        b.Name = line.Substring(6).Trim();
                        batches.Add(b);
                        break;
                    case "live":
                        live.Add(Values(p, 1));
                        break;
                    case "probe":
                        b.Serial = p[1];
                        b.ProbeType = p.Length > 2 ? p[2] : "";
                        break;
                    case "sides":
                        b.Sides = new string[] { p[1].PadRight(2), p.Length > 2 ? p[2].PadRight(2) : "  " };
                        break;
                    case "limits":
                        if (type == "319")
                        {
                            int column = int.Parse(p[1], Inv);
                            b.Low[column] = double.Parse(p[2], Inv);
                            b.High[column] = double.Parse(p[3], Inv);
                            b.Applied[column] = true;
                        }
                        else
                            b.Limits456 = p[1] + " " + p[2];
                        break;
                    case "reading":
                        int flags = 0;
                        if (Array.IndexOf(p, "cancelled") < 0)
                            flags |= 0x40;
                        if (Array.IndexOf(p, "side1") >= 0)
                            flags |= 0x20;
                        b.Fields.Add(flags.ToString("X2") + FloatHex(double.Parse(p[1], Inv)));
                        b.Readings++;
                        break;
                    case "date":
                        b.Fields.Add(Date456(DateTime.ParseExact(p[1] + " " + p[2], "yyyy-MM-dd HH:mm", Inv)));
                        break;
                    case "recal":
                        b.Fields.Add((p[1] == "1" ? "82" : "81") + "00000000");
                        break;
                    case "probeserial":
                        b.Fields.Add("830000" + Hex(Encoding.ASCII.GetBytes(p[1].Substring(0, 2))));
                        b.Fields.Add("84" + p[2].Substring(0, 8));
                        break;
                    case "row":
                        DateTime t = DateTime.ParseExact(p[1] + " " + p[2], "yyyy-MM-dd HH:mm:ss", Inv);
                        uint seconds = (uint)Math.Round((t.ToOADate() - 36527) * 86400);
                        b.Fields.Add("00" + Hex(BitConverter.GetBytes(seconds)) + Values319(Values(p, 3), Array.IndexOf(p, "invalid") >= 0));
                        b.Readings++;
                        break;
                }
            }
        }
    }
}
