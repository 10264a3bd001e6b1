/*
 * A modal rename dialog. The caller puts the current name into FileName, shows the form and reads
 * FileName back when the result is OK. Done and the Enter key both set OK, Cancel sets Cancel, and
 * the text is handed back exactly as typed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JalveNix
{
    /// <summary>
    /// Asks for a new batch name; FileName goes in with the old name and comes out with the typed
    /// one after OK.
    /// </summary>
    public class FormRename : System.Windows.Forms.Form
    {
        private MainMenu mainMenuRename;
        private MenuItem menuItemDone;
        private MenuItem menuItemCancel;
        private Label labelName;
        private TextBox textBoxName;

        public FormRename()
        {
            this.mainMenuRename = new MainMenu();
            this.menuItemDone = new MenuItem();
            this.menuItemCancel = new MenuItem();
            this.labelName = new Label();
            this.textBoxName = new TextBox();
            this.menuItemDone.Text = "Done";
            this.menuItemDone.Click += new EventHandler(this.menuItemDone_Click);
            this.menuItemCancel.Text = "Cancel";
            this.menuItemCancel.Click += new EventHandler(this.menuItemCancel_Click);
            this.mainMenuRename.MenuItems.Add(this.menuItemDone);
            this.mainMenuRename.MenuItems.Add(this.menuItemCancel);
            this.labelName.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.labelName.Location = new Point(3, 10);
            this.labelName.Size = new Size(234, 20);
            this.labelName.Text = "Batch Name";
            // Anchored left and right, so the box widens with the form.
            this.textBoxName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxName.Location = new Point(3, 33);
            this.textBoxName.Size = new Size(234, 21);
            // Watched for Enter, which confirms the name without using the menu.
            this.textBoxName.KeyPress += new KeyPressEventHandler(this.textBoxName_KeyPress);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.labelName);
            this.Menu = this.mainMenuRename;
            this.ClientSize = new Size(240, 268);
            this.Text = "Rename";
        }

        public string FileName
        {
            // Reads the live text box, so after Cancel it still holds what was typed; check
            // DialogResult first.
            get { return textBoxName.Text; }
            set { textBoxName.Text = value; }
        }

        /// <summary>
        /// Forwards the key event as the sender and arguments of Done, which uses neither.
        /// </summary>
        private void textBoxName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter confirms, as Done does.
            if (e.KeyChar == '\r')
                menuItemDone_Click(sender, e);
        }

        private void menuItemDone_Click(object sender, EventArgs e)
        {
            // OK is the only result after which FileName is meant to be taken.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void menuItemCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
