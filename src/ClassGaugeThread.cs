/*
 * Base for gauge communication threads: it holds the connection parameters, the cross-thread state
 * and the buffers that a subclass's DoThreadLoop fills. Each shared value has its own lock object
 * and a property that takes it, so the comms thread and callers exchange state through those
 * properties. Start runs DoThreadLoop on a new thread, and Stop clears ContinueLoop and waits for
 * that thread. Callers drain readings with GetMeasuredReadings and exchange batch headers as
 * clones through GetBatches and SetBatches.
 */
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;

namespace JalveNix
{
    internal class ClassGaugeThread
    {
        public delegate void BatchListEventHandler();
        /// <summary>
        /// The base events have empty accessors, so subscriptions made through a plain
        /// ClassGaugeThread are discarded; subclasses override them with real events.
        /// </summary>
        public virtual event BatchListEventHandler BatchList { add { } remove { } }

        public delegate void BatchProgressEventHandler(int readings);
        public virtual event BatchProgressEventHandler BatchProgress { add { } remove { } }

        public delegate void ConnectionStatusEventHandler(string status);
        public virtual event ConnectionStatusEventHandler ConnectionStatus { add { } remove { } }

        public delegate void BatchDownloadEventHandler(ClassBatch batchFile, string name);
        public virtual event BatchDownloadEventHandler BatchDownload { add { } remove { } }

        public delegate void BatchDownloadCompleteEventHandler();
        public virtual event BatchDownloadCompleteEventHandler BatchDownloadComplete { add { } remove { } }

        /// <summary>
        /// Created by Start and null until then, which Stop checks before joining.
        /// </summary>
        protected Thread commsThread;

        protected byte[] bda;
        protected String pinCode;
        protected GaugeItem.GaugeTypes gaugeType;
        public GaugeItem.GaugeTypes GaugeType { get { return gaugeType; } }

        public enum BatchModeCommandType
        {
            Idle = 0,
            GetBatchList = 1,
            GetBatches = 2,
        }

        public enum GaugeModeType
        {
            Reading = 0,
            Batch = 1,
            SwitchToBatch = 2,
            SwitchToReading = 3,
        }

        /// <summary>
        /// Each property below takes only its own lock, so reading one value never waits on a
        /// holder of another.
        /// </summary>
        protected Object batchModeCommandLock = new Object();
        protected BatchModeCommandType batchModeCommand;
        public BatchModeCommandType BatchModeCommand
        {
            get
            {
                BatchModeCommandType result;
                lock (batchModeCommandLock)
                    result = batchModeCommand;
                return result;
            }
            set { lock (batchModeCommandLock) batchModeCommand = value; }
        }

        protected Object gaugeModeLock = new Object();
        protected GaugeModeType gaugeMode;
        public GaugeModeType GaugeMode
        {
            get { GaugeModeType result; lock (gaugeModeLock) result = gaugeMode; return result; }
            set { lock (gaugeModeLock) gaugeMode = value; }
        }

        protected Object continueLoopLock = new Object();
        protected bool continueLoop;
        /// <summary>
        /// Protected, so outside code clears it only through Stop; the comms thread polls it to end
        /// its loops.
        /// </summary>
        protected bool ContinueLoop
        {
            get { bool result; lock (continueLoopLock) result = continueLoop; return result; }
            set { lock (continueLoopLock) continueLoop = value; }
        }

        protected Object runningLock = new Object();
        protected bool running;
        public bool Running
        {
            get { bool result; lock (runningLock) result = running; return result; }
            set { lock (runningLock) running = value; }
        }

        protected Object connectedLock = new Object();
        protected bool connected;
        public bool Connected
        {
            get { bool result; lock (connectedLock) result = connected; return result; }
            set { lock (connectedLock) connected = value; }
        }

        protected Object intervalLock = new Object();
        protected int interval;
        /// <summary>
        /// Milliseconds between polls in reading mode; 0, set by the constructor, disables polling.
        /// </summary>
        public int Interval
        {
            get { int result; lock (intervalLock) result = interval; return result; }
            set { lock (intervalLock) interval = value; }
        }

        protected Object batchListLock = new Object();
        /// <summary>
        /// Batch headers from the latest list request; accessed under batchListLock and handed out
        /// only as clones.
        /// </summary>
        protected ArrayList batches = new ArrayList();

        protected Object measuredReadingsLock = new Object();
        protected List<ClassReading> measuredReadings = new List<ClassReading>();
        public int MeasuredReadingCount { get { lock (measuredReadingsLock) return measuredReadings.Count; } }
        public void GetMeasuredReadings(List<ClassReading>measuredReadings)
        {
            lock (measuredReadingsLock)
            {
                // Clears the caller's list, adds clones, then empties the internal buffer, so each
                // reading is returned by exactly one call.
                measuredReadings.Clear();
                foreach (ClassReading reading in this.measuredReadings)
                    measuredReadings.Add(reading.Clone());
                this.measuredReadings.Clear();
            }
        }

        public void GetBatches(ArrayList batches)
        {
            lock (batchListLock)
            {
                // The caller's list is cleared first, so it ends up holding only clones of the
                // current headers.
                batches.Clear();
                foreach (ClassBatchHeader batch in this.batches)
                    batches.Add(batch.Clone());
            }
        }

        public void SetBatches(ArrayList batches)
        {
            lock (batchListLock)
            {
                // Replaces the stored headers with clones, so later edits to the caller's list do
                // not reach the comms thread; DoGetBatches reads them back through GetBatches.
                this.batches.Clear();
                foreach (ClassBatchHeader batch in batches)
                    this.batches.Add(batch.Clone());
            }
        }
 
        public ClassGaugeThread(byte[] bda, string pinCode, GaugeItem.GaugeTypes gaugeType)
		{
            this.bda = bda;
            this.pinCode = pinCode;
            this.gaugeType = gaugeType;
            Interval = 0;
            // Running is true before Start is called; a subclass's DoThreadLoop clears it when
            // that loop exits.
            Running = true;
            ContinueLoop = true;
		}
        /// <summary>
        /// The finalizer calls Stop, which uses commsThread. If Start was never called, commsThread
        /// is null there and there is nothing to wait for.
        /// </summary>
        ~ClassGaugeThread()
        {
            Stop();
        }

        public void Start()
        {
            // Each call creates a new thread and replaces the reference that Stop waits on.
            commsThread = new Thread(new ThreadStart(DoThreadLoop));
            commsThread.Start();
        }

        public void Stop()
        {
            ContinueLoop = false;
            // Waits at most 5 seconds; Stop returns after that whether or not the thread has
            // ended.
            if (commsThread != null)
                commsThread.Join(5000);
        }

        /// <summary>
        /// Does nothing in the base class; subclasses override it with their connection and polling
        /// loop.
        /// </summary>
        public virtual void DoThreadLoop()
        {
        }
    }
}
