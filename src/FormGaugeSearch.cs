/*
 * Runs a Bluetooth inquiry on a low-priority background thread and shows the found devices whose
 * lowercased name starts with the prefix picked by GaugeType and is not in the name list kept
 * through the indexer, Add, Delete and Clear. Load starts the thread, and PopulateDeviceList then
 * runs on the UI thread through BeginInvoke. Activating a row opens a PIN dialog; on OK the
 * device's name, address and PIN are stored for the caller and the form closes with OK. Closing
 * sets the terminated flag under a lock on the thread object and joins the thread. Callers set
 * GaugeType and fill the name list before showing the form.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using JalveNix.BlueTooth;
using System.Threading;

namespace JalveNix
{
	public class FormGaugeSearch : System.Windows.Forms.Form
	{
		/// <summary>
		/// Filtered device_t entries, in the same order as the rows of listViewDevices, so a row
		/// index is also an index here.
		/// </summary>
		private ArrayList velvoroDevices = new ArrayList();
		private System.ComponentModel.IContainer components;
		private delegate void DelegateSearchFinished();
		private System.Windows.Forms.MainMenu mainMenuSetupGauge;
		private System.Windows.Forms.ListView listViewDevices;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.Label labelInfo;
		private System.Windows.Forms.ImageList imageListSearch;
		private System.Windows.Forms.MenuItem menuItemCancel;
		private UserControlI8Frame userControlI8Frame1;
		private System.Windows.Forms.Label labelHeader;
		private System.Windows.Forms.MenuItem menuItem1;
		private string m_gaugePinCode;
		private byte[] m_gaugeAddress;
		private string m_gaugeName;
		private Thread searchThread;
		DelegateSearchFinished m_DelegateSearchFinished;
		private bool terminated;
		/// <summary>
		/// Names to leave out of the results; IndexOf compares them with the device name exactly,
		/// without the lowercasing used for the prefix test.
		/// </summary>
		List<string> aList;
		private GaugeItem.GaugeTypes gaugeType;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormGaugeSearch));
			this.mainMenuSetupGauge = new System.Windows.Forms.MainMenu();
			this.menuItemCancel = new System.Windows.Forms.MenuItem();
			this.listViewDevices = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.imageListSearch = new System.Windows.Forms.ImageList();
			this.labelInfo = new System.Windows.Forms.Label();
			this.userControlI8Frame1 = new JalveNix.UserControlI8Frame();
			this.labelHeader = new System.Windows.Forms.Label();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.userControlI8Frame1.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenuSetupGauge
			// 
			this.mainMenuSetupGauge.MenuItems.Add(this.menuItem1);
			this.mainMenuSetupGauge.MenuItems.Add(this.menuItemCancel);
			// 
			// menuItemCancel
			// 
			this.menuItemCancel.Text = "Cancel";
			this.menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
			// 
			// listViewDevices
			// 
			this.listViewDevices.Activation = System.Windows.Forms.ItemActivation.OneClick;
			this.listViewDevices.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listViewDevices.Columns.Add(this.columnHeader1);
			this.listViewDevices.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.listViewDevices.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listViewDevices.Location = new System.Drawing.Point(3, 53);
			this.listViewDevices.Name = "listViewDevices";
			this.listViewDevices.Size = new System.Drawing.Size(234, 212);
			this.listViewDevices.SmallImageList = this.imageListSearch;
			this.listViewDevices.TabIndex = 1;
			this.listViewDevices.View = System.Windows.Forms.View.Details;
			this.listViewDevices.ItemActivate += new System.EventHandler(this.listViewDevices_ItemActivate);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "ColumnHeader";
			this.columnHeader1.Width = 200;
			// 
			// imageListSearch
			// 
			this.imageListSearch.Images.Clear();
			this.imageListSearch.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource"))));
			// 
			// labelInfo
			// 
			this.labelInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelInfo.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.labelInfo.Location = new System.Drawing.Point(3, 30);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Size = new System.Drawing.Size(234, 20);
			this.labelInfo.Text = "Please wait...";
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
			this.labelHeader.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(64)), ((System.Byte)(128)));
			this.labelHeader.Location = new System.Drawing.Point(3, 5);
			this.labelHeader.Name = "labelHeader";
			this.labelHeader.Size = new System.Drawing.Size(223, 17);
			this.labelHeader.Text = "Search for BlueTooth Gauge";
			// 
			// menuItem1
			// 
			this.menuItem1.Text = " ";
			// 
			// FormGaugeSearch
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.userControlI8Frame1);
			this.Controls.Add(this.labelInfo);
			this.Controls.Add(this.listViewDevices);
			this.Menu = this.mainMenuSetupGauge;
			this.MinimizeBox = false;
			this.Name = "FormGaugeSearch";
			this.Text = "VelvoroMaster Mobile";
			this.Load += new System.EventHandler(this.FormGaugeSearch_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormGaugeSearch_Closing);
			this.userControlI8Frame1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public GaugeItem.GaugeTypes GaugeType
		{
			get { return gaugeType; }
			set { gaugeType = value; }
		}


		/// <summary>
		/// The prefixes are lowercase because PopulateDeviceList compares them with the lowercased
		/// device name.
		/// </summary>
		private string PrefixFilter
		{
			get
			{
				switch (gaugeType)
				{
					case GaugeItem.GaugeTypes.gt224 :
						return "galtadex 224";

					case GaugeItem.GaugeTypes.gt456 :
						return "galtadex 456";

					case GaugeItem.GaugeTypes.gt319 :
						return "galtadex 319";

					default :
						return "";
				}
			}
		}


		public FormGaugeSearch()
		{
			InitializeComponent();
			aList = new List<string>();
		}

		/// <summary>
		/// Indexing goes straight to the List, so an index outside 0..Count-1 throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public string this[int index]
		{
			get
			{
				return aList[index];
			}
			set
			{
				aList[index] = value;
			}
		}

		public void Add(string value)
		{
			aList.Add(value);
		}

		public void Delete(int index)
		{
			aList.RemoveAt(index);
		}

		public void Clear()
		{
			aList.Clear();
		}

		public int Count
		{
			get
			{
				return aList.Count;
			}
		}

		public string GaugePinCode
		{
			get { return m_gaugePinCode; }
		}

		public byte[] GaugeAddress
		{
			get { return m_gaugeAddress; }
		}

		public string GaugeName
		{
			get { return m_gaugeName; }
		}

		/// <summary>
		/// Runs on the search thread. Inquiry blocks until the search ends; the terminated check
		/// skips marshalling to the UI thread once closing has begun. The list is filled through
		/// BeginInvoke, which does not wait for the UI thread, because Closing waits on Join on
		/// this thread.
		/// </summary>
		private void DoInquire()
		{
			ClassBlueToothSelect.Instance.Inquiry();
			lock (searchThread)
			{
				if (terminated)
					return;
			}
			this.BeginInvoke(m_DelegateSearchFinished);

		}


		private void PopulateDeviceList()
		{
			labelInfo.Text = "Select gauge from below.";
			velvoroDevices.Clear();
			// Walks devices from last to first, so rows appear in reverse order. Each row's index
			// equals its index in velvoroDevices, which listViewDevices_ItemActivate relies on.
			for (int i = ClassBlueToothSelect.Instance.devices.Count - 1; i >= 0; i--)
			{
				ClassBlueToothBase.device_t devt = (ClassBlueToothBase.device_t) ClassBlueToothSelect.Instance.devices[i];
				// Example: with gt224, a device named "Galtadex 224 A" lowercases to "galtadex 224
				// a", matches "galtadex 224", and is kept unless "Galtadex 224 A" is already in
				// aList.
				if (devt.name.ToLower().StartsWith(PrefixFilter) && (aList.IndexOf(devt.name) == -1))
				{
					velvoroDevices.Add(devt);
				}
			}
			foreach(ClassBlueToothBase.device_t devt in velvoroDevices)
			{
				ListViewItem item = new ListViewItem(devt.name);
				item.ImageIndex = 0;
				listViewDevices.Items.Add(item);
			}
		}

		private void FormGaugeSearch_Load(object sender, System.EventArgs e)
		{
			m_DelegateSearchFinished = new DelegateSearchFinished(PopulateDeviceList);
			labelInfo.Text = "Please Wait...";
			listViewDevices.Items.Clear();
			// The thread object is also the lock used by DoInquire and Closing, so it must exist
			// before either of them runs.
			searchThread = new Thread(new ThreadStart(this.DoInquire));
			searchThread.Priority = ThreadPriority.Lowest;
			lock (searchThread)
			{
				terminated = false;
			}

			searchThread.Start();
		}

		private void listViewDevices_ItemActivate(object sender, System.EventArgs e)
		{
			FormPinCode frmPinCode = new FormPinCode();
			frmPinCode.GaugeType = this.gaugeType;

			if (DialogResult.OK == frmPinCode.ShowDialog())
			{
				// If several indices are selected, each pass overwrites the stored fields and the
				// last one is kept.
				foreach(int i in listViewDevices.SelectedIndices)
				{
					ClassBlueToothBase.device_t devt = (ClassBlueToothBase.device_t) velvoroDevices[i];
					m_gaugeName = devt.name;
					// The address is copied into a new 6-byte array; CopyTo throws if bda has more
					// than 6 bytes.
					m_gaugeAddress = new byte[6];
					devt.bda.CopyTo(m_gaugeAddress, 0);
					m_gaugePinCode = frmPinCode.GaugePinCode;
				}
	
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
			// Runs whether the PIN dialog returned OK or not.
			frmPinCode.Dispose();
		}

		private void menuItemCancel_Click(object sender, System.EventArgs e)
		{
			labelInfo.Text = "Cancelling...";
			// Repaints the label now, because Close leads to Closing, where Join blocks the UI
			// thread until the inquiry ends.
			labelInfo.Update();
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void FormGaugeSearch_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			lock (searchThread)
			{
				terminated = true;
			}
			// Join waits for DoInquire to return, so the form only finishes closing after Inquiry
			// has ended.
			searchThread.Join();
		}

	} //class
} //space
