/*
 * Drives the main window's Download Batches dialog against a gauge reached over the Bluetooth
 * link, then loads the saved files to check what came across. ConnectTo saves a gauge, starts the
 * program and waits for the status label to read "Connected.". Download queues a handler for the
 * download dialog and opens the dialog from the menu. The handler records the listed batches,
 * chooses rows and closes the dialog with the given button.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace JalveNix.Tests
{
    public class DownloadTests : ProgramTest
    {
        /// <summary>
        /// The gauge is saved before StartProgram and named in Settings.GaugeName, so the started
        /// program can pick it.
        /// </summary>
        void ConnectTo(string name, string address, GaugeItem.GaugeTypes type)
        {
            GaugeItem g = Gauges.Instance.Add();
            g.Name = name;
            g.Address = address;
            g.PinCode = "1234";
            g.Type = type;
            Gauges.Instance.SaveGauges();
            Settings.GaugeName = name;
            StartProgram();
            Ui.Call(Main, "menuItemConnect_Click");
            Ui.WaitFor(delegate { return Ui.Get<Label>(Main, "labelGaugeStatus").Text == "Connected."; });
        }

        static bool Listed(Form f)
        {
            // The handler is held back until the dialog has filled its batch list.
            return Ui.Get<ListView>(f, "listViewBatches").Items.Count > 0;
        }

        /// <summary>Runs Menu > Download Batches..., choosing rows with choose, then ending with button.</summary>
        void Download(Action<ListView> choose, string button, string[] listed)
        {
            // The handler is registered before the menu call, because the dialog is shown from
            // within that call.
            Ui.OnNextDialog("FormBatchDownload", Listed, delegate(Form f)
            {
                ListView rows = Ui.Get<ListView>(f, "listViewBatches");
                // Each entry reads "name=count" from the first two columns, so listed must have
                // one slot per row.
                for (int i = 0; i < rows.Items.Count; i++)
                    listed[i] = rows.Items[i].Text + "=" + rows.Items[i].SubItems[1].Text;
                choose(rows);
                Ui.Call(f, button);
            });
            Ui.Call(Main, "menuItemBatchDownload_Click");
            // Pumping lets the download and save finish before the test reads any files.
            Ui.Pump();
        }

        [Fact]
        public void DownloadedThicknessBatchesKeepTheGaugesReadingsLimitsSidesAndRecords()
        {
            // A "Bridge" batch already on disk makes the downloaded one save as "Bridge 1".
            WriteBatch("Bridge", ClassBatch.BatchTypes.Thickness, 0.01);
            ConnectTo("Galtadex 456 Test", GaugeStandIns.Address456, GaugeItem.GaugeTypes.gt456);
            string[] listed = new string[2];
            Download(delegate(ListView rows)
            {
                Assert.True(rows.Items[0].Checked && rows.Items[1].Checked);
                Form f = rows.FindForm();
                Ui.Call(f, "menuItemDeSelectAll_Click");
                Assert.False(rows.Items[0].Checked || rows.Items[1].Checked);
                Ui.Call(f, "menuItemSelectAll_Click");
                rows.Items[1].Selected = true;
                // Activating a row flips its check, so Tank is left unchecked and only Bridge
                // downloads.
                Ui.Call(f, "listViewBatches_ItemActivate", null, EventArgs.Empty);
                Assert.False(rows.Items[1].Checked);
            }, "menuItemDone_Click", listed);

            // The dialog shows the gauge's count of 10 while the saved list shows 9. The file
            // holds 10 measurements, one of them cancelled, plus 2 time stamps, which makes the 12
            // entries.
            Assert.Equal(new[] { "Bridge=10", "Tank=2" }, listed);
            Assert.Contains("Bridge 1=9", ListedBatches());
            Assert.DoesNotContain("Tank=2", ListedBatches());
            ClassBatch b = new ClassBatch();
            b.LoadFromFile(Settings.BatchToFileName("Bridge 1"));
            Assert.Equal(12, b.Count);
            StringBuilder kinds = new StringBuilder();
            for (int i = 0; i < b.Count; i++)
                kinds.Append(b[i].ReadingType == ClassReading.ReadingTypes.TimeStamp ? 'T' : 'V');
            Assert.Equal("TVVVTVVVVVVV", kinds.ToString());
            Assert.Equal(0.0452, b[1].Value[0], 6);
            Assert.Equal("M ", Encoding.ASCII.GetString(b[1].Side));
            Assert.Equal("S ", Encoding.ASCII.GetString(b[2].Side));
            Assert.True(b[3].Cancelled);
            // The gauge's time stamp notes arrive as time stamp entries carrying their times and
            // texts.
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 0), b[0].Timestamp);
            Assert.Equal("Probe: AB12345-678", b[0].TimestampInfo.Trim());
            Assert.Equal(new DateTime(2024, 5, 6, 9, 30, 0), b[4].Timestamp);
            Assert.Equal("Recalibration M", b[4].TimestampInfo.Trim());
            Assert.Equal("1234567-890", b.ProbeSerial.Trim());
            Assert.Equal("F456S", b.ProbeType.Trim());
            ClassReadingColumn c = b.GetReadingColumn(0);
            Assert.True(c.HighLimitApplied && c.LowLimitApplied);
            // The limits are in millimetres; 0.040 to 0.060 catch one reading on each side.
            Assert.Equal(0.060, c.HighLimit, 6);
            Assert.Equal(0.040, c.LowLimit, 6);
            Assert.Equal(1, c.ReadingsBelowLimit);
            Assert.Equal(1, c.ReadingsAboveLimit);

            string text = Path.Combine(Storage, "bridge.txt");
            b.ExportToText(text);
            string export = File.ReadAllText(text);
            Assert.Contains("!2024/05/06 07:08:00 Probe: AB12345-678", export);
            Assert.Contains("!2024/05/06 09:30:00 Recalibration M", export);
            // The export names both sides found among the readings.
            Assert.Contains("Probe Sub Types: M & S", export);

            // The gauge is back in reading mode: live readings arrive again.
            Ui.Pump(5000);
            Ui.Call(Main, "menuItemNewBatch_Click");
            GaugeStandIns.TakeReading("33.3 um M");
            Ui.WaitFor(delegate { return ClassBatch.ActiveBatch.Count == 1; });
            // "33.3 um" arrives as 0.0333 mm.
            Assert.Equal(0.0333, ClassBatch.ActiveBatch[0].Value[0], 6);
        }

        [Fact]
        public void NothingCheckedDownloadsNothingAndCancelLeavesTheFolderAlone()
        {
            ConnectTo("Galtadex 456 Test", GaugeStandIns.Address456, GaugeItem.GaugeTypes.gt456);
            string[] listed = new string[2];
            // Clearing every check and pressing Done writes no file, and Cancel writes none
            // either.
            Download(delegate(ListView rows) { Ui.Call(rows.FindForm(), "menuItemDeSelectAll_Click"); }, "menuItemDone_Click", listed);
            Assert.Empty(Directory.GetFiles(Storage));
            // This is the same pause the first test takes after a download before using the gauge
            // again.
            Ui.Pump(5000);
            Download(delegate(ListView rows) { }, "menuItemCancel_Click", listed);
            Assert.Empty(Directory.GetFiles(Storage));
        }

        [Fact]
        public void DownloadedClimateBatchesKeepSevenColumnsWithTimesAndLimits()
        {
            ConnectTo("Galtadex 319 Test", GaugeStandIns.Address319, GaugeItem.GaugeTypes.gt319);
            string[] listed = new string[1];
            Download(delegate(ListView rows) { }, "menuItemDone_Click", listed);
            // The gauge shows 4 and the saved list shows 3, because b[3] is cancelled.
            Assert.Equal(new[] { "Morning=4" }, listed);
            Assert.Equal(new[] { "Morning=3" }, ListedBatches());
            ClassBatch b = new ClassBatch();
            b.LoadFromFile(Settings.BatchToFileName("Morning"));
            Assert.Equal(ClassBatch.BatchTypes.Climate, b.BatchType);
            // All seven climate columns come across per reading, each with its time.
            Assert.Equal(new double[] { 57.5, 20.4, 18.3, 11.6, 6.7, 20.4, 15.5 }, b[1].Value);
            Assert.Equal(new DateTime(2024, 5, 6, 7, 10, 0), b[1].Timestamp);
            Assert.True(b[3].Cancelled);
            // Limits are kept per column: column 0 has a high limit of 85, column 4 a low limit of
            // 3, and column 1 has no high limit applied.
            Assert.True(b.GetReadingColumn(0).HighLimitApplied);
            Assert.Equal(85, b.GetReadingColumn(0).HighLimit, 6);
            Assert.Equal(3, b.GetReadingColumn(4).LowLimit, 6);
            Assert.False(b.GetReadingColumn(1).HighLimitApplied);
        }
    }
}
