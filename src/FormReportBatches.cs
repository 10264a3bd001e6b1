/*
 * Lets the user tick batch files from the storage folder and returns the ticked ones as file
 * names. On Load, UpdateBatches lists every batch file with its reading count and type icon, and
 * pre-ticks rows whose names are already in FileNames. Done rebuilds FileNames from the ticked
 * rows and closes with OK, while Cancel closes without touching the list. A caller can therefore
 * fill FileNames before showing the dialog and read it back after OK.
 */
namespace JalveNix
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Resources;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public class FormReportBatches : Form
    {
        private const int SM_CXVSCROLL = 2;
        /// <summary>
        /// Read by UpdateBatches for preselection and replaced by Done, which fills it with names
        /// in the form Settings.BatchToFileName produces.
        /// </summary>
        private ArrayList fileNames;
        private IContainer components;
        private MainMenu mainMenuReportBatches;
        private ListView listViewBatches;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private Label labelHeader;
        private UserControlI8Frame userControlI8Frame1;
        private MenuItem menuItemDone;
        private MenuItem menuItemCancel;
        private ImageList imageListBatches;

        [DllImport("coredll")]
        private static extern int GetSystemMetrics(int nIndex);

        public FormReportBatches()
        {
            this.InitializeComponent();
            this.fileNames = new ArrayList();
        }

        public ArrayList FileNames
        {
            get
            {
                return this.fileNames;
            }
        }

        private void menuItemDone_Click(object sender, EventArgs e)
        {
            // Cleared first, so names the caller preselected but the user unticked are dropped.
            // The result holds only ticked rows, in list order.
            this.fileNames.Clear();
            foreach (ListViewItem item in this.listViewBatches.Items)
            {
                if (item.Checked)
                {
                    this.fileNames.Add(Settings.BatchToFileName(item.Text));
                }
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void menuItemCancel_Click(object sender, EventArgs e)
        {
            // Cancel leaves fileNames as it was, so the caller's preselection survives.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void UpdateBatches()
        {
            // BeginUpdate is paired with EndUpdate in finally, so the list resumes drawing even if
            // reading a batch header throws.
            this.listViewBatches.BeginUpdate();
            try
            {
                // Clearing also removes the two sample rows that InitializeComponent adds.
                this.listViewBatches.Items.Clear();
                ArrayList fileList = new ArrayList(Directory.GetFiles(Settings.StoragePath, "*" + ClassBatch.Extension));
                fileList.Sort(StringLogicalComparer.Default);
                foreach (string fileName in fileList)
                {
                    ListViewItem item = new ListViewItem(Path.GetFileNameWithoutExtension(fileName));
                    ClassBatch.BatchHeaderStruct batchHeader = ClassBatch.GetBatchHeader(fileName);
                    item.SubItems.Add(batchHeader.ReadingCount.ToString());
                    // The numeric value of the batch type indexes imageListBatches, which
                    // InitializeComponent fills with three images.
                    item.ImageIndex = (int)batchHeader.BatchType;
                    // Checked only on an exact string match with a preselected name, built as
                    // Done builds it, so the folder's own path separator does not matter.
                    item.Checked = this.fileNames.IndexOf(Settings.BatchToFileName(item.Text)) != -1;
                    this.listViewBatches.Items.Add(item);
                }
            }
            finally
            {
                this.listViewBatches.EndUpdate();
            }
            // The first column takes the width left after the Readings column and a vertical
            // scroll bar. For example, a client width of 230, Readings at 60 and a 13-pixel scroll
            // bar give 157.
            this.listViewBatches.Columns[0].Width = this.listViewBatches.ClientRectangle.Width - this.listViewBatches.Columns[1].Width - GetSystemMetrics(SM_CXVSCROLL);
        }

        private void FormReportBatches_Load(object sender, EventArgs e)
        {
            this.UpdateBatches();
        }

        private void listViewBatches_ItemActivate(object sender, EventArgs e)
        {
            // With OneClick activation, a tap on a row toggles its check box, but only when not on
            // WM5 and when exactly one row is selected.
            if (!PlatformDetector.IsWM5() && (this.listViewBatches.SelectedIndices.Count == 1))
            {
                ListViewItem item = this.listViewBatches.Items[this.listViewBatches.SelectedIndices[0]];
                item.Checked = !item.Checked;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ListViewItem listViewItem1 = new ListViewItem();
            ListViewItem listViewItem2 = new ListViewItem();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormReportBatches));
            this.mainMenuReportBatches = new MainMenu();
            this.menuItemDone = new MenuItem();
            this.menuItemCancel = new MenuItem();
            this.listViewBatches = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.userControlI8Frame1 = new UserControlI8Frame();
            this.labelHeader = new Label();
            this.imageListBatches = new ImageList();
            this.userControlI8Frame1.SuspendLayout();
            this.SuspendLayout();
            this.mainMenuReportBatches.MenuItems.Add(this.menuItemDone);
            this.mainMenuReportBatches.MenuItems.Add(this.menuItemCancel);
            this.menuItemDone.Text = "Done";
            this.menuItemDone.Click += new EventHandler(this.menuItemDone_Click);
            this.menuItemCancel.Text = "Cancel";
            this.menuItemCancel.Click += new EventHandler(this.menuItemCancel_Click);
            this.listViewBatches.Activation = ItemActivation.OneClick;
            this.listViewBatches.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listViewBatches.CheckBoxes = true;
            this.listViewBatches.Columns.Add(this.columnHeader1);
            this.listViewBatches.Columns.Add(this.columnHeader2);
            this.listViewBatches.Font = new Font("Tahoma", 8f, FontStyle.Bold);
            this.listViewBatches.FullRowSelect = true;
            this.listViewBatches.HeaderStyle = ColumnHeaderStyle.None;
            listViewItem1.ImageIndex = 0;
            listViewItem1.Text = "Test";
            listViewItem1.SubItems.Add("45");
            listViewItem2.ImageIndex = 1;
            listViewItem2.Text = "Test 2";
            listViewItem2.SubItems.Add("4");
            this.listViewBatches.Items.Add(listViewItem1);
            this.listViewBatches.Items.Add(listViewItem2);
            this.listViewBatches.Location = new Point(3, 30);
            this.listViewBatches.Name = "listViewBatches";
            this.listViewBatches.Size = new Size(234, 235);
            this.listViewBatches.SmallImageList = this.imageListBatches;
            this.listViewBatches.TabIndex = 30;
            this.listViewBatches.View = View.Details;
            this.listViewBatches.ItemActivate += new EventHandler(this.listViewBatches_ItemActivate);
            this.columnHeader1.Text = "Batch ID";
            this.columnHeader1.Width = 100;
            this.columnHeader2.Text = "Readings";
            this.columnHeader2.TextAlign = HorizontalAlignment.Right;
            this.columnHeader2.Width = 60;
            this.userControlI8Frame1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.userControlI8Frame1.Controls.Add(this.labelHeader);
            this.userControlI8Frame1.DrawBottom = true;
            this.userControlI8Frame1.DrawLeft = false;
            this.userControlI8Frame1.DrawRight = false;
            this.userControlI8Frame1.DrawTop = false;
            this.userControlI8Frame1.Location = new Point(0, 0);
            this.userControlI8Frame1.Name = "userControlI8Frame1";
            this.userControlI8Frame1.Size = new Size(240, 24);
            this.labelHeader.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelHeader.Font = new Font("Tahoma", 8f, FontStyle.Bold);
            this.labelHeader.ForeColor = Color.FromArgb(0, 64, 128);
            this.labelHeader.Location = new Point(3, 5);
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Size = new Size(223, 17);
            this.labelHeader.Text = "Report Batches";
            this.imageListBatches.Images.Clear();
            this.imageListBatches.Images.Add((Image)resources.GetObject("resource"));
            this.imageListBatches.Images.Add((Image)resources.GetObject("resource1"));
            this.imageListBatches.Images.Add((Image)resources.GetObject("resource2"));
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.listViewBatches);
            this.Controls.Add(this.userControlI8Frame1);
            this.Menu = this.mainMenuReportBatches;
            this.MinimizeBox = false;
            this.Name = "FormReportBatches";
            this.Text = "VelvoroMaster Mobile";
            this.Load += new EventHandler(this.FormReportBatches_Load);
            this.userControlI8Frame1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
