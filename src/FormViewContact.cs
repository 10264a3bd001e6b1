/*
 * A read-only, two-column list of one contact's display name and its three e-mail fields, built
 * once in the constructor. The OK menu item closes it with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JalveNix
{
    /// <summary>
    /// Shows one contact's name and e-mail addresses; OK closes it.
    /// </summary>
    public class FormViewContact : System.Windows.Forms.Form
    {
        private MainMenu mainMenuViewContact;
        private MenuItem menuItemOK;
        private ListView listViewDetails;

        /// <summary>
        /// The contact is read only here, so later changes to it do not show; a null contact throws
        /// at the first property read.
        /// </summary>
        public FormViewContact(PocketOutlook.Contact contact)
        {
            this.mainMenuViewContact = new MainMenu();
            this.menuItemOK = new MenuItem();
            this.listViewDetails = new ListView();
            this.menuItemOK.Text = "OK";
            this.menuItemOK.Click += new EventHandler(this.menuItemOK_Click);
            this.mainMenuViewContact.MenuItems.Add(this.menuItemOK);
            this.listViewDetails.Dock = DockStyle.Fill;
            this.listViewDetails.View = View.Details;
            // The two widths, 80 and 156, add up to 236 and fit within the 240-pixel client width.
            this.listViewDetails.Columns.Add("Field", 80, HorizontalAlignment.Left);
            this.listViewDetails.Columns.Add("Value", 156, HorizontalAlignment.Left);
            // Each row's first string fills the label column and the second the value column.
            this.listViewDetails.Items.Add(new ListViewItem(new string[] { "Name", contact.FileAs }));
            this.listViewDetails.Items.Add(new ListViewItem(new string[] { "E-mail", contact.Email1Address }));
            this.listViewDetails.Items.Add(new ListViewItem(new string[] { "E-mail 2", contact.Email2Address }));
            this.listViewDetails.Items.Add(new ListViewItem(new string[] { "E-mail 3", contact.Email3Address }));
            this.Controls.Add(this.listViewDetails);
            this.Menu = this.mainMenuViewContact;
            this.ClientSize = new Size(240, 268);
            this.Text = contact.FileAs;
        }

        private void menuItemOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
