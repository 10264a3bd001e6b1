/*
 * A modal progress screen for a batch download. The caller sets DownloadCount before showing it.
 * Load sizes the bar and subscribes to ClassConnection's progress, batch and completion events,
 * which arrive on the main form's thread. Each batch handed over is saved under a free file name,
 * completion closes the form with OK, and Closed removes the handlers again.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace JalveNix
{
    /// <summary>
    /// Shows the progress of a batch download, saves each batch the gauge thread hands over into
    /// the storage folder and closes when the download is complete.
    /// </summary>
    internal class FormDownloadBatches : System.Windows.Forms.Form
    {
        private Label labelHeader;
        private Label labelProgress;
        private ProgressBar progressBarDownload;
        private int downloadCount;

        public FormDownloadBatches()
        {
            this.labelHeader = new Label();
            this.labelProgress = new Label();
            this.progressBarDownload = new ProgressBar();
            this.labelHeader.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.labelHeader.Location = new Point(3, 40);
            this.labelHeader.Size = new Size(234, 20);
            this.labelHeader.Text = "Downloading Batches...";
            this.progressBarDownload.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.progressBarDownload.Location = new Point(3, 65);
            this.progressBarDownload.Size = new Size(234, 20);
            this.labelProgress.Location = new Point(3, 90);
            this.labelProgress.Size = new Size(234, 20);
            this.Controls.Add(this.labelHeader);
            this.Controls.Add(this.progressBarDownload);
            this.Controls.Add(this.labelProgress);
            this.ClientSize = new Size(240, 268);
            this.Text = "Download";
            this.Load += new EventHandler(this.FormDownloadBatches_Load);
            this.Closed += new EventHandler(this.FormDownloadBatches_Closed);
        }

        /// <summary>
        /// The number of readings to fetch, the top of the progress bar.
        /// </summary>
        public int DownloadCount
        {
            get { return downloadCount; }
            set { downloadCount = value; }
        }

        private void FormDownloadBatches_Load(object sender, EventArgs e)
        {
            // At least 1, so a DownloadCount of 0 or less still gives the bar a range; the label
            // keeps the raw count.
            progressBarDownload.Maximum = Math.Max(downloadCount, 1);
            // Shows "0 of N readings" at once, before any progress event arrives.
            OnBatchProgress(0);
            ClassConnection.Instance.BatchProgress += new ClassConnection.BatchProgressEventHandler(OnBatchProgress);
            ClassConnection.Instance.BatchDownload += new ClassConnection.BatchDownloadEventHandler(OnBatchDownload);
            ClassConnection.Instance.BatchDownloadComplete += new ClassConnection.BatchDownloadCompleteEventHandler(OnBatchDownloadComplete);
        }

        private void FormDownloadBatches_Closed(object sender, EventArgs e)
        {
            // A new delegate for the same method and target removes the one added in Load; without
            // this the singleton would keep calling into the closed form.
            ClassConnection.Instance.BatchProgress -= new ClassConnection.BatchProgressEventHandler(OnBatchProgress);
            ClassConnection.Instance.BatchDownload -= new ClassConnection.BatchDownloadEventHandler(OnBatchDownload);
            ClassConnection.Instance.BatchDownloadComplete -= new ClassConnection.BatchDownloadCompleteEventHandler(OnBatchDownloadComplete);
        }

        private void OnBatchProgress(int readings)
        {
            // Readings past the expected total are capped: with 50 expected and 60 reported, the
            // bar sits full and the label reads "50 of 50 readings".
            progressBarDownload.Value = Math.Min(readings, progressBarDownload.Maximum);
            labelProgress.Text = string.Format("{0} of {1} readings", Math.Min(readings, downloadCount), downloadCount);
        }

        private void OnBatchDownload(ClassBatch batchFile, string name)
        {
            batchFile.SaveToFile(FreeBatchFileName(name));
        }

        private void OnBatchDownloadComplete()
        {
            // Closing fires Closed, which unsubscribes, so later events do not reach this form.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// The batch's own name, or while that is taken, the name followed by the lowest free
        /// number, as New picks "Batch N".
        /// </summary>
        public static string FreeBatchFileName(string name)
        {
            string fileName = Settings.BatchToFileName(name);
            // The suffix goes on the original name each time: with Batch and Batch 1 taken, count
            // 1 fails and count 2 returns Batch 2, never Batch 1 2.
            for (int count = 1; File.Exists(fileName); count++)
            {
                fileName = Settings.BatchToFileName(string.Format("{0} {1}", name, count));
            }
            return fileName;
        }
    }
}
