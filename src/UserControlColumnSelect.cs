/*
 * Shows a strip of up to seven column buttons and a header label tied to ClassBatch.ActiveBatch.
 * Each button's Tag holds its column index, and all buttons share one click handler. That handler
 * selects the column, stores it in ClassBatch.ActiveColumn and asks ClassAnalysis for a batch
 * update. SetupButtons shows and images the buttons for the active batch's columns, and a
 * one-second timer blinks a warning on buttons whose column reports warnings.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace JalveNix
{
    public class UserControlColumnSelect : System.Windows.Forms.UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Created in the constructor rather than in InitializeComponent, so it is not in
        /// components and Dispose frees it separately.
        /// </summary>
        private System.Windows.Forms.Timer flashTimer;
        /// <summary>
        /// One flash phase shared by all buttons, so every warning blinks in step.
        /// </summary>
        private bool showWarning;
        private ImageButton imageButton1;
        private ImageButton imageButton2;
        private ImageButton imageButton3;
        private ImageButton imageButton5;
        private ImageButton imageButton4;
        private System.Windows.Forms.Label labelHeader;
        private UserControlI8Frame userControlI8Frame1;
        private ImageButton imageButton7;
        private ImageButton imageButton6;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
                flashTimer.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Buttons are anchored Top and Right and placed 24 px apart from the right edge by column
        /// index: Tag "0" at x=309, "1" at 285, down to "6" at 165. Field numbers do not match this
        /// order: imageButton4 carries Tag "3" and imageButton5 carries "4".
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlColumnSelect));
            this.userControlI8Frame1 = new JalveNix.UserControlI8Frame();
            this.imageButton7 = new JalveNix.ImageButton();
            this.imageButton6 = new JalveNix.ImageButton();
            this.imageButton4 = new JalveNix.ImageButton();
            this.imageButton5 = new JalveNix.ImageButton();
            this.imageButton1 = new JalveNix.ImageButton();
            this.imageButton3 = new JalveNix.ImageButton();
            this.imageButton2 = new JalveNix.ImageButton();
            this.labelHeader = new System.Windows.Forms.Label();
            this.userControlI8Frame1.SuspendLayout();
            this.SuspendLayout();
            // 
            // userControlI8Frame1
            // 
            this.userControlI8Frame1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.userControlI8Frame1.BackColor = System.Drawing.SystemColors.Control;
            this.userControlI8Frame1.Controls.Add(this.imageButton7);
            this.userControlI8Frame1.Controls.Add(this.imageButton6);
            this.userControlI8Frame1.Controls.Add(this.imageButton4);
            this.userControlI8Frame1.Controls.Add(this.imageButton5);
            this.userControlI8Frame1.Controls.Add(this.imageButton1);
            this.userControlI8Frame1.Controls.Add(this.imageButton3);
            this.userControlI8Frame1.Controls.Add(this.imageButton2);
            this.userControlI8Frame1.Controls.Add(this.labelHeader);
            this.userControlI8Frame1.DrawBottom = true;
            this.userControlI8Frame1.DrawLeft = false;
            this.userControlI8Frame1.DrawRight = false;
            this.userControlI8Frame1.DrawTop = false;
            this.userControlI8Frame1.Location = new System.Drawing.Point(-1, -1);
            this.userControlI8Frame1.Name = "userControlI8Frame1";
            this.userControlI8Frame1.Size = new System.Drawing.Size(334, 27);
            // 
            // imageButton7
            // 
            this.imageButton7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.imageButton7.BackColor = System.Drawing.SystemColors.Control;
            this.imageButton7.Down = false;
            this.imageButton7.Image = ((System.Drawing.Image)(resources.GetObject("imageButton7.Image")));
            this.imageButton7.Location = new System.Drawing.Point(165, 3);
            this.imageButton7.Name = "imageButton7";
            this.imageButton7.Size = new System.Drawing.Size(22, 21);
            this.imageButton7.TabIndex = 16;
            this.imageButton7.Tag = "6";
            this.imageButton7.Click += new System.EventHandler(this.imageButton1_Click);
            // 
            // imageButton6
            // 
            this.imageButton6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.imageButton6.BackColor = System.Drawing.SystemColors.Control;
            this.imageButton6.Down = false;
            this.imageButton6.Image = ((System.Drawing.Image)(resources.GetObject("imageButton6.Image")));
            this.imageButton6.Location = new System.Drawing.Point(189, 3);
            this.imageButton6.Name = "imageButton6";
            this.imageButton6.Size = new System.Drawing.Size(22, 21);
            this.imageButton6.TabIndex = 15;
            this.imageButton6.Tag = "5";
            this.imageButton6.Click += new System.EventHandler(this.imageButton1_Click);
            // 
            // imageButton4
            // 
            this.imageButton4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.imageButton4.BackColor = System.Drawing.SystemColors.Control;
            this.imageButton4.Down = false;
            this.imageButton4.Image = ((System.Drawing.Image)(resources.GetObject("imageButton4.Image")));
            this.imageButton4.Location = new System.Drawing.Point(237, 3);
            this.imageButton4.Name = "imageButton4";
            this.imageButton4.Size = new System.Drawing.Size(22, 21);
            this.imageButton4.TabIndex = 14;
            this.imageButton4.Tag = "3";
            this.imageButton4.Click += new System.EventHandler(this.imageButton1_Click);
            // 
            // imageButton5
            // 
            this.imageButton5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.imageButton5.BackColor = System.Drawing.SystemColors.Control;
            this.imageButton5.Down = false;
            this.imageButton5.Image = ((System.Drawing.Image)(resources.GetObject("imageButton5.Image")));
            this.imageButton5.Location = new System.Drawing.Point(213, 3);
            this.imageButton5.Name = "imageButton5";
            this.imageButton5.Size = new System.Drawing.Size(22, 21);
            this.imageButton5.TabIndex = 10;
            this.imageButton5.Tag = "4";
            this.imageButton5.Click += new System.EventHandler(this.imageButton1_Click);
            // 
            // imageButton1
            // 
            this.imageButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.imageButton1.BackColor = System.Drawing.SystemColors.Control;
            this.imageButton1.Image = ((System.Drawing.Image)(resources.GetObject("imageButton1.Image")));
            this.imageButton1.Location = new System.Drawing.Point(309, 3);
            this.imageButton1.Name = "imageButton1";
            this.imageButton1.Size = new System.Drawing.Size(22, 21);
            this.imageButton1.TabIndex = 13;
            this.imageButton1.Tag = "0";
            this.imageButton1.Click += new System.EventHandler(this.imageButton1_Click);
            // 
            // imageButton3
            // 
            this.imageButton3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.imageButton3.BackColor = System.Drawing.SystemColors.Control;
            this.imageButton3.Image = ((System.Drawing.Image)(resources.GetObject("imageButton3.Image")));
            this.imageButton3.Location = new System.Drawing.Point(261, 3);
            this.imageButton3.Name = "imageButton3";
            this.imageButton3.Size = new System.Drawing.Size(22, 21);
            this.imageButton3.TabIndex = 11;
            this.imageButton3.Tag = "2";
            this.imageButton3.Click += new System.EventHandler(this.imageButton1_Click);
            // 
            // imageButton2
            // 
            this.imageButton2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.imageButton2.BackColor = System.Drawing.SystemColors.Control;
            this.imageButton2.Image = ((System.Drawing.Image)(resources.GetObject("imageButton2.Image")));
            this.imageButton2.Location = new System.Drawing.Point(285, 3);
            this.imageButton2.Name = "imageButton2";
            this.imageButton2.Size = new System.Drawing.Size(22, 21);
            this.imageButton2.TabIndex = 12;
            this.imageButton2.Tag = "1";
            this.imageButton2.Click += new System.EventHandler(this.imageButton1_Click);
            // 
            // labelHeader
            // 
            this.labelHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelHeader.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelHeader.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(64)), ((System.Byte)(128)));
            this.labelHeader.Location = new System.Drawing.Point(4, 7);
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Size = new System.Drawing.Size(327, 17);
            this.labelHeader.Text = "Thickness";
            // 
            // UserControlColumnSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.userControlI8Frame1);
            this.Name = "UserControlColumnSelect";
            this.Size = new System.Drawing.Size(333, 26);
            this.userControlI8Frame1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #region Constructor

        public UserControlColumnSelect()
        {
            InitializeComponent();
            showWarning = false;
            // set up timer event
            flashTimer = new Timer();
            // With a 1000 ms interval, a warning shows for one second and hides for the next.
            flashTimer.Interval = 1000;
            flashTimer.Tick += new EventHandler(OnFlash);
            flashTimer.Enabled = true;
        }

        #endregion

        #region Warning Flash

        private void OnFlash(object sender, EventArgs e)
        {
            SetupFlash();
        }

        /// <summary>
        /// The phase toggles only while the control is visible. A button whose column has no
        /// warning always has ShowWarning cleared, so a resolved warning stops blinking on the next
        /// tick. SetupButtons also calls this, which flips the phase once more.
        /// </summary>
        private void SetupFlash()
        {
            // only show flahsy warning sign if this
            // control is visible
            if (this.Visible)
            {
                showWarning = !showWarning;

                if (ClassBatch.ActiveBatch.GetWarnings(0))
                {
                    imageButton1.ShowWarning = showWarning;
                }
                else
                {
                    imageButton1.ShowWarning = false;
                }
                if (ClassBatch.ActiveBatch.GetWarnings(1))
                {
                    imageButton2.ShowWarning = showWarning;
                }
                else
                {
                    imageButton2.ShowWarning = false;
                }
                if (ClassBatch.ActiveBatch.GetWarnings(2))
                {
                    imageButton3.ShowWarning = showWarning;
                }
                else
                {
                    imageButton3.ShowWarning = false;
                }
                if (ClassBatch.ActiveBatch.GetWarnings(3))
                {
                    imageButton4.ShowWarning = showWarning;
                }
                else
                {
                    imageButton4.ShowWarning = false;
                }
                if (ClassBatch.ActiveBatch.GetWarnings(4))
                {
                    imageButton5.ShowWarning = showWarning;
                }
                else
                {
                    imageButton5.ShowWarning = false;
                }
                if (ClassBatch.ActiveBatch.GetWarnings(5))
                {
                    imageButton6.ShowWarning = showWarning;
                }
                else
                {
                    imageButton6.ShowWarning = false;
                }
                if (ClassBatch.ActiveBatch.GetWarnings(6))
                {
                    imageButton7.ShowWarning = showWarning;
                }
                else
                {
                    imageButton7.ShowWarning = false;
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The getter scans from column 0 and returns the first button that is down. It throws when
        /// none is down, as happens before the setter has run or after it is given a value outside
        /// 0 to 6.
        /// </summary>
        public int SelectedButton
        {
            get
            {
                if (imageButton1.Down)
                {
                    return 0;
                }
                if (imageButton2.Down)
                {
                    return 1;
                }
                if (imageButton3.Down)
                {
                    return 2;
                }
                if (imageButton4.Down)
                {
                    return 3;
                }
                if (imageButton5.Down)
                {
                    return 4;
                }
                if (imageButton6.Down)
                {
                    return 5;
                }
                if (imageButton7.Down)
                {
                    return 6;
                }
                throw new Exception("No column button selected");
            }
            set
            {
                // All buttons are released first so only the chosen one ends up down. The header
                // is relabelled as "name (units)" from the active batch before the switch presses
                // that button.
                imageButton1.Down = false;
                imageButton2.Down = false;
                imageButton3.Down = false;
                imageButton4.Down = false;
                imageButton5.Down = false;
                imageButton6.Down = false;
                imageButton7.Down = false;
                labelHeader.Text = string.Format("{0} ({1})",
                    ClassBatch.ActiveBatch.GetColumnName(value),
                    ClassBatch.GetBatchUnitsName(ClassBatch.ActiveBatch.GetColumnUnits(value)));

                switch (value)
                {
                    case 0:
                        imageButton1.Down = true;
                        break;
                    case 1:
                        imageButton2.Down = true;
                        break;
                    case 2:
                        imageButton3.Down = true;
                        break;
                    case 3:
                        imageButton4.Down = true;
                        break;
                    case 4:
                        imageButton5.Down = true;
                        break;
                    case 5:
                        imageButton6.Down = true;
                        break;
                    case 6:
                        imageButton7.Down = true;
                        break;
                }
            }
        }

        #endregion

        #region Event Handlers

        private void imageButton1_Click(object sender, System.EventArgs e)
        {
            // The Tag string is parsed as the column index. Reading SelectedButton back then
            // returns the index that was just set.
            SelectedButton = Convert.ToInt32(((ImageButton)sender).Tag);
            ClassBatch.ActiveColumn = SelectedButton;
            // The analysis refresh runs only after ActiveColumn holds the new index.
            ClassAnalysis.Instance.BatchUpdate(true);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Should be called when ActiveBatch changes. Visibility follows ColumnCount: a count of 3
        /// shows columns 0 to 2 and hides 3 to 6. Images are still requested for all seven indices.
        /// The final SetupFlash applies the new batch's warnings immediately.
        /// </summary>
        public void SetupButtons()
        {
            imageButton1.Visible = ClassBatch.ActiveBatch.ColumnCount > 0;
            imageButton2.Visible = ClassBatch.ActiveBatch.ColumnCount > 1;
            imageButton3.Visible = ClassBatch.ActiveBatch.ColumnCount > 2;
            imageButton4.Visible = ClassBatch.ActiveBatch.ColumnCount > 3;
            imageButton5.Visible = ClassBatch.ActiveBatch.ColumnCount > 4;
            imageButton6.Visible = ClassBatch.ActiveBatch.ColumnCount > 5;
            imageButton7.Visible = ClassBatch.ActiveBatch.ColumnCount > 6;

            imageButton1.Image = ClassBatch.ActiveBatch.GetColumnBitmap(0);
            imageButton2.Image = ClassBatch.ActiveBatch.GetColumnBitmap(1);
            imageButton3.Image = ClassBatch.ActiveBatch.GetColumnBitmap(2);
            imageButton4.Image = ClassBatch.ActiveBatch.GetColumnBitmap(3);
            imageButton5.Image = ClassBatch.ActiveBatch.GetColumnBitmap(4);
            imageButton6.Image = ClassBatch.ActiveBatch.GetColumnBitmap(5);
            imageButton7.Image = ClassBatch.ActiveBatch.GetColumnBitmap(6);

            SetupFlash();
        }

        #endregion
    }
}
