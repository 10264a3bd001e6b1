/*
 * Shows the batches stored on the gauge as a checked list and starts the download of the ones the
 * user keeps checked. Load asks the gauge thread to switch to batch mode, and a timer polls until
 * it gets there, then asks for the batch list. The BatchList event fills the list view from the
 * gauge thread. Done writes each row's checkbox back into the matching batch header and hands the
 * list to the gauge thread before showing the download dialog.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace JalveNix
{
	/// <summary>
	/// Summary description for FormBatchDownload.
	/// </summary>
	public partial class FormBatchDownload : System.Windows.Forms.Form
	{
		/// <summary>
		/// Holds ClassBatchHeader objects filled by the gauge thread, in the same order as the rows
		/// of listViewBatches.
		/// </summary>
		private System.Collections.ArrayList batches = new ArrayList();

		public FormBatchDownload()
		{			
			InitializeComponent();
		}
		private void menuItemDone_Click(object sender, System.EventArgs e)
		{
			FormDownloadBatches formDownloadBatches = new FormDownloadBatches();
			formDownloadBatches.DownloadCount = 0;
			for (int n = 0; n < batches.Count; n++)
			{
				ClassBatchHeader batch = (ClassBatchHeader) batches[n];
				// Row n matches batches[n] because OnBatchList adds one row per batch in list
				// order.
				batch.Download = listViewBatches.Items[n].Checked;
				if (batch.Download)
					formDownloadBatches.DownloadCount += batch.Readings;
			}
            // A total of zero, with nothing checked or only empty batches checked, skips the
            // download and still closes with OK.
            if (formDownloadBatches.DownloadCount > 0)
            {
                // The list with its Download flags goes to the gauge thread before the GetBatches
                // command is set.
                ClassConnection.Instance.GaugeThread.SetBatches(batches);
                ClassConnection.Instance.GaugeThread.BatchModeCommand = ClassGaugeThread.BatchModeCommandType.GetBatches;
                formDownloadBatches.ShowDialog();
            }
			DialogResult = DialogResult.OK;
			Close();
		}

		private void menuItemCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void FormBatchDownload_Load(object sender, System.EventArgs e)
		{
			ClassConnection.Instance.BatchList += new ClassConnection.BatchListEventHandler(OnBatchList);
			ClassConnection.Instance.GaugeThread.GaugeMode = ClassGaugeThread.GaugeModeType.SwitchToBatch;
			timerBatchMode.Enabled = true;
		}

		private void timerBatchMode_Tick(object sender, System.EventArgs e)
		{
			// Checked every 250 ms; the batch list is requested once, only after the gauge thread
			// reports Batch mode.
			if (ClassConnection.Instance.GaugeThread.GaugeMode == ClassGaugeThread.GaugeModeType.Batch)
			{
				timerBatchMode.Enabled = false;
				ClassConnection.Instance.GaugeThread.BatchModeCommand = ClassGaugeThread.BatchModeCommandType.GetBatchList;
			}
		}

		/// <summary>
		/// Every row starts checked, so Done downloads all batches unless the user clears some.
		/// </summary>
		private void OnBatchList()
		{
			listViewBatches.BeginUpdate();
			try
			{
				listViewBatches.Items.Clear();
				ClassConnection.Instance.GaugeThread.GetBatches(batches);
				
				foreach (ClassBatchHeader batch in batches)
				{
					ListViewItem item = new ListViewItem(batch.Name);
					item.Checked = true;
					item.SubItems.Add(batch.Readings.ToString());
					listViewBatches.Items.Add(item);
				}
			}
			finally
			{
				listViewBatches.EndUpdate();
			}
			// The first column takes the width left over, so 230 client pixels minus 60 gives 170.
			listViewBatches.Columns[0].Width = listViewBatches.ClientRectangle.Width - listViewBatches.Columns[1].Width;
		}

		private void FormBatchDownload_Closed(object sender, System.EventArgs e)
		{
			// A new delegate with the same target and method removes the one added in Load. The
			// gauge returns to reading mode whether the form closes with OK or Cancel, and the
			// poll for batch mode stops.
			timerBatchMode.Enabled = false;
			ClassConnection.Instance.BatchList -= new ClassConnection.BatchListEventHandler(OnBatchList);
			ClassConnection.Instance.GaugeThread.GaugeMode = ClassGaugeThread.GaugeModeType.SwitchToReading;
		}

		private void listViewBatches_ItemActivate(object sender, System.EventArgs e)
		{
			// With one-click activation, a tap on a single selected row flips its checkbox, except
			// on WM5, where nothing is done here.
			if (!PlatformDetector.IsWM5())
			{
				if (listViewBatches.SelectedIndices.Count == 1)
				{
					listViewBatches.Items[listViewBatches.SelectedIndices[0]].Checked = 
						!listViewBatches.Items[listViewBatches.SelectedIndices[0]].Checked;
				}
			}
		}

		/// <summary>
		/// Only checkboxes change here; Done copies them into the batches.
		/// </summary>
		private void menuItemSelectAll_Click(object sender, System.EventArgs e)
		{
			foreach (ListViewItem item in listViewBatches.Items)
			{
				item.Checked = true;
			}
		}

		private void menuItemDeSelectAll_Click(object sender, System.EventArgs e)
		{
			foreach (ListViewItem item in listViewBatches.Items)
			{
				item.Checked = false;
			}
		}
	}
}
