/*
 * Lets the user tick which e-mail addresses to keep by showing the device's contacts next to a
 * list of preset addresses. The caller fills ContactEmails before showing the form. Load then logs
 * on to Pocket Outlook and lists each contact that has a name and an address. It ticks contacts
 * whose address matches a preset entry and removes that entry. Leftover non-empty presets are
 * added as ticked rows with no name. Done replaces ContactEmails with the ticked addresses, Cancel
 * leaves the list as Load left it, and the Outlook session stays open until Closed.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using PocketOutlook;


namespace JalveNix
{
	public class FormSelectContact : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenuContacts;
		private System.Windows.Forms.MenuItem menuItemDone;
		private System.Windows.Forms.MenuItem menuItemCancel;
		private System.Windows.Forms.ListView listViewContacts;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ContextMenu contextMenuContact;
		private System.Windows.Forms.MenuItem menuItemViewContact;

		const int folderContactsConst = 10;

		// Logged on from Load until the form closes, so View Details can fetch a listed contact.
		private PocketOutlook.Application poiApp;
		private ItemCollection poicContactsCollection;
		/// <summary>
		/// Preset addresses going in, and the ticked addresses after Done; Load trims it, removes
		/// matched entries and reverses it.
		/// </summary>
		private ArrayList contactEmails;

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
			this.mainMenuContacts = new System.Windows.Forms.MainMenu();
			this.menuItemDone = new System.Windows.Forms.MenuItem();
			this.menuItemCancel = new System.Windows.Forms.MenuItem();
			this.listViewContacts = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.contextMenuContact = new System.Windows.Forms.ContextMenu();
			this.menuItemViewContact = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();

			this.mainMenuContacts.MenuItems.Add(this.menuItemDone);
			this.mainMenuContacts.MenuItems.Add(this.menuItemCancel);
			
			this.menuItemDone.Text = "Done";
			this.menuItemDone.Click += new System.EventHandler(this.menuItemDone_Click);
			
			this.menuItemCancel.Text = "Cancel";
			this.menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
			
			this.listViewContacts.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.listViewContacts.CheckBoxes = true;
			this.listViewContacts.Columns.Add(this.columnHeader1);
			this.listViewContacts.Columns.Add(this.columnHeader2);
			this.listViewContacts.ContextMenu = this.contextMenuContact;
			this.listViewContacts.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Bold);
			this.listViewContacts.FullRowSelect = true;
			this.listViewContacts.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listViewContacts.Location = new System.Drawing.Point(3, 3);
			this.listViewContacts.Name = "listViewContacts";
			this.listViewContacts.Size = new System.Drawing.Size(234, 262);
			this.listViewContacts.TabIndex = 0;
			this.listViewContacts.View = System.Windows.Forms.View.Details;
			
			this.columnHeader1.Text = "Name";
			this.columnHeader1.Width = 80;
			this.columnHeader2.Text = "E-mail";
			this.columnHeader2.Width = 160;
			
			this.contextMenuContact.MenuItems.Add(this.menuItemViewContact);
			
			this.menuItemViewContact.Text = "View Details";
			this.menuItemViewContact.Click += new System.EventHandler(this.menuItemViewContact_Click);
			
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.listViewContacts);
			this.Menu = this.mainMenuContacts;
			this.MinimizeBox = false;
			this.Name = "FormSelectContact";
			this.Text = "VelvoroMaster Mobile";
			this.Load += new System.EventHandler(this.FormSelectContact_Load);
			this.Closed += new System.EventHandler(this.FormSelectContact_Closed);
			this.ResumeLayout(false);
		}
		#endregion

		public FormSelectContact()
		{
			InitializeComponent();
			contactEmails = new ArrayList();
		}

		/// <summary>
		/// Returns the live list, so callers fill it before showing the form and read it
		/// afterwards.
		/// </summary>
		public ArrayList ContactEmails
		{
			get {return contactEmails;}
		}
		
		private void FormSelectContact_Load(object sender, System.EventArgs e)
		{
			
			this.listViewContacts.BeginUpdate();

			try
			{
				this.listViewContacts.Items.Clear();
			
				try 
				{
					poiApp = new PocketOutlook.Application();

					poiApp.Logon();
					poicContactsCollection = poiApp.GetDefaultFolder(folderContactsConst).Items;
					
					Contact poiContact;
					// Trimming lets IndexOf's exact string match find presets typed with
					// surrounding spaces.
					for(int i=0; i<contactEmails.Count; i++) {contactEmails[i] = ((string)contactEmails[i]).Trim();}
					
					for(int i=0; i<poicContactsCollection.Count; i++)
					{
						// Item is 1-based, hence i + 1; the same index goes into Tag for View
						// Details.
						poiContact = (Contact)poicContactsCollection.Item(i + 1);
						
						String[] contactProperties = new String[2];
						contactProperties[0] = poiContact.FileAs;

						// Uses the first non-empty of the three addresses; Email1 empty and Email2
						// "x@y" gives "x@y". Only this address is matched against presets.
						if(poiContact.Email1Address.Length > 0) 
							contactProperties[1] = poiContact.Email1Address;
						else if(poiContact.Email2Address.Length > 0) 
							contactProperties[1] = poiContact.Email2Address;
						else if(poiContact.Email3Address.Length > 0) 
							contactProperties[1] = poiContact.Email3Address;

						// Contacts lacking a FileAs or any address are not listed.
						if((contactProperties[0] != null) && (contactProperties[1] != null) 
							&& (contactProperties[0].Length > 0) && (contactProperties[1].Length > 0))
						{
							ListViewItem listItem = new ListViewItem(contactProperties);
							listItem.Tag = i + 1;
						
							// Each match consumes one preset entry, so two contacts sharing an
							// address are both ticked only if the preset holds it twice.
							int itemIndex = contactEmails.IndexOf(contactProperties[1]);
							if(itemIndex != -1)
							{
								contactEmails.RemoveAt(itemIndex);
								listItem.Checked = true;	
							}
							listViewContacts.Items.Add(listItem);
						}
					}

					//add the remaining contacts as unknown e-mails
					contactEmails.Reverse();
					// Reversing first and inserting each row at 0 keeps the leftovers in their
					// given order at the top: a,b,c becomes c,b,a and ends as a,b,c. These rows
					// have no Tag.
					foreach(string email in contactEmails)
					{
						if(email!="")
						{
							ListViewItem listItem = new ListViewItem();
							listItem.Text = "";
							listItem.SubItems.Add(email);
							listItem.Checked = true;
							listViewContacts.Items.Insert(0, listItem);
						}
					}
				}
				// Done would drop the preset addresses that were not listed; Cancel keeps them.
				catch(System.Exception ex) {MessageBox.Show(ex.ToString()); menuItemDone.Enabled = false;}

			}
			finally
			{
				this.listViewContacts.EndUpdate();
			}

			// The Name column takes whatever width the E-mail column leaves.
			this.listViewContacts.Columns[0].Width = this.listViewContacts.ClientRectangle.Width - this.listViewContacts.Columns[1].Width;
		}
		
		private void FormSelectContact_Closed(object sender, System.EventArgs e)
		{
			// Null if Load failed before the Application was created.
			if (poiApp != null)
				poiApp.Logoff();
		}

		private void menuItemDone_Click(object sender, System.EventArgs e)
		{
			//save the selected contacts e-mails
			contactEmails.Clear();
			// SubItems[1] holds the address for both contact rows and leftover rows.
			foreach(ListViewItem listItem in listViewContacts.Items)
				if(listItem.Checked) contactEmails.Add(listItem.SubItems[1].Text);

			//quit the form
			DialogResult = DialogResult.OK;
			Close();
		}

		private void menuItemCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void menuItemViewContact_Click(object sender, System.EventArgs e)
		{
			ListViewItem focusedItem = listViewContacts.FocusedItem;
			// Leftover-address rows carry no Tag, so they have no contact to show.
			if(focusedItem != null && focusedItem.Tag != null)
			{
				PocketOutlook.Contact focusedContact = (Contact)poicContactsCollection.Item((int)focusedItem.Tag);
				FormViewContact viewContact = new FormViewContact(focusedContact);
				viewContact.ShowDialog();
			}
		}
	}
}
