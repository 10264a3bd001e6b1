/*
 * Settings dialog: the caller sets the properties before showing it and reads them back after Done
 * closes it with DialogResult.OK. The constructor fills the thickness and temperature lists from
 * ranges of ClassBatch.BatchUnits, and the properties convert between selected index and enum
 * value. The email list is filled with the message store names reported by MAPI. Pressing Enter in
 * the connect, thickness or email box moves focus on.
 */
using System;
using System.Windows.Forms;

namespace JalveNix
{
    public class FormSettings : System.Windows.Forms.Form
    {
        #region Variables

        private System.ComponentModel.IContainer components;

        private MainMenu mainMenuSettings;
        private UserControlI8Frame userControlI8Frame1;
        private Label labelHeader;
        private Label labelConnectOnStart;
        private ComboBox comboBoxConnectOnStart;
        private MenuItem menuItemDone;
        private MenuItem menuItemCancel;
        private ComboBox comboBoxThicknessUnits;
        private Label labelThicknessUnits;
        private ComboBox comboBoxEmail;
        private Label labelEmail;
        private Label labelVersion;
        private Label labelCopyRight;
        private ComboBox comboBoxTemperatureUnits;
        private Label labelTemperatureUnits;

        #endregion

        protected override void  Dispose(bool disposing)
        {
 	         if (disposing && (components != null))
             {
                 components.Dispose();
             }
             base.Dispose(disposing);
        }

        #region Windows Form Designer Generated Code

        private void InitializeComponent()
        {
            this.mainMenuSettings = new System.Windows.Forms.MainMenu();
            this.menuItemDone = new System.Windows.Forms.MenuItem();
            this.menuItemCancel = new System.Windows.Forms.MenuItem();
            this.labelConnectOnStart = new System.Windows.Forms.Label();
            this.comboBoxConnectOnStart = new System.Windows.Forms.ComboBox();
            this.comboBoxThicknessUnits = new System.Windows.Forms.ComboBox();
            this.labelThicknessUnits = new System.Windows.Forms.Label();
            this.comboBoxEmail = new System.Windows.Forms.ComboBox();
            this.labelEmail = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelCopyRight = new System.Windows.Forms.Label();
            this.comboBoxTemperatureUnits = new System.Windows.Forms.ComboBox();
            this.labelTemperatureUnits = new System.Windows.Forms.Label();
            this.userControlI8Frame1 = new JalveNix.UserControlI8Frame();
            this.labelHeader = new System.Windows.Forms.Label();
            this.userControlI8Frame1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenuSettings
            // 
            this.mainMenuSettings.MenuItems.Add(this.menuItemDone);
            this.mainMenuSettings.MenuItems.Add(this.menuItemCancel);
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
            // labelConnectOnStart
            // 
            this.labelConnectOnStart.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelConnectOnStart.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.labelConnectOnStart.Location = new System.Drawing.Point(3, 29);
            this.labelConnectOnStart.Name = "labelConnectOnStart";
            this.labelConnectOnStart.Size = new System.Drawing.Size(234, 17);
            this.labelConnectOnStart.Text = "Initial Gauge Connection";
            // 
            // comboBoxConnectOnStart
            // 
            this.comboBoxConnectOnStart.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxConnectOnStart.Items.Add("Do not connect on start");
            this.comboBoxConnectOnStart.Items.Add("Connect on start");
            this.comboBoxConnectOnStart.Location = new System.Drawing.Point(3, 49);
            this.comboBoxConnectOnStart.Name = "comboBoxConnectOnStart";
            this.comboBoxConnectOnStart.Size = new System.Drawing.Size(234, 22);
            this.comboBoxConnectOnStart.TabIndex = 3;
            this.comboBoxConnectOnStart.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBoxConnectOnStart_KeyPress);
            // 
            // comboBoxThicknessUnits
            // 
            this.comboBoxThicknessUnits.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxThicknessUnits.Location = new System.Drawing.Point(3, 94);
            this.comboBoxThicknessUnits.Name = "comboBoxThicknessUnits";
            this.comboBoxThicknessUnits.Size = new System.Drawing.Size(234, 22);
            this.comboBoxThicknessUnits.TabIndex = 5;
            this.comboBoxThicknessUnits.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBoxConnectOnStart_KeyPress);
            // 
            // labelThicknessUnits
            // 
            this.labelThicknessUnits.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelThicknessUnits.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.labelThicknessUnits.Location = new System.Drawing.Point(3, 74);
            this.labelThicknessUnits.Name = "labelThicknessUnits";
            this.labelThicknessUnits.Size = new System.Drawing.Size(234, 17);
            this.labelThicknessUnits.Text = "Thickness Units";
            // 
            // comboBoxEmail
            // 
            this.comboBoxEmail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxEmail.Location = new System.Drawing.Point(3, 183);
            this.comboBoxEmail.Name = "comboBoxEmail";
            this.comboBoxEmail.Size = new System.Drawing.Size(234, 22);
            this.comboBoxEmail.TabIndex = 10;
            this.comboBoxEmail.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBoxConnectOnStart_KeyPress);
            // 
            // labelEmail
            // 
            this.labelEmail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelEmail.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.labelEmail.Location = new System.Drawing.Point(3, 163);
            this.labelEmail.Name = "labelEmail";
            this.labelEmail.Size = new System.Drawing.Size(234, 17);
            this.labelEmail.Text = "Email Client";
            // 
            // labelVersion
            // 
            this.labelVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelVersion.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelVersion.Location = new System.Drawing.Point(0, 240);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(234, 14);
            this.labelVersion.Text = "VelvoroMaster Mobile V1.03";
            this.labelVersion.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelCopyRight
            // 
            this.labelCopyRight.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCopyRight.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelCopyRight.Location = new System.Drawing.Point(3, 254);
            this.labelCopyRight.Name = "labelCopyRight";
            this.labelCopyRight.Size = new System.Drawing.Size(234, 14);
            this.labelCopyRight.Text = "© Northwind Gauges 2007-2009";
            this.labelCopyRight.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // comboBoxTemperatureUnits
            // 
            this.comboBoxTemperatureUnits.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxTemperatureUnits.Location = new System.Drawing.Point(3, 138);
            this.comboBoxTemperatureUnits.Name = "comboBoxTemperatureUnits";
            this.comboBoxTemperatureUnits.Size = new System.Drawing.Size(234, 22);
            this.comboBoxTemperatureUnits.TabIndex = 16;
            // 
            // labelTemperatureUnits
            // 
            this.labelTemperatureUnits.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelTemperatureUnits.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.labelTemperatureUnits.Location = new System.Drawing.Point(3, 118);
            this.labelTemperatureUnits.Name = "labelTemperatureUnits";
            this.labelTemperatureUnits.Size = new System.Drawing.Size(234, 17);
            this.labelTemperatureUnits.Text = "Temperature Units";
            // 
            // userControlI8Frame1
            // 
            this.userControlI8Frame1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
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
            this.labelHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelHeader.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.labelHeader.ForeColor = System.Drawing.Color.FromArgb(0, 64, 128);
            this.labelHeader.Location = new System.Drawing.Point(3, 5);
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Size = new System.Drawing.Size(223, 17);
            this.labelHeader.Text = "Settings";
            // 
            // FormSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.comboBoxTemperatureUnits);
            this.Controls.Add(this.labelTemperatureUnits);
            this.Controls.Add(this.labelCopyRight);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.comboBoxEmail);
            this.Controls.Add(this.labelEmail);
            this.Controls.Add(this.comboBoxThicknessUnits);
            this.Controls.Add(this.labelThicknessUnits);
            this.Controls.Add(this.comboBoxConnectOnStart);
            this.Controls.Add(this.labelConnectOnStart);
            this.Controls.Add(this.userControlI8Frame1);
            this.Menu = this.mainMenuSettings;
            this.MinimizeBox = false;
            this.Name = "FormSettings";
            this.Text = "VelvoroMaster Mobile";
            this.userControlI8Frame1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Constructors

        public FormSettings()
        {
            InitializeComponent();

            this.comboBoxEmail.Items.Clear();

            this.comboBoxThicknessUnits.Items.Clear();
            // ThicknessUnits casts the selected index straight to BatchUnits, so the items must
            // stay in enum order beginning with MM.
            for (ClassBatch.BatchUnits units = ClassBatch.BatchUnits.MM; units <= ClassBatch.BatchUnits.Mils; units++)
            {
                this.comboBoxThicknessUnits.Items.Add(ClassBatch.GetBatchUnitsName(units));
            }

            this.comboBoxTemperatureUnits.Items.Clear();
            // Index 0 here is Celsius; TemperatureUnits adds or subtracts the Celsius value to
            // convert between index and enum.
            for (ClassBatch.BatchUnits units = ClassBatch.BatchUnits.Celsius; units <= ClassBatch.BatchUnits.Kelvin; units++)
            {
                this.comboBoxTemperatureUnits.Items.Add(ClassBatch.GetBatchUnitsName(units));
            }

            // Init is paired with Term and Login with Logout through finally blocks. If Init or
            // Login fails, the list stays empty.
            if (MAPIEx.NetMAPI.Init())
            {
                MAPIEx.NetMAPI mapi = new MAPIEx.NetMAPI();

                try
                {
                    if (mapi.Login())
                    {
                        try
                        {
                            for (int storeIndex = 0; storeIndex < mapi.GetMessageStoreCount(); storeIndex++)
                            {
                                string name = mapi.GetMessageStoreName(storeIndex);
                                this.comboBoxEmail.Items.Add(name);
                            }
                        }
                        finally
                        {
                            mapi.Logout();
                        }
                    }
                }
                finally
                {
                    MAPIEx.NetMAPI.Term();
                }
            }
        }

        #endregion

        #region Properties

        public bool ConnectOnStart
        {
            get
            {
                // Only index 1, "Connect on start", reads as true; index 0 and no selection (-1)
                // both give false.
                return (this.comboBoxConnectOnStart.SelectedIndex == 1);
            }

            set
            {
                if (value == true)
                    this.comboBoxConnectOnStart.SelectedIndex = 1;
                else
                    this.comboBoxConnectOnStart.SelectedIndex = 0;
            }
        }

        public ClassBatch.BatchUnits ThicknessUnits
        {
            get
            {
                // With no selection SelectedIndex is -1, and that value is cast as it stands.
                return (ClassBatch.BatchUnits)this.comboBoxThicknessUnits.SelectedIndex;
            }

            set
            {
                this.comboBoxThicknessUnits.SelectedIndex = (int)value;
            }
        }

        public ClassBatch.BatchUnits TemperatureUnits
        {
            get
            {
                // For example, if Celsius has value c, the second item (index 1) maps to the enum
                // value c + 1.
                return (ClassBatch.BatchUnits)((int)ClassBatch.BatchUnits.Celsius + this.comboBoxTemperatureUnits.SelectedIndex);
            }

            set
            {
                this.comboBoxTemperatureUnits.SelectedIndex = ((int)value - (int)ClassBatch.BatchUnits.Celsius);
            }
        }

        public string EmailClientTypeName
        {
            get
            {
                return this.comboBoxEmail.Text;
            }

            set
            {
                // A name not in the list falls back to the first store; with an empty list the
                // selection is left unchanged.
                if (this.comboBoxEmail.Items.IndexOf(value) != -1)
                    this.comboBoxEmail.SelectedIndex = this.comboBoxEmail.Items.IndexOf(value);
                else if(this.comboBoxEmail.Items.Count > 0)
                    this.comboBoxEmail.SelectedIndex = 0;
            }
        }

        #endregion

        #region Event Handling

        private void menuItemDone_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void menuItemCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        #endregion

        /// <summary>
        /// Wired to the connect, thickness and email boxes; Enter moves to the next control in tab
        /// order, wrapping past the last.
        /// </summary>
        private void comboBoxConnectOnStart_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
                this.SelectNextControl((Control)sender, true, false, false, true);
        }
    }
}
