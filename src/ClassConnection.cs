using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace JalveNix
{
    /// <summary>
    /// The one link between the screens and the gauge thread. It starts and stops the thread,
    /// passes the thread's events on to the main form's thread, and moves the readings the gauge
    /// measures into the active batch.
    /// </summary>
    internal class ClassConnection
    {
        public delegate void ConnectionStatusEventHandler(string status);
        public delegate void BatchListEventHandler();
        public delegate void BatchProgressEventHandler(int readings);
        public delegate void BatchDownloadEventHandler(ClassBatch batchFile, string name);
        public delegate void BatchDownloadCompleteEventHandler();

        public event ConnectionStatusEventHandler ConnectionStatus;
        public event BatchListEventHandler BatchList;
        public event BatchProgressEventHandler BatchProgress;
        public event BatchDownloadEventHandler BatchDownload;
        public event BatchDownloadCompleteEventHandler BatchDownloadComplete;

        private static readonly ClassConnection instance = new ClassConnection();

        private Form mainForm;
        private Timer timerReadings;
        private ClassGaugeThread gaugeThread;
        private int receivedReadingCount;
        private List<ClassReading> measuredReadings = new List<ClassReading>();

        public static ClassConnection Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Events are raised on this form's thread, and the readings are collected by a timer
        /// that runs there.
        /// </summary>
        public void SetMainForm(Form mainForm)
        {
            this.mainForm = mainForm;
            if (timerReadings == null)
            {
                timerReadings = new Timer();
                timerReadings.Interval = 100;
                timerReadings.Tick += new EventHandler(timerReadings_Tick);
                timerReadings.Enabled = true;
            }
        }

        public ClassGaugeThread GaugeThread
        {
            get { return gaugeThread; }
        }

        /// <summary>
        /// True while the gauge thread runs: from the connect request until the link is closed or
        /// lost.
        /// </summary>
        public bool IsConnected
        {
            get { return gaugeThread != null && gaugeThread.Running; }
        }

        /// <summary>
        /// Readings added to the active batch since a view last took them.
        /// </summary>
        public int ReceivedReadingCount
        {
            get { return receivedReadingCount; }
            set { receivedReadingCount = value; }
        }

        public void OpenConnection(byte[] address, string pinCode, GaugeItem.GaugeTypes gaugeType)
        {
            CloseConnection();
            if (gaugeType == GaugeItem.GaugeTypes.gt319)
                gaugeThread = new ClassGauge319Thread(address, pinCode, gaugeType);
            else
                gaugeThread = new ClassGauge456Thread(address, pinCode, gaugeType);
            gaugeThread.ConnectionStatus += new ClassGaugeThread.ConnectionStatusEventHandler(OnConnectionStatus);
            gaugeThread.BatchList += new ClassGaugeThread.BatchListEventHandler(OnBatchList);
            gaugeThread.BatchProgress += new ClassGaugeThread.BatchProgressEventHandler(OnBatchProgress);
            gaugeThread.BatchDownload += new ClassGaugeThread.BatchDownloadEventHandler(OnBatchDownload);
            gaugeThread.BatchDownloadComplete += new ClassGaugeThread.BatchDownloadCompleteEventHandler(OnBatchDownloadComplete);
            gaugeThread.Start();
        }

        /// <summary>
        /// Stops the gauge thread. The thread reports nothing on a requested stop, so the status
        /// is given here.
        /// </summary>
        public void CloseConnection()
        {
            if (gaugeThread == null)
                return;
            ClassGaugeThread oldThread = gaugeThread;
            gaugeThread = null;
            oldThread.Stop();
            MoveMeasuredReadings(oldThread);
            OnConnectionStatus("Disconnected.");
        }

        private void timerReadings_Tick(object sender, EventArgs e)
        {
            if (gaugeThread != null)
                MoveMeasuredReadings(gaugeThread);
        }

        /// <summary>
        /// Adds the thread's new readings to the active batch with their time stamps, sets the
        /// limit warnings and tells the open view.
        /// </summary>
        private void MoveMeasuredReadings(ClassGaugeThread thread)
        {
            if (thread.MeasuredReadingCount == 0)
                return;
            thread.GetMeasuredReadings(measuredReadings);
            if (ClassBatch.ActiveBatch.FileName == null)
                return;
            foreach (ClassReading reading in measuredReadings)
            {
                ClassBatch.ActiveBatch.Add(reading.Value, reading.Cancelled, reading.Side);
                ClassReading added = ClassBatch.ActiveBatch[ClassBatch.ActiveBatch.Count - 1];
                added.Timestamp = reading.Timestamp;
                ClassBatch.ActiveBatch.UpdateWarnings(added);
                receivedReadingCount++;
            }
            ClassAnalysis.Instance.BatchUpdate(false);
        }

        /// <summary>
        /// Runs the call on the main form's thread, without waiting, so the gauge thread never
        /// blocks on the screens.
        /// </summary>
        private void OnMainThread(MethodInvoker call)
        {
            if (mainForm != null && mainForm.IsHandleCreated && mainForm.InvokeRequired)
                mainForm.BeginInvoke(call);
            else
                call();
        }

        private void OnConnectionStatus(string status)
        {
            OnMainThread(delegate
            {
                if (ConnectionStatus != null)
                    ConnectionStatus(status);
            });
        }

        private void OnBatchList()
        {
            OnMainThread(delegate
            {
                if (BatchList != null)
                    BatchList();
            });
        }

        private void OnBatchProgress(int readings)
        {
            OnMainThread(delegate
            {
                if (BatchProgress != null)
                    BatchProgress(readings);
            });
        }

        private void OnBatchDownload(ClassBatch batchFile, string name)
        {
            OnMainThread(delegate
            {
                if (BatchDownload != null)
                    BatchDownload(batchFile, name);
            });
        }

        private void OnBatchDownloadComplete()
        {
            OnMainThread(delegate
            {
                if (BatchDownloadComplete != null)
                    BatchDownloadComplete();
            });
        }
    }
}
