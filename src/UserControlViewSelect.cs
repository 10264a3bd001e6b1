/*
 * Builds the bar above the analysis views: a frame holding a bold header label and one image
 * button for each ClassAnalysis.AnalysisType value, all created once in the constructor. The
 * constructor leaves every button at the frame's top-left corner, and only SetupButtons hides and
 * places them, so it has to run once ClassBatch.ActiveBatch is set. The SelectedButton setter
 * presses one button and writes that view's name into the label. A click passes the clicked
 * button's view to ClassAnalysis.Instance.OpenAnalysis.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JalveNix
{
    /// <summary>
    /// Bar at the top of every analysis view: one button for each view the active batch allows,
    /// the current view's button down and its name in the header. A click opens that view.
    /// Each button's Tag holds its ClassAnalysis.AnalysisType.
    /// </summary>
    public class UserControlViewSelect : System.Windows.Forms.UserControl
    {
        private UserControlI8Frame userControlI8Frame1;
        private Label labelHeader;
        private ImageButton[] imageButtons;

        public UserControlViewSelect()
        {
            this.userControlI8Frame1 = new UserControlI8Frame();
            this.labelHeader = new Label();
            this.userControlI8Frame1.SuspendLayout();
            this.SuspendLayout();
            this.userControlI8Frame1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.userControlI8Frame1.BackColor = SystemColors.Control;
            this.userControlI8Frame1.DrawBottom = true;
            this.userControlI8Frame1.DrawLeft = false;
            this.userControlI8Frame1.DrawRight = false;
            this.userControlI8Frame1.DrawTop = false;
            // At -1,-1 and 242x27, the frame overhangs the 240x25 control by one pixel on every
            // side.
            this.userControlI8Frame1.Location = new Point(-1, -1);
            this.userControlI8Frame1.Size = new Size(242, 27);
            this.labelHeader.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelHeader.Font = new Font("Tahoma", 8F, FontStyle.Bold);
            this.labelHeader.ForeColor = Color.FromArgb(0, 64, 128);
            this.labelHeader.Location = new Point(4, 7);
            this.labelHeader.Size = new Size(110, 17);
            this.userControlI8Frame1.Controls.Add(this.labelHeader);
            // Enum.GetValues returns the values sorted by their numeric value, so the array
            // follows that order, and after SetupButtons so does the left-to-right order on
            // screen.
            Array views = Enum.GetValues(typeof(ClassAnalysis.AnalysisType));
            imageButtons = new ImageButton[views.Length];
            for (int i = 0; i < views.Length; i++)
            {
                ImageButton button = new ImageButton();
                // Anchored right, each button keeps its distance from the right edge if the bar is
                // widened after SetupButtons has placed it.
                button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                button.BackColor = SystemColors.Control;
                button.Size = new Size(22, 21);
                // A blank placeholder, as the column buttons have.
                button.Image = new Bitmap(typeof(UserControlViewSelect), "resources.blank.bmp");
                // The boxed enum value is cast back by SetupButtons, SelectedButton and the click
                // handler.
                button.Tag = views.GetValue(i);
                button.Name = "imageButton" + views.GetValue(i);
                button.Click += new EventHandler(this.imageButton_Click);
                imageButtons[i] = button;
                this.userControlI8Frame1.Controls.Add(button);
            }
            this.Controls.Add(this.userControlI8Frame1);
            this.Name = "UserControlViewSelect";
            this.Size = new Size(240, 25);
            // ResumeLayout(false) ends the suspension without forcing a layout pass at this point.
            this.userControlI8Frame1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Shows Logging for a climate batch and Measurements for the others, with Details,
        /// Individuals, Histogram and Picture for all, laid out from the right edge.
        /// </summary>
        public void SetupButtons()
        {
            // ActiveBatch must be set before this call, because its BatchType is read directly.
            bool climate = ClassBatch.ActiveBatch.BatchType == ClassBatch.BatchTypes.Climate;
            // Buttons are placed from the last enum value leftwards. The edge starts 3 pixels
            // inside the frame's current width, and each visible button moves it left by its width
            // plus a one-pixel gap. With width 242 and 22-pixel buttons, the last value lands at x
            // 216 and the one before it at 193.
            int right = userControlI8Frame1.Width - 3;
            for (int i = imageButtons.Length - 1; i >= 0; i--)
            {
                ClassAnalysis.AnalysisType view = (ClassAnalysis.AnalysisType)imageButtons[i].Tag;
                if (view == ClassAnalysis.AnalysisType.Logging)
                    imageButtons[i].Visible = climate;
                else if (view == ClassAnalysis.AnalysisType.Measurements)
                    imageButtons[i].Visible = !climate;
                else
                    imageButtons[i].Visible = true;
                // Hidden buttons take no room, so the visible ones close up without gaps.
                if (imageButtons[i].Visible)
                {
                    right -= imageButtons[i].Width + 1;
                    imageButtons[i].Location = new Point(right, 3);
                }
            }
        }

        /// <summary>
        /// The view whose button is down.
        /// </summary>
        public ClassAnalysis.AnalysisType SelectedButton
        {
            get
            {
                foreach (ImageButton button in imageButtons)
                {
                    // Buttons are checked in enum order, so if several were down the first one
                    // wins. When none is down, the getter throws rather than returning a default
                    // view.
                    if (button.Down)
                        return (ClassAnalysis.AnalysisType)button.Tag;
                }
                throw new Exception("No view button selected");
            }
            set
            {
                foreach (ImageButton button in imageButtons)
                {
                    // Every other button is released, hidden ones included, and the header shows
                    // the enum name as written.
                    button.Down = ((ClassAnalysis.AnalysisType)button.Tag == value);
                }
                labelHeader.Text = value.ToString();
            }
        }

        /// <summary>
        /// This handler only opens the view and does not change which button is down; in this file
        /// that changes only through the SelectedButton setter.
        /// </summary>
        private void imageButton_Click(object sender, EventArgs e)
        {
            ClassAnalysis.Instance.OpenAnalysis((ClassAnalysis.AnalysisType)((ImageButton)sender).Tag);
        }
    }
}
