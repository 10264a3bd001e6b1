/*
 * Windows CE screen where the user sets a logging interval on the active batch and starts or stops
 * periodic gauge logging. The interval and unit controls write through to ClassBatch.ActiveBatch
 * as they change, and BatchUpdate copies the batch back into them while the settingUp flag stops
 * that write-back. Start converts the batch interval to milliseconds and hands it to the
 * connection's gauge thread; Stop sets it to zero. A timer and the Activated event decide which
 * controls are enabled from the connection state, and menu items pass navigation to ClassAnalysis.
 */
#region

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace JalveNix {
  public class FormLogging : Form {
    #region private

    private System.ComponentModel.IContainer components;
    private MainMenu mainMenuDetails;
    private MenuItem menuItemDone;
    private Microsoft.WindowsCE.Forms.InputPanel inputPanelDetails;
    private MenuItem menuItemMenu;
    private UserControlViewSelect userControlViewSelectLogging;
    private MenuItem menuItemOpenMeasurements;
    private MenuItem menuItemOpenDetails;
    private MenuItem menuItemOpenIndividuals;
    private MenuItem menuItemOpenHistogram;
    private MenuItem menuItemOpenPicture;
    private Label labelInterval;
    private NumericUpDown numericUpDownInterval;
    private Button buttonStartLogging;
    private Button buttonStopLogging;
    private DomainUpDown domainUpDownIntervalType;
    private Timer timerConnection;
    /// <summary>
    /// True only while BatchUpdate fills the controls, so the change events that filling raises do
    /// not write the same values back into the batch.
    /// </summary>
    private bool settingUp = false;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.mainMenuDetails = new System.Windows.Forms.MainMenu();
      this.menuItemDone = new System.Windows.Forms.MenuItem();
      this.menuItemMenu = new System.Windows.Forms.MenuItem();
      this.menuItemOpenMeasurements = new System.Windows.Forms.MenuItem();
      this.menuItemOpenDetails = new System.Windows.Forms.MenuItem();
      this.menuItemOpenIndividuals = new System.Windows.Forms.MenuItem();
      this.menuItemOpenHistogram = new System.Windows.Forms.MenuItem();
      this.menuItemOpenPicture = new System.Windows.Forms.MenuItem();
      this.inputPanelDetails = new Microsoft.WindowsCE.Forms.InputPanel();
      this.userControlViewSelectLogging = new JalveNix.UserControlViewSelect();
      this.labelInterval = new System.Windows.Forms.Label();
      this.numericUpDownInterval = new System.Windows.Forms.NumericUpDown();
      this.buttonStartLogging = new System.Windows.Forms.Button();
      this.buttonStopLogging = new System.Windows.Forms.Button();
      this.domainUpDownIntervalType = new System.Windows.Forms.DomainUpDown();
      this.timerConnection = new System.Windows.Forms.Timer();
      this.SuspendLayout();
      // 
      // mainMenuDetails
      // 
      this.mainMenuDetails.MenuItems.Add(this.menuItemDone);
      this.mainMenuDetails.MenuItems.Add(this.menuItemMenu);
      // 
      // menuItemDone
      // 
      this.menuItemDone.Text = "Done";
      this.menuItemDone.Click += new System.EventHandler(this.menuItemDone_Click);
      // 
      // menuItemMenu
      // 
      this.menuItemMenu.MenuItems.Add(this.menuItemOpenMeasurements);
      this.menuItemMenu.MenuItems.Add(this.menuItemOpenDetails);
      this.menuItemMenu.MenuItems.Add(this.menuItemOpenIndividuals);
      this.menuItemMenu.MenuItems.Add(this.menuItemOpenHistogram);
      this.menuItemMenu.MenuItems.Add(this.menuItemOpenPicture);
      this.menuItemMenu.Text = "Menu";
      // 
      // menuItemOpenMeasurements
      // 
      this.menuItemOpenMeasurements.Text = "Measurements";
      this.menuItemOpenMeasurements.Click += new System.EventHandler(this.menuItemOpenMeasurements_Click);
      // 
      // menuItemOpenDetails
      // 
      this.menuItemOpenDetails.Checked = true;
      this.menuItemOpenDetails.Text = "Details";
      // 
      // menuItemOpenIndividuals
      // 
      this.menuItemOpenIndividuals.Text = "Individuals";
      this.menuItemOpenIndividuals.Click += new System.EventHandler(this.menuItemOpenIndividuals_Click);
      // 
      // menuItemOpenHistogram
      // 
      this.menuItemOpenHistogram.Text = "Histogram";
      this.menuItemOpenHistogram.Click += new System.EventHandler(this.menuItemOpenHistogram_Click);
      // 
      // menuItemOpenPicture
      // 
      this.menuItemOpenPicture.Text = "Picture";
      this.menuItemOpenPicture.Click += new System.EventHandler(this.menuItemOpenPicture_Click);
      // 
      // userControlViewSelectLogging
      // 
      this.userControlViewSelectLogging.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.userControlViewSelectLogging.Location = new System.Drawing.Point(0, 0);
      this.userControlViewSelectLogging.Name = "userControlViewSelectLogging";
      this.userControlViewSelectLogging.Size = new System.Drawing.Size(240, 25);
      this.userControlViewSelectLogging.TabIndex = 21;
      // 
      // labelInterval
      // 
      this.labelInterval.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.labelInterval.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
      this.labelInterval.Location = new System.Drawing.Point(3, 28);
      this.labelInterval.Name = "labelInterval";
      this.labelInterval.Size = new System.Drawing.Size(234, 17);
      this.labelInterval.Text = "Interval";
      // 
      // numericUpDownInterval
      // 
      this.numericUpDownInterval.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.numericUpDownInterval.Location = new System.Drawing.Point(3, 48);
      this.numericUpDownInterval.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
      this.numericUpDownInterval.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.numericUpDownInterval.Name = "numericUpDownInterval";
      this.numericUpDownInterval.Size = new System.Drawing.Size(109, 22);
      this.numericUpDownInterval.TabIndex = 25;
      this.numericUpDownInterval.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.numericUpDownInterval.ValueChanged += new System.EventHandler(this.numericUpDownInterval_ValueChanged);
      // 
      // buttonStartLogging
      // 
      this.buttonStartLogging.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonStartLogging.Location = new System.Drawing.Point(3, 76);
      this.buttonStartLogging.Name = "buttonStartLogging";
      this.buttonStartLogging.Size = new System.Drawing.Size(234, 38);
      this.buttonStartLogging.TabIndex = 27;
      this.buttonStartLogging.Text = "Start Logging";
      this.buttonStartLogging.Click += new System.EventHandler(this.buttonStartLogging_Click);
      // 
      // buttonStopLogging
      // 
      this.buttonStopLogging.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonStopLogging.Location = new System.Drawing.Point(3, 120);
      this.buttonStopLogging.Name = "buttonStopLogging";
      this.buttonStopLogging.Size = new System.Drawing.Size(234, 38);
      this.buttonStopLogging.TabIndex = 28;
      this.buttonStopLogging.Text = "Stop Logging";
      this.buttonStopLogging.Click += new System.EventHandler(this.buttonStopLogging_Click);
      // 
      // domainUpDownIntervalType
      // 
      this.domainUpDownIntervalType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.domainUpDownIntervalType.Items.Add("seconds");
      this.domainUpDownIntervalType.Items.Add("minutes");
      this.domainUpDownIntervalType.Items.Add("hours");
      this.domainUpDownIntervalType.Items.Add("days");
      this.domainUpDownIntervalType.Location = new System.Drawing.Point(128, 48);
      this.domainUpDownIntervalType.Name = "domainUpDownIntervalType";
      this.domainUpDownIntervalType.ReadOnly = true;
      this.domainUpDownIntervalType.Size = new System.Drawing.Size(109, 22);
      this.domainUpDownIntervalType.TabIndex = 30;
      this.domainUpDownIntervalType.SelectedItemChanged += new System.EventHandler(this.domainUpDownIntervalType_SelectedItemChanged);
      // 
      // timerConnection
      // 
      this.timerConnection.Enabled = true;
      this.timerConnection.Tick += new System.EventHandler(this.timerConnection_Tick);
      // 
      // FormLogging
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.AutoScroll = true;
      this.BackColor = System.Drawing.SystemColors.Control;
      this.ClientSize = new System.Drawing.Size(240, 268);
      this.ControlBox = false;
      this.Controls.Add(this.domainUpDownIntervalType);
      this.Controls.Add(this.buttonStopLogging);
      this.Controls.Add(this.buttonStartLogging);
      this.Controls.Add(this.numericUpDownInterval);
      this.Controls.Add(this.labelInterval);
      this.Controls.Add(this.userControlViewSelectLogging);
      this.Menu = this.mainMenuDetails;
      this.MinimizeBox = false;
      this.Name = "FormLogging";
      this.Text = "VelvoroMaster Mobile";
      this.Load += new System.EventHandler(this.FormLogging_Load);
      this.Activated += new System.EventHandler(this.FormLogging_Activated);
      this.ResumeLayout(false);

    }
    #endregion
    public FormLogging() {
      InitializeComponent();
    }

    /// <summary>
    /// Loads the batch's unit and interval into the controls. The interval is raised to at least 1
    /// because the numeric control only accepts values from 1 to 9999.
    /// </summary>
    public void BatchUpdate(bool fullUpdate) {
      settingUp = true;
      try {
        // Casting the enum to an index relies on Load having added the unit names in enum order.
        domainUpDownIntervalType.SelectedIndex = (int)ClassBatch.ActiveBatch.IntervalType;
        numericUpDownInterval.Value = Math.Max(1, ClassBatch.ActiveBatch.Interval);
      } finally {
        settingUp = false;
      }
    }

    #region Menu Stuff
    private void menuItemDone_Click(object sender, EventArgs e) {
      ClassAnalysis.Instance.CompleteAnalysis();
    }

    private void menuItemOpenMeasurements_Click(object sender, EventArgs e) {
      ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Measurements);
    }

    private void menuItemOpenIndividuals_Click(object sender, EventArgs e) {
      ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Individuals);
    }

    private void menuItemOpenPicture_Click(object sender, EventArgs e) {
      ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Picture);
    }

    private void menuItemOpenHistogram_Click(object sender, EventArgs e) {
      ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Histogram);
    }
    #endregion
    /// <summary>
    /// Replaces the designer's unit list with one item per enum value from itSeconds to itDays, so
    /// an item's index equals its enum value.
    /// </summary>
    private void FormLogging_Load(object sender, EventArgs e) {
      userControlViewSelectLogging.SelectedButton = ClassAnalysis.AnalysisType.Logging;
      domainUpDownIntervalType.Items.Clear();
      for (ClassBatch.IntervalTypes i = ClassBatch.IntervalTypes.itSeconds; i <= ClassBatch.IntervalTypes.itDays; i++) {
        domainUpDownIntervalType.Items.Add(GetIntervalTypeName(i));
      }
    }

    /// <summary>
    /// Runs each time the form comes to the front, so button states and values catch up with
    /// changes made on other screens.
    /// </summary>
    private void FormLogging_Activated(object sender, EventArgs e) {
      userControlViewSelectLogging.SetupButtons();
      CheckConnectionStatus();
      BatchUpdate(true);
    }

    private void timerConnection_Tick(object sender, EventArgs e) {
      CheckConnectionStatus();
    }

    /// <summary>
    /// Editing and Start are enabled only when connected to a gt319 gauge whose thread interval is
    /// zero (idle). Stop needs the same gauge but a nonzero interval, so Start and Stop are never
    /// enabled together. When disconnected, all four controls are disabled.
    /// </summary>
    private void CheckConnectionStatus() {
      numericUpDownInterval.Enabled = ClassConnection.Instance.IsConnected && (ClassConnection.Instance.GaugeThread.Interval == 0) && (ClassConnection.Instance.GaugeThread.GaugeType == GaugeItem.GaugeTypes.gt319);
      domainUpDownIntervalType.Enabled = ClassConnection.Instance.IsConnected && (ClassConnection.Instance.GaugeThread.Interval == 0) && (ClassConnection.Instance.GaugeThread.GaugeType == GaugeItem.GaugeTypes.gt319);
      buttonStartLogging.Enabled = ClassConnection.Instance.IsConnected && (ClassConnection.Instance.GaugeThread.Interval == 0) && (ClassConnection.Instance.GaugeThread.GaugeType == GaugeItem.GaugeTypes.gt319);
      buttonStopLogging.Enabled = ClassConnection.Instance.IsConnected && (ClassConnection.Instance.GaugeThread.Interval != 0) && (ClassConnection.Instance.GaugeThread.GaugeType == GaugeItem.GaugeTypes.gt319);
    }

    private string GetIntervalTypeName(ClassBatch.IntervalTypes i) {
      switch (i) {
        case ClassBatch.IntervalTypes.itDays:
          return "Days";
        case ClassBatch.IntervalTypes.itHours:
          return "Hours";
        case ClassBatch.IntervalTypes.itMintues:
          return "Minutes";
        case ClassBatch.IntervalTypes.itSeconds:
          return "Seconds";
        default:
          // Values outside the four known units get an empty name.
          return "";
      }
    }

    /// <summary>
    /// Copies the unit index and interval from the controls into the active batch, except during
    /// BatchUpdate.
    /// </summary>
    private void UpdateBatchWithDetails() {
      if (!settingUp) {
        ClassBatch.ActiveBatch.IntervalType = (ClassBatch.IntervalTypes)domainUpDownIntervalType.SelectedIndex;
        ClassBatch.ActiveBatch.Interval = (int)numericUpDownInterval.Value;
      }
    }

    private void numericUpDownInterval_ValueChanged(object sender, EventArgs e) {
      UpdateBatchWithDetails();
    }

    private void domainUpDownIntervalType_SelectedItemChanged(object sender, EventArgs e) {
      UpdateBatchWithDetails();
    }

    private int GetIntervalMiliSeconds(int interval, ClassBatch.IntervalTypes intervalType) {
      // Multiplies in long, since 9999 days is far beyond int range; a span past int range (about
      // 24 days) becomes the longest period the gauge thread can wait.
      return (int)Math.Min((long)ClassBatch.SecondsPerType[(int)intervalType] * interval * 1000, int.MaxValue);
    }

    /// <summary>
    /// Commits the controls to the batch before reading it. A nonzero interval on the gauge thread
    /// is what CheckConnectionStatus treats as logging in progress.
    /// </summary>
    private void buttonStartLogging_Click(object sender, EventArgs e) {
      if (ClassConnection.Instance.IsConnected) {
        UpdateBatchWithDetails();
        ClassConnection.Instance.GaugeThread.Interval = GetIntervalMiliSeconds(ClassBatch.ActiveBatch.Interval, ClassBatch.ActiveBatch.IntervalType);
        BatchUpdate(true);
      }
    }

    /// <summary>
    /// Zero is the idle value that re-enables Start on the next status check.
    /// </summary>
    private void buttonStopLogging_Click(object sender, EventArgs e) {
      if (ClassConnection.Instance.IsConnected) {
        ClassConnection.Instance.GaugeThread.Interval = 0;
        BatchUpdate(true);
      }
    }
  }
}
