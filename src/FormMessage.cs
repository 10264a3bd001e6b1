/*
 * A modal yes-or-no question on a menu-driven form. ShowDialog(message) puts the text in a label
 * that fills the screen, resets the answer to No and shows the form. The Yes and No menu items set
 * the answer and close it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JalveNix
{
    /// <summary>
    /// Full-screen Yes/No question; ShowDialog(message) returns DialogResult.Yes or No.
    /// </summary>
    public class FormMessage : System.Windows.Forms.Form
    {
        private MainMenu mainMenuMessage;
        private MenuItem menuItemYes;
        private MenuItem menuItemNo;
        private Label labelMessage;

        public FormMessage()
        {
            this.mainMenuMessage = new MainMenu();
            this.menuItemYes = new MenuItem();
            this.menuItemNo = new MenuItem();
            this.labelMessage = new Label();
            this.menuItemYes.Text = "Yes";
            this.menuItemYes.Click += new EventHandler(this.menuItemYes_Click);
            this.menuItemNo.Text = "No";
            this.menuItemNo.Click += new EventHandler(this.menuItemNo_Click);
            this.mainMenuMessage.MenuItems.Add(this.menuItemYes);
            this.mainMenuMessage.MenuItems.Add(this.menuItemNo);
            // Fill with middle-centre alignment centres the message in the whole client area.
            this.labelMessage.Dock = DockStyle.Fill;
            this.labelMessage.Font = new Font("Tahoma", 10F, FontStyle.Bold);
            this.labelMessage.TextAlign = ContentAlignment.MiddleCenter;
            this.Controls.Add(this.labelMessage);
            this.Menu = this.mainMenuMessage;
            this.ClientSize = new Size(240, 268);
            this.Text = "VelvoroMaster Mobile";
            // Closing the window without an answer counts as No.
            this.DialogResult = DialogResult.No;
        }

        public DialogResult ShowDialog(string message)
        {
            this.labelMessage.Text = message;
            // Reset on each call, so a reused form does not carry a Yes over from an earlier
            // question.
            this.DialogResult = DialogResult.No;
            DialogResult result = ShowDialog();
            // Any other result, such as Cancel, is reported as No, so callers only ever see the
            // two values.
            return result == DialogResult.Yes ? DialogResult.Yes : DialogResult.No;
        }

        private void menuItemYes_Click(object sender, EventArgs e)
        {
            // The only path that yields Yes.
            DialogResult = DialogResult.Yes;
            Close();
        }

        private void menuItemNo_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.No;
            Close();
        }
    }
}
