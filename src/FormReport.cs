/*
 * Collects To and Cc addresses and a set of batch files for an e-mail report, exposing them
 * through properties. The batch files are chosen in FormReportBatches and listed with their
 * reading count and a type icon from each file's batch header. Send is enabled only while at least
 * one file is chosen. The soft input panel is hidden before each child dialog and on close, and
 * its EnabledChanged handler shrinks the scrolling panel so fields stay within the visible screen.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace JalveNix
{
	/// <summary>
	/// Summary description for FormReport.
	/// </summary>
	public partial class FormReport : System.Windows.Forms.Form
	{		
		/// <summary>
		/// FileNames returns this same list, so files added to it before Load are listed when the
		/// form opens.
		/// </summary>
		private System.Collections.ArrayList fileNames;

		public FormReport()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			fileNames = new ArrayList();
		}

		/// <summary>
		/// Splits the trimmed text on ';': "a@x;b@y" gives two entries, " a@x; b@y" keeps the space
		/// before b@y, and blank text gives an empty list rather than one empty string.
		/// </summary>
		public ArrayList ToAddresses
		{
			get 
			{ 
				if (textBoxEmailTo.Text.Trim() != "")
				{
					return new ArrayList(textBoxEmailTo.Text.Trim().Split(';'));
				}
				else
				{
					return new ArrayList();
				}
			}
			// Every element must be a string, or the conversion to string[] throws.
			set { textBoxEmailTo.Text = String.Join(";", (string[])value.ToArray(typeof(string))); }
		}

		/// <summary>
		/// Parses and joins the Cc box the same way as ToAddresses.
		/// </summary>
		public ArrayList CcAddresses
		{
			get 
			{ 
				if (textBoxCC.Text.Trim() != "")
				{
					return new ArrayList(textBoxCC.Text.Trim().Split(';'));
				}
				else
				{
					return new ArrayList();
				}
			}
			set { textBoxCC.Text = String.Join(";", (string[])value.ToArray(typeof(string))); }
		}

		public ArrayList FileNames
		{
			get { return fileNames; }  
		}

		/// <summary>
		/// Rebuilds the list from fileNames. Each row shows the file name without its extension,
		/// and the numeric BatchType picks one of the three images in imageListBatches.
		/// </summary>
		private void UpdateBatches()
		{
			listViewBatches.BeginUpdate();
			try
			{
				listViewBatches.Items.Clear();
                foreach (string fileName in fileNames)
                {
                    ListViewItem item = new ListViewItem(Path.GetFileNameWithoutExtension(fileName));
                    ClassBatch.BatchHeaderStruct batchHeader = ClassBatch.GetBatchHeader(fileName);
                    item.SubItems.Add(batchHeader.ReadingCount.ToString());
                    item.ImageIndex = (int)batchHeader.BatchType;
					listViewBatches.Items.Add(item);
				}
			}
			finally
			{
				listViewBatches.EndUpdate();
			}
			listViewBatches.Columns[0].Width = listViewBatches.ClientRectangle.Width - listViewBatches.Columns[1].Width;
			menuItemDone.Enabled = fileNames.Count > 0;
		}

		/// <summary>
		/// The selection is copied into the dialog and copied back only on OK, so Cancel leaves the
		/// current files unchanged.
		/// </summary>
		private void menuItemSelectBatches_Click(object sender, System.EventArgs e)
		{
			FormReportBatches formReportBatches = new FormReportBatches();
			inputPanelEmail.Enabled = false;
			formReportBatches.FileNames.Clear();
			formReportBatches.FileNames.AddRange(fileNames);
			if (formReportBatches.ShowDialog() == DialogResult.OK)
			{
				fileNames.Clear();
				fileNames.AddRange(formReportBatches.FileNames);
				UpdateBatches();
			}
			formReportBatches.Dispose();
		}
		
		private void menuItemDone_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		private void menuItemCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void FormReport_Load(object sender, System.EventArgs e)
		{
			UpdateBatches();
		}

		private void textBoxEmailTo_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Shared by both address boxes: Enter moves focus on to the next control.
			if (e.KeyChar == '\r')
			{
				this.SelectNextControl((Control)sender, true, true, true, true);
			}
		}

		/// <summary>
		/// Also wired to the Cc box, so focusing either address box shows the input panel.
		/// </summary>
		private void textBoxEmailTo_GotFocus(object sender, System.EventArgs e)
		{
			inputPanelEmail.Enabled = true;
		}

		private void FormReport_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			inputPanelEmail.Enabled = false;
		}

		private void inputPanelEmail_EnabledChanged(object sender, System.EventArgs e)
		{
			// The 25 pixels match the header frame above panelSize. A 268-pixel client gives 243,
			// and a visible desktop of 180 gives 155 with scrolling. At full height the inner
			// panel scrolls back to the top.
			panelSize.Height = Math.Min(ClientRectangle.Height - 25, inputPanelEmail.VisibleDesktop.Height - 25);
			if (panelSize.Height == ClientRectangle.Height - 25)
			{
				panelVisibleRect.Top = 0;
			}
			listViewBatches.Columns[0].Width = listViewBatches.ClientRectangle.Width - listViewBatches.Columns[1].Width;
		}

		private void FormReport_Activated(object sender, System.EventArgs e)
		{
			// Puts the inner panel back at the top and at full height each time the form is
			// activated.
			panelVisibleRect.Top = 0;
			panelVisibleRect.Height = this.ClientRectangle.Height - 25;
		}
		
		private void menuItemMenu_Popup(object sender, System.EventArgs e)
		{
			// Contact picking is unavailable when the e-mail client type is "BlackBerry".
			menuItemSelectCcContacts.Enabled = Settings.EmailClientTypeName != "BlackBerry";
			menuItemSelectToContacts.Enabled = Settings.EmailClientTypeName != "BlackBerry";		
		}

		private void menuItemSelectToContact_Click(object sender, System.EventArgs e)
		{
            FormSelectContact formSelectContact = new FormSelectContact();
			inputPanelEmail.Enabled = false;
			// Empty text still adds one empty string. On OK the picked addresses replace the box
			// text, joined with ';'.
			formSelectContact.ContactEmails.AddRange(textBoxEmailTo.Text.Split(';'));
			if (formSelectContact.ShowDialog() == DialogResult.OK)
			{
				string[] emails = (string[])formSelectContact.ContactEmails.ToArray(typeof(string));
				textBoxEmailTo.Text = String.Join(";", emails);
			}
			formSelectContact.Dispose();
		}

		private void menuItemSelectCcContacts_Click(object sender, System.EventArgs e)
		{
            FormSelectContact formSelectContact = new FormSelectContact();
			inputPanelEmail.Enabled = false;
			// Same as the To picker, applied to the Cc box.
			formSelectContact.ContactEmails.AddRange(textBoxCC.Text.Split(';'));
			if (formSelectContact.ShowDialog() == DialogResult.OK)
			{
				string[] emails = (string[])formSelectContact.ContactEmails.ToArray(typeof(string));
				textBoxCC.Text = String.Join(";", emails);
			}			
			formSelectContact.Dispose();
		}
	}
}
