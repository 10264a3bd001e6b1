/*
 * Shows the histogram analysis view and limits how often the chart is redrawn. Activation or
 * resize starts a 1 ms batch timer. Its tick stops the throttle timer and draws at once. After
 * each draw, the 3000 ms chart timer holds off further redraws, and a request arriving in that
 * window sets a flag so one more draw runs when the timer ticks. Menu items pass navigation and
 * completion to the shared analysis singleton, and the view and column selectors are refreshed on
 * each activation.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsMobile.Status;
using System.Threading;

namespace JalveNix
{
    public class FormHistogram : Form
    {
        /// <summary>
        /// Set when a draw is requested while the throttle timer runs. timerUpdateChart_Tick reads
        /// it to run one deferred draw, so several requests in one window become a single redraw.
        /// </summary>
        private bool updateOnTimerEnd;

        private System.ComponentModel.IContainer components;

        private MainMenu mainMenuHistogram;
        private MenuItem menuItemDone;
        private MenuItem menuItemMenu;
        private MenuItem menuItemOpenIndividuals;
        private MenuItem menuItemOpenHistogram;
        private MenuItem menuItemOpenPicture;
        private Histogram graphHistogram;
        private System.Windows.Forms.Timer timerUpdateBatch;
        private MenuItem menuItemOpenDetails;
        private UserControlColumnSelect userControlColumnSelectHistogram;
        private UserControlViewSelect userControlViewSelectHistogram;
        private MenuItem menuItemClearWarnings;
        private MenuItem menuItem2;
        private MenuItem menuItemOpenMeasurements;
        private System.Windows.Forms.Timer timerUpdateChart;

        public FormHistogram()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// With fullUpdate true the throttle timer is stopped first, so DrawChart draws at once.
        /// With false, a call inside the 3000 ms window only sets the pending flag.
        /// </summary>
        public void BatchUpdate(Boolean fullUpdate)
        {
            if (fullUpdate)
            {
                timerUpdateChart.Enabled = false;
            }
            this.DrawChart();
        }

        /// <summary>
        /// Draws only when the throttle timer is off, then starts it. For example, requests at 0 s,
        /// 1 s and 2 s give one draw at 0 s and one at about 3 s.
        /// </summary>
        private void DrawChart()
        {
            if (!timerUpdateChart.Enabled)
            {
                updateOnTimerEnd = false;
                graphHistogram.UpdateGraph();
                this.graphHistogram.Invalidate();
                timerUpdateChart.Enabled = true;
            }
            else
            {
                updateOnTimerEnd = true;
            }
        }

        private void FormHistogram_Load(object sender, EventArgs e)
        {
            userControlViewSelectHistogram.SelectedButton = ClassAnalysis.AnalysisType.Histogram;
        }

        private void menuItemDone_Click(object sender, EventArgs e)
        {
            ClassAnalysis.Instance.CompleteAnalysis();
        }

        private void menuItemOpenMeasurements_Click(object sender, EventArgs e)
        {
            ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Measurements);
        }

        private void menuItemOpenIndividuals_Click(object sender, EventArgs e)
        {
            ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Individuals);
        }

        private void menuItemOpenPicture_Click(object sender, EventArgs e)
        {
            ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Picture);
        }

        private void menuItemOpenDetails_Click(object sender, EventArgs e)
        {
            ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Details);
        }

        private void FormHistogram_Activated(object sender, EventArgs e)
        {
            userControlViewSelectHistogram.SetupButtons();
            userControlColumnSelectHistogram.SetupButtons();
            userControlColumnSelectHistogram.SelectedButton = ClassBatch.ActiveColumn;
            
            // Marks the graph as stale and leaves the draw to the next batch timer tick, so no
            // drawing happens inside the activation handler.
            graphHistogram.WaitingForUpdate = true;
            timerUpdateBatch.Enabled = true;
        }

        private void FormHistogram_Resize(object sender, EventArgs e)
        {
            // Only need to do anything if we are the current analysis
            if (ClassAnalysis.Instance.ActiveAnalysis == ClassAnalysis.AnalysisType.Histogram)
            {
                // Force a redraw of the histogram after a small delay
                graphHistogram.WaitingForUpdate = true;
                timerUpdateBatch.Enabled = true;
            }
        }

        private void menuItemClearWarnings_Click(object sender, EventArgs e)
        {
            ClassBatch.ActiveBatch.ClearWarnings();
        }

        private void timerUpdateChart_Tick(object sender, EventArgs e)
        {
            // The timer is stopped before DrawChart is called so that DrawChart takes its drawing
            // branch, which starts the timer again.
            timerUpdateChart.Enabled = false;
            if (updateOnTimerEnd)
            {
                DrawChart();
            }
        }

        private void timerUpdateBatch_Tick(object sender, EventArgs e)
        {
            // Clears the throttle so the draw after activation or resize happens at once instead
            // of waiting for a running window to end.
            this.timerUpdateChart.Enabled = false;
            this.timerUpdateBatch.Enabled = false;
            graphHistogram.WaitingForUpdate = false;
            DrawChart();
        }

        private void menuItemMenu_Popup(object sender, EventArgs e)
        {
            // Clear Warnings is enabled only while the active batch has warnings, and this is
            // checked each time the menu opens.
            menuItemClearWarnings.Enabled = ClassBatch.ActiveBatch.AnyWarnings;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainMenuHistogram = new System.Windows.Forms.MainMenu();
            this.menuItemDone = new System.Windows.Forms.MenuItem();
            this.menuItemMenu = new System.Windows.Forms.MenuItem();
            this.menuItemClearWarnings = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItemOpenMeasurements = new System.Windows.Forms.MenuItem();
            this.menuItemOpenDetails = new System.Windows.Forms.MenuItem();
            this.menuItemOpenIndividuals = new System.Windows.Forms.MenuItem();
            this.menuItemOpenHistogram = new System.Windows.Forms.MenuItem();
            this.menuItemOpenPicture = new System.Windows.Forms.MenuItem();
            this.graphHistogram = new JalveNix.Histogram();
            this.timerUpdateBatch = new System.Windows.Forms.Timer();
            this.userControlColumnSelectHistogram = new JalveNix.UserControlColumnSelect();
            this.userControlViewSelectHistogram = new JalveNix.UserControlViewSelect();
            this.timerUpdateChart = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            // 
            // mainMenuHistogram
            // 
            this.mainMenuHistogram.MenuItems.Add(this.menuItemDone);
            this.mainMenuHistogram.MenuItems.Add(this.menuItemMenu);
            // 
            // menuItemDone
            // 
            this.menuItemDone.Text = "Done";
            this.menuItemDone.Click += new System.EventHandler(this.menuItemDone_Click);
            // 
            // menuItemMenu
            // 
            this.menuItemMenu.MenuItems.Add(this.menuItemClearWarnings);
            this.menuItemMenu.MenuItems.Add(this.menuItem2);
            this.menuItemMenu.MenuItems.Add(this.menuItemOpenMeasurements);
            this.menuItemMenu.MenuItems.Add(this.menuItemOpenDetails);
            this.menuItemMenu.MenuItems.Add(this.menuItemOpenIndividuals);
            this.menuItemMenu.MenuItems.Add(this.menuItemOpenHistogram);
            this.menuItemMenu.MenuItems.Add(this.menuItemOpenPicture);
            this.menuItemMenu.Text = "Menu";
            this.menuItemMenu.Popup += new System.EventHandler(this.menuItemMenu_Popup);
            // 
            // menuItemClearWarnings
            // 
            this.menuItemClearWarnings.Text = "Clear Warnings";
            this.menuItemClearWarnings.Click += new System.EventHandler(this.menuItemClearWarnings_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Text = "-";
            // 
            // menuItemOpenMeasurements
            // 
            this.menuItemOpenMeasurements.Text = "Measurements";
            this.menuItemOpenMeasurements.Click += new System.EventHandler(this.menuItemOpenMeasurements_Click);
            // 
            // menuItemOpenDetails
            // 
            this.menuItemOpenDetails.Text = "Details";
            this.menuItemOpenDetails.Click += new System.EventHandler(this.menuItemOpenDetails_Click);
            // 
            // menuItemOpenIndividuals
            // 
            this.menuItemOpenIndividuals.Text = "Individuals";
            this.menuItemOpenIndividuals.Click += new System.EventHandler(this.menuItemOpenIndividuals_Click);
            // 
            // menuItemOpenHistogram
            // 
            this.menuItemOpenHistogram.Checked = true;
            this.menuItemOpenHistogram.Text = "Histogram";
            // 
            // menuItemOpenPicture
            // 
            this.menuItemOpenPicture.Text = "Picture";
            this.menuItemOpenPicture.Click += new System.EventHandler(this.menuItemOpenPicture_Click);
            // 
            // graphHistogram
            // 
            this.graphHistogram.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.graphHistogram.Location = new System.Drawing.Point(3, 55);
            this.graphHistogram.Name = "graphHistogram";
            this.graphHistogram.Size = new System.Drawing.Size(234, 210);
            this.graphHistogram.TabIndex = 3;
            // 
            // timerUpdateBatch
            // 
            this.timerUpdateBatch.Interval = 1;
            this.timerUpdateBatch.Tick += new System.EventHandler(this.timerUpdateBatch_Tick);
            // 
            // userControlColumnSelectHistogram
            // 
            this.userControlColumnSelectHistogram.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.userControlColumnSelectHistogram.Location = new System.Drawing.Point(0, 24);
            this.userControlColumnSelectHistogram.Name = "userControlColumnSelectHistogram";
            this.userControlColumnSelectHistogram.Size = new System.Drawing.Size(240, 25);
            this.userControlColumnSelectHistogram.TabIndex = 17;
            // 
            // userControlViewSelectHistogram
            // 
            this.userControlViewSelectHistogram.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.userControlViewSelectHistogram.Location = new System.Drawing.Point(0, 0);
            this.userControlViewSelectHistogram.Name = "userControlViewSelectHistogram";
            this.userControlViewSelectHistogram.Size = new System.Drawing.Size(240, 25);
            this.userControlViewSelectHistogram.TabIndex = 16;
            // 
            // timerUpdateChart
            // 
            this.timerUpdateChart.Interval = 3000;
            this.timerUpdateChart.Tick += new System.EventHandler(this.timerUpdateChart_Tick);
            // 
            // FormHistogram
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.userControlColumnSelectHistogram);
            this.Controls.Add(this.userControlViewSelectHistogram);
            this.Controls.Add(this.graphHistogram);
            this.Menu = this.mainMenuHistogram;
            this.MinimizeBox = false;
            this.Name = "FormHistogram";
            this.Text = "VelvoroMaster Mobile";
            this.Load += new System.EventHandler(this.FormHistogram_Load);
            this.Activated += new System.EventHandler(this.FormHistogram_Activated);
            this.Resize += new System.EventHandler(this.FormHistogram_Resize);
            this.ResumeLayout(false);

        }

    }
}
