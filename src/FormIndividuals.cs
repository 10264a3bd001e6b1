/*
 * Draws the individuals graph and limits how often it is redrawn. The update-chart timer (3000 ms)
 * limits redraws, and the batch timer (1 ms) delays a redraw to a later timer tick after the form
 * is resized or activated. The menu items pass view changes and completion to ClassAnalysis.
 */
using System;
using System.Windows.Forms;

namespace JalveNix
{
	public partial class FormIndividuals : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set when a redraw is asked for while the update-chart timer is running, so that its tick
		/// draws once more.
		/// </summary>
		private bool updateOnTimerEnd;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private Graph graphIndividuals;
		private System.Windows.Forms.MenuItem menuItemDone;
		private System.Windows.Forms.MenuItem menuItemMenu;
		private System.Windows.Forms.MenuItem menuItemOpenMeasurements;
		private System.Windows.Forms.MenuItem menuItemOpenIndividuals;
		private System.Windows.Forms.MenuItem menuItemOpenHistogram;
		private System.Windows.Forms.MenuItem menuItemOpenPicture;
		private System.Windows.Forms.Timer timerUpdateBatch;
		private System.Windows.Forms.MenuItem menuItemOpenDetails;
		private UserControlColumnSelect userControlColumnSelectIndividuals;
		private UserControlViewSelect userControlViewSelectIndividuals;
		private System.Windows.Forms.MenuItem menuItemClearWarnings;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.Timer timerUpdateChart;

		public FormIndividuals()
		{
			//
			// Required for Windows Form Designer support
			//

			InitializeComponent();
		}

		/// <summary>
		/// A full update stops the update-chart timer, so DrawChart redraws now instead of only
		/// marking a redraw as pending.
		/// </summary>
		public void BatchUpdate(bool fullUpdate)
		{
			if(fullUpdate)
			{
				timerUpdateChart.Enabled = false;
			}
			DrawChart();
		}

		/// <summary>
		/// For example, three calls within 3 s: the first draws and starts the timer, and the other
		/// two only set the flag. The tick then draws once and restarts the timer.
		/// </summary>
		private void DrawChart()
		{
			if (!timerUpdateChart.Enabled) {
				updateOnTimerEnd = false;
				graphIndividuals.UpdateGraph();
				graphIndividuals.Invalidate();
				timerUpdateChart.Enabled = true;
			} else {
				updateOnTimerEnd = true;
			}
		}

		private void FormIndividuals_Load(object sender, System.EventArgs e)
		{
			userControlViewSelectIndividuals.SelectedButton = ClassAnalysis.AnalysisType.Individuals;
		}

		private void menuItemDone_Click(object sender, System.EventArgs e)
		{
			ClassAnalysis.Instance.CompleteAnalysis();
		}


		/// <summary>
		/// A redraw is queued only while this analysis is the active one.
		/// </summary>
		private void FormIndividuals_Resize(object sender, System.EventArgs e)
		{
			if(ClassAnalysis.Instance.ActiveAnalysis == ClassAnalysis.AnalysisType.Individuals)
			{
				graphIndividuals.WaitingForUpdate = true;
				timerUpdateBatch.Enabled = true;
			}
		}

		/// <summary>
		/// Refreshes both button bars and takes the column selection from ClassBatch.ActiveColumn,
		/// then queues a delayed redraw.
		/// </summary>
		private void FormIndividuals_Activated(object sender, System.EventArgs e)
		{
			userControlViewSelectIndividuals.SetupButtons();
			userControlColumnSelectIndividuals.SetupButtons();
			userControlColumnSelectIndividuals.SelectedButton = ClassBatch.ActiveColumn;
			graphIndividuals.WaitingForUpdate = true;
			timerUpdateBatch.Enabled = true;
		}

		private void menuItemOpenMeasurements_Click(object sender, System.EventArgs e)
		{
			ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Measurements);
		}

		private void menuItemOpenHistogram_Click(object sender, System.EventArgs e)
		{
			ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Histogram);
		}

		private void menuItemOpenPicture_Click(object sender, System.EventArgs e)
		{
			ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Picture);
		}

		private void menuItemOpenDetails_Click(object sender, System.EventArgs e)
		{
			ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Details);
		}

		/// <summary>
		/// Runs once per queueing. Stopping the update-chart timer first makes DrawChart redraw at
		/// once.
		/// </summary>
		private void timerUpdateBatch_Tick(object sender, System.EventArgs e)
		{
			timerUpdateChart.Enabled = false;
			this.timerUpdateBatch.Enabled = false;
			this.graphIndividuals.WaitingForUpdate= false;
			this.DrawChart();
		}

		private void menuItemClearWarnings_Click(object sender, System.EventArgs e)
		{
			ClassBatch.ActiveBatch.ClearWarnings();
		}

		/// <summary>
		/// Stops itself and redraws only if a request came in meanwhile, which starts the timer
		/// again.
		/// </summary>
		private void timerUpdateChart_Tick(object sender, System.EventArgs e)
		{
			timerUpdateChart.Enabled = false;
			if (updateOnTimerEnd) {
				DrawChart();
			} 
		}

		/// <summary>
		/// Checked each time the menu opens, so Clear Warnings is enabled only when the active
		/// batch has warnings.
		/// </summary>
		private void menuItemMenu_Popup(object sender, System.EventArgs e)
		{
			menuItemClearWarnings.Enabled = ClassBatch.ActiveBatch.AnyWarnings;
		}
	}
}
