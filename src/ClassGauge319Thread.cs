/*
 * Runs a gauge session on a background thread over the Bluetooth link held by
 * ClassBlueToothSelect. DoThreadLoop bonds with the PIN, opens the link, then dispatches on
 * GaugeMode until ContinueLoop is cleared or the link drops. In reading mode it polls single
 * readings at Interval and queues them in the base class's measuredReadings. In batch mode it acts
 * on BatchModeCommand to list the gauge's stored batches or download the ones marked for download.
 * Other threads steer it through the locked GaugeMode, BatchModeCommand and Interval properties
 * and get results from the events and the base-class getters.
 */
using System;
using System.Collections;
using JalveNix.BlueTooth;

namespace JalveNix
{
    internal class ClassGauge319Thread : ClassGaugeThread
    {
        /// <summary>
        /// Every gauge command in this class goes through this one instance.
        /// </summary>
        private ClassGauge319Interface gaugeInterface = new ClassGauge319Interface();

        /// <summary>
        /// Starting at zero makes the first poll due as soon as TickCount exceeds Interval.
        /// </summary>
        private int lastPoll;

        /// <summary>
        /// These override the base class's do-nothing events, so handlers attach only through this
        /// subclass; they are raised from DoThreadLoop's thread, not the subscriber's.
        /// </summary>
        public override event BatchListEventHandler BatchList;
        public override event BatchDownloadEventHandler BatchDownload;
        public override event BatchDownloadCompleteEventHandler BatchDownloadComplete;
        public override event ConnectionStatusEventHandler ConnectionStatus;
        public override event BatchProgressEventHandler BatchProgress;

        public ClassGauge319Thread(byte[] bda, string pinCode, GaugeItem.GaugeTypes gaugeType)
            : base(bda, pinCode, gaugeType)
		{
            lastPoll = 0;
		}

        private void DoReadingLoop()
        {
            // Polling is skipped while Interval is zero, the base-class default. With Interval
            // 500, a reading is taken once more than 500 ms have passed since lastPoll; otherwise
            // the thread sleeps 50 ms so the loop does not spin.
            if (Interval > 0 && Environment.TickCount - lastPoll > Interval)
            {
                // lastPoll is set before the read, so a failed read still waits a full interval
                // before the next attempt.
                lastPoll = Environment.TickCount;
                double[] readings;
                try
                {
                    gaugeInterface.ReadReading(out readings);
                    ClassReading measuredReading = new ClassReading(readings, false, System.Text.ASCIIEncoding.ASCII.GetBytes("  "));
                    // The timestamp is taken after the read has returned.
                    measuredReading.Timestamp = DateTime.Now;
                    // Queued under the lock shared with GetMeasuredReadings, which drains this
                    // list from another thread.
                    lock (measuredReadingsLock)
                        measuredReadings.Add(measuredReading);
                }
                catch
                {
                    // A failed read drops that poll; the loop condition in DoThreadLoop then
                    // rechecks the link state.
                    System.Threading.Thread.Sleep(50);
                }
            }
            else
            {
                System.Threading.Thread.Sleep(50);
            }
        }
        
        private void DoBatchLoop()
        {
            // Called once per pass of DoThreadLoop; the list and download handlers run to
            // completion and reset the command to Idle, so each request runs once.
            switch (BatchModeCommand)
            {
                case BatchModeCommandType.Idle:
                    System.Threading.Thread.Sleep(50);
                    break;
                case BatchModeCommandType.GetBatchList:
                    DoGetBatchList();
                    break;
                case BatchModeCommandType.GetBatches:
                    DoGetBatches();
                    break;
            }
        }

        private void DoGetBatchList()
        {
            ClassBatchHeader batch;
            // The old list is cleared first, so GetBatches callers see only what the current
            // request has returned so far.
            lock (batchListLock)
                batches.Clear();
            gaugeInterface.RequestBatchList();
            while (ContinueLoop)
            {
                batch = new ClassBatchHeader();
                // A false return ends the list; each header is added under the lock as soon as it
                // is read.
                if (!gaugeInterface.ReadBatchItem(batch))
                    break;
                lock (batchListLock)
                    batches.Add(batch);
            }
            // Raised even when Stop cut the loop short.
            if (BatchList != null)
                BatchList();
            BatchModeCommand = BatchModeCommandType.Idle;
        }

        private void DoGetBatches()
        {
            // Works on clones from GetBatches, so batchListLock is not held during the download
            // and the Download flags are read as they stood at that moment.
            ArrayList batches = new ArrayList();
            GetBatches(batches);
            int batchElements = 0;
            foreach (ClassBatchHeader batch in batches)
            {
                // GaugeMode is rechecked for each batch, so leaving batch mode skips the remaining
                // batches, though BatchDownloadComplete is still raised.
                if (GaugeMode == GaugeModeType.Batch && batch.Download)
                {
                    ClassBatch batchFile = new ClassBatch();
                    batchFile.BatchType = ClassBatch.BatchTypes.Climate;
                    // The header is read even for a batch with no readings, and BatchDownload is
                    // then raised with the header alone.
                    gaugeInterface.ReadBatchHeader(batch.Slot, batchFile);
                    if (batch.Readings > 0)
                    {
                        GC.Collect();
                        gaugeInterface.RequestBatchReadings(batch.Slot);
                        // Progress is raised at most about once a second and is cumulative across
                        // batches; with 200 readings from earlier batches and 50 so far in this
                        // one, it reports 250.
                        int lastProgress = Environment.TickCount;
                        while (ContinueLoop && GaugeMode == GaugeModeType.Batch)
                        {
                            // A false return ends the batch, as do Stop and a mode change; the
                            // partly filled batchFile is still passed to BatchDownload.
                            if (!gaugeInterface.ReadReadingPacket(batchFile))
                                break;
                            if (Environment.TickCount - lastProgress > 1000)
                            {
                                lastProgress = Environment.TickCount;
                                if (BatchProgress != null)
                                    BatchProgress(batchElements + batchFile.Count);
                            }
                            GC.Collect();
                        }
                        batchElements += batchFile.Count;
                    }
                    if (BatchDownload != null)
                        BatchDownload(batchFile, batch.Name);
                }
            }
            if (BatchDownloadComplete != null)
                BatchDownloadComplete();
            BatchModeCommand = BatchModeCommandType.Idle;
        }

        private void DoExitBatch()
        {
            // GaugeMode is set before the switch command, so if SwitchToReadingMode throws, the
            // exception leaves DoThreadLoop's loop with the mode already set to Reading.
            GaugeMode = GaugeModeType.Reading;
            gaugeInterface.SwitchToReadingMode();
        }
        
        private void DoEnterBatch()
        {
            try
            {
                // GaugeMode changes only if the switch succeeds; on failure the exception is
                // swallowed and the mode stays SwitchToBatch, so the next pass of the loop tries
                // again.
                gaugeInterface.SwitchToBatchMode();
                GaugeMode = GaugeModeType.Batch;
                BatchModeCommand = BatchModeCommandType.Idle;
            }
            catch { }
        }

        public override void DoThreadLoop()
        {
            // Set once the disconnect has been reported, so the outer catch does not also report
            // that it could not connect.
            bool connectionLost = false;
            try
            {
                try
                {
                    GaugeMode = GaugeModeType.Reading;
                    // Priority is Lowest while bonding and opening, Normal once connected, and
                    // AboveNormal during teardown.
                    commsThread.Priority = System.Threading.ThreadPriority.Lowest;
                    ClassBlueToothSelect.Instance.SetAddress(bda);
                    if (ConnectionStatus != null)
                        ConnectionStatus("Authenticating...");
                    if (!ClassBlueToothSelect.Instance.Bond(pinCode))
                    {
                        if (ConnectionStatus != null)
                            ConnectionStatus("Authentication failed.");
                        // Returning here still runs the outer finally, which clears Running; Close
                        // is not called because the link was never opened.
                        return;
                    }
                    if (ConnectionStatus != null)
                        ConnectionStatus("Connecting...");
                    if (!ClassBlueToothSelect.Instance.Open())
                    {
                        if (ConnectionStatus != null)
                            ConnectionStatus("Connection failed.");
                        return;
                    }
                    if (ConnectionStatus != null)
                        ConnectionStatus("Connected.");
                    Connected = true;
                    commsThread.Priority = System.Threading.ThreadPriority.Normal;
                    try
                    {
                        // Ends when Stop clears ContinueLoop or the link reports it is no longer
                        // connected; batch downloads also check ContinueLoop inside their own
                        // loops.
                        while (ContinueLoop && ClassBlueToothSelect.Instance.Connected)
                        {
                            switch (GaugeMode)
                            {
                                case GaugeModeType.Reading:
                                    DoReadingLoop();
                                    break;
                                case GaugeModeType.Batch:
                                    DoBatchLoop();
                                    break;
                                case GaugeModeType.SwitchToReading:
                                    DoExitBatch();
                                    break;
                                case GaugeModeType.SwitchToBatch:
                                    DoEnterBatch();
                                    break;
                            }
                        }
                    }
                    finally
                    {
                        commsThread.Priority = System.Threading.ThreadPriority.AboveNormal;
                        ClassBlueToothSelect.Instance.Close();
                        Connected = false;
                        // A disconnect is reported only while ContinueLoop is still set, that is,
                        // when the link dropped or an exception occurred rather than Stop being
                        // called.
                        if (ConnectionStatus != null && ContinueLoop)
                        {
                            connectionLost = true;
                            ConnectionStatus("Disconnected.");
                        }
                    }
                }
                finally
                {
                    // Running is cleared on every exit path, including early returns and
                    // exceptions.
                    Running = false;
                }
            }
            catch
            {
                // Reached by exceptions from bonding, opening or the session; if the disconnect
                // was already reported, no second message is sent.
                if (!connectionLost && ConnectionStatus != null)
                    ConnectionStatus("Unable to connect.");
            }
        }
    }
}
