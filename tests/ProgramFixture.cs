using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace JalveNix.Tests
{
    /// <summary>
    /// Base of the tests that run the program's screens: a fresh storage folder, known units, and
    /// the main window as the program starts it.
    /// </summary>
    [Collection("Program")]
    public abstract class ProgramTest : IDisposable
    {
        protected readonly string Storage;
        protected FormSelectBatch Main;

        protected ProgramTest()
        {
            GaugeStandIns.Touch();
            Storage = Path.Combine(Ui.NewFolder(), "My Coatings");
            Settings.StoragePath = Storage;
            Settings.ConnectOnStartup = false;
            Settings.CurrentThicknessUnits = ClassBatch.BatchUnits.Microns;
            Settings.CurrentTemperatureUnits = ClassBatch.BatchUnits.Celsius;
            Settings.GaugeName = "";
            Gauges.Instance.Clear();
            Gauges.Instance.SaveGauges();
            ClassConnection.Instance.ReceivedReadingCount = 0;
            // The view a freshly started program opens batches in.
            Ui.Set(ClassAnalysis.Instance, "activeAnalysis", ClassAnalysis.AnalysisType.Measurements);
        }

        protected void StartProgram()
        {
            Main = new FormSelectBatch();
            Main.Show();
            Ui.Pump(300);
        }

        public virtual void Dispose()
        {
            // The gauge thread may finish its last gauge command after the five seconds Stop
            // waits; the next test's link waits for it.
            ClassGaugeThread thread = ClassConnection.Instance.GaugeThread;
            ClassConnection.Instance.CloseConnection();
            if (thread != null)
                Ui.WaitFor(delegate { return !thread.Running; }, 60000);
            foreach (Form f in new List<Form>(OpenForms()))
                if (f != Main)
                    f.Hide();
            if (Main != null && !Main.IsDisposed)
            {
                // The program ends with its main window; here the next test goes on.
                Ui.Get<Timer>(Main, "timerUpdateConnection").Enabled = false;
                Main.Close();
            }
            // One main window a program: this one stops hearing the connection's status.
            if (Main != null)
                ClassConnection.Instance.ConnectionStatus -= (ClassConnection.ConnectionStatusEventHandler)Delegate.CreateDelegate(
                    typeof(ClassConnection.ConnectionStatusEventHandler), Main, "OnConnectionStatus");
            Ui.Pump(100);
        }

        static IEnumerable<Form> OpenForms()
        {
            foreach (Form f in Application.OpenForms)
                yield return f;
        }

        /// <summary>Writes a batch file with these thickness values (mm); negative ones cancelled.</summary>
        protected string WriteBatch(string name, ClassBatch.BatchTypes type, params double[] values)
        {
            ClassBatch b = new ClassBatch();
            b.Clear();
            b.BatchType = type;
            foreach (double v in values)
            {
                double[] row = new double[7];
                for (int i = 0; i < 7; i++)
                    row[i] = Math.Abs(v) + i;
                b.Add(row, v < 0, Encoding.ASCII.GetBytes("M "));
            }
            Directory.CreateDirectory(Storage);
            string file = Settings.BatchToFileName(name);
            b.SaveToFile(file);
            return file;
        }

        protected ListView BatchList
        {
            get { return Ui.Get<ListView>(Main, "listViewBatches"); }
        }

        protected string[] ListedBatches()
        {
            List<string> rows = new List<string>();
            foreach (ListViewItem item in BatchList.Items)
                rows.Add(item.Text + "=" + item.SubItems[1].Text);
            return rows.ToArray();
        }

        protected void Select(string batch)
        {
            foreach (ListViewItem item in BatchList.Items)
                item.Selected = item.Text == batch;
        }

        /// <summary>Opens the batch as a tap on its row does.</summary>
        protected void Open(string batch)
        {
            Select(batch);
            Ui.Call(Main, "listViewBatches_ItemActivate", null, EventArgs.Empty);
            Activated();
        }

        /// <summary>The view now open, once the window manager reports it active.</summary>
        protected Form Activated()
        {
            Form view = Ui.Get<Form>(ClassAnalysis.Instance, "form" + ClassAnalysis.Instance.ActiveAnalysis);
            Ui.WaitFor(delegate { return Form.ActiveForm == view; });
            Ui.Pump(400);
            return view;
        }

        protected T View<T>(string field) where T : Form
        {
            return Ui.Get<T>(ClassAnalysis.Instance, field);
        }

        /// <summary>True when the control shows more than one colour.</summary>
        protected static bool Drawn(Control c)
        {
            using (Bitmap bmp = new Bitmap(c.Width, c.Height))
            {
                c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
                Color first = bmp.GetPixel(0, 0);
                for (int x = 0; x < bmp.Width; x += 2)
                    for (int y = 0; y < bmp.Height; y += 2)
                        if (bmp.GetPixel(x, y) != first)
                            return true;
            }
            return false;
        }
    }
}
