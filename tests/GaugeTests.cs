/*
 * Exercises the gauge side of the program: managing saved gauges, connecting from the main window,
 * live thickness readings, climate logging at a set interval, and the 456 and 319 gauge interfaces
 * used directly over an opened Bluetooth link. Most tests save gauges with AddGauge before
 * StartProgram, and then Connect waits on the main window's status label. The listed devices
 * answer on loopback ports. TakeReading types a reading to the 456 gauge's process once that gauge
 * reports a link. The last test plays a climate gauge itself on the Played port.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using JalveNix.BlueTooth;
using Xunit;

namespace JalveNix.Tests
{
    public class GaugeTests : ProgramTest
    {
        /// <summary>
        /// This is the main window's status label, which every connect check waits on.
        /// </summary>
        string Status
        {
            get { return Ui.Get<Label>(Main, "labelGaugeStatus").Text; }
        }

        /// <summary>
        /// The gauge is saved at once, so both LoadGauges and a program started afterwards see it.
        /// </summary>
        static GaugeItem AddGauge(string name, string address, string pin, GaugeItem.GaugeTypes type)
        {
            GaugeItem g = Gauges.Instance.Add();
            g.Name = name;
            g.Address = address;
            g.PinCode = pin;
            g.Type = type;
            Gauges.Instance.SaveGauges();
            return g;
        }

        /// <summary>Connects to the named gauge by the main window's Connect.</summary>
        void Connect(string gauge, string expectedStatus)
        {
            Settings.GaugeName = gauge;
            // The gauge list is rebuilt after Settings.GaugeName changes and before Connect. The
            // wait ends only when the label reads exactly the expected text.
            Ui.Call(Main, "SetupAvailableGauges");
            Ui.Call(Main, "menuItemConnect_Click");
            Ui.WaitFor(delegate { return Status == expectedStatus; });
        }

        [Fact]
        public void ManageGaugesAddsASearchedGaugeWithItsPinAndDeleteAsksFirst()
        {
            StartProgram();
            string[] listed = null;
            Ui.OnNextDialog("FormManageGauges", delegate(Form manage)
            {
                // The handler is held back until the search has listed devices.
                Ui.OnNextDialog("FormGaugeSearch", delegate(Form s) { return Ui.Get<ListView>(s, "listViewDevices").Items.Count > 0; }, delegate(Form search)
                {
                    ListView devices = Ui.Get<ListView>(search, "listViewDevices");
                    listed = new string[devices.Items.Count];
                    for (int i = 0; i < listed.Length; i++)
                        listed[i] = devices.Items[i].Text;
                    // Row 0 is picked, and the PIN dialog handler is queued before activation,
                    // because activating the row opens that dialog.
                    devices.Items[0].Selected = true;
                    Ui.OnNextDialog("FormPinCode", delegate(Form pin)
                    {
                        Ui.Get<TextBox>(pin, "textBoxPinCode").Text = "1234";
                        Ui.Call(pin, "menuItemDone_Click");
                    });
                    Ui.Call(search, "listViewDevices_ItemActivate", null, EventArgs.Empty);
                });
                Ui.Call(manage, "menuItemAddGauge_Click");
                Ui.Call(manage, "menuItemDone_Click");
            });
            Ui.Call(Main, "menuItemManageGauges_Click");

            // The search lists only the two "Galtadex 456" devices, with Gone first, and Gone is
            // the one added.
            Assert.Equal(new[] { "Galtadex 456 Gone", "Galtadex 456 Test" }, listed);
            // Clear followed by LoadGauges checks what was saved, not the list held in memory.
            Gauges.Instance.Clear();
            Gauges.Instance.LoadGauges();
            Assert.Equal(1, Gauges.Instance.Count);
            Assert.Equal("Galtadex 456 Gone", Gauges.Instance[0].Name);
            Assert.Equal(GaugeStandIns.AddressGone, Gauges.Instance[0].Address);
            Assert.Equal("1234", Gauges.Instance[0].PinCode);
            Assert.Equal(GaugeItem.GaugeTypes.gt456, Gauges.Instance[0].Type);
            ComboBox box = Ui.Get<ComboBox>(Main, "comboBoxGauges");
            // The main window's gauge box now shows the new gauge.
            Assert.Equal("Galtadex 456 Gone", box.Text);

            // A second search leaves out the gauge already added; Delete asks first.
            Ui.OnNextDialog("FormManageGauges", delegate(Form manage)
            {
                Ui.OnNextDialog("FormGaugeSearch", delegate(Form s) { return Ui.Get<ListView>(s, "listViewDevices").Items.Count > 0; }, delegate(Form search)
                {
                    // With Gone saved, the search lists only Test.
                    listed = new string[] { Ui.Get<ListView>(search, "listViewDevices").Items[0].Text };
                    Ui.Call(search, "menuItemCancel_Click");
                });
                Ui.Call(manage, "menuItemAddGauge_Click");
                Ui.Get<ListView>(manage, "listViewGauges").Items[0].Selected = true;
                // The first Delete is answered No and keeps the gauge; the second is answered Yes
                // and removes it.
                Ui.OnNextDialog("FormMessage", delegate(Form m) { Ui.Call(m, "menuItemNo_Click"); });
                Ui.Call(manage, "menuItemDeleteGauge_Click");
                Assert.Equal(1, Gauges.Instance.Count);
                Ui.OnNextDialog("FormMessage", delegate(Form m) { Ui.Call(m, "menuItemYes_Click"); });
                Ui.Call(manage, "menuItemDeleteGauge_Click");
                Ui.Call(manage, "menuItemDone_Click");
            });
            Ui.Call(Main, "menuItemManageGauges_Click");
            Assert.Equal(new[] { "Galtadex 456 Test" }, listed);
            Assert.Equal(0, Gauges.Instance.Count);
        }

        [Fact]
        public void LiveReadingsFromAConnectedGaugeGoIntoANewBatchWithLimitWarnings()
        {
            // With Batch 1 already on disk, the new batch takes the next name, Batch 2.
            WriteBatch("Batch 1", ClassBatch.BatchTypes.Thickness, 0.05);
            AddGauge("Galtadex 456 Test", GaugeStandIns.Address456, "1234", GaugeItem.GaugeTypes.gt456);
            StartProgram();
            Connect("Galtadex 456 Test", "Connected.");
            // Once connected, the gauge box gives way to a text box.
            Assert.False(Ui.Get<ComboBox>(Main, "comboBoxGauges").Visible);
            Assert.True(Ui.Get<TextBox>(Main, "textBoxGauge").Visible);

            Ui.Call(Main, "menuItemNewBatch_Click");
            Activated();
            Assert.Equal(Settings.BatchToFileName("Batch 2"), ClassBatch.ActiveBatch.FileName);
            ClassReadingColumn column = ClassBatch.ActiveBatch.GetReadingColumn(0);
            // A high limit of 0.030 mm, that is 30 microns, is set before the readings arrive.
            column.HighLimit = 0.030;
            column.HighLimitApplied = true;

            // 25.4 um is 0.0254 mm, and 1.5 mil × 0.0254 is 0.0381 mm, which exceeds the limit and
            // sets AnyWarnings.
            GaugeStandIns.TakeReading("25.4 um M");
            GaugeStandIns.TakeReading("1.5 mil S");
            Ui.WaitFor(delegate { return ClassBatch.ActiveBatch.Count == 2; });
            Assert.Equal(0.0254, ClassBatch.ActiveBatch[0].Value[0], 9);
            Assert.Equal("M", Encoding.ASCII.GetString(ClassBatch.ActiveBatch[0].Side).Trim('\0', ' '));
            Assert.Equal(0.0381, ClassBatch.ActiveBatch[1].Value[0], 9);
            Assert.True((DateTime.Now - ClassBatch.ActiveBatch[1].Timestamp).TotalMinutes < 1);
            Assert.True(ClassBatch.ActiveBatch.AnyWarnings);

            FormMeasurements m = View<FormMeasurements>("formMeasurements");
            // The mean is shown in microns: (25.4 + 38.1) / 2 = 31.75, displayed as "31.8".
            Ui.WaitFor(delegate { return Ui.Get<Label>(m, "labelMeanValue").Text == "31.8"; });
            Assert.Equal("38.1", Ui.Get<string[]>(m, "lastMeasurement")[0]);
            Assert.Equal("1", Ui.Get<Label>(m, "labelAboveLimitValue").Text);
            // Clearing warnings resets AnyWarnings on the batch.
            Ui.Call(m, "menuItemClearWarnings_Click");
            Assert.False(ClassBatch.ActiveBatch.AnyWarnings);

            Ui.Call(m, "menuItemDone_Click");
            Ui.Pump();
            // Done saves the batch, and the list shows it with its two readings.
            Assert.Contains("Batch 2=2", ListedBatches());

            // Connect on a connected gauge disconnects it and brings the gauge box back.
            Ui.Call(Main, "menuItemConnect_Click");
            Ui.Pump();
            Assert.Equal("Disconnected.", Status);
            Assert.False(ClassConnection.Instance.IsConnected);
            Assert.True(Ui.Get<ComboBox>(Main, "comboBoxGauges").Visible);
        }

        [Fact]
        public void AWrongPinFailsAuthenticationAndAGaugeThatIsNotThereFailsToConnect()
        {
            AddGauge("Galtadex 456 Test", GaugeStandIns.Address456, "9999", GaugeItem.GaugeTypes.gt456);
            AddGauge("Galtadex 456 Gone", GaugeStandIns.AddressGone, "1234", GaugeItem.GaugeTypes.gt456);
            StartProgram();
            // The right address with the wrong PIN gives "Authentication failed.". The test waits
            // for the link to drop before the next try.
            Connect("Galtadex 456 Test", "Authentication failed.");
            Ui.WaitFor(delegate { return !ClassConnection.Instance.IsConnected; });
            // Nothing listens on the Gone device's port, so the result is "Connection failed.".
            Connect("Galtadex 456 Gone", "Connection failed.");
        }

        [Fact]
        public void ConnectOnStartConnectsAndExitClosesTheConnection()
        {
            AddGauge("Galtadex 456 Test", GaugeStandIns.Address456, "1234", GaugeItem.GaugeTypes.gt456);
            Settings.GaugeName = "Galtadex 456 Test";
            // With ConnectOnStartup and a saved gauge, the program connects without a Connect
            // call.
            Settings.ConnectOnStartup = true;
            StartProgram();
            Ui.WaitFor(delegate { return Status == "Connected."; });
            Ui.Call(Main, "menuItemExit_Click");
            Ui.Pump();
            Assert.False(ClassConnection.Instance.IsConnected);
            // Exit closes the connection and also removes the bond.
            Assert.False(ClassBlueToothSelect.Instance.Bonded());
        }

        [Fact]
        public void ConnectOnStartWithTheSavedGaugeGoneStartsDisconnected()
        {
            // No gauge is saved under this name, so startup stays disconnected.
            Settings.GaugeName = "Galtadex 456 Test";
            Settings.ConnectOnStartup = true;
            StartProgram();
            Assert.Equal("Disconnected.", Status);
        }

        [Fact]
        public void ClimateLoggingPollsAtTheIntervalIntoAllSevenColumns()
        {
            AddGauge("Galtadex 319 Test", GaugeStandIns.Address319, "1234", GaugeItem.GaugeTypes.gt319);
            StartProgram();
            Connect("Galtadex 319 Test", "Connected.");
            Ui.Call(Main, "menuItemNewBatch_Click");
            // A new batch on a gt319 gauge becomes a Climate batch.
            Assert.Equal(ClassBatch.BatchTypes.Climate, ClassBatch.ActiveBatch.BatchType);
            ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Logging);
            FormLogging logging = (FormLogging)Activated();
            Ui.Pump(400);
            Assert.True(Ui.Get<Button>(logging, "buttonStartLogging").Enabled);
            Ui.Get<NumericUpDown>(logging, "numericUpDownInterval").Value = 1;
            Ui.Get<DomainUpDown>(logging, "domainUpDownIntervalType").SelectedIndex = (int)ClassBatch.IntervalTypes.itSeconds;
            Ui.Call(logging, "buttonStartLogging_Click");
            // One second becomes an interval of 1000 ms on the gauge thread.
            Assert.Equal(1000, ClassConnection.Instance.GaugeThread.Interval);

            Ui.WaitFor(delegate { return ClassBatch.ActiveBatch.Count >= 2; });
            Ui.Call(logging, "buttonStopLogging_Click");
            // Stop sets the interval to 0.
            Assert.Equal(0, ClassConnection.Instance.GaugeThread.Interval);
            ClassReading first = ClassBatch.ActiveBatch[0];
            // Each poll fills all seven columns.
            Assert.Equal(new double[] { 55.0, 20.0, 18.0, 10.7, 7.3, 20.0, 14.9 }, first.Value);
            Assert.Equal(new double[] { 56.2, 20.3, 18.2, 11.3, 6.9, 20.3, 15.3 }, ClassBatch.ActiveBatch[1].Value);
            Assert.True(ClassBatch.ActiveBatch[1].Timestamp > first.Timestamp);
            Ui.Pump(1500);
            int count = ClassBatch.ActiveBatch.Count;
            Ui.Pump(1500);
            // The count is unchanged across two further 1.5-second pumps, so no poll happens after
            // Stop.
            Assert.Equal(count, ClassBatch.ActiveBatch.Count);

            // 30 days is past the range of milliseconds the thread counts in: it waits the longest it can.
            Ui.Get<NumericUpDown>(logging, "numericUpDownInterval").Value = 30;
            Ui.Get<DomainUpDown>(logging, "domainUpDownIntervalType").SelectedIndex = (int)ClassBatch.IntervalTypes.itDays;
            Ui.Call(logging, "buttonStartLogging_Click");
            // 30 × 86,400,000 = 2,592,000,000 ms, which exceeds int.MaxValue (2,147,483,647), so
            // the interval is held at int.MaxValue.
            Assert.Equal(int.MaxValue, ClassConnection.Instance.GaugeThread.Interval);
            Ui.Call(logging, "buttonStopLogging_Click");
        }

        [Fact]
        public void ThicknessReadingLinesConvertTheGaugeUnitsToMillimetres()
        {
            // The main window is bypassed here: the link is bonded and opened directly, then
            // closed in finally.
            ClassBlueToothBase link = ClassBlueToothSelect.Instance;
            link.SetAddress(ClassBlueToothBase.StringBTtoByteBT(GaugeStandIns.Address456));
            Assert.True(link.Bond("1234"));
            Assert.True(link.Open());
            try
            {
                ClassGauge456Interface gauge = new ClassGauge456Interface();
                // The trace is opened and closed before the gauge is used.
                gauge.OpenTrace(Path.Combine(Ui.NewFolder(), "trace.txt"));
                gauge.CloseTrace();
                string[] typed = { "25.4 um M", "0.05 mm S", "2 mil", "1 thou", "0.01 inch", "3 feet" };
                // Expected millimetres: 2 mil is 0.0508, 1 thou is 0.0254 and 0.01 inch is 0.254.
                // "3 feet" is refused, so its value is not checked.
                double[] mm = { 0.0254, 0.05, 0.0508, 0.0254, 0.254, 0 };
                bool[] ok = { true, true, true, true, true, false };
                for (int i = 0; i < typed.Length; i++)
                {
                    GaugeStandIns.TakeReading(typed[i]);
                    // Each typed line must arrive within 5 s before ReadReading parses it.
                    Assert.True(gauge.WaitForData(5000));
                    double value;
                    string side;
                    Assert.Equal(ok[i], gauge.ReadReading(out value, out side));
                    if (ok[i])
                        Assert.Equal(mm[i], value, 9);
                    // The side is "M" or "S" as typed, and empty when the line has none.
                    Assert.Equal(i == 0 ? "M" : i == 1 ? "S" : "", side);
                }
                Assert.Equal(3, gauge.PC("A\u001cB\u001c"));
                Assert.Equal("B", gauge.PS("A\u001cB\u001c", 1));
                Assert.Equal("", gauge.PS("A", 2));
            }
            finally
            {
                link.Close();
            }
        }

        [Fact]
        public void AClimateGaugeThatAcknowledgesTheFirstBatchPollIsPolledAgainWithTheTraceClosed()
        {
            // The listener starts on the Played port before the link opens, so Open finds it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, GaugeStandIns.PortPlayed);
            listener.Start();
            Thread gauge = new Thread(delegate()
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream s = client.GetStream();
                    // The played gauge reads one byte and answers 0x06, reads another and sends a
                    // model record, then reads one more byte and closes.
                    s.ReadByte();
                    s.WriteByte(0x06);
                    s.ReadByte();
                    byte[] model = Encoding.ASCII.GetBytes("\u0001E319\u001c1.00\u0017");
                    s.Write(model, 0, model.Length);
                    s.ReadByte();
                }
            });
            gauge.Start();
            ClassBlueToothBase link = ClassBlueToothSelect.Instance;
            link.SetAddress(ClassBlueToothBase.StringBTtoByteBT(GaugeStandIns.AddressPlayed));
            Assert.True(link.Bond("1234"));
            Assert.True(link.Open());
            try
            {
                ClassGauge319Interface climate = new ClassGauge319Interface();
                climate.OpenTrace(Path.Combine(Ui.NewFolder(), "trace.txt"));
                climate.CloseTrace();
                // The test passes if SwitchToBatchMode, with the trace closed, returns without
                // throwing after this exchange.
                climate.SwitchToBatchMode();
            }
            finally
            {
                link.Close();
                // The join and listener stop sit in finally, so the port is released even when an
                // assertion fails.
                gauge.Join(5000);
                listener.Stop();
            }
        }
    }
}
