/*
 * Runs the Bluetooth session with a gauge. DoThreadLoop bonds using the PIN, opens the link, then
 * dispatches on GaugeMode on each pass until ContinueLoop turns false or the link drops. In
 * reading mode each pass may append one timestamped ClassReading to the shared measuredReadings
 * list. In batch mode it acts on BatchModeCommand, set elsewhere, to fetch the batch list or
 * download batches, and each command handler resets it to Idle when done. Results and progress are
 * reported by invoking the event delegates directly from this loop.
 */
#region using

using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using System.Text;

#endregion

namespace JalveNix
{
    class ClassGauge456Thread : ClassGaugeThread
    {
        #region Delegates

        /// <summary>
        /// Batch list event
        /// </summary>
        private BatchListEventHandler batchListHandler;
        /// <summary>
        /// Each event stores its handlers in a private delegate field so this class can invoke them
        /// itself; every invocation site checks the field for null first.
        /// </summary>
        public override event BatchListEventHandler BatchList
        {
            add { batchListHandler += value; }
            remove { batchListHandler -= value; }
        }

        /// <summary>
        /// Batch download event
        /// </summary>
        private BatchDownloadEventHandler batchDownloadHandler;
        public override event BatchDownloadEventHandler BatchDownload
        {
            add { batchDownloadHandler += value; }
            remove { batchDownloadHandler -= value; }
        }

        /// <summary>
        /// Batch download complete event
        /// </summary>
        private BatchDownloadCompleteEventHandler batchDownloadCompleteHandler;
        public override event BatchDownloadCompleteEventHandler BatchDownloadComplete
        {
            add { batchDownloadCompleteHandler += value; }
            remove { batchDownloadCompleteHandler -= value; }
        }

        /// <summary>
        /// Connection status event
        /// </summary>
        private ConnectionStatusEventHandler connectionStatusHandler;
        public override event ConnectionStatusEventHandler ConnectionStatus
        {
            add { connectionStatusHandler += value; }
            remove { connectionStatusHandler -= value; }
        }

        /// <summary>
        /// Batch progress event
        /// </summary>
        private BatchProgressEventHandler batchProgressHandler;
        public override event BatchProgressEventHandler BatchProgress
        {
            add { batchProgressHandler += value; }
            remove { batchProgressHandler -= value; }
        }

        #endregion

        #region Thread
        /// <summary>
        /// Every gauge command and read in this class goes through this one interface instance.
        /// </summary>
        private ClassGauge456Interface gaugeInterface = new ClassGauge456Interface();

        /// <summary>
        /// The address, PIN and gauge type go to the base class, which exposes them as bda, pinCode
        /// and gaugeType for DoThreadLoop and DoGetBatches.
        /// </summary>
        public ClassGauge456Thread(byte[] bda, string pinCode, GaugeItem.GaugeTypes gaugeType) : base(bda, pinCode, gaugeType)
        {
        }
        #endregion

        #region Reading Methods

        /// <summary>
        /// One pass of reading mode: if WaitForData(50) reports nothing it returns at once, so the
        /// outer loop can recheck GaugeMode and ContinueLoop. Only values[0] is filled and passed
        /// on, with the raw text stored as ASCII bytes.
        /// </summary>
        private void DoReadingLoop()
        {
            double[] values = new double[ClassReading.MaxColumns];
            string buffer;
            if (gaugeInterface.WaitForData(50))
            {
                if (gaugeInterface.ReadReading(out values[0], out buffer))
                {
                    ClassReading reading = new ClassReading(values[0], false, Encoding.ASCII.GetBytes(buffer));
                    reading.Timestamp = DateTime.Now;
                    // measuredReadings is shared, so additions are made only under
                    // measuredReadingsLock.
                    lock (measuredReadingsLock)
                    {
                        measuredReadings.Add(reading);
                    }
                }
            }
        }

        #endregion

        #region Batch Methods

        /// <summary>
        /// One pass of batch mode. Idle sleeps 50 ms so the loop does not spin; GetBatchList and
        /// GetBatches run to completion and set the command back to Idle themselves; any other
        /// value returns immediately.
        /// </summary>
        private void DoBatchLoop()
        {
            // wait for commands from UI thread
            switch (BatchModeCommand)
            {
                case (BatchModeCommandType.Idle):
                    Thread.Sleep(50);
                    break;
                case (BatchModeCommandType.GetBatchList):
                    DoGetBatchList();
                    break;
                case (BatchModeCommandType.GetBatches):
                    DoGetBatches();
                    break;
            }
        }

        /// <summary>
        /// Clears the shared list before asking the gauge, so the result holds only the new
        /// headers. Headers are read until ReadBatchItem returns false or ContinueLoop turns false.
        /// BatchList fires in either case, so a stopped transfer reports a partial list.
        /// </summary>
        private void DoGetBatchList()
        {
            // tell gauge to start batch list xfer
            lock (batchListLock)
            {
                batches.Clear();
            }
            gaugeInterface.RequestBatchList();
            // get result
            while (ContinueLoop)
            {
                ClassBatchHeader header = new ClassBatchHeader();
                if (!gaugeInterface.ReadBatchItem(header))
                {
                    // this is the END of batch list
                    break;
                }
                lock (batchListLock)
                {
                    batches.Add(header);
                }
            }
            if (batchListHandler != null)
            {
                batchListHandler();
            }
            BatchModeCommand = BatchModeCommandType.Idle;
        }

        /// <summary>
        /// Works on a copy from GetBatches, so the shared list can change while downloads run. Only
        /// headers with Download set are fetched, in list order. If GaugeMode leaves Batch, the
        /// remaining headers are skipped, but BatchDownloadComplete still fires and the command
        /// returns to Idle.
        /// </summary>
        private void DoGetBatches()
        {
            // copy batch list so that we do not clash with the UI thread
            ArrayList localBatchList = new ArrayList();
            GetBatches(localBatchList);

            // loop through each batch and download it
            int totalReadings = 0;
            foreach (ClassBatchHeader header in localBatchList)
            {
                if (GaugeMode != GaugeModeType.Batch)
                {
                    continue;
                }
                if (header.Download)
                {
                    // create the new batch and read the header
                    ClassBatch batch = new ClassBatch();
                    batch.BatchType = GaugeItem.GetBatchTypeForGaugeType(gaugeType);
                    // The header is read by slot first, and the batch type is taken from the gauge
                    // type before any readings are added.
                    gaugeInterface.ReadBatchHeader(header.Slot, batch);
                    // now loop through all the readings in this batch
                    if (header.Readings > 0)
                    {
                        // Readings are requested only when the header reports some. Packets are
                        // read until ReadReadingPacket returns false, GaugeMode leaves Batch or
                        // ContinueLoop turns false.
                        gaugeInterface.RequestBatchReadings(header.Slot);
                        while (ContinueLoop)
                        {
                            if (GaugeMode != GaugeModeType.Batch)
                            {
                                break;
                            }
                            if (!gaugeInterface.ReadReadingPacket(batch))
                            {
                                break;
                            }
                            if (batchProgressHandler != null)
                            {
                                // Progress is cumulative across batches: if earlier batches gave
                                // 120 readings and this one has 30 so far, 150 is reported.
                                batchProgressHandler(totalReadings + batch.Count);
                            }
                        }
                        // Added after the inner loop so the running total covers only finished
                        // batches.
                        totalReadings += batch.Count;
                    }
                    // Fires for each selected header, including one with zero readings, passing
                    // the batch and the header's name.
                    if (batchDownloadHandler != null)
                    {
                        batchDownloadHandler(batch, header.Name);
                    }
                }
            }
            if (batchDownloadCompleteHandler != null)
            {
                batchDownloadCompleteHandler();
            }
            BatchModeCommand = BatchModeCommandType.Idle;
        }

        #endregion

        /// <summary>
        /// GaugeMode is set to Reading before the gauge is told. An exception from
        /// SwitchToReadingMode leaves the loop, closes the link in DoThreadLoop's finally block,
        /// and reaches its catch.
        /// </summary>
        private void DoExitBatch()
        {
            GaugeMode = GaugeModeType.Reading;
            gaugeInterface.SwitchToReadingMode();
        }

        /// <summary>
        /// GaugeMode becomes Batch only after the gauge accepts the switch. If it throws, the
        /// exception is swallowed and GaugeMode stays SwitchToBatch, so the next pass tries again.
        /// </summary>
        private void DoEnterBatch()
        {
            try
            {
                gaugeInterface.SwitchToBatchMode(gaugeType);
                GaugeMode = GaugeModeType.Batch;
                BatchModeCommand = BatchModeCommandType.Idle;
            }
            catch
            {
            }
        }

        #region Overridden Thread Method

        /// <summary>
        /// Thread priority is Lowest while bonding and connecting, Normal while connected and
        /// AboveNormal during teardown. A return after a failed bond or open skips the inner
        /// finally, because that block is not entered yet, but the outer finally still clears
        /// Running.
        /// </summary>
        public override void DoThreadLoop()
        {
            bool connectionStatusEventUsed = false;
            try
            {
                try
                {
                    GaugeMode = GaugeModeType.Reading;
                    commsThread.Priority = ThreadPriority.Lowest;
                    BlueTooth.ClassBlueToothSelect.Instance.SetAddress(bda);
                    if (connectionStatusHandler != null)
                    {
                        connectionStatusHandler("Authenticating...");
                    }
                    if (!BlueTooth.ClassBlueToothSelect.Instance.Bond(pinCode))
                    {
                        if (connectionStatusHandler != null)
                        {
                            connectionStatusHandler("Authentication failed.");
                        }
                        return;
                    }
                    if (connectionStatusHandler != null)
                    {
                        connectionStatusHandler("Connecting...");
                    }
                    if (!BlueTooth.ClassBlueToothSelect.Instance.Open())
                    {
                        if (connectionStatusHandler != null)
                        {
                            connectionStatusHandler("Connection failed.");
                        }
                        return;
                    }
                    if (connectionStatusHandler != null)
                    {
                        connectionStatusHandler("Connected.");
                    }
                    // Connected is set only after Open succeeds and is cleared in the finally
                    // block below.
                    Connected = true;
                    commsThread.Priority = ThreadPriority.Normal;
                    try
                    {
                        while ((ContinueLoop) && (BlueTooth.ClassBlueToothSelect.Instance.Connected))
                        {
                            switch (GaugeMode)
                            {
                                case (GaugeModeType.Reading):
                                    DoReadingLoop();
                                    break;
                                case (GaugeModeType.Batch):
                                    DoBatchLoop();
                                    break;
                                case (GaugeModeType.SwitchToReading):
                                    DoExitBatch();
                                    break;
                                case (GaugeModeType.SwitchToBatch):
                                    DoEnterBatch();
                                    break;
                            }
                        }
                    }
                    finally
                    {
                        commsThread.Priority = ThreadPriority.AboveNormal;
                        BlueTooth.ClassBlueToothSelect.Instance.Close();
                        Connected = false;
                        if (connectionStatusHandler != null)
                        {
                            // "Disconnected." is sent only while ContinueLoop is still true,
                            // meaning the link ended rather than the loop being stopped. The flag
                            // is set before the call, so the catch below never adds "Unable to
                            // connect." after it.
                            if (ContinueLoop)
                            {
                                connectionStatusEventUsed = true;
                                connectionStatusHandler("Disconnected.");
                            }
                        }
                    }
                }
                finally
                {
                    Running = false;
                }
            }
            catch
            {
                // Exceptions from bonding, opening, the mode loop or a status handler end here.
                // "Unable to connect." is sent unless "Disconnected." was already reported.
                if (!connectionStatusEventUsed && connectionStatusHandler != null)
                {
                    connectionStatusHandler("Unable to connect.");
                }
            }
        }

        #endregion

    }

}
