/*
 * Shows and edits the high and low limits of the active batch's active column on a Windows CE
 * form. Each time the form is activated, BatchUpdate copies the column's limit values and applied
 * flags into two checkboxes and two text boxes. It raises settingUp while doing so, so that the
 * change events it fires do not write back. Any user edit to those four controls runs
 * UpdateBatchWithDetails. That method writes all four values back, flags the column for
 * recalculation and stamps the batch's LastModified. The menu hands control to ClassAnalysis to
 * open other views or finish the analysis.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace JalveNix
{
    public class FormDetails : Form 
    {
        /// <summary>
        /// True only while BatchUpdate fills the controls. Setting Checked or Text raises
        /// CheckStateChanged or TextChanged, which would otherwise write half-loaded values back.
        /// For example, once the high box is filled, the stale low box would overwrite the column's
        /// low limit.
        /// </summary>
        private bool settingUp;
        private System.ComponentModel.IContainer components;
        private CheckBox checkBoxHighLimit;
        private TextBox textBoxHighLimit;
        private TextBox textBoxLowLimit;
        private CheckBox checkBoxLowLimit;
        private MainMenu mainMenuDetails;
        private MenuItem menuItemDone;
        private MenuItem menuItemMenu;
        private MenuItem menuItemOpenMeasurements;
        private MenuItem menuItemOpenDetails;
        private MenuItem menuItemOpenIndividuals;
        private MenuItem menuItemOpenHistogram;
        private MenuItem menuItemOpenPicture;
        private InputPanel inputPanelDetails;
        private UserControlColumnSelect userControlColumnSelectDetails;
        private UserControlViewSelect userControlViewSelectDetails;
        private MenuItem menuItemClearWarnings;
        private MenuItem menuItem2;

        public FormDetails()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Completely updates the contents of the form (eg: when we've just
        /// changed the batch we are looking at).
        /// </summary>
        /// <param name="fullUpdate">If true, indicates that the data for a
        /// different batch has been loaded; all data is replaced.</param>
        public void BatchUpdate(bool fullUpdate)
        {
            // When fullUpdate is false, nothing on the form changes.
            if (fullUpdate)
            {
                //Indicate that we're putting data on screen
                settingUp = true;

                // The finally clears settingUp even if GetReadingColumn or FromBatchStr throws.
                // Otherwise every later user edit would be silently ignored.
                try
                {
                    //Since we're not specifying any view/analysis-specific
                    //details in this form, we're only interested in the
                    //overall, columnwide data.
                    ClassReadingColumn activeReadingColumn;
                    activeReadingColumn = ClassBatch.ActiveBatch.GetReadingColumn(ClassBatch.ActiveColumn);

                    //Update the buttons which select which column we're
                    //looking at (effectively: gas types)
                    this.userControlColumnSelectDetails.SetupButtons();

                    this.userControlColumnSelectDetails.SelectedButton = ClassBatch.ActiveColumn;

                    //Load in the high limit, low limit and their applied flags
                    checkBoxHighLimit.Checked = activeReadingColumn.HighLimitApplied;
                    checkBoxLowLimit.Checked = activeReadingColumn.LowLimitApplied;

                    // FromBatchStr turns the stored limit into display text for this column.
                    // UpdateBatchWithDetails uses ToBatchStr for the reverse direction.
                    textBoxHighLimit.Text = ClassBatch.ActiveBatch.FromBatchStr(ClassBatch.ActiveColumn, activeReadingColumn.HighLimit);
                    textBoxLowLimit.Text = ClassBatch.ActiveBatch.FromBatchStr(ClassBatch.ActiveColumn, activeReadingColumn.LowLimit);
                }
                finally
                {
                    //Done displaying the details for the current batch+column
                    settingUp = false;
                }
            }
        }

        #region [ Menu commands ]

        private void menuItemDone_Click(object sender, EventArgs e)
        {
            ClassAnalysis.Instance.CompleteAnalysis();
        }

        private void menuItemOpenMeasurements_Click(object sender, EventArgs e)
        {
            ClassAnalysis.Instance.OpenAnalysis(
                ClassAnalysis.AnalysisType.Measurements);
        }

        private void menuItemOpenIndividuals_Click(object sender, EventArgs e)
        {
            ClassAnalysis.Instance.OpenAnalysis(
                ClassAnalysis.AnalysisType.Individuals);
        }

        private void menuItemOpenPicture_Click(object sender, EventArgs e)
        {
            ClassAnalysis.Instance.OpenAnalysis(
                ClassAnalysis.AnalysisType.Picture);
        }

        private void menuItemOpenHistogram_Click(object sender, EventArgs e)
        {
            ClassAnalysis.Instance.OpenAnalysis(
                ClassAnalysis.AnalysisType.Histogram);
        }

        #endregion

        /// <summary>
        /// Writes back all four values, not only the control that changed. The designer wires both
        /// text boxes to one handler and both checkboxes to another, and both handlers land here.
        /// </summary>
        private void UpdateBatchWithDetails()
        {
            if (!(settingUp))
            {
                //We're not just setting up - ie: this is a user action

                ClassReadingColumn activeReadingColumn;
                // The column is looked up afresh on every edit, so the write goes to whichever
                // column is active at that moment.
                activeReadingColumn = ClassBatch.ActiveBatch.GetReadingColumn(ClassBatch.ActiveColumn);

                //Load in the high limit, low limit and their applied flags
                activeReadingColumn.HighLimitApplied = checkBoxHighLimit.Checked;
                activeReadingColumn.LowLimitApplied = checkBoxLowLimit.Checked;

                // While the user is part-way through typing, any text that ToBatchStr rejects
                // stores 0 until the text becomes acceptable.
                try
                {
                    //catching here rather than simply using TryParse, b/c on 
                    //error we want to reset to 0, not keep old data from before
                    activeReadingColumn.HighLimit = ClassBatch.ActiveBatch.ToBatchStr(ClassBatch.ActiveColumn, textBoxHighLimit.Text);
                }
                catch
                {
                    activeReadingColumn.HighLimit = 0;
                }

                try
                {
                    //catching here rather than simply using TryParse, b/c on 
                    //error we want to reset to 0, not keep old data from before
                    activeReadingColumn.LowLimit = ClassBatch.ActiveBatch.ToBatchStr(ClassBatch.ActiveColumn, textBoxLowLimit.Text);
                }
                catch
                {
                    activeReadingColumn.LowLimit = 0;
                }

                // The recalculate flag and the LastModified stamp, in Environment.TickCount
                // milliseconds, record that this batch's limits have changed.
                activeReadingColumn.NeedsRecalculate = true;
                ClassBatch.ActiveBatch.LastModified = Environment.TickCount;

            }
        }

        #region [ Control events handlers ]

        /// <summary>
        /// Marks Details as the current view in the view selector.
        /// </summary>
        private void FormDetails_Load(object sender, EventArgs e)
        {
            //We're the current form
            this.userControlViewSelectDetails.SelectedButton = ClassAnalysis.AnalysisType.Details;
        }

        /// <summary>
        /// Also handles textBoxLowLimit.TextChanged, as wired in InitializeComponent.
        /// </summary>
        private void textBoxHighLimit_TextChanged(object sender, EventArgs e)
        {
            UpdateBatchWithDetails();
        }

        /// <summary>
        /// Also handles checkBoxLowLimit.CheckStateChanged, as wired in InitializeComponent.
        /// </summary>
        private void checkBoxHighLimit_CheckStateChanged(object sender, EventArgs e)
        {
            UpdateBatchWithDetails();
        }

        #endregion

        /// <summary>
        /// Reloads the whole form on every activation, so changes made while another form was
        /// active show up here. The input panel is enabled only while this form is active;
        /// Deactivate turns it off again.
        /// </summary>
        private void FormDetails_Activated(object sender, EventArgs e)
        {
            BatchUpdate(true);
            this.userControlViewSelectDetails.SetupButtons();
            this.inputPanelDetails.Enabled = true;
        }

        private void FormDetails_Deactivate(object sender, EventArgs e)
        {
            inputPanelDetails.Enabled = false;
        }

        private void menuItemClearWarnings_Click(object sender, EventArgs e)
        {
            ClassBatch.ActiveBatch.ClearWarnings();
        }

        /// <summary>
        /// Recomputed each time the menu opens, so Clear Warnings is enabled only when the active
        /// batch reports warnings at that moment.
        /// </summary>
        private void menuItemMenu_Popup(object sender, EventArgs e)
        {
            this.menuItemClearWarnings.Enabled = ClassBatch.ActiveBatch.AnyWarnings;
        }


        #region [ Autogenerated code ]

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The low-limit controls reuse the high-limit event handlers. menuItemOpenDetails has no
        /// Click handler and is checked to show that Details is the current view. menuItem2 with
        /// text "-" acts as the menu separator.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkBoxHighLimit = new System.Windows.Forms.CheckBox();
            this.textBoxHighLimit = new System.Windows.Forms.TextBox();
            this.textBoxLowLimit = new System.Windows.Forms.TextBox();
            this.checkBoxLowLimit = new System.Windows.Forms.CheckBox();
            this.mainMenuDetails = new System.Windows.Forms.MainMenu();
            this.menuItemDone = new System.Windows.Forms.MenuItem();
            this.menuItemMenu = new System.Windows.Forms.MenuItem();
            this.menuItemClearWarnings = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItemOpenMeasurements = new System.Windows.Forms.MenuItem();
            this.menuItemOpenDetails = new System.Windows.Forms.MenuItem();
            this.menuItemOpenIndividuals = new System.Windows.Forms.MenuItem();
            this.menuItemOpenHistogram = new System.Windows.Forms.MenuItem();
            this.menuItemOpenPicture = new System.Windows.Forms.MenuItem();
            this.inputPanelDetails = new Microsoft.WindowsCE.Forms.InputPanel();
            this.userControlColumnSelectDetails = new JalveNix.UserControlColumnSelect();
            this.userControlViewSelectDetails = new JalveNix.UserControlViewSelect();
            this.SuspendLayout();
            // 
            // checkBoxHighLimit
            // 
            this.checkBoxHighLimit.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.checkBoxHighLimit.Location = new System.Drawing.Point(3, 55);
            this.checkBoxHighLimit.Name = "checkBoxHighLimit";
            this.checkBoxHighLimit.Size = new System.Drawing.Size(114, 20);
            this.checkBoxHighLimit.TabIndex = 15;
            this.checkBoxHighLimit.Text = "High Limit";
            this.checkBoxHighLimit.CheckStateChanged += new System.EventHandler(this.checkBoxHighLimit_CheckStateChanged);
            // 
            // textBoxHighLimit
            // 
            this.textBoxHighLimit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxHighLimit.Location = new System.Drawing.Point(123, 55);
            this.textBoxHighLimit.Name = "textBoxHighLimit";
            this.textBoxHighLimit.Size = new System.Drawing.Size(114, 21);
            this.textBoxHighLimit.TabIndex = 16;
            this.textBoxHighLimit.TextChanged += new System.EventHandler(this.textBoxHighLimit_TextChanged);
            // 
            // textBoxLowLimit
            // 
            this.textBoxLowLimit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxLowLimit.Location = new System.Drawing.Point(123, 82);
            this.textBoxLowLimit.Name = "textBoxLowLimit";
            this.textBoxLowLimit.Size = new System.Drawing.Size(114, 21);
            this.textBoxLowLimit.TabIndex = 18;
            this.textBoxLowLimit.TextChanged += new System.EventHandler(this.textBoxHighLimit_TextChanged);
            // 
            // checkBoxLowLimit
            // 
            this.checkBoxLowLimit.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.checkBoxLowLimit.Location = new System.Drawing.Point(3, 82);
            this.checkBoxLowLimit.Name = "checkBoxLowLimit";
            this.checkBoxLowLimit.Size = new System.Drawing.Size(114, 20);
            this.checkBoxLowLimit.TabIndex = 17;
            this.checkBoxLowLimit.Text = "Low Limit";
            this.checkBoxLowLimit.CheckStateChanged += new System.EventHandler(this.checkBoxHighLimit_CheckStateChanged);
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
            // userControlColumnSelectDetails
            // 
            this.userControlColumnSelectDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.userControlColumnSelectDetails.Location = new System.Drawing.Point(0, 24);
            this.userControlColumnSelectDetails.Name = "userControlColumnSelectDetails";
            this.userControlColumnSelectDetails.Size = new System.Drawing.Size(240, 25);
            this.userControlColumnSelectDetails.TabIndex = 20;
            // 
            // userControlViewSelectDetails
            // 
            this.userControlViewSelectDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.userControlViewSelectDetails.Location = new System.Drawing.Point(0, 0);
            this.userControlViewSelectDetails.Name = "userControlViewSelectDetails";
            this.userControlViewSelectDetails.Size = new System.Drawing.Size(240, 25);
            this.userControlViewSelectDetails.TabIndex = 21;
            // 
            // FormDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.userControlViewSelectDetails);
            this.Controls.Add(this.userControlColumnSelectDetails);
            this.Controls.Add(this.textBoxLowLimit);
            this.Controls.Add(this.checkBoxLowLimit);
            this.Controls.Add(this.textBoxHighLimit);
            this.Controls.Add(this.checkBoxHighLimit);
            this.Menu = this.mainMenuDetails;
            this.MinimizeBox = false;
            this.Name = "FormDetails";
            this.Text = "VelvoroMaster Mobile";
            this.Deactivate += new System.EventHandler(this.FormDetails_Deactivate);
            this.Load += new System.EventHandler(this.FormDetails_Load);
            this.Activated += new System.EventHandler(this.FormDetails_Activated);
            this.ResumeLayout(false);

        }
        #endregion

        #endregion
    }
}
