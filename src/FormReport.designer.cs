namespace JalveNix
{
    partial class FormReport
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
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem();
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormReport));
            this.mainMenuReport = new System.Windows.Forms.MainMenu();
            this.menuItemDone = new System.Windows.Forms.MenuItem();
            this.menuItemMenu = new System.Windows.Forms.MenuItem();
            this.menuItemSelectToContacts = new System.Windows.Forms.MenuItem();
            this.menuItemSelectCcContacts = new System.Windows.Forms.MenuItem();
            this.menuItemBatches = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemCancel = new System.Windows.Forms.MenuItem();
            this.inputPanelEmail = new Microsoft.WindowsCE.Forms.InputPanel();
            this.userControlI8Frame1 = new JalveNix.UserControlI8Frame();
            this.labelHeader = new System.Windows.Forms.Label();
            this.panelSize = new System.Windows.Forms.Panel();
            this.panelVisibleRect = new System.Windows.Forms.Panel();
            this.textBoxCC = new System.Windows.Forms.TextBox();
            this.labelCC = new System.Windows.Forms.Label();
            this.listViewBatches = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.labelBatches = new System.Windows.Forms.Label();
            this.textBoxEmailTo = new System.Windows.Forms.TextBox();
            this.labelEmailTo = new System.Windows.Forms.Label();
            this.imageListBatches = new System.Windows.Forms.ImageList();
            this.userControlI8Frame1.SuspendLayout();
            this.panelSize.SuspendLayout();
            this.panelVisibleRect.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenuReport
            // 
            this.mainMenuReport.MenuItems.Add(this.menuItemDone);
            this.mainMenuReport.MenuItems.Add(this.menuItemMenu);
            // 
            // menuItemDone
            // 
            this.menuItemDone.Text = "Send";
            this.menuItemDone.Click += new System.EventHandler(this.menuItemDone_Click);
            // 
            // menuItemMenu
            // 
            this.menuItemMenu.MenuItems.Add(this.menuItemSelectToContacts);
            this.menuItemMenu.MenuItems.Add(this.menuItemSelectCcContacts);
            this.menuItemMenu.MenuItems.Add(this.menuItemBatches);
            this.menuItemMenu.MenuItems.Add(this.menuItem1);
            this.menuItemMenu.MenuItems.Add(this.menuItemCancel);
            this.menuItemMenu.Text = "Menu";
            this.menuItemMenu.Popup += new System.EventHandler(this.menuItemMenu_Popup);
            // 
            // menuItemSelectToContacts
            // 
            this.menuItemSelectToContacts.Text = "Select To Contacts";
            this.menuItemSelectToContacts.Click += new System.EventHandler(this.menuItemSelectToContact_Click);
            // 
            // menuItemSelectCcContacts
            // 
            this.menuItemSelectCcContacts.Text = "Select Cc Contacts";
            this.menuItemSelectCcContacts.Click += new System.EventHandler(this.menuItemSelectCcContacts_Click);
            // 
            // menuItemBatches
            // 
            this.menuItemBatches.Text = "Select Batches";
            this.menuItemBatches.Click += new System.EventHandler(this.menuItemSelectBatches_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "-";
            // 
            // menuItemCancel
            // 
            this.menuItemCancel.Text = "Cancel";
            this.menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
            // 
            // inputPanelEmail
            // 
            this.inputPanelEmail.EnabledChanged += new System.EventHandler(this.inputPanelEmail_EnabledChanged);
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
            this.userControlI8Frame1.Location = new System.Drawing.Point(0, 0);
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
            this.labelHeader.Text = "E-mail Report";
            // 
            // panelSize
            // 
            this.panelSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.panelSize.AutoScroll = true;
            this.panelSize.Controls.Add(this.panelVisibleRect);
            this.panelSize.Location = new System.Drawing.Point(0, 25);
            this.panelSize.Name = "panelSize";
            this.panelSize.Size = new System.Drawing.Size(240, 243);
            // 
            // panelVisibleRect
            // 
            this.panelVisibleRect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.panelVisibleRect.Controls.Add(this.textBoxCC);
            this.panelVisibleRect.Controls.Add(this.labelCC);
            this.panelVisibleRect.Controls.Add(this.listViewBatches);
            this.panelVisibleRect.Controls.Add(this.labelBatches);
            this.panelVisibleRect.Controls.Add(this.textBoxEmailTo);
            this.panelVisibleRect.Controls.Add(this.labelEmailTo);
            this.panelVisibleRect.Location = new System.Drawing.Point(0, 0);
            this.panelVisibleRect.Name = "panelVisibleRect";
            this.panelVisibleRect.Size = new System.Drawing.Size(239, 243);
            // 
            // textBoxCC
            // 
            this.textBoxCC.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.textBoxCC.Location = new System.Drawing.Point(3, 67);
            this.textBoxCC.Name = "textBoxCC";
            this.textBoxCC.Size = new System.Drawing.Size(234, 21);
            this.textBoxCC.TabIndex = 59;
            this.textBoxCC.GotFocus += new System.EventHandler(this.textBoxEmailTo_GotFocus);
            this.textBoxCC.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxEmailTo_KeyPress);
            // 
            // labelCC
            // 
            this.labelCC.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.labelCC.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.labelCC.Location = new System.Drawing.Point(3, 47);
            this.labelCC.Name = "labelCC";
            this.labelCC.Size = new System.Drawing.Size(234, 17);
            this.labelCC.Text = "Cc";
            // 
            // listViewBatches
            // 
            this.listViewBatches.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.listViewBatches.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewBatches.Columns.Add(this.columnHeader1);
            this.listViewBatches.Columns.Add(this.columnHeader2);
            this.listViewBatches.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.listViewBatches.FullRowSelect = true;
            this.listViewBatches.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            listViewItem1.ImageIndex = 0;
            listViewItem1.Text = "Test";
            listViewItem1.SubItems.Add("45");
            listViewItem2.ImageIndex = 0;
            listViewItem2.Text = "Test 2";
            listViewItem2.SubItems.Add("4");
            this.listViewBatches.Items.Add(listViewItem1);
            this.listViewBatches.Items.Add(listViewItem2);
            this.listViewBatches.Location = new System.Drawing.Point(3, 111);
            this.listViewBatches.Name = "listViewBatches";
            this.listViewBatches.Size = new System.Drawing.Size(234, 128);
            this.listViewBatches.SmallImageList = this.imageListBatches;
            this.listViewBatches.TabIndex = 60;
            this.listViewBatches.TabStop = false;
            this.listViewBatches.View = System.Windows.Forms.View.Details;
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
            // labelBatches
            // 
            this.labelBatches.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.labelBatches.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.labelBatches.Location = new System.Drawing.Point(3, 91);
            this.labelBatches.Name = "labelBatches";
            this.labelBatches.Size = new System.Drawing.Size(234, 17);
            this.labelBatches.Text = "Report batches";
            // 
            // textBoxEmailTo
            // 
            this.textBoxEmailTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.textBoxEmailTo.Location = new System.Drawing.Point(3, 23);
            this.textBoxEmailTo.Name = "textBoxEmailTo";
            this.textBoxEmailTo.Size = new System.Drawing.Size(234, 21);
            this.textBoxEmailTo.TabIndex = 58;
            this.textBoxEmailTo.GotFocus += new System.EventHandler(this.textBoxEmailTo_GotFocus);
            this.textBoxEmailTo.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxEmailTo_KeyPress);
            // 
            // labelEmailTo
            // 
            this.labelEmailTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.labelEmailTo.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.labelEmailTo.Location = new System.Drawing.Point(3, 3);
            this.labelEmailTo.Name = "labelEmailTo";
            this.labelEmailTo.Size = new System.Drawing.Size(234, 17);
            this.labelEmailTo.Text = "To";
            // 
            // imageListBatches
            // 
            this.imageListBatches.Images.Clear();
            this.imageListBatches.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.imageListBatches.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            this.imageListBatches.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
            // 
            // FormReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.panelSize);
            this.Controls.Add(this.userControlI8Frame1);
            this.Menu = this.mainMenuReport;
            this.MinimizeBox = false;
            this.Name = "FormReport";
            this.Text = "VelvoroMaster Mobile";
            this.Load += new System.EventHandler(this.FormReport_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormReport_Closing);
            this.Activated += new System.EventHandler(this.FormReport_Activated);
            this.userControlI8Frame1.ResumeLayout(false);
            this.panelSize.ResumeLayout(false);
            this.panelVisibleRect.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.MainMenu mainMenuReport;
        private System.Windows.Forms.Label labelHeader;
        private JalveNix.UserControlI8Frame userControlI8Frame1;
        private System.Windows.Forms.MenuItem menuItemDone;
        private System.Windows.Forms.MenuItem menuItemMenu;
        private System.Windows.Forms.MenuItem menuItemSelectToContacts;
        private System.Windows.Forms.MenuItem menuItemCancel;
        private System.Windows.Forms.MenuItem menuItem1;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanelEmail;
        private System.Windows.Forms.Panel panelSize;
        private System.Windows.Forms.Panel panelVisibleRect;
        private System.Windows.Forms.TextBox textBoxCC;
        private System.Windows.Forms.Label labelCC;
        private System.Windows.Forms.ListView listViewBatches;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Label labelBatches;
        private System.Windows.Forms.TextBox textBoxEmailTo;
        private System.Windows.Forms.Label labelEmailTo;
        private System.Windows.Forms.MenuItem menuItemSelectCcContacts;
        private System.Windows.Forms.MenuItem menuItemBatches;
        private System.Windows.Forms.ImageList imageListBatches;
    }
} // end of root namespace
