using System;
using System.Collections.Generic;
using JalveNix.BlueTooth;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.Win32;

namespace JalveNix
{
    /// <summary>
    /// To be used with Mk3 probes. 
    /// </summary>
    class ClassGauge319Interface
    {
        public enum PacketType
        {
            Data,
            Complete,
            Ack,
            Nak,
            Na
        };

        struct PacketStruct
        {
            public PacketType Type;
            public string Data;
        }

        #region Constants

        //ASCII Codes
        const byte SOH = 0x01;//Start of header
        const byte ACK = 0x06;//Acknowledge
        const byte NAK = 0x15;//Not acknowledge
        const byte EOP = 0x17;//End of packet
        const byte EOT = 0x14;//End of transmission
        const byte MDLM = 0x1C;//Field delimiter
        const byte EOS = 0x10;//End of send
        const byte EOC = 0x1B;//End of command
        const byte NA = 0x07;//Not applicable
        const byte ESC = 0x16;//Escape data

        const int IDLE_TIMEOUT = 3000;//A timeout of no data
        const int READ_TIMEOUT = 30000;//The amount of time to wait before a read times out
        const int POLL_TIMEOUT = 3000;//The length of time to spend polling for a response from the Mk3
        const int FLUSH_TIMEOUT = 3000;

        static readonly int[] OrderColumns = new int[] { 0, 2, 1, 3, 4, 5, 6 };

        const int BATCH_COLUMNS = 7;

        const int HoursPerDay = 24;                                    // Hours in one day
        const int MinsPerHour = 60;                                    // Minutes in one hour
        const int SecsPerMin = 60;                                     // Seconds in one minute
        const int MSecsPerSec = 1000;                                  // Milliseconds in one second
        const int MinsPerDay = HoursPerDay * MinsPerHour;              // Minutes in one day
        const int SecsPerDay = MinsPerDay * SecsPerMin;                // Seconds in one day
        const int MSecsPerDay = SecsPerDay * MSecsPerSec;              // Milliseconds in one day

        // Number of days from 1/1/1900 to 1/1/2000
        const int Mk3DateDelta = 36527;

        const double ReadingScaler = 100.0; //Reading scaler for Mk3 probes

        //Commands types
        const string COMMAND_REQUEST_BATCHES = "A";
        const string COMMAND_REQUEST_DETAILS = "B";
        const string COMMAND_REQUEST_READINGS = "C";

        #endregion

        public ClassGauge319Interface()
        {
            // The buffer is reused by every ReadPacket call. The initial capacity avoids growing
            // it for large reading packets.
            packetData = new List<byte>(16000);
        }

        #region Trace log routines
        int traceStartTime;
        FileStream stream;
        StreamWriter trace;

        public void OpenTrace(string fileName)
        {
            // FileMode.Create truncates an existing file. FileShare.Read lets other readers open
            // the file while the trace is open.
            stream = new FileStream(fileName, FileMode.Create,
            FileAccess.ReadWrite, FileShare.Read);

            trace = new StreamWriter(stream);

            traceStartTime = System.Environment.TickCount;
        }

        /// <summary>
        /// Must only follow OpenTrace, because both fields are null until then.
        /// </summary>
        public void CloseTrace()
        {
            trace.Close();
            stream.Close();
            trace = null;
        }

        enum TraceState
        {
            None,
            Writing,
            Reading
        };

        TraceState traceState;

        void WriteTraceByte(byte value, TraceState newState)
        {
            // Tracing stays off until OpenTrace has been called.
            if (trace == null)
                return;

            // A change of direction starts a new block headed "In:" or "Out:" with the
            // milliseconds elapsed since OpenTrace.
            if (newState != traceState)
            {
                trace.WriteLine();
                trace.WriteLine();

                switch (newState)
                {
                    case TraceState.Reading:
                        trace.WriteLine("In: " + (System.Environment.TickCount - traceStartTime).ToString());
                        break;

                    case TraceState.Writing:
                        trace.WriteLine("Out: " + (System.Environment.TickCount - traceStartTime).ToString());
                        break;
                }

                traceState = newState;
            }

            // Printable bytes are written as characters, and the rest as two-digit hex in
            // brackets, such as [1C].
            if (value >= 32 && value < 127)
                trace.Write((char)value);
            else
                trace.Write("[" + value.ToString("X2") + "]");
        }
        #endregion

        public bool WaitForData(int waitFor)
        {
            int timeoutStart = System.Environment.TickCount;

            // Polls every 5 ms and returns true as soon as any byte is waiting. It returns false
            // after waitFor ms.
            while ((System.Environment.TickCount - timeoutStart) < waitFor)
            {
                Thread.Sleep(5);

                if (this.DataAvailable > 0)
                {
                    return true;
                }
            }

            return false;
        }

        #region Serial port accessors

        // Summary:
        //     Reads bytes from the input buffer into an array.
        //
        // Parameters:
        //   buffer:
        //     An array of bytes to receive input.
        //
        // Returns:
        //     Number of bytes read.
        public int Read(byte[] buffer)
        {
            int bytesRead = ClassBlueToothSelect.Instance.Read(buffer);

            for (int i = 0; i < bytesRead; i++)
                WriteTraceByte(buffer[i], TraceState.Reading);

            return bytesRead;
        }


        // Summary:
        //     Reads a byte from the input buffer.
        //
        // Returns:
        //     The byte read.
        public byte ReadByte()
        {
            byte byteRead = ClassBlueToothSelect.Instance.ReadByte();

            this.WriteTraceByte(byteRead, TraceState.Reading);

            return byteRead;
        }

        // Summary:
        //     Writes the bytes of a buffer to the port.
        //
        // Parameters:
        //   buffer:
        //     The byte array that contains the data to write to the port.
        public void Write(byte[] buffer)
        {
            for (int i = 0; i < buffer.Length; i++)
                WriteTraceByte(buffer[i], TraceState.Writing);

            ClassBlueToothSelect.Instance.Write(buffer);
        }

        // Summary:
        //     Writes a single byte to the port.
        //
        // Parameters:
        //   buffer:
        //     The byte to write to the port.
        public void WriteByte(byte buffer)
        {
            WriteTraceByte(buffer, TraceState.Writing);

            ClassBlueToothSelect.Instance.WriteByte(buffer);
        }

        // Summary:
        //     Gets the number of bytes of data in the receive buffer.
        //
        // Returns:
        //     An System.Int32 value that represents the number of bytes of data in the
        //     receive buffer.
        public int DataAvailable
        {
            get { return ClassBlueToothSelect.Instance.DataAvailable; }
        }
        #endregion

        #region High level functions

        /// <summary>
        /// Reads from the serial port until either a CR or LF 
        /// is received, the string is returned without either
        /// CR or LF on the end.
        /// </summary>
        /// <returns>Line of data read from the buffer</returns>
        public string ReadLn()
        {
            string value = "";
            int timeStart = System.Environment.TickCount;
            int timeSinceLastChar = timeStart;

            // LF ends the line and CR is dropped, so both "x\r\n" and "x\n" give "x". This throws
            // after 30 s in total or 3 s without a byte.
            while (((System.Environment.TickCount - timeStart) < READ_TIMEOUT)
                && ((System.Environment.TickCount - timeSinceLastChar) < IDLE_TIMEOUT))
            {
                if (this.DataAvailable > 0)
                {
                    timeSinceLastChar = System.Environment.TickCount;

                    byte newByte = ReadByte();

                    if (newByte == '\n')
                        return value;//finished message read
                    else if (newByte != '\r')
                        value += (Char)newByte;
                }
            }

            throw new Exception("ReadLn timeout");
        }

        public void ReadReading(out double[] value)
        {
            SendChar('?');//Request reading

            ClassGauge319Interface.PacketStruct packet;

            ReadPacket(out packet);

            value = new double[BATCH_COLUMNS];

            // The data needs at least 28 characters of seven 4-character readings. Fields 1 and 2
            // are read from offsets 8 and 4, so they swap places in the same way as in
            // ReadReadingPacket.
            value[0] = GetReading(packet.Data.Substring(0, 4));
            value[1] = GetReading(packet.Data.Substring(8, 4));
            value[2] = GetReading(packet.Data.Substring(4, 4));
            value[3] = GetReading(packet.Data.Substring(12, 4));
            value[4] = GetReading(packet.Data.Substring(16, 4));
            value[5] = GetReading(packet.Data.Substring(20, 4));
            value[6] = GetReading(packet.Data.Substring(24, 4));
        }

        List<byte> packetData;

        void ReadPacket(out ClassGauge319Interface.PacketStruct result)
        {
            int timeoutStart = System.Environment.TickCount, timeSinceLastChar = timeoutStart;
            bool inPacket = false;

            packetData.Clear();

            result.Data = "";
            result.Type = ClassGauge319Interface.PacketType.Na;

            // The read gives up after 30 s in total or after 3 s without a byte, and the 3 s also
            // applies before the first byte arrives. Subtracting the start tick keeps elapsed time
            // right across a TickCount wrap, because int arithmetic is unchecked by default.
            while (((System.Environment.TickCount - timeoutStart) < READ_TIMEOUT)
                && ((System.Environment.TickCount - timeSinceLastChar) < IDLE_TIMEOUT))
            {
                if (this.DataAvailable > 0)
                {
                    timeSinceLastChar = System.Environment.TickCount;

                    byte newByte = ReadByte();

                    // These single reply bytes end the read wherever they arrive, even in the
                    // middle of a packet, and any partial packet data is dropped. A data payload
                    // therefore cannot contain them.
                    if (newByte == EOT)
                    {
                        result.Data = "";
                        result.Type = ClassGauge319Interface.PacketType.Complete;
                        return;
                    }
                    else if (newByte == ACK)
                    {
                        result.Data = "";
                        result.Type = ClassGauge319Interface.PacketType.Ack;
                        return;
                    }
                    else if (newByte == NAK)
                    {
                        result.Data = "";
                        result.Type = ClassGauge319Interface.PacketType.Nak;
                        return;
                    }
                    else if (newByte == NA)
                    {
                        result.Data = "";
                        result.Type = ClassGauge319Interface.PacketType.Na;
                        return;
                    }
                    else if (!inPacket)
                    {
                        if (newByte == SOH)//start of header
                        {
                            inPacket = true;
                            packetData.Clear();
                        }
                    }
                    else if (newByte == EOP)//end of packet
                    {
                        result.Data = System.Text.Encoding.ASCII.GetString(packetData.ToArray(), 0, packetData.Count);
                        result.Type = ClassGauge319Interface.PacketType.Data;
                        return;
                    }
                    else if (inPacket)
                    {
                        packetData.Add(newByte);
                    }
                }
            }

            throw new Exception("ReadPacket timeout");
        }

        // Summary:
        //     Writes a string to the port as ASCII.
        //
        // Parameters:
        //   packet:
        //     String that contains the data to write to the port.
        public void SendString(string packet)
        {
            byte[] buffer = ASCIIEncoding.ASCII.GetBytes(packet);

            Write(buffer);
        }

        public void SendChar(char packet)
        {
            WriteByte((byte)packet);
        }

        public void SendPacket(params string[] args)
        {
            string msg = "";

            for (int i = 0; i < args.Length; i++)
            {
                if (msg != "")
                    msg += (char)MDLM;

                msg += args[i];
            }

            // The frame is SOH, then the fields joined by the MDLM separator, then EOP. For
            // example, SendPacket("C", "5") sends [01]C[1C]5[17].
            msg = (char)SOH + msg + (char)EOP;

            this.SendString(msg);
        }

        /// <summary>
        /// Anything other than an ACK reply, including NAK, NA, EOT or a data packet, throws. A
        /// timeout throws from ReadPacket.
        /// </summary>
        public void SendPacketAndWait(params string[] args)
        {
            this.SendPacket(args);

            ClassGauge319Interface.PacketStruct packet;

            this.ReadPacket(out packet);

            if (packet.Type != ClassGauge319Interface.PacketType.Ack)
                throw new Exception("Invalid command response");
        }
        #endregion
        public void SwitchToReadingMode()
        {
            // EOS then EOC are sent with half-second gaps. The flush afterwards drops whatever the
            // gauge sends back, so later reads start with an empty buffer.
            Thread.Sleep(500);
            this.SendChar((char)EOS);
            Thread.Sleep(500);
            this.SendChar((char)EOC);
            Thread.Sleep(500);
            this.FlushReadBuffer();
        }

        public void SwitchToBatchMode()
        {
            int timeoutStart = System.Environment.TickCount;

            // Sends '*' roughly every 100 ms until a reply arrives whose first field starts with
            // "E319". After POLL_TIMEOUT ms without one, it throws.
            while ((System.Environment.TickCount - timeoutStart) < POLL_TIMEOUT)
            {
                this.SendChar('*');

                if (this.WaitForData(100))
                {
                    ClassGauge319Interface.PacketStruct packet;

                    this.ReadPacket(out packet);

                    string value = this.PS(packet.Data, 0);

                    if (value.StartsWith("E319"))
                        return;
                }
            }

            throw new Exception("Unable to connect");
        }

        public void RequestBatchList()
        {
            SendPacketAndWait(COMMAND_REQUEST_BATCHES);
        }

        // Summary:
        //     Reads the next batch summary off the serial port
        //
        // Parameters:
        //   batch:
        //     Is set to the value of the batch data read from the port
        //
        // Returns:
        //     True if a batch item was read, False if the packet held no batch data.
        public bool ReadBatchItem(ClassBatchHeader batch)
        {
            ClassGauge319Interface.PacketStruct packet;

            this.ReadPacket(out packet);

            if (packet.Type == PacketType.Data)
            {
                batch.Name = PS(packet.Data, 0).Trim();
                // Slot and reading count arrive as hex text, so "1A" gives 26. A field that is not
                // hex throws.
                batch.Slot = Convert.ToInt32(PS(packet.Data, 1), 16);
                batch.Readings = Convert.ToInt32(PS(packet.Data, 2), 16);

                // An ACK is sent whether or not the packet held data, so the gauge is acknowledged
                // either way.
                SendChar((char)ACK);

                return true;
            }
            else
            {
                this.SendChar((char)ACK);
                return false;
            }
        }

        public void RequestBatchReadings(int slot)
        {
            this.SendPacketAndWait(COMMAND_REQUEST_READINGS, slot.ToString());
        }

        public DateTime MK3TimeToDate(uint mk3DateTime)
        {
            // The seconds become a fractional day count offset by Mk3DateDelta, read as an OLE
            // Automation date. For example, 90000 seconds is 1.0417 days, giving 36528.0417, whose
            // fraction is a time of day of 01:00.
            double value = mk3DateTime / (double)SecsPerDay + Mk3DateDelta;

            return DateTime.FromOADate(value);
        }

        bool GetReadingIsValid(string reading)
        {
            byte[] readingOut = new byte[2];

            for (int i = 0; i < 2; i++)
                readingOut[i] = Convert.ToByte(reading.Substring(i * 2, 2), 16);

            // BitConverter uses the device's byte order. On a little-endian device, "0080" gives
            // 0x8000, which is -32768, the invalid-reading marker.
            short reading16 = BitConverter.ToInt16(readingOut, 0);

            return (reading16 != -32768);
        }

        bool GetReadingRowIsValid(string reading)
        {
            bool rowIsValid = true;

            for (int i = 0; i < BATCH_COLUMNS; i++)
            {
                if (!GetReadingIsValid(reading.Substring(10 + (i * 4), 4)))
                {
                    rowIsValid = false;
                    break;
                }
            }

            return rowIsValid;
        }

        uint GetLongWord(string reading)
        {
            byte[] readingOut = new byte[4];

            for (int i = 0; i < 4; i++)
                readingOut[i] = Convert.ToByte(reading.Substring(i * 2, 2), 16);

            // On a little-endian device, "10270000" gives 0x00002710 = 10000.
            return BitConverter.ToUInt32(readingOut, 0);
        }

        // Summary:
        //     Decodes a specific reading value
        //
        // Parameters:
        //   reading:
        //     The string which represents the reading
        //
        // Returns:
        //     The reading as floating point
        double GetReading(string reading)
        {
            byte[] readingOut = new byte[2];

            for (int i = 0; i < 2; i++)
                readingOut[i] = Convert.ToByte(reading.Substring(i * 2, 2), 16);

            // The two hex bytes are read low byte first on a little-endian device and scaled down
            // by 100. For example, "E803" is 0x03E8 = 1000, which gives 10.00, and "18FC" is
            // -1000, which gives -10.00.
            short readingShort = BitConverter.ToInt16(readingOut, 0);

            return (readingShort / ReadingScaler);
        }

        // Summary:
        //     Decodes a specific floating point value
        //
        // Parameters:
        //   reading:
        //     The string which represents the value
        //
        // Returns:
        //     The value as floating point
        double GetFloat(string reading)
        {
            byte[] readingOut = new byte[4];

            for (int i = 0; i < 4; i++)
                readingOut[i] = Convert.ToByte(reading.Substring(i * 2, 2), 16);

            // The eight hex characters hold the four bytes of a single-precision float in the
            // device's byte order.
            return BitConverter.ToSingle(readingOut, 0);
        }

        // Summary:
        //     Reads the most recently requested readings packet. The packet comprises a series 
        //     of reading rows separated by 0x1C.
        //
        // Parameters:
        //   batchFile:
        //     ClassBatch object we are working with
        //
        // Returns:
        //     True if readings were read, False if the packet held no reading data
        public bool ReadReadingPacket(ClassBatch batchFile)
        {
            ClassGauge319Interface.PacketStruct packet;

            double[] readingValues = new double[BATCH_COLUMNS];
            DateTime readingTime;
            byte[] sampleModifier = new byte[2];
            bool hasInvalidData;
            List<string> readings = new List<string>();

            sampleModifier[0] = 32;
            sampleModifier[1] = 32;

            this.ReadPacket(out packet);

            if (packet.Type == PacketType.Data)
            {
                int findStart = 0;
                int nextFind;

                // The appended separator lets the loop also collect the last row, which has no
                // separator after it.
                packet.Data += (char)MDLM;

                while ((nextFind = packet.Data.IndexOf((char)MDLM, findStart)) != -1)
                {
                    readings.Add(packet.Data.Substring(findStart, nextFind - findStart));
                    findStart = nextFind + 1;
                }

                // Each row needs at least 38 characters: the first two are skipped, 2-9 hold the
                // timestamp, and 10-37 hold seven 4-character readings. An empty or shorter row,
                // such as one from two adjacent separators, throws.
                foreach (string reading in readings)
                {
                    // Timestamp at offset 2 (8 hex chars), then 7 readings of 4 hex chars each from offset 10
                    // (1 and 2 are swapped around due to renumbering of the sides)

                    readingValues[0] = GetReading(reading.Substring(10, 4));
                    readingValues[1] = GetReading(reading.Substring(18, 4));
                    readingValues[2] = GetReading(reading.Substring(14, 4));
                    readingValues[3] = GetReading(reading.Substring(22, 4));
                    readingValues[4] = GetReading(reading.Substring(26, 4));
                    readingValues[5] = GetReading(reading.Substring(30, 4));
                    readingValues[6] = GetReading(reading.Substring(34, 4));

                    readingTime = MK3TimeToDate(GetLongWord(reading.Substring(2, 8)));//Timestamps are stored in seconds

                    // The row is invalid if any of its seven readings holds the -32768 marker. The
                    // counts below then grow for all seven columns or for none.
                    hasInvalidData = !this.GetReadingRowIsValid(reading);

                    ClassReading newReading = new ClassReading(readingValues, hasInvalidData, sampleModifier);

                    newReading.Timestamp = readingTime;

                    if (!hasInvalidData)
                    {
                        batchFile.GetReadingColumn(0).ValidReadingCount++;
                        batchFile.GetReadingColumn(1).ValidReadingCount++;
                        batchFile.GetReadingColumn(2).ValidReadingCount++;
                        batchFile.GetReadingColumn(3).ValidReadingCount++;
                        batchFile.GetReadingColumn(4).ValidReadingCount++;
                        batchFile.GetReadingColumn(5).ValidReadingCount++;
                        batchFile.GetReadingColumn(6).ValidReadingCount++;
                    }

                    batchFile.Readings.Add(newReading);
                }

                // An ACK is sent after every packet, whether or not it held data.
                this.SendChar((char)ACK);

                return true;
            }
            else
            {
                this.SendChar((char)ACK);
                return false;
            }
        }

        public void ReadBatchHeader(int slot, ClassBatch batchFile)
        {
            ClassGauge319Interface.PacketStruct packet;

            // Order matters: the request must be acknowledged before the details packet is read,
            // and the ACK sent at the end lets the gauge go on.
            this.SendPacketAndWait(COMMAND_REQUEST_DETAILS, slot.ToString());

            this.ReadPacket(out packet);

            for (int i = 0; i < BATCH_COLUMNS; i++)
            {
                ClassReadingColumn column = batchFile.GetReadingColumn(i);

                //Data is presented in Mk5 order, so store Mk3 order instead
                column.HighLimit = GetFloat(PS(packet.Data, 3 + (OrderColumns[i] * 3))) / ReadingScaler;
                column.LowLimit = GetFloat(PS(packet.Data, 4 + (OrderColumns[i] * 3))) / ReadingScaler;
                // The flag field is hex. Bit 0 applies the low limit and bit 1 the high limit, so
                // "3" applies both and "0" applies neither.
                column.LowLimitApplied = ((Convert.ToInt32(PS(packet.Data, 5 + (OrderColumns[i] * 3)), 16) & 0x01) == 0x01);
                column.HighLimitApplied = ((Convert.ToInt32(PS(packet.Data, 5 + (OrderColumns[i] * 3)), 16) & 0x02) == 0x02);
                column.ValidReadingCount = 0;
            }

            batchFile.ProbeSerial = "";
            batchFile.ProbeType = "";
            batchFile.SetSideName(0, "  ");
            batchFile.SetSideName(1, "  ");

            this.SendChar((char)ACK);
        }
        #region Utility functions
        /// <summary>
        /// Returns the character offset where field index starts, or -1 if there are fewer fields.
        /// For example, field 1 of "ab[1C]cd" starts at 3.
        /// </summary>
        public int PIndex(string packet, int index)
        {
            int count = 0;
            int findParts;
            int lastFind = 0;

            packet += (char)MDLM;

            while ((findParts = packet.IndexOf((char)MDLM, lastFind)) != -1)
            {
                if (count == index)
                    return lastFind;

                lastFind = findParts + 1;
                count++;
            }

            return -1;
        }

        /// <summary>
        /// Returns field index, or an empty string if there are fewer fields. Adjacent separators
        /// give an empty field.
        /// </summary>
        public string PS(string packet, int index)
        {
            int count = 0;
            int findParts;
            int lastFind = 0;

            packet += (char)MDLM;

            while ((findParts = packet.IndexOf((char)MDLM, lastFind)) != -1)
            {
                if (count == index)
                    return packet.Substring(lastFind, findParts - lastFind);

                lastFind = findParts + 1;
                count++;
            }

            return string.Empty;
        }

        /// <summary>
        /// Counts fields rather than separators, so an empty string counts as 1 field and "a[1C]b"
        /// counts as 2.
        /// </summary>
        public int PC(string packet)
        {
            int count = 0;
            int findParts;
            int lastFind = 0;

            packet += (char)MDLM;

            while ((findParts = packet.IndexOf((char)MDLM, lastFind)) != -1)
            {
                lastFind = findParts + 1;
                count++;
            }

            return count;
        }
        #endregion

        public void FlushReadBuffer()
        {
            int timeoutStart = System.Environment.TickCount;
            byte[] readBuffer = new byte[256];

            // This always runs for the full FLUSH_TIMEOUT, even when nothing arrives. It drains up
            // to 256 bytes about once a second, and those bytes still reach the trace.
            while ((System.Environment.TickCount - timeoutStart) < FLUSH_TIMEOUT)
            {
                if (this.DataAvailable > 0)
                {
                    this.Read(readBuffer);
                }

                Thread.Sleep(1000);
            }
        }
    }
}
