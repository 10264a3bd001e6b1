/*
 * Runs the program's main batch list and its analysis views in a live window, one scenario per
 * test. Each test writes batch files through WriteBatch, shows the main window with StartProgram,
 * opens a batch as a tap does, and then drives the views. Private handlers and fields are reached
 * through Ui.Call and Ui.Get by their names as strings, so renaming those members breaks these
 * tests. Batch files written before StartProgram are listed when the window first shows; files
 * written later appear only after UpdateBatches runs.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace JalveNix.Tests
{
    public class MainScreenTests : ProgramTest
    {
        [Fact]
        public void StartCreatesTheStorageFolderAndListsBatchesInLogicalOrder()
        {
            // No batch has been written yet, so WriteBatch never created Storage here; the folder
            // can only exist because starting the program made it.
            StartProgram();
            Assert.True(Directory.Exists(Storage));
            Assert.Empty(BatchList.Items);

            // Values are in mm, and the negative one is stored as a cancelled reading, so Batch 10
            // holds three readings but only two count.
            WriteBatch("Batch 10", ClassBatch.BatchTypes.Thickness, 0.05, -0.06, 0.07);
            WriteBatch("Batch 2", ClassBatch.BatchTypes.Profile, 0.08);
            WriteBatch("Air", ClassBatch.BatchTypes.Climate, 50, 60);
            // These files were written after the window started, so the list is refreshed by hand.
            Ui.Call(Main, "UpdateBatches");

            // The order is by number within the name: plain string order would put "Batch 10"
            // before "Batch 2". The figure after "=" counts readings that are not cancelled, which
            // is why Batch 10 shows 2.
            Assert.Equal(new[] { "Air=2", "Batch 2=1", "Batch 10=2" }, ListedBatches());
            // Each row's icon index is the numeric value of its batch type.
            Assert.Equal((int)ClassBatch.BatchTypes.Climate, BatchList.Items[0].ImageIndex);
            Assert.Equal((int)ClassBatch.BatchTypes.Profile, BatchList.Items[1].ImageIndex);
        }

        [Fact]
        public void MeasurementsShowTheReadingsAndCancellingChangesTheStatistics()
        {
            // 0.050, 0.060 and 0.070 mm show as 50, 60 and 70 um, so the mean is 60.0 with the
            // units set to microns.
            WriteBatch("Batch 1", ClassBatch.BatchTypes.Thickness, 0.050, 0.060, 0.070);
            StartProgram();
            // The base constructor set the active analysis to Measurements, so the batch opens in
            // that view.
            Open("Batch 1");
            FormMeasurements m = View<FormMeasurements>("formMeasurements");
            Assert.True(m.Visible);
            Assert.Equal(ClassAnalysis.AnalysisType.Measurements, ClassAnalysis.Instance.ActiveAnalysis);
            // Refreshes the statistics labels so the assertions read current values.
            Ui.Call(m, "UpdateStatLabels");
            Assert.Equal("3", Ui.Get<Label>(m, "labelCountValue").Text);
            Assert.Equal("60.0", Ui.Get<Label>(m, "labelMeanValue").Text);
            Assert.Equal("um", Ui.Get<Label>(m, "labelUnits").Text);
            CustomListBox list = Ui.Get<CustomListBox>(m, "customListBoxReadings");
            // The newest reading, at index 2, starts out selected.
            Assert.Equal(2, list.SelectedIndex);
            Assert.True(Drawn(list));

            // Cancelling the 50 um reading leaves 60 and 70: count 2, mean (60+70)/2 = 65.0,
            // minimum 60.0.
            list.SelectedIndex = 0;
            Ui.Call(m, "menuItemCancel_Click");
            Assert.Equal("2", Ui.Get<Label>(m, "labelCountValue").Text);
            Assert.Equal("65.0", Ui.Get<Label>(m, "labelMeanValue").Text);
            Assert.Equal("60.0", Ui.Get<Label>(m, "labelMinValue").Text);
            // Uncancelling the same selected reading restores the count to 3.
            Ui.Call(m, "menuItemUncancel_Click");
            Assert.Equal("3", Ui.Get<Label>(m, "labelCountValue").Text);

            // Done saves the batch, and the main list shows the new count.
            list.SelectedIndex = 2;
            // Cancels the 70 um reading before saving, so the stored count should drop to 2.
            Ui.Call(m, "menuItemCancel_Click");
            Ui.Call(m, "menuItemDone_Click");
            // Lets the view close and the main list refresh before they are checked.
            Ui.Pump();
            Assert.False(m.Visible);
            Assert.Equal(new[] { "Batch 1=2" }, ListedBatches());
            // Reads the header back from the file, so this proves the save reached disk and not
            // only the screen.
            Assert.Equal(2, ClassBatch.GetBatchHeader(Settings.BatchToFileName("Batch 1")).ReadingCount);
        }

        [Fact]
        public void DetailsLimitsDriveTheLimitCountsAndTextThatIsNoNumberCountsAsZero()
        {
            // The readings are 40, 50, 60 and 70 um.
            WriteBatch("Batch 1", ClassBatch.BatchTypes.Thickness, 0.040, 0.050, 0.060, 0.070);
            StartProgram();
            Open("Batch 1");
            // Switches views in code and then waits, through Activated, until the Details form is
            // the active window.
            ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Details);
            Activated();
            FormDetails d = View<FormDetails>("formDetails");
            Ui.Get<CheckBox>(d, "checkBoxHighLimit").Checked = true;
            Ui.Get<CheckBox>(d, "checkBoxLowLimit").Checked = true;
            // Limits are typed in the current units (um) and kept in mm: 55 becomes 0.055. Above
            // 55 are 60 and 70, which gives 2; below 45.0 is only 40, which gives 1.
            Ui.Get<TextBox>(d, "textBoxHighLimit").Text = "55";
            Ui.Get<TextBox>(d, "textBoxLowLimit").Text = "45.0";
            ClassReadingColumn column = ClassBatch.ActiveBatch.GetReadingColumn(0);
            Assert.Equal(0.055, column.HighLimit, 9);
            Assert.Equal(2, column.ReadingsAboveLimit);
            Assert.Equal(1, column.ReadingsBelowLimit);

            // Text that does not parse sets the low limit to 0, and no reading lies below 0.
            Ui.Get<TextBox>(d, "textBoxLowLimit").Text = "abc";
            column = ClassBatch.ActiveBatch.GetReadingColumn(0);
            Assert.Equal(0, column.LowLimit);
            Assert.Equal(0, column.ReadingsBelowLimit);

            // The Measurements labels use the same column counts that the Details limits set.
            ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Measurements);
            Activated();
            FormMeasurements m = View<FormMeasurements>("formMeasurements");
            Ui.Call(m, "UpdateStatLabels");
            Assert.Equal("2", Ui.Get<Label>(m, "labelAboveLimitValue").Text);
            Assert.Equal("0", Ui.Get<Label>(m, "labelBelowLimitValue").Text);
        }

        /// <summary>
        /// Finds, among the view bar's image buttons, the one whose Tag is the given analysis type,
        /// and throws if no button has it.
        /// </summary>
        static ImageButton ViewButton(Form view, string bar, ClassAnalysis.AnalysisType type)
        {
            UserControlViewSelect select = Ui.Get<UserControlViewSelect>(view, bar);
            foreach (ImageButton b in Ui.Get<ImageButton[]>(select, "imageButtons"))
                if ((ClassAnalysis.AnalysisType)b.Tag == type)
                    return b;
            throw new Exception("no button");
        }

        [Fact]
        public void TheViewBarSwitchesViewsAndTheGraphsDrawTheReadings()
        {
            // Four readings: 50, 60, 55 and 52 um.
            WriteBatch("Batch 1", ClassBatch.BatchTypes.Thickness, 0.050, 0.060, 0.055, 0.052);
            StartProgram();
            Open("Batch 1");
            FormMeasurements m = View<FormMeasurements>("formMeasurements");
            // Invokes OnClick directly, as a tap on the Individuals button in the view bar would.
            Ui.Call(ViewButton(m, "userControlViewSelectMeasurements", ClassAnalysis.AnalysisType.Individuals), "OnClick", EventArgs.Empty);
            Activated();
            FormIndividuals individuals = View<FormIndividuals>("formIndividuals");
            Assert.Equal(ClassAnalysis.AnalysisType.Individuals, ClassAnalysis.Instance.ActiveAnalysis);
            Assert.True(individuals.Visible);
            Assert.True(Drawn(Ui.Get<Graph>(individuals, "graphIndividuals")));

            Ui.Call(individuals, "menuItemOpenHistogram_Click");
            Activated();
            FormHistogram histogram = View<FormHistogram>("formHistogram");
            Assert.True(histogram.Visible);
            Assert.True(Drawn(Ui.Get<Histogram>(histogram, "graphHistogram")));
            // The bar in the histogram view marks Histogram as its selected button.
            Assert.Equal(ClassAnalysis.AnalysisType.Histogram, Ui.Get<UserControlViewSelect>(histogram, "userControlViewSelectHistogram").SelectedButton);
            Assert.True(ViewButton(histogram, "userControlViewSelectHistogram", ClassAnalysis.AnalysisType.Measurements).Visible);
            // For a thickness batch the bar shows Measurements but hides Logging; the climate test
            // below checks the reverse.
            Assert.False(ViewButton(histogram, "userControlViewSelectHistogram", ClassAnalysis.AnalysisType.Logging).Visible);

            // Back to Measurements, opened before: the program brings it to the front, and it
            // shows the reading taken meanwhile.
            ClassBatch.ActiveBatch.Add(new double[] { 0.058, 0, 0, 0, 0, 0, 0 }, false, Encoding.ASCII.GetBytes("M "));
            Ui.Call(ViewButton(histogram, "userControlViewSelectHistogram", ClassAnalysis.AnalysisType.Measurements), "OnClick", EventArgs.Empty);
            // Measurements was opened earlier, so the test waits for that same form instance to
            // become active again. The pump gives it time to redraw, and the count then reads 4 +
            // 1 = 5.
            Ui.WaitFor(delegate { return Form.ActiveForm == m; });
            Ui.Pump(300);
            Assert.Equal("5", Ui.Get<Label>(m, "labelCountValue").Text);
        }

        [Fact]
        public void TheGraphAndHistogramScalesReachAboveTheHighestReading()
        {
            // 11.9 um lies just under half an 8 um step above a step, and the range of 39.2 um is
            // just under five steps.
            WriteBatch("Batch 1", ClassBatch.BatchTypes.Thickness, 0.0119, 0.0511);
            StartProgram();
            Open("Batch 1");
            ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Individuals);
            Graph graph = Ui.Get<Graph>(Activated(), "graphIndividuals");
            Assert.True(Drawn(graph));
            // m_maxYValue is read from the graph's drawing object in display units (um); the top
            // of the scale must not fall below the highest reading, 51.1.
            Assert.True(Ui.Get<double>(Ui.Get<GraphDraw>(graph, "graphDraw"), "m_maxYValue") >= 51.1);

            ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Histogram);
            Histogram histogram = Ui.Get<Histogram>(Activated(), "graphHistogram");
            Assert.True(Drawn(histogram));
            // The histogram's scale top must lie strictly above 51.1.
            Assert.True(Ui.Get<double>(Ui.Get<HistogramDraw>(histogram, "histogramDraw"), "m_maxYValue") > 51.1);
        }

        [Fact]
        public void AClimateBatchOpensWithSevenColumnsAndTheLoggingView()
        {
            // WriteBatch fills all seven columns of each row, with column i holding the value + i.
            WriteBatch("Air", ClassBatch.BatchTypes.Climate, 50, 60);
            StartProgram();
            // Logging is made the active view before the batch opens, and it must still be active
            // once the climate batch is open.
            ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Logging);
            Open("Air");
            Assert.Equal(ClassAnalysis.AnalysisType.Logging, ClassAnalysis.Instance.ActiveAnalysis);
            FormLogging logging = View<FormLogging>("formLogging");
            Assert.True(logging.Visible);
            Assert.True(ViewButton(logging, "userControlViewSelectLogging", ClassAnalysis.AnalysisType.Logging).Visible);
            Assert.False(ViewButton(logging, "userControlViewSelectLogging", ClassAnalysis.AnalysisType.Measurements).Visible);

            Ui.Call(ViewButton(logging, "userControlViewSelectLogging", ClassAnalysis.AnalysisType.Details), "OnClick", EventArgs.Empty);
            Activated();
            UserControlColumnSelect columns = Ui.Get<UserControlColumnSelect>(View<FormDetails>("formDetails"), "userControlColumnSelectDetails");
            // A seventh column button is shown only when the batch has seven columns.
            Assert.True(Ui.Get<ImageButton>(columns, "imageButton7").Visible);
            // One handler serves every column button and works from its sender; passing
            // imageButton3 selects zero-based column 2, whose header shows in Celsius.
            Ui.Call(columns, "imageButton1_Click", Ui.Get<ImageButton>(columns, "imageButton3"), EventArgs.Empty);
            Assert.Equal(2, ClassBatch.ActiveColumn);
            Assert.Equal("Ts (ºC)", Ui.Get<Label>(columns, "labelHeader").Text);
        }

        [Fact]
        public void RenameMovesTheBatchWithItsPicture()
        {
            WriteBatch("Batch 1", ClassBatch.BatchTypes.Thickness, 0.05);
            // Only the file's existence matters, so its content is a few bytes of text.
            File.WriteAllText(Settings.BatchToImageFileName("Batch 1"), "jpeg");
            StartProgram();
            Select("Batch 1");
            // The handler must be queued before the menu call, because that call shows the rename
            // dialog modally and blocks until it closes.
            Ui.OnNextDialog("FormRename", delegate(Form f)
            {
                Assert.Equal("Batch 1", ((FormRename)f).FileName);
                ((FormRename)f).FileName = "Hull";
                Ui.Call(f, "menuItemDone_Click");
            });
            Ui.Call(Main, "menuItemRename_Click");
            // The row keeps its reading count under the new name.
            Assert.Equal(new[] { "Hull=1" }, ListedBatches());
            Assert.True(File.Exists(Settings.BatchToFileName("Hull")));
            Assert.True(File.Exists(Settings.BatchToImageFileName("Hull")));
            Assert.False(File.Exists(Settings.BatchToFileName("Batch 1")));
            Assert.False(File.Exists(Settings.BatchToImageFileName("Batch 1")));
        }

        [Fact]
        public void DeleteAsksFirstAndRemovesTheBatchWithItsPicture()
        {
            WriteBatch("Batch 1", ClassBatch.BatchTypes.Thickness, 0.05);
            WriteBatch("Batch 2", ClassBatch.BatchTypes.Thickness, 0.05);
            File.WriteAllText(Settings.BatchToImageFileName("Batch 1"), "jpeg");
            StartProgram();
            Select("Batch 1");
            // The answer is queued before the call; after "No" the batch file stays.
            Ui.AnswerMessageBox("No");
            Ui.Call(Main, "menuItemDelete_Click");
            Assert.True(File.Exists(Settings.BatchToFileName("Batch 1")));

            Ui.AnswerMessageBox("Yes");
            Ui.Call(Main, "menuItemDelete_Click");
            Assert.False(File.Exists(Settings.BatchToFileName("Batch 1")));
            Assert.False(File.Exists(Settings.BatchToImageFileName("Batch 1")));
            Assert.Equal(new[] { "Batch 2=1" }, ListedBatches());
            // After the delete, the remaining row becomes selected.
            Assert.True(BatchList.Items[0].Selected);
        }

        [Fact]
        public void SettingsDoneKeepsTheChoicesInSettingsXmlAndCancelChangesNothing()
        {
            // 0.0254 mm is exactly 1 mil, so the mean later reads 1.00 in mils.
            WriteBatch("Batch 1", ClassBatch.BatchTypes.Thickness, 0.0254);
            StartProgram();
            Ui.OnNextDialog("FormSettings", delegate(Form f)
            {
                FormSettings s = (FormSettings)f;
                s.ConnectOnStart = true;
                s.ThicknessUnits = ClassBatch.BatchUnits.Mils;
                s.TemperatureUnits = ClassBatch.BatchUnits.Fahrenheit;
                Ui.Call(s, "menuItemDone_Click");
            });
            Ui.Call(Main, "menuItemSettings_Click");
            Assert.True(Settings.ConnectOnStartup);
            Assert.Equal(ClassBatch.BatchUnits.Mils, Settings.CurrentThicknessUnits);
            // Settings.xml lies beside the program's assembly; Done must write the choices there,
            // not only change the in-memory settings.
            string xml = File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(Settings).Assembly.Location), "Settings.xml"));
            Assert.Contains("key=\"CurrentThicknessUnits\" value=\"3\"", xml);
            Assert.Contains("key=\"CurrentTemperatureUnits\" value=\"6\"", xml);
            Assert.Contains("key=\"ConnectOnStartup\"", xml);

            Ui.OnNextDialog("FormSettings", delegate(Form f)
            {
                // The dialog opens with the saved units; changing them and pressing Cancel must
                // leave Settings untouched.
                Assert.Equal(ClassBatch.BatchUnits.Mils, ((FormSettings)f).ThicknessUnits);
                ((FormSettings)f).ThicknessUnits = ClassBatch.BatchUnits.MM;
                Ui.Call(f, "menuItemCancel_Click");
            });
            Ui.Call(Main, "menuItemSettings_Click");
            Assert.Equal(ClassBatch.BatchUnits.Mils, Settings.CurrentThicknessUnits);

            // Opens the batch after the unit change, so the labels convert 0.0254 mm to mils.
            Open("Batch 1");
            FormMeasurements m = View<FormMeasurements>("formMeasurements");
            Ui.Call(m, "UpdateStatLabels");
            Assert.Equal("1.00", Ui.Get<Label>(m, "labelMeanValue").Text);
            Assert.Equal("mils", Ui.Get<Label>(m, "labelUnits").Text);
        }

        [Fact]
        public void ExitClosesTheWindow()
        {
            StartProgram();
            Ui.Call(Main, "menuItemExit_Click");
            Ui.Pump();
            // Exit may either dispose or hide the main window; both pass.
            Assert.True(Main.IsDisposed || !Main.Visible);
        }
    }
}
