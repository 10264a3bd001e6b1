namespace JalveNix
{
    public partial class FormIndividuals : System.Windows.Forms.Form
    {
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
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemDone = new System.Windows.Forms.MenuItem();
            this.menuItemMenu = new System.Windows.Forms.MenuItem();
            this.menuItemClearWarnings = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItemOpenMeasurements = new System.Windows.Forms.MenuItem();
            this.menuItemOpenDetails = new System.Windows.Forms.MenuItem();
            this.menuItemOpenIndividuals = new System.Windows.Forms.MenuItem();
            this.menuItemOpenHistogram = new System.Windows.Forms.MenuItem();
            this.menuItemOpenPicture = new System.Windows.Forms.MenuItem();
            this.graphIndividuals = new Graph();
            this.timerUpdateBatch = new System.Windows.Forms.Timer();
            this.userControlColumnSelectIndividuals = new UserControlColumnSelect();
            this.userControlViewSelectIndividuals = new UserControlViewSelect();
            this.timerUpdateChart = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemDone);
            this.mainMenu1.MenuItems.Add(this.menuItemMenu);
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
            this.menuItemOpenIndividuals.Checked = true;
            this.menuItemOpenIndividuals.Text = "Individuals";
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
            // graphIndividuals
            // 
            this.graphIndividuals.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.graphIndividuals.Location = new System.Drawing.Point(3, 55);
            this.graphIndividuals.Name = "graphIndividuals";
            this.graphIndividuals.Size = new System.Drawing.Size(234, 210);
            this.graphIndividuals.TabIndex = 0;
            // 
            // timerUpdateBatch
            // 
            this.timerUpdateBatch.Interval = 1;
            this.timerUpdateBatch.Tick += new System.EventHandler(this.timerUpdateBatch_Tick);
            // 
            // userControlColumnSelectIndividuals
            // 
            this.userControlColumnSelectIndividuals.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.userControlColumnSelectIndividuals.Location = new System.Drawing.Point(0, 24);
            this.userControlColumnSelectIndividuals.Name = "userControlColumnSelectIndividuals";
            this.userControlColumnSelectIndividuals.Size = new System.Drawing.Size(240, 25);
            this.userControlColumnSelectIndividuals.TabIndex = 17;
            // 
            // userControlViewSelectIndividuals
            // 
            this.userControlViewSelectIndividuals.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.userControlViewSelectIndividuals.Location = new System.Drawing.Point(0, 0);
            this.userControlViewSelectIndividuals.Name = "userControlViewSelectIndividuals";
            this.userControlViewSelectIndividuals.Size = new System.Drawing.Size(240, 25);
            this.userControlViewSelectIndividuals.TabIndex = 16;
            // 
            // timerUpdateChart
            // 
            this.timerUpdateChart.Interval = 3000;
            this.timerUpdateChart.Tick += new System.EventHandler(this.timerUpdateChart_Tick);
            // 
            // FormIndividuals
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.userControlColumnSelectIndividuals);
            this.Controls.Add(this.userControlViewSelectIndividuals);
            this.Controls.Add(this.graphIndividuals);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "FormIndividuals";
            this.Text = "VelvoroMaster Mobile";
            this.Load += new System.EventHandler(this.FormIndividuals_Load);
            this.Activated += new System.EventHandler(this.FormIndividuals_Activated);
            this.Resize += new System.EventHandler(this.FormIndividuals_Resize);
            this.ResumeLayout(false);
        }
    }
}
