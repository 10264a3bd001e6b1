/*
 * Drives a gauge over the shared Bluetooth link of ClassBlueToothSelect.Instance and can log every
 * byte sent and received to a trace file. In reading mode the gauge sends fixed-column text lines,
 * which ReadReading parses into millimetres. In batch mode both sides exchange packets framed by
 * SOH and EOP, with fields split by MDLM, plus one-byte control packets. ReadPacket is the single
 * receiver and reuses the packetData buffer, and PS and PC split its payload. A download goes
 * through SwitchToBatchMode and then a request sent with SendPacketAndWait, followed by one
 * ReadBatchItem or ReadReadingPacket call per packet; each of these acknowledges with ACK and
 * returns false on a non-data packet.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Globalization;
using JalveNix.BlueTooth;
using System.Threading;
using System.Windows.Forms;

namespace JalveNix
{
	class ClassGauge456Interface
	{
		/// <summary>
		/// TickCount taken in OpenTrace; each trace block header shows the milliseconds elapsed
		/// since then.
		/// </summary>
		private int traceStartTime;

		private FileStream stream;
		/// <summary>
		/// Null whenever tracing is off; WriteTraceByte checks it before every write.
		/// </summary>
		private StreamWriter trace;

		/// <summary>
		/// Direction of the last traced byte; it starts as None, so the first traced byte always
		/// opens a new block.
		/// </summary>
		private TraceState traceState;

		/// <summary>
		/// Payload buffer shared by every ReadPacket call; it is cleared at the start of each call
		/// and at each SOH.
		/// </summary>
		private List<byte> packetData;

		//#################################
		//# CONSTRUCTOR
		//#################################
		public ClassGauge456Interface()
		{
			packetData = new List<byte>(65535);
		}

		//#################################
		//# Enable/Disable Tracing
		//#################################

		public void OpenTrace(string fileName)
		{
			stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
			trace = new StreamWriter(stream);
			traceStartTime = Environment.TickCount;
		}

		public void CloseTrace()
		{
			// Must follow OpenTrace, because trace and stream are null before that; setting trace
			// to null turns WriteTraceByte off again.
			trace.Close();
			stream.Close();
			trace = null;
		}

		private void WriteTraceByte(byte value, TraceState newState)
		{
			if (trace != null)
			{
				// A header is written only when the direction changes, so a run of bytes in one
				// direction stays in one block; sending '*' and then receiving a packet gives an
				// Out block followed by an In block.
				if (newState != traceState)
				{
					trace.WriteLine();
					trace.WriteLine();
					switch (newState)
					{
						case TraceState.Reading:
							trace.WriteLine("In: " + (Environment.TickCount - traceStartTime).ToString());
							break;

						case TraceState.Writing:
							trace.WriteLine("Out: " + (Environment.TickCount - traceStartTime).ToString());
							break;
					}
					traceState = newState;
				}
				// Bytes from 32 to 126 are written as characters and everything else as [XX] hex.
				// For example, 0x06 appears as [06].
				if ((value > 31) && (value < 127))
				{
					trace.Write((char)value);
				}
				else
				{
					trace.Write("[" + value.ToString("X2") + "]");
				}
			}
		}

		//#################################
		//# Low Level I/O Routines
		//#################################
		public bool WaitForData(int waitFor)
		{
			// Polls every 5 ms and returns as soon as any byte is waiting, without consuming it;
			// false means waitFor milliseconds passed with nothing received.
			int timeoutStart = Environment.TickCount;
			while (Environment.TickCount - timeoutStart < waitFor)
			{
				Thread.Sleep(5);
				if (DataAvailable > 0)
				{
					return true;
				}
			}
			return false;
		}

		public int Read(byte[] buffer)
		{
			// Only the bytes actually received are traced, not the whole buffer.
			int result = ClassBlueToothSelect.Instance.Read(buffer);
			for (int i = 0; i < result; i++)
			{
				WriteTraceByte(buffer[i], TraceState.Reading);
			}
			return result;
		}

		public byte ReadByte()
		{
			byte result = ClassBlueToothSelect.Instance.ReadByte();
			WriteTraceByte(result, TraceState.Reading);
			return result;
		}

		public void Write(byte[] buffer)
		{
			for (int i = 0; i < buffer.Length; i++)
			{
				WriteTraceByte(buffer[i], TraceState.Writing);
			}

			ClassBlueToothSelect.Instance.Write(buffer);
		}

		public void WriteByte(byte buffer)
		{
			WriteTraceByte(buffer, TraceState.Writing);
			ClassBlueToothSelect.Instance.WriteByte(buffer);
		}

		public int DataAvailable
		{
			get { return ClassBlueToothSelect.Instance.DataAvailable; }
		}

		public string ReadLn()
		{
			// Busy-polls with no sleep for up to READ_TIMEOUT (30 s). LF ends the line, CR is
			// dropped and any other byte becomes a character, so 1.25 CR LF gives "1.25". A
			// timeout throws and drops the partial line.
			string result = "";
			byte readByte;
			int timeoutStart = Environment.TickCount;
			while (Environment.TickCount - timeoutStart < READ_TIMEOUT)
			{
				if (DataAvailable > 0)
				{
					readByte = ReadByte();
					if (readByte == 0x0A)
					{
						return result;
					}
					else if (readByte != 0x0D)
					{
						result += (char)readByte;
					}
				}
			}
			throw new Exception("ReadLn timeout");
		}

		/// <summary>
		/// Parses the line by column: characters 0 to 7 hold the value, 9 to 12 the units and 14 to
		/// 15 the side. For example, "   1.250 MIL  S1" gives 1.25 mils converted to millimetres,
		/// with side S1. A line shorter than 13 characters throws from the units Substring, which
		/// is outside any catch.
		/// </summary>
		public bool ReadReading(out double value, out string side)
		{
			// MM stays for unknown units, so the value is still converted as millimetres even
			// though success is already false.
			ClassBatch.BatchUnits gaugeUnits = ClassBatch.BatchUnits.MM;
			string line = ReadLn();
			bool success = true;

			switch (line.Substring(9, 4).Trim().ToUpper())
			{
				case "UM":
					gaugeUnits = ClassBatch.BatchUnits.Microns;
					break;

				case "MM":
					gaugeUnits = ClassBatch.BatchUnits.MM;
					break;

				case "MIL":
					gaugeUnits = ClassBatch.BatchUnits.Mils;
					break;

				case "THOU":
					gaugeUnits = ClassBatch.BatchUnits.Thou;
					break;

				case "INCH":
					gaugeUnits = ClassBatch.BatchUnits.Inches;
					break;

				default:
					success = false;
					break;
			}

			try
			{
				//  convert to MM
				value = ClassBatch.ConvertTo(gaugeUnits, ClassBatch.BatchUnits.MM, Convert.ToDouble(line.Substring(0, 8).Trim(), CultureInfo.InvariantCulture));
			}
			catch
			{
				value = 0d;
				success = false;
			}

			try
			{
				// Needs at least 16 characters; a shorter line lands in the catch.
				side = line.Substring(14, 2).Trim();
			}
			catch
			{
				side = "";
				//  a missing side is not treated as an error; the reading itself is still good.
			}

			// 'O' is sent after every line that gets this far, whether or not it parsed.
			SendChar('O');
			return success;
		}

		//#################################
		//# Packet Routines
		//#################################
		private struct PacketStruct
		{
			public PacketType Type;
			public string Data;
		}

		/// <summary>
		/// Bytes before SOH are dropped. SOH starts collecting, EOP completes a Data packet, and a
		/// later SOH is kept as payload. EOT, ACK, NAK or NA end the call at once, even mid-packet,
		/// and discard what was collected. For example, 01 'C' 1C '3' 17 gives a Data packet with
		/// fields C and 3.
		/// </summary>
		private void ReadPacket(out PacketStruct result)
		{
			//  Complete, Ack, Nak and Na are all one-byte packets.
			int timeoutStart = Environment.TickCount;
			int timeSinceLastChar = Environment.TickCount;
			bool sizeCheckValid = false;
			packetData.Clear();
			result.Data = "";
			result.Type = PacketType.Na;

			// Stops after READ_TIMEOUT (30 s) in total, or after POLL_TIMEOUT (3 s) without a
			// byte, counted from the start until a first byte arrives; either way the call throws.
			while ((Environment.TickCount - timeoutStart < READ_TIMEOUT) && ((Environment.TickCount - timeSinceLastChar) < POLL_TIMEOUT))
			{
				if (DataAvailable > 0)
				{
					timeSinceLastChar = Environment.TickCount;
					byte inByte = ReadByte();

					//  Convert comflags into a packet object...

					if (inByte == EOT)
					{
						result.Data = "";
						result.Type = PacketType.Complete;
						return;
					}
					else if (inByte == ACK)
					{
						result.Data = "";
						result.Type = PacketType.Ack;
						return;
					}
					else if (inByte == NAK)
					{
						result.Data = "";
						result.Type = PacketType.Nak;
						return;
					}
					else if (inByte == NA)
					{
						result.Data = "";
						result.Type = PacketType.Na;
						return;
					}

					if ((!sizeCheckValid) && (inByte == SOH))
					{
						sizeCheckValid = true;
						packetData.Clear();
					}
					else if ((sizeCheckValid) && (inByte == EOP))
					{
						result.Data = Encoding.ASCII.GetString(packetData.ToArray(), 0, packetData.Count);
						result.Type = PacketType.Data;
						return;
					}
					else if (sizeCheckValid)
					{
						packetData.Add(inByte);
					}
				}
			}
			throw new Exception("ReadPacket timeout");
		}

		public void SendString(string packet)
		{
			byte[] buffer = Encoding.ASCII.GetBytes(packet);
			Write(buffer);
		}

		public void SendChar(char packet)
		{
			WriteByte((byte)packet);
		}

		/// <summary>
		/// Joins the fields with MDLM and wraps them in SOH and EOP, so ("C", "5") goes out as 01
		/// 'C' 1C '5' 17. Empty leading fields add no separator, so a later field moves into their
		/// place.
		/// </summary>
		public void SendPacket(params string[] args)
		{
			string packet = "";
			for (int i = 0; i < args.Length; i++)
			{
				if (packet != "") packet += (char)MDLM;
				packet += args[i];
			}

			packet = (char)SOH + packet + (char)EOP;

			SendString(packet);
		}

		/// <summary>
		/// Reads exactly one reply; anything other than ACK throws, including NAK or a Data packet,
		/// and ReadPacket timeouts propagate.
		/// </summary>
		public void SendPacketAndWait(params string[] args)
		{
			SendPacket(args);
			PacketStruct packet;
			ReadPacket(out packet);

			if (packet.Type != PacketType.Ack)
			{
				throw new Exception("Invalid command response");
			}
		}

		/// <summary>
		/// Returns the zero-based field at index; the appended MDLM lets the last field be found.
		/// For "A&lt;MDLM&gt;3", index 1 gives "3" and index 2 gives an empty string.
		/// </summary>
		public string PS(string packet, int index)
		{
			int curIndex = 0;

			//  add a dummy mdlm on the end so we get the last element
			packet += (char)MDLM;

			//  find first occurance
			int foundIndex = -1;
			int lastFound = 0;
			while ((foundIndex = packet.IndexOf((char)MDLM, lastFound)) != -1)
			{
				if (curIndex == index)
				{
					return packet.Substring(lastFound, foundIndex - lastFound);
				}
				lastFound = foundIndex + 1;
				curIndex++;
			}
			return "";
		}

		/// <summary>
		/// Counts fields as separators plus one, so an empty payload counts as one field.
		/// </summary>
		public int PC(string packet)
		{
			int curIndex = 0;

			//  add a dummy mdlm on the end so we get the last element
			packet += (char)MDLM;

			//  find first occurance
			int foundIndex = -1;
			int lastFound = 0;

			while ((foundIndex = packet.IndexOf((char)MDLM, lastFound)) != -1)
			{
				lastFound = foundIndex + 1;
				curIndex++;
			}
			return curIndex;
		}

		/// <summary>
		/// Sends EOS and then EOC with half-second pauses, then discards input for FLUSH_TIMEOUT,
		/// about 4.5 s in all.
		/// </summary>
		public void SwitchToReadingMode()
		{
			Thread.Sleep(500);
			SendChar((char)EOS);
			Thread.Sleep(500);
			SendChar((char)EOC);
			Thread.Sleep(500);
			FlushReadBuffer();
		}

		public void SwitchToBatchMode(GaugeItem.GaugeTypes gaugeType)
		{
			int timeoutStart = Environment.TickCount;
			// Keeps sending '*' until a packet whose first field starts with the expected model
			// code arrives, or until POLL_TIMEOUT runs out.
			while (Environment.TickCount - timeoutStart < POLL_TIMEOUT)
			{
				SendChar('*');
				// Each attempt waits up to 100 ms; a reply with another model code, or a control
				// packet, just leads to another '*'. Other gauge types accept the first packet
				// read. A ReadPacket timeout throws instead of retrying.
				if (WaitForData(100))
				{
					PacketStruct packet;
					ReadPacket(out packet);

					switch (gaugeType)
					{
						case GaugeItem.GaugeTypes.gt456:
							if (PS(packet.Data, 0).StartsWith("E456"))
							{
								return;
							}
							break;

						case GaugeItem.GaugeTypes.gt224:
							if (PS(packet.Data, 0).StartsWith("E224"))
							{
								return;
							}
							break;

						default:
							return;
					}
				}
			}
			throw new Exception("Unable to connect");
		}

		public void RequestBatchList()
		{
			// Only confirms the command with ACK; the batch entries that follow are read by
			// ReadBatchItem.
			SendPacketAndWait(COMMAND_REQUEST_BATCHES);
		}

		/// <summary>
		/// A Data packet holds the name, the slot in hex and the reading count in hex, so fields
		/// '0A' and '1F' give slot 10 and 31 readings. Any other packet, such as EOT, returns
		/// false.
		/// </summary>
		public bool ReadBatchItem(ClassBatchHeader batch)
		{
			PacketStruct resultPacket;
			ReadPacket(out resultPacket);
			if (resultPacket.Type == PacketType.Data)
			{
				batch.Name = PS(resultPacket.Data, 0).Trim();
				batch.Slot = Convert.ToInt32(PS(resultPacket.Data, 1), 16);
				batch.Readings = Convert.ToInt32(PS(resultPacket.Data, 2), 16);
				SendChar((char)ACK);
				return true;
			}
			else
			{
				SendChar((char)ACK);
				return false;
			}
		}

		public void RequestBatchReadings(int slot)
		{
			// The slot goes out as a decimal string, so slot 10 is sent as "10".
			SendPacketAndWait(COMMAND_REQUEST_READINGS, slot.ToString());
		}

		//#################################
		//# Reading Packet Routines
		//#################################

		private bool IsReading(string reading)
		{
			// Each reading field is 10 hex characters: a flag byte and then four data bytes. The
			// length check comes first, so other lengths never reach Convert.ToByte. An ordinary
			// reading has bit 0x80 clear.
			if ((reading.Length == 10) && ((Convert.ToByte(reading.Substring(0, 2), 16) & 0x80) == 0))
			{
				return true;
			}
			return false;
		}

		private bool IsCanceled(string reading)
		{
			if ((reading.Length == 10) && ((Convert.ToByte(reading.Substring(0, 2), 16) & 0x40) == 0))
			{
				return true;
			}
			return false;
		}

		private bool IsDateTime(string reading)
		{
			// BC_DATE and the BC_CAL and BC_SN codes all have bit 0x80 set, so IsReading never
			// claims them.
			if ((reading.Length == 10) && (Convert.ToByte(reading.Substring(0, 2), 16) == BC_DATE))
			{
				return true;
			}
			return false;
		}

		private enum ExtendedReadingType
		{
			Unknown,
			RecalibrateSide0,
			RecalibrateSide1,
			ProbeSerialPart0,
			ProbeSerialPart1,
		}

		private ExtendedReadingType GetExtendedReadingType(string reading)
		{
			if ((reading.Length == 10) && (Convert.ToByte(reading.Substring(0, 2), 16) == BC_CAL0))
			{
				return ExtendedReadingType.RecalibrateSide0;
			}
			else if ((reading.Length == 10) && (Convert.ToByte(reading.Substring(0, 2), 16) == BC_CAL1))
			{
				return ExtendedReadingType.RecalibrateSide1;
			}
			else if ((reading.Length == 10) && (Convert.ToByte(reading.Substring(0, 2), 16) == BC_SN_A))
			{
				return ExtendedReadingType.ProbeSerialPart0;
			}
			else if ((reading.Length == 10) && (Convert.ToByte(reading.Substring(0, 2), 16) == BC_SN_B))
			{
				return ExtendedReadingType.ProbeSerialPart1;
			}
			return ExtendedReadingType.Unknown;
		}

		private byte ReadingSide(string reading)
		{
			// Bit 0x20 clear gives side 0; set, or any length other than 10, gives side 1.
			if ((reading.Length == 10) && ((Convert.ToByte(reading.Substring(0, 2), 16) & 0x20) == 0))
			{
				return 0;
			}
			return 1;
		}

		private double GetReading(string reading)
		{
			// Hex characters 2 to 9 become bytes in the order received, and BitConverter uses the
			// platform's byte order; on a little-endian device '000000C841' gives 25.0.
			byte[] buffer = new byte[4];
			for (int i = 0; i < 4; i++)
			{
				buffer[i] = Convert.ToByte(reading.Substring(i * 2 + 2, 2), 16);
			}
			return BitConverter.ToSingle(buffer, 0);
		}

		private DateTime DecodeHexDate(uint dateWord)
		{
			// The word packs two-digit fields, tens then units: year in bits 31-28 and 27-24,
			// month 23 and 22-19, day 18-17 and 16-13, hour 12-11 and 10-7, minute 6-4 and 3-0. A
			// low byte of 0x35 gives 35 minutes.
			uint year = ((dateWord & YEAR_TENS_MASK) >> 28) * 10;
			year += ((dateWord & YEAR_UNITS_MASK) >> 24);

			uint month = ((dateWord & MONTH_TENS_MASK) >> 23) * 10;
			month += ((dateWord & MONTH_UNITS_MASK) >> 19);

			uint day = ((dateWord & DAYS_TENS_MASK) >> 17) * 10;
			day += ((dateWord & DAYS_UNITS_MASK) >> 13);

			uint hour = ((dateWord & HOURS_TENS_MASK) >> 11) * 10;
			hour += ((dateWord & HOURS_UNITS_MASK) >> 7);

			uint min = ((dateWord & MINS_TENS_MASK) >> 4) * 10;
			min += (dateWord & MINS_UNITS_MASK);

			// Two-digit years below 50 get 2000 added and the rest get 1900.
			if (year < 50)
			{
				year += 2000;
			}
			else
			{
				year += 1900;
			}

			try
			{
				return new DateTime((int)year, (int)month, (int)day, (int)hour, (int)min, 0);
			}
			catch
			{
				// A combination DateTime rejects, such as month 0, gives default(DateTime) instead
				// of an exception.
				return new DateTime();
			}
		}

		private DateTime GetDateTime(string reading)
		{
			byte[] buffer = new byte[4];
			for (int i = 0; i < 4; i++)
			{
				buffer[i] = Convert.ToByte(reading.Substring(i * 2 + 2, 2), 16);
			}
			uint encodedDateTime = BitConverter.ToUInt32(buffer, 0);

			return DecodeHexDate(encodedDateTime);
		}

		private double GetFloat(string reading)
		{
			// Unlike GetReading there is no flag byte, so hex characters 0 to 7 are the four
			// bytes.
			byte[] buffer = new byte[4];
			for (int i = 0; i < 4; i++)
			{
				buffer[i] = Convert.ToByte(reading.Substring(i * 2, 2), 16);
			}
			return BitConverter.ToSingle(buffer, 0);
		}

		/// <summary>
		/// Walks the packet's fields in order. An ordinary reading is stored divided by 1000,
		/// together with its cancel flag and side name, and raises column 0's ValidReadingCount
		/// unless cancelled. A date field adds a timestamp entry. Recalibration and probe-serial
		/// fields only annotate the last entry when it is a timestamp, and any other field is
		/// skipped.
		/// </summary>
		public bool ReadReadingPacket(ClassBatch batchFile)
		{
			String sideName;
			PacketStruct resultPacket;
			ReadPacket(out resultPacket);
			if (resultPacket.Type == PacketType.Data)
			{
				for (int i = 0; i < PC(resultPacket.Data); i++)
				{
					if (IsReading(PS(resultPacket.Data, i)))
					{
						sideName = batchFile.GetSideName(ReadingSide(PS(resultPacket.Data, i)));
						ClassReading reading = new ClassReading(GetReading(PS(resultPacket.Data, i)) / 1000.0, IsCanceled(PS(resultPacket.Data, i)), Encoding.ASCII.GetBytes(sideName));
						ClassReadingColumn column = batchFile.GetReadingColumn(0);

						if (reading.Cancelled == false)
						{
							column.ValidReadingCount += 1;
						}

						batchFile.Readings.Add(reading);
					}
					else if (IsDateTime(PS(resultPacket.Data, i)))
					{
						ClassReading reading = new ClassReading(GetDateTime(PS(resultPacket.Data, i)), "");
						batchFile.Readings.Add(reading);
					}
					else if (    (batchFile.Readings.Count > 0)
						      && (batchFile.Readings[batchFile.Readings.Count - 1].ReadingType == ClassReading.ReadingTypes.TimeStamp)
							  && (this.GetExtendedReadingType(PS(resultPacket.Data, i)) == ExtendedReadingType.RecalibrateSide0))
					{
						sideName = batchFile.GetSideName(0);
						batchFile.Readings[batchFile.Readings.Count - 1].TimestampInfo = "Recalibration " + sideName;
					}
					else if ((batchFile.Readings.Count > 0) && (batchFile.Readings[batchFile.Readings.Count - 1].ReadingType == ClassReading.ReadingTypes.TimeStamp)
							  && (this.GetExtendedReadingType(PS(resultPacket.Data, i)) == ExtendedReadingType.RecalibrateSide1))
					{
						sideName = batchFile.GetSideName(1);
						batchFile.Readings[batchFile.Readings.Count - 1].TimestampInfo = "Recalibration " + sideName;
					}
					else if ((batchFile.Readings.Count > 0) && (batchFile.Readings[batchFile.Readings.Count - 1].ReadingType == ClassReading.ReadingTypes.TimeStamp)
							  && (this.GetExtendedReadingType(PS(resultPacket.Data, i)) == ExtendedReadingType.ProbeSerialPart0))
					{
						char[] byteArray = new char[2];
						// Characters 6 to 9 decode to two ASCII characters, which follow 'Probe:
						// '.
						byteArray[0] = (char)Convert.ToByte(PS(resultPacket.Data, i).Substring(6, 2),16);
						byteArray[1] = (char)Convert.ToByte(PS(resultPacket.Data, i).Substring(8, 2),16);
						batchFile.Readings[batchFile.Readings.Count - 1].TimestampInfo = "Probe: " + byteArray[0] + byteArray[1];
					}
					else if ((batchFile.Readings.Count > 0) && (batchFile.Readings[batchFile.Readings.Count - 1].ReadingType == ClassReading.ReadingTypes.TimeStamp)
							  && (this.GetExtendedReadingType(PS(resultPacket.Data, i)) == ExtendedReadingType.ProbeSerialPart1))
					{
						ClassReading reading = batchFile.Readings[batchFile.Readings.Count - 1];
						// Appends characters 2 to 6 and 7 to 9 of the hex text as they stand,
						// joined by '-'.
						reading.TimestampInfo = reading.TimestampInfo + PS(resultPacket.Data, i).Substring(2, 5) + '-' + PS(resultPacket.Data, i).Substring(7, 3);
					}
				}
				SendChar((char)ACK);
				return true;
			}
			else
			{
				SendChar((char)ACK);
				return false;
			}
		}

		//#################################
		//# Misc. Routines
		//#################################

		public void ReadBatchHeader(int slot, ClassBatch batchFile)
		{
			PacketStruct response;
			// Waits for ACK and then reads one more packet without checking its type. Field 2
			// needs at least 7 characters for the '-' insert. The calibration method gets 1 added,
			// so 0 maps to enum value 1. Fields 9 to 11 are divided by 1000.
			SendPacketAndWait(COMMAND_REQUEST_DETAILS, slot.ToString());
			this.ReadPacket(out response);
			batchFile.ProbeSerial = this.PS(response.Data, 2).Insert(7, "-");
			batchFile.ProbeType = this.PS(response.Data, 3);
			batchFile.CalibrationMethod = (ClassBatch.CalibrationMethods)((Convert.ToInt32(this.PS(response.Data, 8), 16)) + 1);
			batchFile.MeasureType = (ClassBatch.MeasureTypes)Convert.ToInt32(this.PS(response.Data, 6), 16);
			batchFile.CountedAverageCount = Convert.ToInt32(this.PS(response.Data, 7), 16);
			batchFile.SetSideName(0, this.PS(response.Data, 4));
			batchFile.SetSideName(1, this.PS(response.Data, 5));
			ClassReadingColumn column = batchFile.GetReadingColumn(0);
			column.Offset = this.GetFloat(this.PS(response.Data, 9)) / 1000.0;
			column.HighLimit = this.GetFloat(this.PS(response.Data, 10)) / 1000.0;
			column.LowLimit = this.GetFloat(this.PS(response.Data, 11)) / 1000.0;
			// Both limit flags come from the lowest bit of hex field 12.
			column.LowLimitApplied = ((Convert.ToInt32(this.PS(response.Data, 12), 16) & 0x0001) == 1);
			column.HighLimitApplied = ((Convert.ToInt32(this.PS(response.Data, 12), 16) & 0x0001) == 1);
			// Reset so that ReadReadingPacket counts this batch's valid readings from zero.
			column.ValidReadingCount = 0;

			SendChar((char)ACK);
		}

		public void FlushReadBuffer()
		{
			// Always runs the full FLUSH_TIMEOUT and reads up to 256 bytes per one-second pass,
			// about three passes; the discarded bytes still go to the trace.
			int timeoutStart = Environment.TickCount;
			byte[] buffer = new byte[256];
			while (Environment.TickCount - timeoutStart < FLUSH_TIMEOUT)
			{
				if (DataAvailable > 0)
				{
					this.Read(buffer);
				}
				Thread.Sleep(1000);
			}
		}

		#region enums
		//#################################
		//# ENUMS
		//#################################
		public enum PacketType
		{ 
			Data, 
			Complete, 
			Ack, 
			Nak, 
			Na 
		}

		private enum TraceState
		{
			None, 
			Writing, 
			Reading
		}

		#endregion

		#region Constants
		//#################################
		//# CONSTANTS
		//#################################
		// BC_DATE - data is a date and time
		// BC_CAL0 - data is a recalibration
		private const byte BC_DATE        = 0x80;
		private const byte BC_CAL0        = 0x81;
		private const byte BC_CAL1        = 0x82;
		private const byte BC_SN_A        = 0x83;
		private const byte BC_SN_B        = 0x84;
		private const byte BC_BLANK       = 0xFF;


		private const UInt32 YEAR_TENS_MASK  = 0xF0000000;
		private const UInt32 YEAR_UNITS_MASK = 0x0F000000;
		private const UInt32 MONTH_TENS_MASK = 0x00800000;
		private const UInt32 MONTH_UNITS_MASK = 0x00780000;
		private const UInt32 DAYS_TENS_MASK = 0x00060000;
		private const UInt32 DAYS_UNITS_MASK = 0x00001E000;
		private const UInt32 HOURS_TENS_MASK = 0x00001800;
		private const UInt32 HOURS_UNITS_MASK = 0x00000780;
		private const UInt32 MINS_TENS_MASK = 0x00000070;
		private const UInt32 MINS_UNITS_MASK = 0x0000000F;


		/// <summary>
		/// SOH and EOP bound a data packet and MDLM separates fields; EOT, ACK, NAK and NA each
		/// arrive alone as a whole packet.
		/// </summary>
		private const byte SOH = 0x01;
		private const byte ACK = 0x06;
		private const byte NAK = 0x15;
		private const byte EOP = 0x17;
		private const byte EOT = 0x14;
		private const byte MDLM = 0x1C;
		private const byte EOS = 0x10;
		private const byte EOC = 0x1B;
		private const byte NA = 0x07;
		private const byte ESC = 0x16;
		private const int IDLE_TIMEOUT = 3000;
		/// <summary>
		/// READ_TIMEOUT caps a whole line or packet, and POLL_TIMEOUT caps both the gap between
		/// packet bytes and the batch-mode connect attempts.
		/// </summary>
		private const int READ_TIMEOUT = 30000;
		private const int POLL_TIMEOUT = 3000;
		private const int FLUSH_TIMEOUT = 3000;

		private const string COMMAND_REQUEST_BATCHES = "A";
		private const string COMMAND_REQUEST_DETAILS = "B";
		private const string COMMAND_REQUEST_READINGS = "C";
		#endregion
	}
}
