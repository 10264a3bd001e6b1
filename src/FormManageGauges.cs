/*
 * Dialog that lists the gauges held in the shared Gauges.Instance collection and lets the user add
 * or delete them. Each add handler opens a FormGaugeSearch for one gauge type, preloads it with
 * names of stored gauges of that type, and on OK appends a new GaugeItem with the chosen name,
 * converted address and pin code. Main-menu and context-menu items share the same handlers. The
 * popup handlers enable delete only when a row is selected. After each change the list is rebuilt,
 * so row indices match collection indices, which delete depends on.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JalveNix.BlueTooth;

namespace JalveNix
{
	public class FormManageGauges : System.Windows.Forms.Form
	{

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenuGauges;
		private System.Windows.Forms.MenuItem menuItemDone;
		private System.Windows.Forms.MenuItem menuItemMenu;
		private JalveNix.UserControlI8Frame userControlI8Frame1;
		private System.Windows.Forms.Label labelHeader1;
		private System.Windows.Forms.ListView listViewGauges;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.MenuItem menuItemAddGaugeThickness;
		private System.Windows.Forms.MenuItem menuItemDeleteGauge;
		private System.Windows.Forms.ContextMenu contextMenuGauges;
		private System.Windows.Forms.MenuItem menuItemDeleteGaugeContext;
		private System.Windows.Forms.MenuItem menuItemAddGaugeProfile;
		private System.Windows.Forms.MenuItem menuItemAddGaugeClimate;
		private System.Windows.Forms.MenuItem menuItemSep1;
		private System.Windows.Forms.MenuItem menuItemPopupAddGaugeThickness;
		private System.Windows.Forms.MenuItem menuItemPopupAddGaugeProfile;
		private System.Windows.Forms.MenuItem menuItemPopupAddGaugeClimate;
		private System.Windows.Forms.MenuItem menuItemSep2;

		public FormManageGauges()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Rebuilds every row from scratch in collection order; the try/finally makes sure
		/// EndUpdate runs and drawing resumes even if building fails.
		/// </summary>
		private void UpdateGaugeListView()
		{
			listViewGauges.BeginUpdate();
			try
			{
				listViewGauges.Items.Clear();
				for (int i=0; i < Gauges.Instance.Count; i++)
				{
					ListViewItem item = new ListViewItem(Gauges.Instance[i].Name);
					listViewGauges.Items.Add(item);
				} 
			}
			finally
			{
				listViewGauges.EndUpdate();
			}
		}

		private void FormManageGauges_Load(object sender, System.EventArgs e)
		{
			UpdateGaugeListView();
		}

		private void menuItemDone_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult closes the modal form; additions and deletions were already
			// applied to the collection as they happened.
			this.DialogResult = DialogResult.OK;
		}

		private void menuItemMenu_Popup(object sender, System.EventArgs e)
		{
			// Delete is disabled without a selection because its handler reads SelectedIndices[0].
			menuItemDeleteGauge.Enabled = (listViewGauges.SelectedIndices.Count > 0);
		}

		private void contextMenuGauges_Popup(object sender, System.EventArgs e)
		{
			menuItemDeleteGaugeContext.Enabled = (listViewGauges.SelectedIndices.Count > 0);
		}


		private void menuItemAddGauge_Click(object sender, System.EventArgs e)
		{
			FormGaugeSearch frmSearch=new FormGaugeSearch();
			frmSearch.GaugeType=GaugeItem.GaugeTypes.gt456;
			frmSearch.Clear();
			// Names of stored gauges of the same type are handed to the search form.
			for (int i=0; i < Gauges.Instance.Count; i++)
			{
				if (Gauges.Instance[i].Type==GaugeItem.GaugeTypes.gt456)
					frmSearch.Add(Gauges.Instance[i].Name);
			}
			// Nothing is added unless the result is OK, and the search form is disposed either
			// way.
			if (frmSearch.ShowDialog() == DialogResult.OK)
			{
				// Add is called first, so the new item is filled in place inside the collection.
				GaugeItem item = Gauges.Instance.Add();
				item.Name = frmSearch.GaugeName;
				// The search form's address is converted to the string form stored on the item.
				item.Address = ClassBlueToothBase.ByteBTtoStringBT(frmSearch.GaugeAddress);
				item.PinCode = frmSearch.GaugePinCode;
				item.Type=GaugeItem.GaugeTypes.gt456;
				UpdateGaugeListView();
			}
			frmSearch.Dispose();
		}

		private void menuItemAddGaugeProfile_Click(object sender, System.EventArgs e)
		{
			FormGaugeSearch frmSearch=new FormGaugeSearch();
			// Same flow as the thickness handler, for gt224 gauges.
			frmSearch.GaugeType=GaugeItem.GaugeTypes.gt224;
			frmSearch.Clear();
			for (int i=0; i < Gauges.Instance.Count; i++)
			{
				if (Gauges.Instance[i].Type==GaugeItem.GaugeTypes.gt224)
					frmSearch.Add(Gauges.Instance[i].Name);
			}
			if (frmSearch.ShowDialog() == DialogResult.OK)
			{
				GaugeItem item = Gauges.Instance.Add();
				item.Name = frmSearch.GaugeName;
				item.Address = ClassBlueToothBase.ByteBTtoStringBT(frmSearch.GaugeAddress);
				item.PinCode = frmSearch.GaugePinCode;
				item.Type=GaugeItem.GaugeTypes.gt224;
				UpdateGaugeListView();
			}
			frmSearch.Dispose();
		}

		private void menuItemAddGaugeClimate_Click(object sender, System.EventArgs e)
		{
			FormGaugeSearch frmSearch=new FormGaugeSearch();
			// Same flow again, for gt319 gauges.
			frmSearch.GaugeType=GaugeItem.GaugeTypes.gt319;
			frmSearch.Clear();
			for (int i=0; i < Gauges.Instance.Count; i++)
			{
				if (Gauges.Instance[i].Type==GaugeItem.GaugeTypes.gt319)
					frmSearch.Add(Gauges.Instance[i].Name);
			}
			if (frmSearch.ShowDialog() == DialogResult.OK)
			{
				GaugeItem item = Gauges.Instance.Add();
				item.Name = frmSearch.GaugeName;
				item.Address = ClassBlueToothBase.ByteBTtoStringBT(frmSearch.GaugeAddress);
				item.PinCode = frmSearch.GaugePinCode;
				item.Type=GaugeItem.GaugeTypes.gt319;
				UpdateGaugeListView();
			}
			frmSearch.Dispose();
		}

		private void menuItemDeleteGauge_Click(object sender, System.EventArgs e)
		{
			FormMessage frmMessage = new FormMessage();
			if (frmMessage.ShowDialog("Are you sure you wish to delete this gauge?") == DialogResult.Yes)
			{
				// The row index is used directly as the collection index because the list mirrors
				// collection order; only the first selected row is deleted.
				Gauges.Instance.Delete(listViewGauges.SelectedIndices[0]);
				UpdateGaugeListView();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on explicit disposal, not from a finalizer.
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
			this.mainMenuGauges = new System.Windows.Forms.MainMenu();
			this.menuItemDone = new System.Windows.Forms.MenuItem();
			this.menuItemMenu = new System.Windows.Forms.MenuItem();
			this.menuItemAddGaugeThickness = new System.Windows.Forms.MenuItem();
			this.menuItemAddGaugeProfile = new System.Windows.Forms.MenuItem();
			this.menuItemAddGaugeClimate = new System.Windows.Forms.MenuItem();
			this.menuItemDeleteGauge = new System.Windows.Forms.MenuItem();
			this.listViewGauges = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.contextMenuGauges = new System.Windows.Forms.ContextMenu();
			this.menuItemDeleteGaugeContext = new System.Windows.Forms.MenuItem();
			this.menuItemSep1 = new System.Windows.Forms.MenuItem();
			this.menuItemPopupAddGaugeThickness = new System.Windows.Forms.MenuItem();
			this.menuItemPopupAddGaugeProfile = new System.Windows.Forms.MenuItem();
			this.menuItemPopupAddGaugeClimate = new System.Windows.Forms.MenuItem();
			this.userControlI8Frame1 = new JalveNix.UserControlI8Frame();
			this.labelHeader1 = new System.Windows.Forms.Label();
			this.menuItemSep2 = new System.Windows.Forms.MenuItem();
			this.userControlI8Frame1.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenuGauges
			// 
			this.mainMenuGauges.MenuItems.Add(this.menuItemDone);
			this.mainMenuGauges.MenuItems.Add(this.menuItemMenu);
			// 
			// menuItemDone
			// 
			this.menuItemDone.Text = "Done";
			this.menuItemDone.Click += new System.EventHandler(this.menuItemDone_Click);
			// 
			// menuItemMenu
			// 
			this.menuItemMenu.MenuItems.Add(this.menuItemAddGaugeThickness);
			this.menuItemMenu.MenuItems.Add(this.menuItemAddGaugeProfile);
			this.menuItemMenu.MenuItems.Add(this.menuItemAddGaugeClimate);
			this.menuItemMenu.MenuItems.Add(this.menuItemSep2);
			this.menuItemMenu.MenuItems.Add(this.menuItemDeleteGauge);
			this.menuItemMenu.Text = "Menu";
			this.menuItemMenu.Popup += new System.EventHandler(this.menuItemMenu_Popup);
			// 
			// menuItemAddGaugeThickness
			// 
			this.menuItemAddGaugeThickness.Text = "Add Thickness Gauge";
			this.menuItemAddGaugeThickness.Click += new System.EventHandler(this.menuItemAddGauge_Click);
			// 
			// menuItemAddGaugeProfile
			// 
			this.menuItemAddGaugeProfile.Text = "Add Profile Gauge";
			this.menuItemAddGaugeProfile.Click += new System.EventHandler(this.menuItemAddGaugeProfile_Click);
			// 
			// menuItemAddGaugeClimate
			// 
			this.menuItemAddGaugeClimate.Text = "Add Climate Gauge";
			this.menuItemAddGaugeClimate.Click += new System.EventHandler(this.menuItemAddGaugeClimate_Click);
			// 
			// menuItemDeleteGauge
			// 
			this.menuItemDeleteGauge.Text = "Delete Gauge";
			this.menuItemDeleteGauge.Click += new System.EventHandler(this.menuItemDeleteGauge_Click);
			// 
			// listViewGauges
			// 
			this.listViewGauges.Activation = System.Windows.Forms.ItemActivation.OneClick;
			this.listViewGauges.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.listViewGauges.Columns.Add(this.columnHeader1);
			this.listViewGauges.ContextMenu = this.contextMenuGauges;
			this.listViewGauges.FullRowSelect = true;
			this.listViewGauges.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewGauges.Location = new System.Drawing.Point(3, 30);
			this.listViewGauges.Name = "listViewGauges";
			this.listViewGauges.Size = new System.Drawing.Size(234, 233);
			this.listViewGauges.TabIndex = 2;
			this.listViewGauges.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Gauges";
			this.columnHeader1.Width = 200;
			// 
			// contextMenuGauges
			// 
			this.contextMenuGauges.MenuItems.Add(this.menuItemPopupAddGaugeThickness);
			this.contextMenuGauges.MenuItems.Add(this.menuItemPopupAddGaugeProfile);
			this.contextMenuGauges.MenuItems.Add(this.menuItemPopupAddGaugeClimate);
			this.contextMenuGauges.MenuItems.Add(this.menuItemSep1);
			this.contextMenuGauges.MenuItems.Add(this.menuItemDeleteGaugeContext);
			this.contextMenuGauges.Popup += new System.EventHandler(this.contextMenuGauges_Popup);
			// 
			// menuItemDeleteGaugeContext
			// 
			this.menuItemDeleteGaugeContext.Text = "Delete Gauge";
			this.menuItemDeleteGaugeContext.Click += new System.EventHandler(this.menuItemDeleteGauge_Click);
			// 
			// menuItemSep1
			// 
			this.menuItemSep1.Enabled = false;
			this.menuItemSep1.Text = "-";
			// 
			// menuItemPopupAddGaugeThickness
			// 
			this.menuItemPopupAddGaugeThickness.Text = "Add Thickness Gauge";
			this.menuItemPopupAddGaugeThickness.Click += new System.EventHandler(this.menuItemAddGauge_Click);
			// 
			// menuItemPopupAddGaugeProfile
			// 
			this.menuItemPopupAddGaugeProfile.Text = "Add Profile Gauge";
			this.menuItemPopupAddGaugeProfile.Click += new System.EventHandler(this.menuItemAddGaugeProfile_Click);
			// 
			// menuItemPopupAddGaugeClimate
			// 
			this.menuItemPopupAddGaugeClimate.Text = "Add Climate Gauge";
			this.menuItemPopupAddGaugeClimate.Click += new System.EventHandler(this.menuItemAddGaugeClimate_Click);
			// 
			// userControlI8Frame1
			// 
			this.userControlI8Frame1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.userControlI8Frame1.Controls.Add(this.labelHeader1);
			this.userControlI8Frame1.DrawBottom = true;
			this.userControlI8Frame1.DrawLeft = false;
			this.userControlI8Frame1.DrawRight = false;
			this.userControlI8Frame1.DrawTop = false;
			this.userControlI8Frame1.Location = new System.Drawing.Point(0, 0);
			this.userControlI8Frame1.Name = "userControlI8Frame1";
			this.userControlI8Frame1.Size = new System.Drawing.Size(240, 24);
			// 
			// labelHeader1
			// 
			this.labelHeader1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelHeader1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.labelHeader1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(64)), ((System.Byte)(128)));
			this.labelHeader1.Location = new System.Drawing.Point(3, 5);
			this.labelHeader1.Name = "labelHeader1";
			this.labelHeader1.Size = new System.Drawing.Size(223, 17);
			this.labelHeader1.Text = "Manage Gauges";
			// 
			// menuItemSep2
			// 
			this.menuItemSep2.Text = "-";
			// 
			// FormManageGauges
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.listViewGauges);
			this.Controls.Add(this.userControlI8Frame1);
			this.Menu = this.mainMenuGauges;
			this.MinimizeBox = false;
			this.Name = "FormManageGauges";
			this.Text = "VelvoroMaster Mobile";
			this.Load += new System.EventHandler(this.FormManageGauges_Load);
			this.userControlI8Frame1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
