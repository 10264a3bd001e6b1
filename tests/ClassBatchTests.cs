/*
 * Round-trips ClassBatch through SaveToFile, GetBatchHeader and LoadFromFile, checks the text
 * layout that ExportToText writes, and checks the unit conversions and per-column statistics and
 * limit counts. Each test builds its batch with Clear, then BatchType, then Add, and
 * ThicknessBatch supplies one shared batch that mixes measurements, a cancelled reading and a time
 * stamp. The constructor fixes thickness and temperature units in the static Settings, so exports
 * show stored millimetres as microns. It also gives every test its own temporary folder, which
 * Dispose removes.
 */
using System;
using System.IO;
using System.Text;
using JalveNix;
using Xunit;

namespace JalveNix.Tests
{
    /// <summary>
    /// xunit runs the test classes of one collection one at a time, which matters because these
    /// tests write the static Settings.
    /// </summary>
    [Collection("Program")]
    public class ClassBatchTests : IDisposable
    {
        /// <summary>
        /// xunit builds a new instance for every test, and each instance gets a fresh GUID here, so
        /// no two tests share files.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "jalvenix-batch-" + Guid.NewGuid().ToString("N"));

        public ClassBatchTests()
        {
            Directory.CreateDirectory(folder);
            // Exports convert the stored millimetres into these units, so 0.050 mm is written as
            // 50.0.
            Settings.CurrentThicknessUnits = ClassBatch.BatchUnits.Microns;
            Settings.CurrentTemperatureUnits = ClassBatch.BatchUnits.Celsius;
        }

        public void Dispose()
        {
            // The delete is recursive, so saved batches and exports go with the folder.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// A side is two ASCII bytes such as "M ", in the form Add takes them and the tests compare
        /// them back.
        /// </summary>
        static byte[] Side(string s)
        {
            return Encoding.ASCII.GetBytes(s);
        }

        /// <summary>A thickness batch in mm: 0.050 M, 0.060 (cancelled), a time stamp, 0.070.</summary>
        static ClassBatch ThicknessBatch()
        {
            // Clear comes before setting the type and adding readings, the order every test here
            // follows.
            ClassBatch b = new ClassBatch();
            b.Clear();
            b.BatchType = ClassBatch.BatchTypes.Thickness;
            // Each reading holds seven values; only column 0 carries thickness and the rest stay
            // zero.
            b.Add(new double[] { 0.050, 0, 0, 0, 0, 0, 0 }, false, Side("M "));
            b.Add(new double[] { 0.060, 0, 0, 0, 0, 0, 0 }, true, Side("A "));
            // This entry is added straight to Readings rather than through Add, so it becomes a
            // time stamp entry instead of a measurement.
            b.Readings.Add(new ClassReading(new DateTime(2024, 5, 6, 7, 8, 9), "Recalibrated"));
            b.Add(new double[] { 0.070, 0, 0, 0, 0, 0, 0 }, false, Side("B "));
            // The time is set after Add so the round trip can be checked against a known value.
            b[0].Timestamp = new DateTime(2024, 5, 6, 7, 0, 0);
            ClassReadingColumn c = b.GetReadingColumn(0);
            c.HighLimit = 0.065;
            c.HighLimitApplied = true;
            c.LowLimit = 0.055;
            c.LowLimitApplied = true;
            // The limits count once ColumnRecalculateStats runs: with 0.055 to 0.065, 0.070 is
            // above and 0.050 is below, while the cancelled 0.060 counts in neither.
            b.ColumnRecalculateStats();
            b.ProbeSerial = "SN123";
            return b;
        }

        [Fact]
        public void SavedBatchLoadsBackWithItsReadingsAndHeader()
        {
            string file = Path.Combine(folder, "Batch 1.emb");
            ThicknessBatch().SaveToFile(file);

            ClassBatch.BatchHeaderStruct header = ClassBatch.GetBatchHeader(file);
            // The header is read without loading the batch: ReadingCount is 2 because only the two
            // uncancelled measurements count, not the cancelled one or the time stamp.
            Assert.Equal(2, header.ReadingCount);
            Assert.Equal(ClassBatch.BatchTypes.Thickness, header.BatchType);

            ClassBatch loaded = new ClassBatch();
            loaded.LoadFromFile(file);
            // FileName keeps the full path, while BatchID is the file name without its folder or
            // ".emb".
            Assert.Equal(file, loaded.FileName);
            Assert.Equal("Batch 1", loaded.BatchID);
            // Count is 4: every entry, cancelled and time stamp included, in the order it was
            // added.
            Assert.Equal(4, loaded.Count);
            Assert.Equal(0.050, loaded[0].Value[0]);
            Assert.False(loaded[0].Cancelled);
            Assert.Equal("M ", Encoding.ASCII.GetString(loaded[0].Side));
            Assert.Equal(new DateTime(2024, 5, 6, 7, 0, 0), loaded[0].Timestamp);
            Assert.True(loaded[1].Cancelled);
            Assert.Equal(ClassReading.ReadingTypes.TimeStamp, loaded[2].ReadingType);
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), loaded[2].Timestamp);
            // TimestampInfo and ProbeSerial come back padded, hence the Trim calls.
            Assert.Equal("Recalibrated", loaded[2].TimestampInfo.Trim());
            Assert.Equal("B ", Encoding.ASCII.GetString(loaded[3].Side));
            ClassReadingColumn c = loaded.GetReadingColumn(0);
            Assert.Equal(0.065, c.HighLimit);
            Assert.True(c.HighLimitApplied);
            Assert.Equal(0.055, c.LowLimit);
            // ValidReadingCount agrees with the header's 2.
            Assert.Equal(2, loaded.ValidReadingCount);
            Assert.Equal("SN123", loaded.ProbeSerial.Trim());
        }

        [Fact]
        public void WrongSignatureOrNewerVersionLeavesTheBatchAsItWas()
        {
            string good = Path.Combine(folder, "good.emb");
            ThicknessBatch().SaveToFile(good);
            byte[] bytes = File.ReadAllBytes(good);

            // Two damaged copies of a good file are made, one with byte 1 replaced and one with
            // byte 3 set to 4, and LoadFromFile must reject both.
            byte[] badSignature = (byte[])bytes.Clone();
            badSignature[1] = (byte)'X';
            byte[] newer = (byte[])bytes.Clone();
            newer[3] = 4;
            foreach (byte[] content in new byte[][] { badSignature, newer })
            {
                string file = Path.Combine(folder, "bad.emb");
                File.WriteAllBytes(file, content);
                // The batch first gets one Profile reading, so a failed load can be seen to leave
                // it as it was.
                ClassBatch batch = new ClassBatch();
                batch.Clear();
                batch.BatchType = ClassBatch.BatchTypes.Profile;
                batch.Add(new double[] { 1, 0, 0, 0, 0, 0, 0 }, false, Side("M "));
                batch.LoadFromFile(file);
                Assert.Equal(1, batch.Count);
                Assert.Equal(ClassBatch.BatchTypes.Profile, batch.BatchType);
            }
            File.WriteAllBytes(Path.Combine(folder, "bad.emb"), badSignature);
            // For a rejected file, GetBatchHeader reports ReadingCount -1 instead of throwing.
            Assert.Equal(-1, ClassBatch.GetBatchHeader(Path.Combine(folder, "bad.emb")).ReadingCount);
        }

        [Fact]
        public void ExportWritesStatisticsCancelledMarkerAndTimeStamps()
        {
            string file = Path.Combine(folder, "export.txt");
            // The values come out in microns as set in the constructor: the mean of 50.0 and 70.0
            // is 60.0 and the range is 20.0, while the cancelled 60.0 stays out of the statistics
            // and out of the count of 2.
            ThicknessBatch().ExportToText(file);
            string[] lines = File.ReadAllLines(file);

            Assert.Contains("BatchType: Thickness", lines);
            Assert.Contains("Column Name: Thickness", lines);
            Assert.Contains("Readings #: 2", lines);
            Assert.Contains("Units: Microns", lines);
            Assert.Contains("High Limit: 65.0", lines);
            Assert.Contains("Mean: 60.0", lines);
            Assert.Contains("Max: 70.0", lines);
            Assert.Contains("Min: 50.0", lines);
            Assert.Contains("Range: 20.0", lines);
            Assert.Contains("Readings above Limit: 1", lines);
            Assert.Contains("Readings below Limit: 1", lines);
            // A reading line pads its running number to 20 characters, then writes the side and
            // the value padded to 10. The cancelled reading gets no number and a trailing "*", so
            // the next valid reading is numbered 2.
            Assert.Contains("1".PadLeft(20) + " M " + "50.0".PadLeft(10), lines);
            Assert.Contains("".PadLeft(20) + " A " + "60.0".PadLeft(10) + "*", lines);
            Assert.Contains("2".PadLeft(20) + " B " + "70.0".PadLeft(10), lines);
            // Time stamp lines start with "!", then the time as yyyy/MM/dd HH:mm:ss, then its
            // text.
            Assert.Contains("!2024/05/06 07:08:09 Recalibrated", lines);
            // The column block ends with a line holding only ".".
            Assert.Equal(".", lines[lines.Length - 1]);
        }

        [Fact]
        public void ExportOfAClimateBatchWritesSevenBlocksWithTimes()
        {
            ClassBatch b = new ClassBatch();
            b.Clear();
            b.BatchType = ClassBatch.BatchTypes.Climate;
            // One climate reading fills all seven columns.
            b.Add(new double[] { 55, 20, 18, 10, 8, 20, 15 }, false, Side("  "));
            b[0].Timestamp = new DateTime(2024, 1, 2, 3, 4, 5);
            string file = Path.Combine(folder, "climate.txt");
            b.ExportToText(file);
            string text = File.ReadAllText(file);

            Assert.Contains("Column Name: RH", text);
            Assert.Contains("Column Name: Twb", text);
            // Temperature columns export in the Celsius units set in the constructor.
            Assert.Contains("Units: Celsius", text);
            // Climate reading lines begin with the reading's time where thickness lines put a
            // running number.
            Assert.Contains("2024/01/02 03:04:05 " + "55.0".PadLeft(10), text);
            // There is one "." line per column block, so seven columns give seven.
            Assert.Equal(7, Array.FindAll(File.ReadAllLines(file), delegate(string line) { return line == "."; }).Length);
        }

        [Fact]
        public void ConvertsBetweenUnitsWithAndWithoutTheTemperatureOffset()
        {
            // Thickness factors: 1 mil is 25.4 microns, so 2 mils give 50.8; 12.7 mm is 0.5 inch.
            Assert.Equal(50.8, ClassBatch.ConvertTo(ClassBatch.BatchUnits.Mils, ClassBatch.BatchUnits.Microns, 2), 6);
            Assert.Equal(1.0, ClassBatch.ConvertTo(ClassBatch.BatchUnits.Microns, ClassBatch.BatchUnits.Mils, 25.4), 6);
            Assert.Equal(0.5, ClassBatch.ConvertTo(ClassBatch.BatchUnits.MM, ClassBatch.BatchUnits.Inches, 12.7), 6);
            // ConvertTo applies the 32-degree offset: (212 − 32) × 5/9 = 100, and 20 × 9/5 + 32 =
            // 68.
            Assert.Equal(100.0, ClassBatch.ConvertTo(ClassBatch.BatchUnits.Fahrenheit, ClassBatch.BatchUnits.Celsius, 212), 6);
            Assert.Equal(68.0, ClassBatch.ConvertTo(ClassBatch.BatchUnits.Celsius, ClassBatch.BatchUnits.Fahrenheit, 20), 6);
            // ConvertToNoOffset only scales, as for a temperature difference: 9 × 5/9 = 5 and 5 ×
            // 9/5 = 9.
            Assert.Equal(5.0, ClassBatch.ConvertToNoOffset(ClassBatch.BatchUnits.Fahrenheit, ClassBatch.BatchUnits.Celsius, 9), 6);
            Assert.Equal(9.0, ClassBatch.ConvertToNoOffset(ClassBatch.BatchUnits.Celsius, ClassBatch.BatchUnits.Fahrenheit, 5), 6);
        }

        [Fact]
        public void ColumnStatisticsLeaveOutCancelledReadingsAndCountLimits()
        {
            ClassBatch b = new ClassBatch();
            b.Clear();
            b.BatchType = ClassBatch.BatchTypes.Thickness;
            foreach (double v in new double[] { 0.048, 0.050, 0.052, 0.100 })
                b.Add(new double[] { v, 0, 0, 0, 0, 0, 0 }, false, Side("M "));
            // Cancelling 0.100 leaves 0.048, 0.050 and 0.052, so the mean is 0.050. The squared
            // deviations sum to 0.000008; over n − 1 = 2 that gives 0.000004, whose root is 0.002.
            // The coefficient is 0.002 / 0.050 × 100 = 4.
            b.SetReadingStatus(3, true);
            ClassReadingColumn c = b.GetReadingColumn(0);
            Assert.Equal(3, c.ValidReadingCount);
            Assert.Equal(0.050, c.StatMean, 9);
            Assert.Equal(0.002, c.StatSdev, 9);
            Assert.Equal(4.0, c.StatCoef, 6);
            Assert.Equal(0.048, c.StatMin);
            Assert.Equal(0.052, c.StatMax);
            // A cancelled reading's Index is -1.
            Assert.Equal(-1, b[3].Index);

            // With a low limit of 0.050, only 0.048 counts as below; 0.050 itself does not.
            c.LowLimit = 0.050;
            c.LowLimitApplied = true;
            c.HighLimit = 0.0504;
            c.HighLimitApplied = true;
            b.ColumnRecalculateStats();
            // The column is fetched again after each change before its counts are read.
            c = b.GetReadingColumn(0);
            Assert.Equal(1, c.ReadingsBelowLimit);
            // 0.0504 mm shows as 50.4 um; only 52.0 lies above it.
            Assert.Equal(1, c.ReadingsAboveLimit);

            // Uncancelling brings 0.100 back in, giving four valid readings, and both 52.0 and
            // 100.0 now lie above 50.4.
            b.SetReadingStatus(3, false);
            c = b.GetReadingColumn(0);
            Assert.Equal(4, c.ValidReadingCount);
            Assert.Equal(2, c.ReadingsAboveLimit);
        }
    }
}
