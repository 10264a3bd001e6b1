namespace JalveNix
{
    partial class FormBatchDownload
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemDone = new System.Windows.Forms.MenuItem();
            this.menuItemCancel = new System.Windows.Forms.MenuItem();
            this.listViewBatches = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.contextMenuSelect = new System.Windows.Forms.ContextMenu();
            this.menuItemSelectAll = new System.Windows.Forms.MenuItem();
            this.menuItemDeSelectAll = new System.Windows.Forms.MenuItem();
            this.timerBatchMode = new System.Windows.Forms.Timer();
            this.userControlI8Frame1 = new JalveNix.UserControlI8Frame();
            this.labelHeader = new System.Windows.Forms.Label();
            this.userControlI8Frame1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemDone);
            this.mainMenu1.MenuItems.Add(this.menuItemCancel);
            // 
            // menuItemDone
            // 
            this.menuItemDone.Text = "Done";
            this.menuItemDone.Click += new System.EventHandler(this.menuItemDone_Click);
            // 
            // menuItemCancel
            // 
            this.menuItemCancel.Text = "Cancel";
            this.menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
            // 
            // listViewBatches
            // 
            this.listViewBatches.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.listViewBatches.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewBatches.CheckBoxes = true;
            this.listViewBatches.Columns.Add(this.columnHeader1);
            this.listViewBatches.Columns.Add(this.columnHeader2);
            this.listViewBatches.ContextMenu = this.contextMenuSelect;
            this.listViewBatches.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.listViewBatches.FullRowSelect = true;
            this.listViewBatches.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewBatches.Location = new System.Drawing.Point(3, 32);
            this.listViewBatches.Name = "listViewBatches";
            this.listViewBatches.Size = new System.Drawing.Size(234, 233);
            this.listViewBatches.TabIndex = 32;
            this.listViewBatches.View = System.Windows.Forms.View.Details;
            this.listViewBatches.ItemActivate += new System.EventHandler(this.listViewBatches_ItemActivate);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Batch ID";
            this.columnHeader1.Width = 170;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Readings";
            this.columnHeader2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeader2.Width = 60;
            // 
            // contextMenuSelect
            // 
            this.contextMenuSelect.MenuItems.Add(this.menuItemSelectAll);
            this.contextMenuSelect.MenuItems.Add(this.menuItemDeSelectAll);
            // 
            // menuItemSelectAll
            // 
            this.menuItemSelectAll.Text = "Select All";
            this.menuItemSelectAll.Click += new System.EventHandler(this.menuItemSelectAll_Click);
            // 
            // menuItemDeSelectAll
            // 
            this.menuItemDeSelectAll.Text = "Deselect All";
            this.menuItemDeSelectAll.Click += new System.EventHandler(this.menuItemDeSelectAll_Click);
            // 
            // timerBatchMode
            // 
            this.timerBatchMode.Interval = 250;
            this.timerBatchMode.Tick += new System.EventHandler(this.timerBatchMode_Tick);
            // 
            // userControlI8Frame1
            // 
            this.userControlI8Frame1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.userControlI8Frame1.Controls.Add(this.labelHeader);
            this.userControlI8Frame1.DrawBottom = true;
            this.userControlI8Frame1.DrawLeft = false;
            this.userControlI8Frame1.DrawRight = false;
            this.userControlI8Frame1.DrawTop = false;
            this.userControlI8Frame1.Location = new System.Drawing.Point(0, 2);
            this.userControlI8Frame1.Name = "userControlI8Frame1";
            this.userControlI8Frame1.Size = new System.Drawing.Size(240, 24);
            // 
            // labelHeader
            // 
            this.labelHeader.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.labelHeader.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.labelHeader.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(64)))), ((int)(((byte)(128)))));
            this.labelHeader.Location = new System.Drawing.Point(3, 5);
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Size = new System.Drawing.Size(223, 17);
            this.labelHeader.Text = "Gauge Batches";
            // 
            // FormBatchDownload
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.listViewBatches);
            this.Controls.Add(this.userControlI8Frame1);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "FormBatchDownload";
            this.Text = "VelvoroMaster Mobile";
            this.Load += new System.EventHandler(this.FormBatchDownload_Load);
            this.Closed += new System.EventHandler(this.FormBatchDownload_Closed);
            this.userControlI8Frame1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.ListView listViewBatches;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Label labelHeader;
        private JalveNix.UserControlI8Frame userControlI8Frame1;
        private System.Windows.Forms.MenuItem menuItemDone;
        private System.Windows.Forms.MenuItem menuItemCancel;
        private System.Windows.Forms.Timer timerBatchMode;
        private System.Windows.Forms.ContextMenu contextMenuSelect;
        private System.Windows.Forms.MenuItem menuItemSelectAll;
        private System.Windows.Forms.MenuItem menuItemDeSelectAll;
    }
} // end of root namespace
